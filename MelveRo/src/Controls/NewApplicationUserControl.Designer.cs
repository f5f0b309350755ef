namespace MelveRo.Controls
{
    partial class NewApplicationUserControl : System.Windows.Forms.UserControl
    {
        /// <summary> Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            this.TXTCountry = new System.Windows.Forms.TextBox();
            this.Label6 = new System.Windows.Forms.Label();
            this.BTNCancel = new System.Windows.Forms.Button();
            this.BTNSave = new System.Windows.Forms.Button();
            this.CHKIsinactive = new System.Windows.Forms.CheckBox();
            this.Label7 = new System.Windows.Forms.Label();
            this.Label5 = new System.Windows.Forms.Label();
            this.TXTPhoneNumber = new System.Windows.Forms.TextBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.TXTHomeAddress = new System.Windows.Forms.TextBox();
            this.TXTEmail = new System.Windows.Forms.TextBox();
            this.TXTOthernames = new System.Windows.Forms.TextBox();
            this.TXTFirstname = new System.Windows.Forms.TextBox();
            this.TXTPassword = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.TXTConfirmPassword = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.TXTDesignation = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.TXTCity = new System.Windows.Forms.TextBox();
            this.LocationsCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // TXTCountry
            // 
            this.TXTCountry.Location = new System.Drawing.Point(47, 399);
            this.TXTCountry.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TXTCountry.Name = "TXTCountry";
            this.TXTCountry.Size = new System.Drawing.Size(228, 27);
            this.TXTCountry.TabIndex = 37;
            // 
            // Label6
            // 
            this.Label6.AutoSize = true;
            this.Label6.Location = new System.Drawing.Point(42, 372);
            this.Label6.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.Label6.Name = "Label6";
            this.Label6.Size = new System.Drawing.Size(60, 20);
            this.Label6.TabIndex = 36;
            this.Label6.Text = "Country";
            // 
            // BTNCancel
            // 
            this.BTNCancel.Location = new System.Drawing.Point(373, 517);
            this.BTNCancel.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.BTNCancel.Name = "BTNCancel";
            this.BTNCancel.Size = new System.Drawing.Size(101, 36);
            this.BTNCancel.TabIndex = 35;
            this.BTNCancel.Text = "Cancel";
            this.BTNCancel.UseVisualStyleBackColor = true;
            this.BTNCancel.Click += new System.EventHandler(this.BTNCancel_Click);
            // 
            // BTNSave
            // 
            this.BTNSave.Location = new System.Drawing.Point(502, 517);
            this.BTNSave.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.BTNSave.Name = "BTNSave";
            this.BTNSave.Size = new System.Drawing.Size(101, 36);
            this.BTNSave.TabIndex = 34;
            this.BTNSave.Text = "Save";
            this.BTNSave.UseVisualStyleBackColor = true;
            this.BTNSave.Click += new System.EventHandler(this.BTNSave_Click);
            // 
            // CHKIsinactive
            // 
            this.CHKIsinactive.AutoSize = true;
            this.CHKIsinactive.Location = new System.Drawing.Point(377, 467);
            this.CHKIsinactive.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.CHKIsinactive.Name = "CHKIsinactive";
            this.CHKIsinactive.Size = new System.Drawing.Size(82, 24);
            this.CHKIsinactive.TabIndex = 33;
            this.CHKIsinactive.Text = "Inactive";
            this.CHKIsinactive.UseVisualStyleBackColor = true;
            // 
            // Label7
            // 
            this.Label7.AutoSize = true;
            this.Label7.Location = new System.Drawing.Point(42, 504);
            this.Label7.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.Label7.Name = "Label7";
            this.Label7.Size = new System.Drawing.Size(89, 20);
            this.Label7.TabIndex = 31;
            this.Label7.Text = "Designation";
            // 
            // Label5
            // 
            this.Label5.AutoSize = true;
            this.Label5.Location = new System.Drawing.Point(42, 439);
            this.Label5.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(108, 20);
            this.Label5.TabIndex = 30;
            this.Label5.Text = "Phone Number";
            // 
            // TXTPhoneNumber
            // 
            this.TXTPhoneNumber.Location = new System.Drawing.Point(47, 464);
            this.TXTPhoneNumber.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TXTPhoneNumber.Name = "TXTPhoneNumber";
            this.TXTPhoneNumber.Size = new System.Drawing.Size(228, 27);
            this.TXTPhoneNumber.TabIndex = 29;
            // 
            // Label4
            // 
            this.Label4.AutoSize = true;
            this.Label4.Location = new System.Drawing.Point(42, 215);
            this.Label4.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(107, 20);
            this.Label4.TabIndex = 28;
            this.Label4.Text = "Home Address";
            // 
            // Label3
            // 
            this.Label3.AutoSize = true;
            this.Label3.Location = new System.Drawing.Point(42, 147);
            this.Label3.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(46, 20);
            this.Label3.TabIndex = 26;
            this.Label3.Text = "email";
            // 
            // Label2
            // 
            this.Label2.AutoSize = true;
            this.Label2.Location = new System.Drawing.Point(42, 80);
            this.Label2.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(89, 20);
            this.Label2.TabIndex = 25;
            this.Label2.Text = "Othernames";
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(42, 15);
            this.Label1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(73, 20);
            this.Label1.TabIndex = 24;
            this.Label1.Text = "Firstname";
            // 
            // TXTHomeAddress
            // 
            this.TXTHomeAddress.Location = new System.Drawing.Point(47, 239);
            this.TXTHomeAddress.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TXTHomeAddress.Multiline = true;
            this.TXTHomeAddress.Name = "TXTHomeAddress";
            this.TXTHomeAddress.Size = new System.Drawing.Size(228, 60);
            this.TXTHomeAddress.TabIndex = 23;
            // 
            // TXTEmail
            // 
            this.TXTEmail.Location = new System.Drawing.Point(47, 171);
            this.TXTEmail.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TXTEmail.Name = "TXTEmail";
            this.TXTEmail.Size = new System.Drawing.Size(228, 27);
            this.TXTEmail.TabIndex = 22;
            // 
            // TXTOthernames
            // 
            this.TXTOthernames.Location = new System.Drawing.Point(47, 105);
            this.TXTOthernames.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TXTOthernames.Name = "TXTOthernames";
            this.TXTOthernames.Size = new System.Drawing.Size(228, 27);
            this.TXTOthernames.TabIndex = 21;
            // 
            // TXTFirstname
            // 
            this.TXTFirstname.Location = new System.Drawing.Point(47, 39);
            this.TXTFirstname.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TXTFirstname.Name = "TXTFirstname";
            this.TXTFirstname.Size = new System.Drawing.Size(228, 27);
            this.TXTFirstname.TabIndex = 20;
            // 
            // TXTPassword
            // 
            this.TXTPassword.Location = new System.Drawing.Point(377, 336);
            this.TXTPassword.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TXTPassword.Name = "TXTPassword";
            this.TXTPassword.PasswordChar = '*';
            this.TXTPassword.Size = new System.Drawing.Size(228, 27);
            this.TXTPassword.TabIndex = 39;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.label8.ForeColor = System.Drawing.Color.DarkRed;
            this.label8.Location = new System.Drawing.Point(373, 309);
            this.label8.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(76, 20);
            this.label8.TabIndex = 38;
            this.label8.Text = "Password";
            // 
            // TXTConfirmPassword
            // 
            this.TXTConfirmPassword.Location = new System.Drawing.Point(377, 404);
            this.TXTConfirmPassword.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TXTConfirmPassword.Name = "TXTConfirmPassword";
            this.TXTConfirmPassword.PasswordChar = '*';
            this.TXTConfirmPassword.Size = new System.Drawing.Size(228, 27);
            this.TXTConfirmPassword.TabIndex = 41;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.label9.ForeColor = System.Drawing.Color.DarkRed;
            this.label9.Location = new System.Drawing.Point(373, 377);
            this.label9.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(137, 20);
            this.label9.TabIndex = 40;
            this.label9.Text = "Confirm Password";
            // 
            // TXTDesignation
            // 
            this.TXTDesignation.Location = new System.Drawing.Point(47, 528);
            this.TXTDesignation.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TXTDesignation.Name = "TXTDesignation";
            this.TXTDesignation.Size = new System.Drawing.Size(228, 27);
            this.TXTDesignation.TabIndex = 42;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(42, 309);
            this.label10.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(34, 20);
            this.label10.TabIndex = 36;
            this.label10.Text = "City";
            // 
            // TXTCity
            // 
            this.TXTCity.Location = new System.Drawing.Point(47, 336);
            this.TXTCity.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.TXTCity.Name = "TXTCity";
            this.TXTCity.Size = new System.Drawing.Size(228, 27);
            this.TXTCity.TabIndex = 37;
            // 
            // LocationsCheckedListBox
            // 
            this.LocationsCheckedListBox.FormattingEnabled = true;
            this.LocationsCheckedListBox.Location = new System.Drawing.Point(377, 39);
            this.LocationsCheckedListBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.LocationsCheckedListBox.Name = "LocationsCheckedListBox";
            this.LocationsCheckedListBox.Size = new System.Drawing.Size(228, 224);
            this.LocationsCheckedListBox.TabIndex = 43;
            // 
            // NewApplicationUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.CornflowerBlue;
            this.Controls.Add(this.LocationsCheckedListBox);
            this.Controls.Add(this.TXTDesignation);
            this.Controls.Add(this.TXTConfirmPassword);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.TXTPassword);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.TXTCity);
            this.Controls.Add(this.TXTCountry);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.Label6);
            this.Controls.Add(this.BTNCancel);
            this.Controls.Add(this.BTNSave);
            this.Controls.Add(this.CHKIsinactive);
            this.Controls.Add(this.Label7);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.TXTPhoneNumber);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.TXTHomeAddress);
            this.Controls.Add(this.TXTEmail);
            this.Controls.Add(this.TXTOthernames);
            this.Controls.Add(this.TXTFirstname);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "NewApplicationUserControl";
            this.Size = new System.Drawing.Size(686, 580);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        internal System.Windows.Forms.TextBox TXTCountry;
        internal System.Windows.Forms.Label Label6;
        internal System.Windows.Forms.Button BTNCancel;
        internal System.Windows.Forms.Button BTNSave;
        internal System.Windows.Forms.CheckBox CHKIsinactive;
        internal System.Windows.Forms.Label Label7;
        internal System.Windows.Forms.Label Label5;
        internal System.Windows.Forms.TextBox TXTPhoneNumber;
        internal System.Windows.Forms.Label Label4;
        internal System.Windows.Forms.Label Label3;
        internal System.Windows.Forms.Label Label2;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.TextBox TXTHomeAddress;
        internal System.Windows.Forms.TextBox TXTEmail;
        internal System.Windows.Forms.TextBox TXTOthernames;
        internal System.Windows.Forms.TextBox TXTFirstname;
        internal System.Windows.Forms.Label label8;
        internal System.Windows.Forms.TextBox TXTPassword;
        internal System.Windows.Forms.TextBox TXTConfirmPassword;
        internal System.Windows.Forms.Label label9;
        internal System.Windows.Forms.TextBox TXTDesignation;
        internal System.Windows.Forms.Label label10;
        internal System.Windows.Forms.TextBox TXTCity;
        private System.Windows.Forms.CheckedListBox LocationsCheckedListBox;
    }
}
