namespace MelveRo.Controls
{
    partial class ChangePasswordControl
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
            this.label1 = new System.Windows.Forms.Label();
            this.TXTOldPassword = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.TXTNewPassword = new System.Windows.Forms.TextBox();
            this.TXTConfirmPassword = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.BTNProceed = new System.Windows.Forms.Button();
            this.BTNCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Old Password";
            // 
            // TXTOldPassword
            // 
            this.TXTOldPassword.Location = new System.Drawing.Point(26, 75);
            this.TXTOldPassword.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TXTOldPassword.Name = "TXTOldPassword";
            this.TXTOldPassword.PasswordChar = '*';
            this.TXTOldPassword.Size = new System.Drawing.Size(198, 27);
            this.TXTOldPassword.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(26, 145);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "New Password";
            // 
            // TXTNewPassword
            // 
            this.TXTNewPassword.Location = new System.Drawing.Point(26, 169);
            this.TXTNewPassword.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TXTNewPassword.Name = "TXTNewPassword";
            this.TXTNewPassword.PasswordChar = '*';
            this.TXTNewPassword.Size = new System.Drawing.Size(198, 27);
            this.TXTNewPassword.TabIndex = 3;
            // 
            // TXTConfirmPassword
            // 
            this.TXTConfirmPassword.Location = new System.Drawing.Point(26, 264);
            this.TXTConfirmPassword.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TXTConfirmPassword.Name = "TXTConfirmPassword";
            this.TXTConfirmPassword.PasswordChar = '*';
            this.TXTConfirmPassword.Size = new System.Drawing.Size(198, 27);
            this.TXTConfirmPassword.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(26, 240);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(161, 20);
            this.label3.TabIndex = 5;
            this.label3.Text = "Confirm New Password";
            // 
            // BTNProceed
            // 
            this.BTNProceed.Location = new System.Drawing.Point(50, 365);
            this.BTNProceed.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.BTNProceed.Name = "BTNProceed";
            this.BTNProceed.Size = new System.Drawing.Size(86, 31);
            this.BTNProceed.TabIndex = 6;
            this.BTNProceed.Text = "Proceed";
            this.BTNProceed.UseVisualStyleBackColor = true;
            this.BTNProceed.Click += new System.EventHandler(this.BTNProceed_Click);
            // 
            // BTNCancel
            // 
            this.BTNCancel.Location = new System.Drawing.Point(192, 365);
            this.BTNCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.BTNCancel.Name = "BTNCancel";
            this.BTNCancel.Size = new System.Drawing.Size(86, 31);
            this.BTNCancel.TabIndex = 7;
            this.BTNCancel.Text = "Cancel";
            this.BTNCancel.UseVisualStyleBackColor = true;
            this.BTNCancel.Click += new System.EventHandler(this.BTNCancel_Click);
            // 
            // ChangePasswordControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.CornflowerBlue;
            this.Controls.Add(this.BTNCancel);
            this.Controls.Add(this.BTNProceed);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.TXTConfirmPassword);
            this.Controls.Add(this.TXTNewPassword);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TXTOldPassword);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ChangePasswordControl";
            this.Size = new System.Drawing.Size(323, 432);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TXTOldPassword;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TXTNewPassword;
        private System.Windows.Forms.TextBox TXTConfirmPassword;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button BTNProceed;
        private System.Windows.Forms.Button BTNCancel;
    }
}
