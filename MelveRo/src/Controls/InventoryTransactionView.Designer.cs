namespace MelveRo.Controls
{
    partial class InventoryTransactionView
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
            this.CompanyNameLabel = new System.Windows.Forms.Label();
            this.CompanyAddressLabel = new System.Windows.Forms.Label();
            this.CompanyPhoneLabel = new System.Windows.Forms.Label();
            this.TransactionTypeLabel = new System.Windows.Forms.Label();
            this.PartyNameLabel = new System.Windows.Forms.Label();
            this.TransactionIDLabel = new System.Windows.Forms.Label();
            this.StaffNameLabel = new System.Windows.Forms.Label();
            this.TransactionDateLabel = new System.Windows.Forms.Label();
            this.TransactionStatusLabel = new System.Windows.Forms.Label();
            this.NoteLabel = new System.Windows.Forms.Label();
            this.ItemsDgv = new System.Windows.Forms.DataGridView();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QuantityColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PriceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DiscountColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AmountLabel = new System.Windows.Forms.Label();
            this.ReceiptFooterLabel = new System.Windows.Forms.Label();
            this.PrintButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ItemsDgv)).BeginInit();
            this.SuspendLayout();
            // 
            // CompanyNameLabel
            // 
            this.CompanyNameLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.CompanyNameLabel.Location = new System.Drawing.Point(10, 10);
            this.CompanyNameLabel.Name = "CompanyNameLabel";
            this.CompanyNameLabel.Size = new System.Drawing.Size(500, 25);
            this.CompanyNameLabel.TabIndex = 0;
            this.CompanyNameLabel.Text = "Company Name";
            this.CompanyNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CompanyAddressLabel
            // 
            this.CompanyAddressLabel.Location = new System.Drawing.Point(10, 35);
            this.CompanyAddressLabel.Name = "CompanyAddressLabel";
            this.CompanyAddressLabel.Size = new System.Drawing.Size(500, 20);
            this.CompanyAddressLabel.TabIndex = 1;
            this.CompanyAddressLabel.Text = "Address";
            this.CompanyAddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CompanyPhoneLabel
            // 
            this.CompanyPhoneLabel.Location = new System.Drawing.Point(10, 55);
            this.CompanyPhoneLabel.Name = "CompanyPhoneLabel";
            this.CompanyPhoneLabel.Size = new System.Drawing.Size(500, 20);
            this.CompanyPhoneLabel.TabIndex = 2;
            this.CompanyPhoneLabel.Text = "Phone";
            this.CompanyPhoneLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TransactionTypeLabel
            // 
            this.TransactionTypeLabel.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            this.TransactionTypeLabel.Location = new System.Drawing.Point(10, 80);
            this.TransactionTypeLabel.Name = "TransactionTypeLabel";
            this.TransactionTypeLabel.Size = new System.Drawing.Size(500, 22);
            this.TransactionTypeLabel.TabIndex = 3;
            this.TransactionTypeLabel.Text = "Transaction";
            this.TransactionTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PartyNameLabel
            // 
            this.PartyNameLabel.Location = new System.Drawing.Point(10, 108);
            this.PartyNameLabel.Name = "PartyNameLabel";
            this.PartyNameLabel.Size = new System.Drawing.Size(300, 20);
            this.PartyNameLabel.TabIndex = 4;
            this.PartyNameLabel.Text = "Party";
            // 
            // TransactionIDLabel
            // 
            this.TransactionIDLabel.Location = new System.Drawing.Point(320, 108);
            this.TransactionIDLabel.Name = "TransactionIDLabel";
            this.TransactionIDLabel.Size = new System.Drawing.Size(190, 20);
            this.TransactionIDLabel.TabIndex = 5;
            this.TransactionIDLabel.Text = "ID";
            this.TransactionIDLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StaffNameLabel
            // 
            this.StaffNameLabel.Location = new System.Drawing.Point(10, 130);
            this.StaffNameLabel.Name = "StaffNameLabel";
            this.StaffNameLabel.Size = new System.Drawing.Size(300, 20);
            this.StaffNameLabel.TabIndex = 6;
            this.StaffNameLabel.Text = "Staff";
            // 
            // TransactionDateLabel
            // 
            this.TransactionDateLabel.Location = new System.Drawing.Point(320, 130);
            this.TransactionDateLabel.Name = "TransactionDateLabel";
            this.TransactionDateLabel.Size = new System.Drawing.Size(190, 20);
            this.TransactionDateLabel.TabIndex = 7;
            this.TransactionDateLabel.Text = "Date and Time";
            this.TransactionDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TransactionStatusLabel
            // 
            this.TransactionStatusLabel.Location = new System.Drawing.Point(10, 152);
            this.TransactionStatusLabel.Name = "TransactionStatusLabel";
            this.TransactionStatusLabel.Size = new System.Drawing.Size(300, 20);
            this.TransactionStatusLabel.TabIndex = 8;
            this.TransactionStatusLabel.Text = "Status";
            // 
            // NoteLabel
            // 
            this.NoteLabel.Location = new System.Drawing.Point(320, 152);
            this.NoteLabel.Name = "NoteLabel";
            this.NoteLabel.Size = new System.Drawing.Size(190, 20);
            this.NoteLabel.TabIndex = 9;
            this.NoteLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ItemsDgv
            // 
            this.ItemsDgv.AllowUserToAddRows = false;
            this.ItemsDgv.AllowUserToDeleteRows = false;
            this.ItemsDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.NameColumn, this.QuantityColumn, this.PriceColumn, this.DiscountColumn, this.TotalColumn });
            this.ItemsDgv.Location = new System.Drawing.Point(10, 178);
            this.ItemsDgv.Name = "ItemsDgv";
            this.ItemsDgv.ReadOnly = true;
            this.ItemsDgv.RowHeadersVisible = false;
            this.ItemsDgv.Size = new System.Drawing.Size(500, 250);
            this.ItemsDgv.TabIndex = 10;
            // 
            // NameColumn
            // 
            this.NameColumn.DataPropertyName = "Name";
            this.NameColumn.HeaderText = "Item";
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.Width = 180;
            // 
            // QuantityColumn
            // 
            this.QuantityColumn.DataPropertyName = "Quantity";
            this.QuantityColumn.HeaderText = "Qty";
            this.QuantityColumn.Name = "QuantityColumn";
            this.QuantityColumn.Width = 60;
            // 
            // PriceColumn
            // 
            this.PriceColumn.DataPropertyName = "UnitPrice";
            this.PriceColumn.DefaultCellStyle.Format = "N2";
            this.PriceColumn.HeaderText = "Price";
            this.PriceColumn.Name = "PriceColumn";
            this.PriceColumn.Width = 80;
            // 
            // DiscountColumn
            // 
            this.DiscountColumn.DataPropertyName = "TotalDiscount";
            this.DiscountColumn.DefaultCellStyle.Format = "N2";
            this.DiscountColumn.HeaderText = "Discount";
            this.DiscountColumn.Name = "DiscountColumn";
            this.DiscountColumn.Width = 80;
            // 
            // TotalColumn
            // 
            this.TotalColumn.DataPropertyName = "LineTotal";
            this.TotalColumn.DefaultCellStyle.Format = "N2";
            this.TotalColumn.HeaderText = "Total";
            this.TotalColumn.Name = "TotalColumn";
            this.TotalColumn.Width = 90;
            // 
            // AmountLabel
            // 
            this.AmountLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.AmountLabel.Location = new System.Drawing.Point(310, 435);
            this.AmountLabel.Name = "AmountLabel";
            this.AmountLabel.Size = new System.Drawing.Size(200, 25);
            this.AmountLabel.TabIndex = 11;
            this.AmountLabel.Text = "Amount";
            this.AmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ReceiptFooterLabel
            // 
            this.ReceiptFooterLabel.Location = new System.Drawing.Point(10, 465);
            this.ReceiptFooterLabel.Name = "ReceiptFooterLabel";
            this.ReceiptFooterLabel.Size = new System.Drawing.Size(500, 20);
            this.ReceiptFooterLabel.TabIndex = 12;
            this.ReceiptFooterLabel.Text = "Thank you for your patronage";
            this.ReceiptFooterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PrintButton
            // 
            this.PrintButton.Location = new System.Drawing.Point(310, 495);
            this.PrintButton.Name = "PrintButton";
            this.PrintButton.Size = new System.Drawing.Size(95, 30);
            this.PrintButton.TabIndex = 13;
            this.PrintButton.Text = "Print";
            this.PrintButton.Click += new System.EventHandler(this.PrintButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Location = new System.Drawing.Point(415, 495);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(95, 30);
            this.CloseButton.TabIndex = 14;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // InventoryTransactionView
            // 
            this.Controls.Add(this.CompanyNameLabel);
            this.Controls.Add(this.CompanyAddressLabel);
            this.Controls.Add(this.CompanyPhoneLabel);
            this.Controls.Add(this.TransactionTypeLabel);
            this.Controls.Add(this.PartyNameLabel);
            this.Controls.Add(this.TransactionIDLabel);
            this.Controls.Add(this.StaffNameLabel);
            this.Controls.Add(this.TransactionDateLabel);
            this.Controls.Add(this.TransactionStatusLabel);
            this.Controls.Add(this.NoteLabel);
            this.Controls.Add(this.ItemsDgv);
            this.Controls.Add(this.AmountLabel);
            this.Controls.Add(this.ReceiptFooterLabel);
            this.Controls.Add(this.PrintButton);
            this.Controls.Add(this.CloseButton);
            this.Name = "InventoryTransactionView";
            this.Size = new System.Drawing.Size(520, 535);
            ((System.ComponentModel.ISupportInitialize)(this.ItemsDgv)).EndInit();
            this.ResumeLayout(false);
        }

        internal System.Windows.Forms.Label CompanyNameLabel;
        internal System.Windows.Forms.Label CompanyAddressLabel;
        internal System.Windows.Forms.Label CompanyPhoneLabel;
        internal System.Windows.Forms.Label TransactionTypeLabel;
        internal System.Windows.Forms.Label PartyNameLabel;
        internal System.Windows.Forms.Label TransactionIDLabel;
        internal System.Windows.Forms.Label StaffNameLabel;
        internal System.Windows.Forms.Label TransactionDateLabel;
        internal System.Windows.Forms.Label TransactionStatusLabel;
        internal System.Windows.Forms.Label NoteLabel;
        internal System.Windows.Forms.DataGridView ItemsDgv;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn QuantityColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PriceColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn DiscountColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TotalColumn;
        internal System.Windows.Forms.Label AmountLabel;
        internal System.Windows.Forms.Label ReceiptFooterLabel;
        internal System.Windows.Forms.Button PrintButton;
        internal System.Windows.Forms.Button CloseButton;
    }
}
