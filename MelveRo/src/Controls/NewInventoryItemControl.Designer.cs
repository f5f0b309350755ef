namespace MelveRo.Controls;

partial class NewInventoryItemControl
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox TBXBatchNo;
    private System.Windows.Forms.DateTimePicker DTPManufacturingDate;
    private System.Windows.Forms.DateTimePicker DTPExpiryDate;
    private System.Windows.Forms.NumericUpDown NUDUnitCost;
    private System.Windows.Forms.NumericUpDown NUDMarkup;
    private System.Windows.Forms.NumericUpDown NUDSellingPrice;
    private System.Windows.Forms.NumericUpDown NUDQuantity;
    private System.Windows.Forms.ComboBox CBXShelf;
    private System.Windows.Forms.ComboBox CBXUnitofSale;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Button BTNSave;
    private System.Windows.Forms.CheckBox CHKIsinactive;
    private System.Windows.Forms.Button BTNDelete;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.NumericUpDown NUDWholesalePrice;
    private System.Windows.Forms.DataGridView PriceBreakGrid;
    private System.Windows.Forms.Button AddPriceBreakButton;
    private System.Windows.Forms.Button RemovePriceBreakButton;
    private System.Windows.Forms.Label PriceBreaksLabel;

    /// <summary>
    ///  Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.TBXBatchNo = new System.Windows.Forms.TextBox();
        this.DTPManufacturingDate = new System.Windows.Forms.DateTimePicker();
        this.DTPExpiryDate = new System.Windows.Forms.DateTimePicker();
        this.NUDUnitCost = new System.Windows.Forms.NumericUpDown();
        this.NUDMarkup = new System.Windows.Forms.NumericUpDown();
        this.NUDSellingPrice = new System.Windows.Forms.NumericUpDown();
        this.NUDQuantity = new System.Windows.Forms.NumericUpDown();
        this.CBXShelf = new System.Windows.Forms.ComboBox();
        this.CBXUnitofSale = new System.Windows.Forms.ComboBox();
        this.label1 = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.label4 = new System.Windows.Forms.Label();
        this.label5 = new System.Windows.Forms.Label();
        this.label6 = new System.Windows.Forms.Label();
        this.label7 = new System.Windows.Forms.Label();
        this.label8 = new System.Windows.Forms.Label();
        this.label9 = new System.Windows.Forms.Label();
        this.BTNSave = new System.Windows.Forms.Button();
        this.CHKIsinactive = new System.Windows.Forms.CheckBox();
        this.BTNDelete = new System.Windows.Forms.Button();
        this.label10 = new System.Windows.Forms.Label();
        this.NUDWholesalePrice = new System.Windows.Forms.NumericUpDown();
        ((System.ComponentModel.ISupportInitialize)this.NUDUnitCost).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.NUDMarkup).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.NUDSellingPrice).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.NUDQuantity).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.NUDWholesalePrice).BeginInit();
        this.SuspendLayout();
        // 
        // TBXBatchNo
        // 
        this.TBXBatchNo.BackColor = System.Drawing.Color.AliceBlue;
        this.TBXBatchNo.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.TBXBatchNo.ForeColor = System.Drawing.Color.Black;
        this.TBXBatchNo.Location = new System.Drawing.Point(15, 19);
        this.TBXBatchNo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.TBXBatchNo.Name = "TBXBatchNo";
        this.TBXBatchNo.Size = new System.Drawing.Size(242, 27);
        this.TBXBatchNo.TabIndex = 0;
        // 
        // DTPManufacturingDate
        // 
        this.DTPManufacturingDate.CalendarFont = new System.Drawing.Font("Segoe UI", 7F);
        this.DTPManufacturingDate.CalendarForeColor = System.Drawing.Color.FromArgb(0, 32, 32);
        this.DTPManufacturingDate.CalendarMonthBackground = System.Drawing.SystemColors.ActiveCaption;
        this.DTPManufacturingDate.CalendarTitleBackColor = System.Drawing.Color.FromArgb(0, 32, 32);
        this.DTPManufacturingDate.CustomFormat = "MM/yyyy";
        this.DTPManufacturingDate.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.DTPManufacturingDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
        this.DTPManufacturingDate.Location = new System.Drawing.Point(15, 76);
        this.DTPManufacturingDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.DTPManufacturingDate.Name = "DTPManufacturingDate";
        this.DTPManufacturingDate.Size = new System.Drawing.Size(90, 23);
        this.DTPManufacturingDate.TabIndex = 1;
        // 
        // DTPExpiryDate
        // 
        this.DTPExpiryDate.CalendarFont = new System.Drawing.Font("Segoe UI", 7F);
        this.DTPExpiryDate.CustomFormat = "MM/yyyy";
        this.DTPExpiryDate.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.DTPExpiryDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
        this.DTPExpiryDate.Location = new System.Drawing.Point(15, 123);
        this.DTPExpiryDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.DTPExpiryDate.Name = "DTPExpiryDate";
        this.DTPExpiryDate.Size = new System.Drawing.Size(90, 23);
        this.DTPExpiryDate.TabIndex = 2;
        // 
        // NUDUnitCost
        // 
        this.NUDUnitCost.BackColor = System.Drawing.Color.AliceBlue;
        this.NUDUnitCost.DecimalPlaces = 2;
        this.NUDUnitCost.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.NUDUnitCost.ForeColor = System.Drawing.Color.Black;
        this.NUDUnitCost.Location = new System.Drawing.Point(15, 169);
        this.NUDUnitCost.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.NUDUnitCost.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
        this.NUDUnitCost.Name = "NUDUnitCost";
        this.NUDUnitCost.Size = new System.Drawing.Size(73, 23);
        this.NUDUnitCost.TabIndex = 3;
        // 
        // NUDMarkup
        // 
        this.NUDMarkup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.NUDMarkup.BackColor = System.Drawing.Color.AliceBlue;
        this.NUDMarkup.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.NUDMarkup.ForeColor = System.Drawing.Color.Black;
        this.NUDMarkup.Location = new System.Drawing.Point(154, 168);
        this.NUDMarkup.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.NUDMarkup.Minimum = new decimal(new int[] { 100, 0, 0, -2147483648 });
        this.NUDMarkup.Name = "NUDMarkup";
        this.NUDMarkup.Size = new System.Drawing.Size(73, 23);
        this.NUDMarkup.TabIndex = 4;
        // 
        // NUDSellingPrice
        // 
        this.NUDSellingPrice.BackColor = System.Drawing.Color.AliceBlue;
        this.NUDSellingPrice.DecimalPlaces = 2;
        this.NUDSellingPrice.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.NUDSellingPrice.ForeColor = System.Drawing.Color.Black;
        this.NUDSellingPrice.Location = new System.Drawing.Point(15, 216);
        this.NUDSellingPrice.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.NUDSellingPrice.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
        this.NUDSellingPrice.Name = "NUDSellingPrice";
        this.NUDSellingPrice.Size = new System.Drawing.Size(106, 23);
        this.NUDSellingPrice.TabIndex = 5;
        // 
        // NUDQuantity
        // 
        this.NUDQuantity.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.NUDQuantity.BackColor = System.Drawing.Color.AliceBlue;
        this.NUDQuantity.DecimalPlaces = 2;
        this.NUDQuantity.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.NUDQuantity.ForeColor = System.Drawing.Color.Black;
        this.NUDQuantity.Location = new System.Drawing.Point(154, 215);
        this.NUDQuantity.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.NUDQuantity.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
        this.NUDQuantity.Minimum = new decimal(new int[] { 1000000000, 0, 0, -2147483648 });
        this.NUDQuantity.Name = "NUDQuantity";
        this.NUDQuantity.Size = new System.Drawing.Size(123, 23);
        this.NUDQuantity.TabIndex = 6;
        // 
        // CBXShelf
        // 
        this.CBXShelf.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.CBXShelf.BackColor = System.Drawing.Color.AliceBlue;
        this.CBXShelf.ForeColor = System.Drawing.Color.Black;
        this.CBXShelf.FormattingEnabled = true;
        this.CBXShelf.Location = new System.Drawing.Point(154, 119);
        this.CBXShelf.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.CBXShelf.Name = "CBXShelf";
        this.CBXShelf.Size = new System.Drawing.Size(123, 28);
        this.CBXShelf.TabIndex = 7;
        // 
        // CBXUnitofSale
        // 
        this.CBXUnitofSale.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.CBXUnitofSale.BackColor = System.Drawing.Color.AliceBlue;
        this.CBXUnitofSale.ForeColor = System.Drawing.Color.Black;
        this.CBXUnitofSale.FormattingEnabled = true;
        this.CBXUnitofSale.Location = new System.Drawing.Point(154, 71);
        this.CBXUnitofSale.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.CBXUnitofSale.Name = "CBXUnitofSale";
        this.CBXUnitofSale.Size = new System.Drawing.Size(123, 28);
        this.CBXUnitofSale.TabIndex = 8;
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.label1.Location = new System.Drawing.Point(18, 1);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(56, 15);
        this.label1.TabIndex = 9;
        this.label1.Text = "Batch No";
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.label2.Location = new System.Drawing.Point(15, 60);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(113, 15);
        this.label2.TabIndex = 10;
        this.label2.Text = "Manufacturing Date";
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.label3.Location = new System.Drawing.Point(15, 107);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(66, 15);
        this.label3.TabIndex = 11;
        this.label3.Text = "Expiry Date";
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        this.label4.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.label4.Location = new System.Drawing.Point(15, 153);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(56, 15);
        this.label4.TabIndex = 12;
        this.label4.Text = "Unit Cost";
        // 
        // label5
        // 
        this.label5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.label5.AutoSize = true;
        this.label5.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.label5.Location = new System.Drawing.Point(154, 55);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(67, 15);
        this.label5.TabIndex = 13;
        this.label5.Text = "Unit of Sale";
        // 
        // label6
        // 
        this.label6.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.label6.AutoSize = true;
        this.label6.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.label6.Location = new System.Drawing.Point(154, 101);
        this.label6.Name = "label6";
        this.label6.Size = new System.Drawing.Size(33, 15);
        this.label6.TabIndex = 14;
        this.label6.Text = "Shelf";
        // 
        // label7
        // 
        this.label7.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.label7.AutoSize = true;
        this.label7.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.label7.Location = new System.Drawing.Point(154, 152);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(51, 15);
        this.label7.TabIndex = 15;
        this.label7.Text = "Mark up";
        // 
        // label8
        // 
        this.label8.AutoSize = true;
        this.label8.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.label8.Location = new System.Drawing.Point(15, 200);
        this.label8.Name = "label8";
        this.label8.Size = new System.Drawing.Size(65, 15);
        this.label8.TabIndex = 16;
        this.label8.Text = "Retail Price";
        // 
        // label9
        // 
        this.label9.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.label9.AutoSize = true;
        this.label9.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.label9.Location = new System.Drawing.Point(154, 199);
        this.label9.Name = "label9";
        this.label9.Size = new System.Drawing.Size(53, 15);
        this.label9.TabIndex = 17;
        this.label9.Text = "Quantity";
        // 
        // BTNSave
        // 
        this.BTNSave.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.BTNSave.Image = MelveRo.Properties.Resources.GoToWorkItem_16x;
        this.BTNSave.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
        this.BTNSave.Location = new System.Drawing.Point(199, 256);
        this.BTNSave.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.BTNSave.Name = "BTNSave";
        this.BTNSave.Size = new System.Drawing.Size(79, 31);
        this.BTNSave.TabIndex = 18;
        this.BTNSave.Text = "Save";
        this.BTNSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.BTNSave.UseVisualStyleBackColor = true;
        this.BTNSave.Click += new System.EventHandler(this.BTNSave_Click);
        // 
        // CHKIsinactive
        // 
        this.CHKIsinactive.AutoSize = true;
        this.CHKIsinactive.Location = new System.Drawing.Point(15, 295);
        this.CHKIsinactive.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.CHKIsinactive.Name = "CHKIsinactive";
        this.CHKIsinactive.Size = new System.Drawing.Size(82, 24);
        this.CHKIsinactive.TabIndex = 19;
        this.CHKIsinactive.Text = "Inactive";
        this.CHKIsinactive.UseVisualStyleBackColor = true;
        // 
        // BTNDelete
        // 
        this.BTNDelete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.BTNDelete.Image = MelveRo.Properties.Resources.DeleteTag_16x;
        this.BTNDelete.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
        this.BTNDelete.Location = new System.Drawing.Point(199, 295);
        this.BTNDelete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.BTNDelete.Name = "BTNDelete";
        this.BTNDelete.Size = new System.Drawing.Size(79, 31);
        this.BTNDelete.TabIndex = 20;
        this.BTNDelete.Text = "Delete";
        this.BTNDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.BTNDelete.UseVisualStyleBackColor = true;
        this.BTNDelete.Click += new System.EventHandler(this.BTNDelete_Click);
        // 
        // label10
        // 
        this.label10.AutoSize = true;
        this.label10.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.label10.Location = new System.Drawing.Point(15, 247);
        this.label10.Name = "label10";
        this.label10.Size = new System.Drawing.Size(90, 15);
        this.label10.TabIndex = 22;
        this.label10.Text = "Wholesale Price";
        // 
        // NUDWholesalePrice
        // 
        this.NUDWholesalePrice.BackColor = System.Drawing.Color.AliceBlue;
        this.NUDWholesalePrice.DecimalPlaces = 2;
        this.NUDWholesalePrice.Font = new System.Drawing.Font("Segoe UI", 7F);
        this.NUDWholesalePrice.ForeColor = System.Drawing.Color.Black;
        this.NUDWholesalePrice.Location = new System.Drawing.Point(15, 263);
        this.NUDWholesalePrice.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.NUDWholesalePrice.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
        this.NUDWholesalePrice.Name = "NUDWholesalePrice";
        this.NUDWholesalePrice.Size = new System.Drawing.Size(106, 23);
        this.NUDWholesalePrice.TabIndex = 21;
        // 
        // NewInventoryItemControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.SystemColors.Control;
        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.Controls.Add(this.label10);
        this.Controls.Add(this.NUDWholesalePrice);
        this.Controls.Add(this.BTNDelete);
        this.Controls.Add(this.CHKIsinactive);
        this.Controls.Add(this.BTNSave);
        this.Controls.Add(this.label9);
        this.Controls.Add(this.label8);
        this.Controls.Add(this.label7);
        this.Controls.Add(this.label6);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.CBXUnitofSale);
        this.Controls.Add(this.CBXShelf);
        this.Controls.Add(this.NUDQuantity);
        this.Controls.Add(this.NUDSellingPrice);
        this.Controls.Add(this.NUDMarkup);
        this.Controls.Add(this.NUDUnitCost);
        this.Controls.Add(this.DTPExpiryDate);
        this.Controls.Add(this.DTPManufacturingDate);
        this.Controls.Add(this.TBXBatchNo);
        this.ForeColor = System.Drawing.Color.Black;
        this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.Name = "NewInventoryItemControl";
        this.Size = new System.Drawing.Size(295, 329);
        ((System.ComponentModel.ISupportInitialize)this.NUDUnitCost).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.NUDMarkup).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.NUDSellingPrice).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.NUDQuantity).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.NUDWholesalePrice).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
}
