namespace MelveRo.Controls
{
    partial class NewAccountControl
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
            CBXType = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            TXTName = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            TXTDescription = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            CHKIsinactive = new System.Windows.Forms.CheckBox();
            BTNCancel = new System.Windows.Forms.Button();
            BTNSave = new System.Windows.Forms.Button();
            NUDOpeningBalance = new System.Windows.Forms.NumericUpDown();
            label5 = new System.Windows.Forms.Label();
            TXTAccountNumber = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)NUDOpeningBalance).BeginInit();
            SuspendLayout();
            // 
            // CBXType
            // 
            CBXType.FormattingEnabled = true;
            CBXType.Location = new System.Drawing.Point(19, 129);
            CBXType.Name = "CBXType";
            CBXType.Size = new System.Drawing.Size(158, 23);
            CBXType.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            label1.Location = new System.Drawing.Point(19, 111);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(79, 15);
            label1.TabIndex = 1;
            label1.Text = "Account Type";
            // 
            // TXTName
            // 
            TXTName.Location = new System.Drawing.Point(18, 29);
            TXTName.Name = "TXTName";
            TXTName.Size = new System.Drawing.Size(242, 23);
            TXTName.TabIndex = 2;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            label2.Location = new System.Drawing.Point(18, 11);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(87, 15);
            label2.TabIndex = 3;
            label2.Text = "Account Name";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            label3.Location = new System.Drawing.Point(19, 209);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(115, 15);
            label3.TabIndex = 5;
            label3.Text = "Account Description";
            // 
            // TXTDescription
            // 
            TXTDescription.Location = new System.Drawing.Point(19, 227);
            TXTDescription.Multiline = true;
            TXTDescription.Name = "TXTDescription";
            TXTDescription.Size = new System.Drawing.Size(352, 66);
            TXTDescription.TabIndex = 4;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            label4.Location = new System.Drawing.Point(19, 160);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(97, 15);
            label4.TabIndex = 7;
            label4.Text = "Opening Balance";
            // 
            // CHKIsinactive
            // 
            CHKIsinactive.AutoSize = true;
            CHKIsinactive.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            CHKIsinactive.Location = new System.Drawing.Point(280, 144);
            CHKIsinactive.Name = "CHKIsinactive";
            CHKIsinactive.Size = new System.Drawing.Size(67, 19);
            CHKIsinactive.TabIndex = 8;
            CHKIsinactive.Text = "Inactive";
            CHKIsinactive.UseVisualStyleBackColor = true;
            // 
            // BTNCancel
            // 
            BTNCancel.Location = new System.Drawing.Point(280, 169);
            BTNCancel.Name = "BTNCancel";
            BTNCancel.Size = new System.Drawing.Size(91, 23);
            BTNCancel.TabIndex = 9;
            BTNCancel.Text = "Close";
            BTNCancel.UseVisualStyleBackColor = true;
            BTNCancel.Click += BTNCancel_Click;
            // 
            // BTNSave
            // 
            BTNSave.Location = new System.Drawing.Point(280, 198);
            BTNSave.Name = "BTNSave";
            BTNSave.Size = new System.Drawing.Size(91, 23);
            BTNSave.TabIndex = 10;
            BTNSave.Text = "Save";
            BTNSave.UseVisualStyleBackColor = true;
            BTNSave.Click += BTNSave_Click;
            // 
            // NUDOpeningBalance
            // 
            NUDOpeningBalance.Location = new System.Drawing.Point(19, 178);
            NUDOpeningBalance.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
            NUDOpeningBalance.Name = "NUDOpeningBalance";
            NUDOpeningBalance.Size = new System.Drawing.Size(139, 23);
            NUDOpeningBalance.TabIndex = 11;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            label5.Location = new System.Drawing.Point(19, 61);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(99, 15);
            label5.TabIndex = 13;
            label5.Text = "Account Number";
            // 
            // TXTAccountNumber
            // 
            TXTAccountNumber.Location = new System.Drawing.Point(19, 79);
            TXTAccountNumber.Name = "TXTAccountNumber";
            TXTAccountNumber.Size = new System.Drawing.Size(198, 23);
            TXTAccountNumber.TabIndex = 12;
            // 
            // NewAccountControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.FromArgb(0, 64, 64);
            Controls.Add(label5);
            Controls.Add(TXTAccountNumber);
            Controls.Add(NUDOpeningBalance);
            Controls.Add(BTNSave);
            Controls.Add(BTNCancel);
            Controls.Add(CHKIsinactive);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(TXTDescription);
            Controls.Add(label2);
            Controls.Add(TXTName);
            Controls.Add(label1);
            Controls.Add(CBXType);
            Name = "NewAccountControl";
            Size = new System.Drawing.Size(388, 304);
            ((System.ComponentModel.ISupportInitialize)NUDOpeningBalance).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.ComboBox CBXType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TXTName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox TXTDescription;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox CHKIsinactive;
        private System.Windows.Forms.Button BTNCancel;
        private System.Windows.Forms.Button BTNSave;
        private System.Windows.Forms.NumericUpDown NUDOpeningBalance;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox TXTAccountNumber;
    }
}
