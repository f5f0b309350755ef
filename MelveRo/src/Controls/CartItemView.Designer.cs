namespace MelveRo.Controls
{
    partial class CartItemView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ShelfLabel = new System.Windows.Forms.Label();
            this.GroupLabel = new System.Windows.Forms.Label();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.DiscountNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LineTotalLabel = new System.Windows.Forms.Label();
            this.PriceTextBox = new System.Windows.Forms.TextBox();
            this.DiscountComboBox = new System.Windows.Forms.ComboBox();
            this.QuantityNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.NameLabel = new System.Windows.Forms.Label();
            this.DescriptionLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.DiscountNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QuantityNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // ShelfLabel
            // 
            this.ShelfLabel.AutoSize = true;
            this.ShelfLabel.BackColor = System.Drawing.Color.Transparent;
            this.ShelfLabel.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ShelfLabel.Location = new System.Drawing.Point(6, 45);
            this.ShelfLabel.Name = "Label7";
            this.ShelfLabel.Size = new System.Drawing.Size(18, 13);
            this.ShelfLabel.TabIndex = 11;
            // 
            // GroupLabel
            // 
            this.GroupLabel.AutoSize = true;
            this.GroupLabel.BackColor = System.Drawing.Color.Transparent;
            this.GroupLabel.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.GroupLabel.Location = new System.Drawing.Point(6, 57);
            this.GroupLabel.Name = "Label6";
            this.GroupLabel.Size = new System.Drawing.Size(84, 13);
            this.GroupLabel.TabIndex = 10;
            // 
            // RemoveButton
            // 
            this.RemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveButton.Image = global::MelveRo.Properties.Resources.Cancel_16x;
            this.RemoveButton.Location = new System.Drawing.Point(563, 92);
            this.RemoveButton.Name = "Button1";
            this.RemoveButton.Size = new System.Drawing.Size(15, 15);
            this.RemoveButton.TabIndex = 7;
            this.RemoveButton.UseVisualStyleBackColor = true;
            this.RemoveButton.Click += new System.EventHandler(this.Button1_Click);
            // 
            // DiscountNumericUpDown
            // 
            this.DiscountNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.DiscountNumericUpDown.BackColor = System.Drawing.SystemColors.Control;
            this.DiscountNumericUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.DiscountNumericUpDown.Location = new System.Drawing.Point(412, 87);
            this.DiscountNumericUpDown.Name = "DiscountNumericUpDown";
            this.DiscountNumericUpDown.Size = new System.Drawing.Size(75, 20);
            this.DiscountNumericUpDown.TabIndex = 6;
            // 
            // LineTotalLabel
            // 
            this.LineTotalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LineTotalLabel.BackColor = System.Drawing.Color.Transparent;
            this.LineTotalLabel.Font = new System.Drawing.Font("Franklin Gothic Heavy", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point);
            this.LineTotalLabel.Location = new System.Drawing.Point(474, 5);
            this.LineTotalLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.LineTotalLabel.Name = "LineTotalLabel";
            this.LineTotalLabel.Size = new System.Drawing.Size(104, 40);
            this.LineTotalLabel.TabIndex = 5;
            this.LineTotalLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // PriceTextBox
            // 
            this.PriceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.PriceTextBox.AutoSize = true;
            this.PriceTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point);
            this.PriceTextBox.Location = new System.Drawing.Point(6, 87);
            this.PriceTextBox.Name = "PriceTextBox";
            this.PriceTextBox.Size = new System.Drawing.Size(64, 13);
            this.PriceTextBox.TabIndex = 4;
            // 
            // DiscountComboBox
            // 
            this.DiscountComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.DiscountComboBox.BackColor = System.Drawing.SystemColors.Control;
            this.DiscountComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point);
            this.DiscountComboBox.Location = new System.Drawing.Point(334, 87);
            this.DiscountComboBox.FormattingEnabled = true;
            this.DiscountComboBox.Items.AddRange(new object[] {
            "Amount",
            "Percent"});
            this.DiscountComboBox.Name = "DiscountComboBox";
            this.DiscountComboBox.Size = new System.Drawing.Size(75, 20);
            this.DiscountComboBox.TabIndex = 3;
            // 
            // QuantityNumericUpDown
            // 
            this.QuantityNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.QuantityNumericUpDown.BackColor = System.Drawing.SystemColors.Control;
            this.QuantityNumericUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.QuantityNumericUpDown.Name = "QuantityNumericUpDown";
            this.QuantityNumericUpDown.Location = new System.Drawing.Point(492, 87);
            this.QuantityNumericUpDown.Size = new System.Drawing.Size(70, 20);
            this.QuantityNumericUpDown.TabIndex = 1;
            this.QuantityNumericUpDown.DecimalPlaces = 2;
            // 
            // NameLabel
            // 
            this.NameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.NameLabel.AutoSize = true;
            this.NameLabel.BackColor = System.Drawing.Color.Transparent;
            this.NameLabel.Font = new System.Drawing.Font("Franklin Gothic Heavy", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(102, 18);
            this.NameLabel.Location = new System.Drawing.Point(6, 5);
            this.NameLabel.TabIndex = 0;
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.AutoSize = true;
            this.DescriptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.DescriptionLabel.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.DescriptionLabel.Location = new System.Drawing.Point(6, 27);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(84, 13);
            this.DescriptionLabel.TabIndex = 8;
            // 
            // CartItemView
            // 
            this.Controls.Add(this.ShelfLabel);
            this.Controls.Add(this.GroupLabel);
            this.Controls.Add(this.RemoveButton);
            this.Controls.Add(this.DiscountNumericUpDown);
            this.Controls.Add(this.LineTotalLabel);
            this.Controls.Add(this.PriceTextBox);
            this.Controls.Add(this.DiscountComboBox);
            this.Controls.Add(this.QuantityNumericUpDown);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.DescriptionLabel);
            this.BackColor = System.Drawing.Color.CornflowerBlue;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Size = new System.Drawing.Size(581, 110);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CartItemView_MouseClick);
            ((System.ComponentModel.ISupportInitialize)(this.DiscountNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QuantityNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.Label ShelfLabel;
        internal System.Windows.Forms.Label GroupLabel;
        internal System.Windows.Forms.Button RemoveButton;
        internal System.Windows.Forms.NumericUpDown DiscountNumericUpDown;
        internal System.Windows.Forms.Label LineTotalLabel;
        internal System.Windows.Forms.TextBox PriceTextBox;
        internal System.Windows.Forms.ComboBox DiscountComboBox;
        internal System.Windows.Forms.NumericUpDown QuantityNumericUpDown;
        internal System.Windows.Forms.Label NameLabel;
        internal System.Windows.Forms.Label DescriptionLabel;
    }
}
