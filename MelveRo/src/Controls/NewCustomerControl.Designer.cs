namespace MelveRo.Controls
{
    partial class NewCustomerControl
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
            this.TXTFirstNameLabel = new System.Windows.Forms.Label();
            this.TXTFirstName = new System.Windows.Forms.TextBox();
            this.TXTOtherNamesLabel = new System.Windows.Forms.Label();
            this.TXTOtherNames = new System.Windows.Forms.TextBox();
            this.TXTPhoneLabel = new System.Windows.Forms.Label();
            this.TXTPhone = new System.Windows.Forms.TextBox();
            this.TXTEmailLabel = new System.Windows.Forms.Label();
            this.TXTEmail = new System.Windows.Forms.TextBox();
            this.TXTAddressLabel = new System.Windows.Forms.Label();
            this.TXTAddress = new System.Windows.Forms.TextBox();
            this.TXTCityLabel = new System.Windows.Forms.Label();
            this.TXTCity = new System.Windows.Forms.TextBox();
            this.TXTCountryLabel = new System.Windows.Forms.Label();
            this.TXTCountry = new System.Windows.Forms.TextBox();
            this.NUDCreditLimitLabel = new System.Windows.Forms.Label();
            this.NUDCreditLimit = new System.Windows.Forms.NumericUpDown();
            this.NUDOpeningBalanceLabel = new System.Windows.Forms.Label();
            this.NUDOpeningBalance = new System.Windows.Forms.NumericUpDown();
            this.CBXCopayerLabel = new System.Windows.Forms.Label();
            this.CBXCopayer = new System.Windows.Forms.ComboBox();
            this.CHKIsinactive = new System.Windows.Forms.CheckBox();
            this.BTNSave = new System.Windows.Forms.Button();
            this.BTNCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TXTFirstNameLabel
            // 
            this.TXTFirstNameLabel.AutoSize = true;
            this.TXTFirstNameLabel.Location = new System.Drawing.Point(20, 20);
            this.TXTFirstNameLabel.Name = "TXTFirstNameLabel";
            this.TXTFirstNameLabel.TabIndex = 0;
            this.TXTFirstNameLabel.Text = "First Name";
            // 
            // TXTFirstName
            // 
            this.TXTFirstName.Location = new System.Drawing.Point(20, 42);
            this.TXTFirstName.Name = "TXTFirstName";
            this.TXTFirstName.Size = new System.Drawing.Size(320, 27);
            this.TXTFirstName.TabIndex = 1;
            // 
            // TXTOtherNamesLabel
            // 
            this.TXTOtherNamesLabel.AutoSize = true;
            this.TXTOtherNamesLabel.Location = new System.Drawing.Point(20, 81);
            this.TXTOtherNamesLabel.Name = "TXTOtherNamesLabel";
            this.TXTOtherNamesLabel.TabIndex = 2;
            this.TXTOtherNamesLabel.Text = "Other Names";
            // 
            // TXTOtherNames
            // 
            this.TXTOtherNames.Location = new System.Drawing.Point(20, 103);
            this.TXTOtherNames.Name = "TXTOtherNames";
            this.TXTOtherNames.Size = new System.Drawing.Size(320, 27);
            this.TXTOtherNames.TabIndex = 3;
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
            // TXTCityLabel
            // 
            this.TXTCityLabel.AutoSize = true;
            this.TXTCityLabel.Location = new System.Drawing.Point(20, 325);
            this.TXTCityLabel.Name = "TXTCityLabel";
            this.TXTCityLabel.TabIndex = 10;
            this.TXTCityLabel.Text = "City";
            // 
            // TXTCity
            // 
            this.TXTCity.Location = new System.Drawing.Point(20, 347);
            this.TXTCity.Name = "TXTCity";
            this.TXTCity.Size = new System.Drawing.Size(320, 27);
            this.TXTCity.TabIndex = 11;
            // 
            // TXTCountryLabel
            // 
            this.TXTCountryLabel.AutoSize = true;
            this.TXTCountryLabel.Location = new System.Drawing.Point(20, 386);
            this.TXTCountryLabel.Name = "TXTCountryLabel";
            this.TXTCountryLabel.TabIndex = 12;
            this.TXTCountryLabel.Text = "Country";
            // 
            // TXTCountry
            // 
            this.TXTCountry.Location = new System.Drawing.Point(20, 408);
            this.TXTCountry.Name = "TXTCountry";
            this.TXTCountry.Size = new System.Drawing.Size(320, 27);
            this.TXTCountry.TabIndex = 13;
            // 
            // NUDCreditLimitLabel
            // 
            this.NUDCreditLimitLabel.AutoSize = true;
            this.NUDCreditLimitLabel.Location = new System.Drawing.Point(20, 447);
            this.NUDCreditLimitLabel.Name = "NUDCreditLimitLabel";
            this.NUDCreditLimitLabel.TabIndex = 14;
            this.NUDCreditLimitLabel.Text = "Credit Limit";
            // 
            // NUDCreditLimit
            // 
            this.NUDCreditLimit.Location = new System.Drawing.Point(20, 469);
            this.NUDCreditLimit.Name = "NUDCreditLimit";
            this.NUDCreditLimit.Size = new System.Drawing.Size(320, 27);
            this.NUDCreditLimit.TabIndex = 15;
            this.NUDCreditLimit.DecimalPlaces = 2;
            this.NUDCreditLimit.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            this.NUDCreditLimit.Minimum = -1; // a new Client's CreditLimit is -1
            // 
            // NUDOpeningBalanceLabel
            // 
            this.NUDOpeningBalanceLabel.AutoSize = true;
            this.NUDOpeningBalanceLabel.Location = new System.Drawing.Point(20, 508);
            this.NUDOpeningBalanceLabel.Name = "NUDOpeningBalanceLabel";
            this.NUDOpeningBalanceLabel.TabIndex = 16;
            this.NUDOpeningBalanceLabel.Text = "Opening Balance";
            // 
            // NUDOpeningBalance
            // 
            this.NUDOpeningBalance.Location = new System.Drawing.Point(20, 530);
            this.NUDOpeningBalance.Name = "NUDOpeningBalance";
            this.NUDOpeningBalance.Size = new System.Drawing.Size(320, 27);
            this.NUDOpeningBalance.TabIndex = 17;
            this.NUDOpeningBalance.DecimalPlaces = 2;
            this.NUDOpeningBalance.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            this.NUDOpeningBalance.Minimum = new decimal(new int[] { 1000000000, 0, 0, -2147483648 });
            // 
            // CBXCopayerLabel
            // 
            this.CBXCopayerLabel.AutoSize = true;
            this.CBXCopayerLabel.Location = new System.Drawing.Point(20, 569);
            this.CBXCopayerLabel.Name = "CBXCopayerLabel";
            this.CBXCopayerLabel.TabIndex = 18;
            this.CBXCopayerLabel.Text = "Copayer";
            // 
            // CBXCopayer
            // 
            this.CBXCopayer.Location = new System.Drawing.Point(20, 591);
            this.CBXCopayer.Name = "CBXCopayer";
            this.CBXCopayer.Size = new System.Drawing.Size(320, 27);
            this.CBXCopayer.TabIndex = 19;
            this.CBXCopayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // CHKIsinactive
            // 
            this.CHKIsinactive.Location = new System.Drawing.Point(20, 630);
            this.CHKIsinactive.Name = "CHKIsinactive";
            this.CHKIsinactive.Size = new System.Drawing.Size(320, 27);
            this.CHKIsinactive.TabIndex = 20;
            this.CHKIsinactive.Text = "Inactive";
            // 
            // BTNSave
            // 
            this.BTNSave.Location = new System.Drawing.Point(20, 677);
            this.BTNSave.Name = "BTNSave";
            this.BTNSave.Size = new System.Drawing.Size(120, 35);
            this.BTNSave.TabIndex = 21;
            this.BTNSave.Text = "Save";
            this.BTNSave.Click += new System.EventHandler(this.BTNSave_Click);
            // 
            // BTNCancel
            // 
            this.BTNCancel.Location = new System.Drawing.Point(160, 677);
            this.BTNCancel.Name = "BTNCancel";
            this.BTNCancel.Size = new System.Drawing.Size(120, 35);
            this.BTNCancel.TabIndex = 22;
            this.BTNCancel.Text = "Cancel";
            this.BTNCancel.Click += new System.EventHandler(this.BTNCancel_Click);
            // 
            // NewCustomerControl
            // 
            this.Controls.Add(this.TXTFirstNameLabel);
            this.Controls.Add(this.TXTFirstName);
            this.Controls.Add(this.TXTOtherNamesLabel);
            this.Controls.Add(this.TXTOtherNames);
            this.Controls.Add(this.TXTPhoneLabel);
            this.Controls.Add(this.TXTPhone);
            this.Controls.Add(this.TXTEmailLabel);
            this.Controls.Add(this.TXTEmail);
            this.Controls.Add(this.TXTAddressLabel);
            this.Controls.Add(this.TXTAddress);
            this.Controls.Add(this.TXTCityLabel);
            this.Controls.Add(this.TXTCity);
            this.Controls.Add(this.TXTCountryLabel);
            this.Controls.Add(this.TXTCountry);
            this.Controls.Add(this.NUDCreditLimitLabel);
            this.Controls.Add(this.NUDCreditLimit);
            this.Controls.Add(this.NUDOpeningBalanceLabel);
            this.Controls.Add(this.NUDOpeningBalance);
            this.Controls.Add(this.CBXCopayerLabel);
            this.Controls.Add(this.CBXCopayer);
            this.Controls.Add(this.CHKIsinactive);
            this.Controls.Add(this.BTNSave);
            this.Controls.Add(this.BTNCancel);
            this.Name = "NewCustomerControl";
            this.Size = new System.Drawing.Size(360, 732);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label TXTFirstNameLabel;
        internal System.Windows.Forms.TextBox TXTFirstName;
        private System.Windows.Forms.Label TXTOtherNamesLabel;
        internal System.Windows.Forms.TextBox TXTOtherNames;
        private System.Windows.Forms.Label TXTPhoneLabel;
        internal System.Windows.Forms.TextBox TXTPhone;
        private System.Windows.Forms.Label TXTEmailLabel;
        internal System.Windows.Forms.TextBox TXTEmail;
        private System.Windows.Forms.Label TXTAddressLabel;
        internal System.Windows.Forms.TextBox TXTAddress;
        private System.Windows.Forms.Label TXTCityLabel;
        internal System.Windows.Forms.TextBox TXTCity;
        private System.Windows.Forms.Label TXTCountryLabel;
        internal System.Windows.Forms.TextBox TXTCountry;
        private System.Windows.Forms.Label NUDCreditLimitLabel;
        internal System.Windows.Forms.NumericUpDown NUDCreditLimit;
        private System.Windows.Forms.Label NUDOpeningBalanceLabel;
        internal System.Windows.Forms.NumericUpDown NUDOpeningBalance;
        private System.Windows.Forms.Label CBXCopayerLabel;
        internal System.Windows.Forms.ComboBox CBXCopayer;
        internal System.Windows.Forms.CheckBox CHKIsinactive;
        internal System.Windows.Forms.Button BTNSave;
        internal System.Windows.Forms.Button BTNCancel;
    }
}
