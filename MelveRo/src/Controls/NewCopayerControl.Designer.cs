namespace MelveRo.Controls
{
    partial class NewCopayerControl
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
            this.TXTNameLabel = new System.Windows.Forms.Label();
            this.TXTName = new System.Windows.Forms.TextBox();
            this.TXTContactLabel = new System.Windows.Forms.Label();
            this.TXTContact = new System.Windows.Forms.TextBox();
            this.TXTPhoneLabel = new System.Windows.Forms.Label();
            this.TXTPhone = new System.Windows.Forms.TextBox();
            this.TXTEmailLabel = new System.Windows.Forms.Label();
            this.TXTEmail = new System.Windows.Forms.TextBox();
            this.TXTAddressLabel = new System.Windows.Forms.Label();
            this.TXTAddress = new System.Windows.Forms.TextBox();
            this.NUDOpeningBalanceLabel = new System.Windows.Forms.Label();
            this.NUDOpeningBalance = new System.Windows.Forms.NumericUpDown();
            this.CHKIsinactive = new System.Windows.Forms.CheckBox();
            this.BTNSave = new System.Windows.Forms.Button();
            this.BTNCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TXTNameLabel
            // 
            this.TXTNameLabel.AutoSize = true;
            this.TXTNameLabel.Location = new System.Drawing.Point(20, 20);
            this.TXTNameLabel.Name = "TXTNameLabel";
            this.TXTNameLabel.TabIndex = 0;
            this.TXTNameLabel.Text = "Name";
            // 
            // TXTName
            // 
            this.TXTName.Location = new System.Drawing.Point(20, 42);
            this.TXTName.Name = "TXTName";
            this.TXTName.Size = new System.Drawing.Size(320, 27);
            this.TXTName.TabIndex = 1;
            // 
            // TXTContactLabel
            // 
            this.TXTContactLabel.AutoSize = true;
            this.TXTContactLabel.Location = new System.Drawing.Point(20, 81);
            this.TXTContactLabel.Name = "TXTContactLabel";
            this.TXTContactLabel.TabIndex = 2;
            this.TXTContactLabel.Text = "Contact Person";
            // 
            // TXTContact
            // 
            this.TXTContact.Location = new System.Drawing.Point(20, 103);
            this.TXTContact.Name = "TXTContact";
            this.TXTContact.Size = new System.Drawing.Size(320, 27);
            this.TXTContact.TabIndex = 3;
            // 
            // TXTPhoneLabel
            // 
            this.TXTPhoneLabel.AutoSize = true;
            this.TXTPhoneLabel.Location = new System.Drawing.Point(20, 142);
            this.TXTPhoneLabel.Name = "TXTPhoneLabel";
            this.TXTPhoneLabel.TabIndex = 4;
            this.TXTPhoneLabel.Text = "Phone";
            // 
            // TXTPhone
            // 
            this.TXTPhone.Location = new System.Drawing.Point(20, 164);
            this.TXTPhone.Name = "TXTPhone";
            this.TXTPhone.Size = new System.Drawing.Size(320, 27);
            this.TXTPhone.TabIndex = 5;
            // 
            // TXTEmailLabel
            // 
            this.TXTEmailLabel.AutoSize = true;
            this.TXTEmailLabel.Location = new System.Drawing.Point(20, 203);
            this.TXTEmailLabel.Name = "TXTEmailLabel";
            this.TXTEmailLabel.TabIndex = 6;
            this.TXTEmailLabel.Text = "Email";
            // 
            // TXTEmail
            // 
            this.TXTEmail.Location = new System.Drawing.Point(20, 225);
            this.TXTEmail.Name = "TXTEmail";
            this.TXTEmail.Size = new System.Drawing.Size(320, 27);
            this.TXTEmail.TabIndex = 7;
            // 
            // TXTAddressLabel
            // 
            this.TXTAddressLabel.AutoSize = true;
            this.TXTAddressLabel.Location = new System.Drawing.Point(20, 264);
            this.TXTAddressLabel.Name = "TXTAddressLabel";
            this.TXTAddressLabel.TabIndex = 8;
            this.TXTAddressLabel.Text = "Address";
            // 
            // TXTAddress
            // 
            this.TXTAddress.Location = new System.Drawing.Point(20, 286);
            this.TXTAddress.Name = "TXTAddress";
            this.TXTAddress.Size = new System.Drawing.Size(320, 27);
            this.TXTAddress.TabIndex = 9;
            // 
            // NUDOpeningBalanceLabel
            // 
            this.NUDOpeningBalanceLabel.AutoSize = true;
            this.NUDOpeningBalanceLabel.Location = new System.Drawing.Point(20, 325);
            this.NUDOpeningBalanceLabel.Name = "NUDOpeningBalanceLabel";
            this.NUDOpeningBalanceLabel.TabIndex = 10;
            this.NUDOpeningBalanceLabel.Text = "Opening Balance";
            // 
            // NUDOpeningBalance
            // 
            this.NUDOpeningBalance.Location = new System.Drawing.Point(20, 347);
            this.NUDOpeningBalance.Name = "NUDOpeningBalance";
            this.NUDOpeningBalance.Size = new System.Drawing.Size(320, 27);
            this.NUDOpeningBalance.TabIndex = 11;
            this.NUDOpeningBalance.DecimalPlaces = 2;
            this.NUDOpeningBalance.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            this.NUDOpeningBalance.Minimum = new decimal(new int[] { 1000000000, 0, 0, -2147483648 });
            // 
            // CHKIsinactive
            // 
            this.CHKIsinactive.Location = new System.Drawing.Point(20, 386);
            this.CHKIsinactive.Name = "CHKIsinactive";
            this.CHKIsinactive.Size = new System.Drawing.Size(320, 27);
            this.CHKIsinactive.TabIndex = 12;
            this.CHKIsinactive.Text = "Inactive";
            // 
            // BTNSave
            // 
            this.BTNSave.Location = new System.Drawing.Point(20, 433);
            this.BTNSave.Name = "BTNSave";
            this.BTNSave.Size = new System.Drawing.Size(120, 35);
            this.BTNSave.TabIndex = 13;
            this.BTNSave.Text = "Save";
            this.BTNSave.Click += new System.EventHandler(this.BTNSave_Click);
            // 
            // BTNCancel
            // 
            this.BTNCancel.Location = new System.Drawing.Point(160, 433);
            this.BTNCancel.Name = "BTNCancel";
            this.BTNCancel.Size = new System.Drawing.Size(120, 35);
            this.BTNCancel.TabIndex = 14;
            this.BTNCancel.Text = "Cancel";
            this.BTNCancel.Click += new System.EventHandler(this.BTNCancel_Click);
            // 
            // NewCopayerControl
            // 
            this.Controls.Add(this.TXTNameLabel);
            this.Controls.Add(this.TXTName);
            this.Controls.Add(this.TXTContactLabel);
            this.Controls.Add(this.TXTContact);
            this.Controls.Add(this.TXTPhoneLabel);
            this.Controls.Add(this.TXTPhone);
            this.Controls.Add(this.TXTEmailLabel);
            this.Controls.Add(this.TXTEmail);
            this.Controls.Add(this.TXTAddressLabel);
            this.Controls.Add(this.TXTAddress);
            this.Controls.Add(this.NUDOpeningBalanceLabel);
            this.Controls.Add(this.NUDOpeningBalance);
            this.Controls.Add(this.CHKIsinactive);
            this.Controls.Add(this.BTNSave);
            this.Controls.Add(this.BTNCancel);
            this.Name = "NewCopayerControl";
            this.Size = new System.Drawing.Size(360, 488);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label TXTNameLabel;
        internal System.Windows.Forms.TextBox TXTName;
        private System.Windows.Forms.Label TXTContactLabel;
        internal System.Windows.Forms.TextBox TXTContact;
        private System.Windows.Forms.Label TXTPhoneLabel;
        internal System.Windows.Forms.TextBox TXTPhone;
        private System.Windows.Forms.Label TXTEmailLabel;
        internal System.Windows.Forms.TextBox TXTEmail;
        private System.Windows.Forms.Label TXTAddressLabel;
        internal System.Windows.Forms.TextBox TXTAddress;
        private System.Windows.Forms.Label NUDOpeningBalanceLabel;
        internal System.Windows.Forms.NumericUpDown NUDOpeningBalance;
        internal System.Windows.Forms.CheckBox CHKIsinactive;
        internal System.Windows.Forms.Button BTNSave;
        internal System.Windows.Forms.Button BTNCancel;
    }
}
