namespace MelveRo.Controls;

public partial class MonetaryTransactionView
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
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
            this.components = new System.ComponentModel.Container();
            this.ReferenceTransactionLabel = new System.Windows.Forms.Label();
            this.AccountLabel = new System.Windows.Forms.Label();
            this.AmountLabel = new System.Windows.Forms.Label();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.CompanyAffiliationLabel = new System.Windows.Forms.Label();
            this.CompanyAddressLabel = new System.Windows.Forms.Label();
            this.CompanyPhoneLabel = new System.Windows.Forms.Label();
            this.CompanyNameLabel = new System.Windows.Forms.Label();
            this.TransactionTypeLabel = new System.Windows.Forms.Label();
            this.PartyAddressLabel = new System.Windows.Forms.Label();
            this.PartyPhoneLabel = new System.Windows.Forms.Label();
            this.PartyNameLabel = new System.Windows.Forms.Label();
            this.StaffNameLabel = new System.Windows.Forms.Label();
            this.TransactionDateLabel = new System.Windows.Forms.Label();
            this.TransactionIDLabel = new System.Windows.Forms.Label();
            this.Explanationlabel = new System.Windows.Forms.Label();
            this.ReceiptFooterLabel = new System.Windows.Forms.Label();
            this.Button2 = new System.Windows.Forms.Button();
            this.Button1 = new System.Windows.Forms.Button();
            this.TransactionStatusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ReferenceTransactionLabel
            // 
            this.ReferenceTransactionLabel.AutoSize = true;
            this.ReferenceTransactionLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ReferenceTransactionLabel.Location = new System.Drawing.Point(10, 284);
            this.ReferenceTransactionLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ReferenceTransactionLabel.Name = "ReferenceTransactionLabel";
            this.ReferenceTransactionLabel.Size = new System.Drawing.Size(136, 15);
            this.ReferenceTransactionLabel.TabIndex = 81;
            this.ReferenceTransactionLabel.Text = "Reference Transaction ID";
            // 
            // AccountLabel
            // 
            this.AccountLabel.AutoSize = true;
            this.AccountLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.AccountLabel.Location = new System.Drawing.Point(10, 299);
            this.AccountLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.AccountLabel.Name = "AccountLabel";
            this.AccountLabel.Size = new System.Drawing.Size(52, 15);
            this.AccountLabel.TabIndex = 80;
            this.AccountLabel.Text = "Account";
            // 
            // AmountLabel
            // 
            this.AmountLabel.AutoSize = true;
            this.AmountLabel.Font = new System.Drawing.Font("Rockwell Extra Bold", 26F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.AmountLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.AmountLabel.Location = new System.Drawing.Point(93, 327);
            this.AmountLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.AmountLabel.Name = "AmountLabel";
            this.AmountLabel.Size = new System.Drawing.Size(185, 41);
            this.AmountLabel.TabIndex = 78;
            this.AmountLabel.Text = "Amount";
            // 
            // CompanyAffiliationLabel
            // 
            this.CompanyAffiliationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CompanyAffiliationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.CompanyAffiliationLabel.Location = new System.Drawing.Point(4, 10);
            this.CompanyAffiliationLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.CompanyAffiliationLabel.Name = "CompanyAffiliationLabel";
            this.CompanyAffiliationLabel.Size = new System.Drawing.Size(342, 17);
            this.CompanyAffiliationLabel.TabIndex = 88;
            this.CompanyAffiliationLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // CompanyAddressLabel
            // 
            this.CompanyAddressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CompanyAddressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.CompanyAddressLabel.Location = new System.Drawing.Point(4, 54);
            this.CompanyAddressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.CompanyAddressLabel.Name = "CompanyAddressLabel";
            this.CompanyAddressLabel.Size = new System.Drawing.Size(342, 17);
            this.CompanyAddressLabel.TabIndex = 86;
            this.CompanyAddressLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // CompanyPhoneLabel
            // 
            this.CompanyPhoneLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CompanyPhoneLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.CompanyPhoneLabel.Location = new System.Drawing.Point(7, 71);
            this.CompanyPhoneLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.CompanyPhoneLabel.Name = "CompanyPhoneLabel";
            this.CompanyPhoneLabel.Size = new System.Drawing.Size(342, 20);
            this.CompanyPhoneLabel.TabIndex = 85;
            this.CompanyPhoneLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // CompanyNameLabel
            // 
            this.CompanyNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CompanyNameLabel.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Bold);
            this.CompanyNameLabel.Location = new System.Drawing.Point(4, 28);
            this.CompanyNameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.CompanyNameLabel.Name = "CompanyNameLabel";
            this.CompanyNameLabel.Size = new System.Drawing.Size(342, 27);
            this.CompanyNameLabel.TabIndex = 84;
            this.CompanyNameLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // TransactionTypeLabel
            // 
            this.TransactionTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TransactionTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.TransactionTypeLabel.Location = new System.Drawing.Point(3, 95);
            this.TransactionTypeLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.TransactionTypeLabel.Name = "TransactionTypeLabel";
            this.TransactionTypeLabel.Size = new System.Drawing.Size(346, 23);
            this.TransactionTypeLabel.TabIndex = 87;
            this.TransactionTypeLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // PartyAddressLabel
            // 
            this.PartyAddressLabel.AutoSize = true;
            this.PartyAddressLabel.Location = new System.Drawing.Point(7, 173);
            this.PartyAddressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.PartyAddressLabel.Name = "PartyAddressLabel";
            this.PartyAddressLabel.Size = new System.Drawing.Size(66, 15);
            this.PartyAddressLabel.TabIndex = 95;
            this.PartyAddressLabel.Text = "No address";
            // 
            // PartyPhoneLabel
            // 
            this.PartyPhoneLabel.AutoSize = true;
            this.PartyPhoneLabel.Location = new System.Drawing.Point(7, 188);
            this.PartyPhoneLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.PartyPhoneLabel.Name = "PartyPhoneLabel";
            this.PartyPhoneLabel.Size = new System.Drawing.Size(107, 15);
            this.PartyPhoneLabel.TabIndex = 94;
            this.PartyPhoneLabel.Text = "No Phone Number";
            // 
            // PartyNameLabel
            // 
            this.PartyNameLabel.AutoSize = true;
            this.PartyNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.PartyNameLabel.Location = new System.Drawing.Point(7, 158);
            this.PartyNameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.PartyNameLabel.Name = "PartyNameLabel";
            this.PartyNameLabel.Size = new System.Drawing.Size(106, 13);
            this.PartyNameLabel.TabIndex = 93;
            this.PartyNameLabel.Text = "Walk in Customer";
            // 
            // StaffNameLabel
            // 
            this.StaffNameLabel.AutoSize = true;
            this.StaffNameLabel.Location = new System.Drawing.Point(7, 246);
            this.StaffNameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StaffNameLabel.Name = "StaffNameLabel";
            this.StaffNameLabel.Size = new System.Drawing.Size(139, 15);
            this.StaffNameLabel.TabIndex = 92;
            this.StaffNameLabel.Text = "User Firstname Lastname";
            // 
            // TransactionDateLabel
            // 
            this.TransactionDateLabel.AutoSize = true;
            this.TransactionDateLabel.Location = new System.Drawing.Point(7, 231);
            this.TransactionDateLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.TransactionDateLabel.Name = "TransactionDateLabel";
            this.TransactionDateLabel.Size = new System.Drawing.Size(83, 15);
            this.TransactionDateLabel.TabIndex = 91;
            this.TransactionDateLabel.Text = "Date and Time";
            // 
            // TransactionIDLabel
            // 
            this.TransactionIDLabel.AutoSize = true;
            this.TransactionIDLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.TransactionIDLabel.Location = new System.Drawing.Point(7, 216);
            this.TransactionIDLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.TransactionIDLabel.Name = "TransactionIDLabel";
            this.TransactionIDLabel.Size = new System.Drawing.Size(35, 13);
            this.TransactionIDLabel.TabIndex = 90;
            this.TransactionIDLabel.Text = "1005";
            // 
            // Explanationlabel
            // 
            this.Explanationlabel.AutoSize = true;
            this.Explanationlabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Explanationlabel.Location = new System.Drawing.Point(21, 385);
            this.Explanationlabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Explanationlabel.Name = "Explanationlabel";
            this.Explanationlabel.Size = new System.Drawing.Size(69, 15);
            this.Explanationlabel.TabIndex = 80;
            this.Explanationlabel.Text = "Explanation";
            // 
            // ReceiptFooterLabel
            // 
            this.ReceiptFooterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ReceiptFooterLabel.Location = new System.Drawing.Point(7, 469);
            this.ReceiptFooterLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ReceiptFooterLabel.Name = "ReceiptFooterLabel";
            this.ReceiptFooterLabel.Size = new System.Drawing.Size(343, 17);
            this.ReceiptFooterLabel.TabIndex = 96;
            this.ReceiptFooterLabel.Text = "Thank you for your patronage";
            this.ReceiptFooterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Button2
            // 
            this.Button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Button2.Location = new System.Drawing.Point(244, 490);
            this.Button2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Button2.Name = "Button2";
            this.Button2.Size = new System.Drawing.Size(88, 27);
            this.Button2.TabIndex = 98;
            this.Button2.Text = "Close";
            this.Button2.UseVisualStyleBackColor = true;
            this.Button2.Click += new System.EventHandler(this.Button2_Click);
            // 
            // Button1
            // 
            this.Button1.Location = new System.Drawing.Point(29, 490);
            this.Button1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Button1.Name = "Button1";
            this.Button1.Size = new System.Drawing.Size(88, 27);
            this.Button1.TabIndex = 97;
            this.Button1.Text = "Print";
            this.Button1.UseVisualStyleBackColor = true;
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // TransactionStatusLabel
            // 
            this.TransactionStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TransactionStatusLabel.Font = new System.Drawing.Font("Rockwell Extra Bold", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.TransactionStatusLabel.ForeColor = System.Drawing.Color.Red;
            this.TransactionStatusLabel.Location = new System.Drawing.Point(8, 128);
            this.TransactionStatusLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.TransactionStatusLabel.Name = "TransactionStatusLabel";
            this.TransactionStatusLabel.Size = new System.Drawing.Size(346, 30);
            this.TransactionStatusLabel.TabIndex = 99;
            this.TransactionStatusLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // MonetaryTransactionView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.TransactionStatusLabel);
            this.Controls.Add(this.ReceiptFooterLabel);
            this.Controls.Add(this.Button2);
            this.Controls.Add(this.Button1);
            this.Controls.Add(this.PartyAddressLabel);
            this.Controls.Add(this.PartyPhoneLabel);
            this.Controls.Add(this.PartyNameLabel);
            this.Controls.Add(this.StaffNameLabel);
            this.Controls.Add(this.TransactionDateLabel);
            this.Controls.Add(this.TransactionIDLabel);
            this.Controls.Add(this.CompanyAffiliationLabel);
            this.Controls.Add(this.CompanyAddressLabel);
            this.Controls.Add(this.CompanyPhoneLabel);
            this.Controls.Add(this.CompanyNameLabel);
            this.Controls.Add(this.TransactionTypeLabel);
            this.Controls.Add(this.ReferenceTransactionLabel);
            this.Controls.Add(this.Explanationlabel);
            this.Controls.Add(this.AccountLabel);
            this.Controls.Add(this.AmountLabel);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "MonetaryTransactionView";
            this.Size = new System.Drawing.Size(354, 533);
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    internal System.Windows.Forms.Label ReferenceTransactionLabel;
    internal System.Windows.Forms.Label AccountLabel;
    internal System.Windows.Forms.ToolTip ToolTip1;
    internal System.Windows.Forms.Label AmountLabel;
    internal System.Windows.Forms.Label CompanyAffiliationLabel;
    internal System.Windows.Forms.Label CompanyAddressLabel;
    internal System.Windows.Forms.Label CompanyPhoneLabel;
    internal System.Windows.Forms.Label CompanyNameLabel;
    internal System.Windows.Forms.Label TransactionTypeLabel;
    internal System.Windows.Forms.Label PartyAddressLabel;
    internal System.Windows.Forms.Label PartyPhoneLabel;
    internal System.Windows.Forms.Label PartyNameLabel;
    internal System.Windows.Forms.Label StaffNameLabel;
    internal System.Windows.Forms.Label TransactionDateLabel;
    internal System.Windows.Forms.Label TransactionIDLabel;
    internal System.Windows.Forms.Label Explanationlabel;
    internal System.Windows.Forms.Label ReceiptFooterLabel;
    internal System.Windows.Forms.Button Button2;
    internal System.Windows.Forms.Button Button1;
        internal System.Windows.Forms.Label TransactionStatusLabel;

        #endregion
}
