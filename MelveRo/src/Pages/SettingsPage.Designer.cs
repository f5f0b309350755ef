namespace MelveRo.Pages
{
    partial class SettingsPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            GroupBox5 = new System.Windows.Forms.GroupBox();
            Label9 = new System.Windows.Forms.Label();
            PickUpPrintOptionComboBox = new System.Windows.Forms.ComboBox();
            Label8 = new System.Windows.Forms.Label();
            CashPrintOptionComboBox = new System.Windows.Forms.ComboBox();
            Label7 = new System.Windows.Forms.Label();
            SalesPrintOptionComboBox = new System.Windows.Forms.ComboBox();
            Label6 = new System.Windows.Forms.Label();
            DefaultPrintOptionComboBox = new System.Windows.Forms.ComboBox();
            GroupBox4 = new System.Windows.Forms.GroupBox();
            EnableCashierTransferCheckBox = new System.Windows.Forms.CheckBox();
            EnableCashierPaymentCheckBox = new System.Windows.Forms.CheckBox();
            AllowUsersToViewHistoryCheckBox = new System.Windows.Forms.CheckBox();
            AllowUsersToviewOwnTotalsCheckBox = new System.Windows.Forms.CheckBox();
            GroupBox2 = new System.Windows.Forms.GroupBox();
            AllowUsersToUpdateInventoryQtyCheckBox = new System.Windows.Forms.CheckBox();
            RoundUpPriceCheckBox = new System.Windows.Forms.CheckBox();
            AllowNegativeInventoryCheckBox = new System.Windows.Forms.CheckBox();
            AllowSellExpiredCheckBox = new System.Windows.Forms.CheckBox();
            GroupBox7 = new System.Windows.Forms.GroupBox();
            ShowItemsInUnpaidCheckBox = new System.Windows.Forms.CheckBox();
            PrintReceiptCheckBox = new System.Windows.Forms.CheckBox();
            ShowCustomerBalanceCheckBox = new System.Windows.Forms.CheckBox();
            ShowBarcodeInPaidCheckBox = new System.Windows.Forms.CheckBox();
            ShowItemsInPaidCheckBox = new System.Windows.Forms.CheckBox();
            ShowBarcodeInUnpaidCheckBox = new System.Windows.Forms.CheckBox();
            GroupBox1 = new System.Windows.Forms.GroupBox();
            Label10 = new System.Windows.Forms.Label();
            AllowedShortageTextBox = new System.Windows.Forms.TextBox();
            CloseWithShortageCheckBox = new System.Windows.Forms.CheckBox();
            EnableDiscountCheckBox = new System.Windows.Forms.CheckBox();
            EnableWholesaleCheckBox = new System.Windows.Forms.CheckBox();
            EnableCopaymentCheckBox = new System.Windows.Forms.CheckBox();
            EnableReturnsCheckBox = new System.Windows.Forms.CheckBox();
            AdminIsTrustedCheckBox = new System.Windows.Forms.CheckBox();
            EnableFullTrustCheckBox = new System.Windows.Forms.CheckBox();
            GroupBox3 = new System.Windows.Forms.GroupBox();
            HideCustomerHxCheckBox = new System.Windows.Forms.CheckBox();
            UpdateProductDetailsOnPurchaseCheckBox = new System.Windows.Forms.CheckBox();
            AllowDispenserToMakePurchaseCheckBox = new System.Windows.Forms.CheckBox();
            Button9 = new System.Windows.Forms.Button();
            Button8 = new System.Windows.Forms.Button();
            GroupBox5.SuspendLayout();
            GroupBox4.SuspendLayout();
            GroupBox2.SuspendLayout();
            GroupBox7.SuspendLayout();
            GroupBox1.SuspendLayout();
            GroupBox3.SuspendLayout();
            SuspendLayout();
            // 
            // GroupBox5
            // 
            GroupBox5.Controls.Add(Label9);
            GroupBox5.Controls.Add(PickUpPrintOptionComboBox);
            GroupBox5.Controls.Add(Label8);
            GroupBox5.Controls.Add(CashPrintOptionComboBox);
            GroupBox5.Controls.Add(Label7);
            GroupBox5.Controls.Add(SalesPrintOptionComboBox);
            GroupBox5.Controls.Add(Label6);
            GroupBox5.Controls.Add(DefaultPrintOptionComboBox);
            GroupBox5.Location = new System.Drawing.Point(287, 267);
            GroupBox5.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox5.Name = "GroupBox5";
            GroupBox5.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox5.Size = new System.Drawing.Size(252, 207);
            GroupBox5.TabIndex = 23;
            GroupBox5.TabStop = false;
            GroupBox5.Text = "Printing Preferences";
            // 
            // Label9
            // 
            Label9.AutoSize = true;
            Label9.Location = new System.Drawing.Point(8, 163);
            Label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            Label9.Name = "Label9";
            Label9.Size = new System.Drawing.Size(47, 15);
            Label9.TabIndex = 7;
            Label9.Text = "Pick Up";
            // 
            // PickUpPrintOptionComboBox
            // 
            PickUpPrintOptionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            PickUpPrintOptionComboBox.FormattingEnabled = true;
            PickUpPrintOptionComboBox.Items.AddRange(new object[] { "Custom", "Print 1", "Print 2", "Do not Print" });
            PickUpPrintOptionComboBox.Location = new System.Drawing.Point(66, 163);
            PickUpPrintOptionComboBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            PickUpPrintOptionComboBox.Name = "PickUpPrintOptionComboBox";
            PickUpPrintOptionComboBox.Size = new System.Drawing.Size(140, 23);
            PickUpPrintOptionComboBox.TabIndex = 6;
            // 
            // Label8
            // 
            Label8.AutoSize = true;
            Label8.Location = new System.Drawing.Point(8, 123);
            Label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            Label8.Name = "Label8";
            Label8.Size = new System.Drawing.Size(78, 15);
            Label8.TabIndex = 5;
            Label8.Text = "Cash Register";
            // 
            // CashPrintOptionComboBox
            // 
            CashPrintOptionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CashPrintOptionComboBox.FormattingEnabled = true;
            CashPrintOptionComboBox.Items.AddRange(new object[] { "Custom", "Print 1", "Print 2", "Do not Print" });
            CashPrintOptionComboBox.Location = new System.Drawing.Point(99, 123);
            CashPrintOptionComboBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            CashPrintOptionComboBox.Name = "CashPrintOptionComboBox";
            CashPrintOptionComboBox.Size = new System.Drawing.Size(140, 23);
            CashPrintOptionComboBox.TabIndex = 4;
            // 
            // Label7
            // 
            Label7.AutoSize = true;
            Label7.Location = new System.Drawing.Point(8, 83);
            Label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            Label7.Name = "Label7";
            Label7.Size = new System.Drawing.Size(33, 15);
            Label7.TabIndex = 3;
            Label7.Text = "Sales";
            // 
            // SalesPrintOptionComboBox
            // 
            SalesPrintOptionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            SalesPrintOptionComboBox.FormattingEnabled = true;
            SalesPrintOptionComboBox.Items.AddRange(new object[] { "Custom", "Print 1", "Print 2", "Do not Print" });
            SalesPrintOptionComboBox.Location = new System.Drawing.Point(52, 80);
            SalesPrintOptionComboBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            SalesPrintOptionComboBox.Name = "SalesPrintOptionComboBox";
            SalesPrintOptionComboBox.Size = new System.Drawing.Size(140, 23);
            SalesPrintOptionComboBox.TabIndex = 2;
            // 
            // Label6
            // 
            Label6.AutoSize = true;
            Label6.Location = new System.Drawing.Point(8, 36);
            Label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            Label6.Name = "Label6";
            Label6.Size = new System.Drawing.Size(45, 15);
            Label6.TabIndex = 1;
            Label6.Text = "Default";
            // 
            // DefaultPrintOptionComboBox
            // 
            DefaultPrintOptionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            DefaultPrintOptionComboBox.FormattingEnabled = true;
            DefaultPrintOptionComboBox.Items.AddRange(new object[] { "Custom", "Print 1", "Print 2", "Do not Print" });
            DefaultPrintOptionComboBox.Location = new System.Drawing.Point(62, 36);
            DefaultPrintOptionComboBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            DefaultPrintOptionComboBox.Name = "DefaultPrintOptionComboBox";
            DefaultPrintOptionComboBox.Size = new System.Drawing.Size(140, 23);
            DefaultPrintOptionComboBox.TabIndex = 0;
            // 
            // GroupBox4
            // 
            GroupBox4.Controls.Add(EnableCashierTransferCheckBox);
            GroupBox4.Controls.Add(EnableCashierPaymentCheckBox);
            GroupBox4.Controls.Add(AllowUsersToViewHistoryCheckBox);
            GroupBox4.Controls.Add(AllowUsersToviewOwnTotalsCheckBox);
            GroupBox4.Location = new System.Drawing.Point(287, 47);
            GroupBox4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox4.Name = "GroupBox4";
            GroupBox4.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox4.Size = new System.Drawing.Size(252, 212);
            GroupBox4.TabIndex = 24;
            GroupBox4.TabStop = false;
            GroupBox4.Text = "User Limits";
            // 
            // EnableCashierTransferCheckBox
            // 
            EnableCashierTransferCheckBox.AutoSize = true;
            EnableCashierTransferCheckBox.Location = new System.Drawing.Point(31, 129);
            EnableCashierTransferCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            EnableCashierTransferCheckBox.Name = "EnableCashierTransferCheckBox";
            EnableCashierTransferCheckBox.Size = new System.Drawing.Size(163, 19);
            EnableCashierTransferCheckBox.TabIndex = 5;
            EnableCashierTransferCheckBox.Text = "Enable Transfer by Cashier";
            EnableCashierTransferCheckBox.UseVisualStyleBackColor = true;
            // 
            // EnableCashierPaymentCheckBox
            // 
            EnableCashierPaymentCheckBox.AutoSize = true;
            EnableCashierPaymentCheckBox.Location = new System.Drawing.Point(31, 96);
            EnableCashierPaymentCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            EnableCashierPaymentCheckBox.Name = "EnableCashierPaymentCheckBox";
            EnableCashierPaymentCheckBox.Size = new System.Drawing.Size(169, 19);
            EnableCashierPaymentCheckBox.TabIndex = 4;
            EnableCashierPaymentCheckBox.Text = "Enable Payment by Cashier";
            EnableCashierPaymentCheckBox.UseVisualStyleBackColor = true;
            // 
            // AllowUsersToViewHistoryCheckBox
            // 
            AllowUsersToViewHistoryCheckBox.AutoSize = true;
            AllowUsersToViewHistoryCheckBox.Location = new System.Drawing.Point(31, 62);
            AllowUsersToViewHistoryCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            AllowUsersToViewHistoryCheckBox.Name = "AllowUsersToViewHistoryCheckBox";
            AllowUsersToViewHistoryCheckBox.Size = new System.Drawing.Size(170, 19);
            AllowUsersToViewHistoryCheckBox.TabIndex = 3;
            AllowUsersToViewHistoryCheckBox.Text = "Allow Users to View History";
            AllowUsersToViewHistoryCheckBox.UseVisualStyleBackColor = true;
            // 
            // AllowUsersToviewOwnTotalsCheckBox
            // 
            AllowUsersToviewOwnTotalsCheckBox.AutoSize = true;
            AllowUsersToviewOwnTotalsCheckBox.Location = new System.Drawing.Point(31, 28);
            AllowUsersToviewOwnTotalsCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            AllowUsersToviewOwnTotalsCheckBox.Name = "AllowUsersToviewOwnTotalsCheckBox";
            AllowUsersToviewOwnTotalsCheckBox.Size = new System.Drawing.Size(190, 19);
            AllowUsersToviewOwnTotalsCheckBox.TabIndex = 0;
            AllowUsersToviewOwnTotalsCheckBox.Text = "Allow Users to View Own Totals";
            AllowUsersToviewOwnTotalsCheckBox.UseVisualStyleBackColor = true;
            // 
            // GroupBox2
            // 
            GroupBox2.Controls.Add(AllowUsersToUpdateInventoryQtyCheckBox);
            GroupBox2.Controls.Add(RoundUpPriceCheckBox);
            GroupBox2.Controls.Add(AllowNegativeInventoryCheckBox);
            GroupBox2.Controls.Add(AllowSellExpiredCheckBox);
            GroupBox2.Location = new System.Drawing.Point(7, 332);
            GroupBox2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox2.Name = "GroupBox2";
            GroupBox2.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox2.Size = new System.Drawing.Size(272, 142);
            GroupBox2.TabIndex = 22;
            GroupBox2.TabStop = false;
            GroupBox2.Text = "Inventory Settings";
            // 
            // AllowUsersToUpdateInventoryQtyCheckBox
            // 
            AllowUsersToUpdateInventoryQtyCheckBox.AutoSize = true;
            AllowUsersToUpdateInventoryQtyCheckBox.Location = new System.Drawing.Point(15, 104);
            AllowUsersToUpdateInventoryQtyCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            AllowUsersToUpdateInventoryQtyCheckBox.Name = "AllowUsersToUpdateInventoryQtyCheckBox";
            AllowUsersToUpdateInventoryQtyCheckBox.Size = new System.Drawing.Size(251, 19);
            AllowUsersToUpdateInventoryQtyCheckBox.TabIndex = 11;
            AllowUsersToUpdateInventoryQtyCheckBox.Text = "Allow Users to update Inventory Quantities";
            AllowUsersToUpdateInventoryQtyCheckBox.UseVisualStyleBackColor = true;
            // 
            // RoundUpPriceCheckBox
            // 
            RoundUpPriceCheckBox.AutoSize = true;
            RoundUpPriceCheckBox.Location = new System.Drawing.Point(15, 79);
            RoundUpPriceCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            RoundUpPriceCheckBox.Name = "RoundUpPriceCheckBox";
            RoundUpPriceCheckBox.Size = new System.Drawing.Size(220, 19);
            RoundUpPriceCheckBox.TabIndex = 10;
            RoundUpPriceCheckBox.Text = "Round Up Prices on Inventory Create";
            RoundUpPriceCheckBox.UseVisualStyleBackColor = true;
            // 
            // AllowNegativeInventoryCheckBox
            // 
            AllowNegativeInventoryCheckBox.AutoSize = true;
            AllowNegativeInventoryCheckBox.Location = new System.Drawing.Point(16, 29);
            AllowNegativeInventoryCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            AllowNegativeInventoryCheckBox.Name = "AllowNegativeInventoryCheckBox";
            AllowNegativeInventoryCheckBox.Size = new System.Drawing.Size(159, 19);
            AllowNegativeInventoryCheckBox.TabIndex = 7;
            AllowNegativeInventoryCheckBox.Text = "Allow Negative Inventory";
            AllowNegativeInventoryCheckBox.UseVisualStyleBackColor = true;
            // 
            // AllowSellExpiredCheckBox
            // 
            AllowSellExpiredCheckBox.AutoSize = true;
            AllowSellExpiredCheckBox.Location = new System.Drawing.Point(15, 54);
            AllowSellExpiredCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            AllowSellExpiredCheckBox.Name = "AllowSellExpiredCheckBox";
            AllowSellExpiredCheckBox.Size = new System.Drawing.Size(182, 19);
            AllowSellExpiredCheckBox.TabIndex = 6;
            AllowSellExpiredCheckBox.Text = "Allow Selling of Expired Items";
            AllowSellExpiredCheckBox.UseVisualStyleBackColor = true;
            // 
            // GroupBox7
            // 
            GroupBox7.Controls.Add(ShowItemsInUnpaidCheckBox);
            GroupBox7.Controls.Add(PrintReceiptCheckBox);
            GroupBox7.Controls.Add(ShowCustomerBalanceCheckBox);
            GroupBox7.Controls.Add(ShowBarcodeInPaidCheckBox);
            GroupBox7.Controls.Add(ShowItemsInPaidCheckBox);
            GroupBox7.Controls.Add(ShowBarcodeInUnpaidCheckBox);
            GroupBox7.Location = new System.Drawing.Point(547, 47);
            GroupBox7.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox7.Name = "GroupBox7";
            GroupBox7.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox7.Size = new System.Drawing.Size(252, 212);
            GroupBox7.TabIndex = 20;
            GroupBox7.TabStop = false;
            GroupBox7.Text = "Ticket Settings";
            // 
            // ShowItemsInUnpaidCheckBox
            // 
            ShowItemsInUnpaidCheckBox.AutoSize = true;
            ShowItemsInUnpaidCheckBox.Location = new System.Drawing.Point(20, 37);
            ShowItemsInUnpaidCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ShowItemsInUnpaidCheckBox.Name = "ShowItemsInUnpaidCheckBox";
            ShowItemsInUnpaidCheckBox.Size = new System.Drawing.Size(183, 19);
            ShowItemsInUnpaidCheckBox.TabIndex = 19;
            ShowItemsInUnpaidCheckBox.Text = "Show Items In Unpaid Receipt";
            ShowItemsInUnpaidCheckBox.UseVisualStyleBackColor = true;
            // 
            // PrintReceiptCheckBox
            // 
            PrintReceiptCheckBox.AutoSize = true;
            PrintReceiptCheckBox.Location = new System.Drawing.Point(20, 162);
            PrintReceiptCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            PrintReceiptCheckBox.Name = "PrintReceiptCheckBox";
            PrintReceiptCheckBox.Size = new System.Drawing.Size(169, 19);
            PrintReceiptCheckBox.TabIndex = 16;
            PrintReceiptCheckBox.Text = "Print Receipt with Payment";
            PrintReceiptCheckBox.UseVisualStyleBackColor = true;
            // 
            // ShowCustomerBalanceCheckBox
            // 
            ShowCustomerBalanceCheckBox.AutoSize = true;
            ShowCustomerBalanceCheckBox.Location = new System.Drawing.Point(20, 137);
            ShowCustomerBalanceCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ShowCustomerBalanceCheckBox.Name = "ShowCustomerBalanceCheckBox";
            ShowCustomerBalanceCheckBox.Size = new System.Drawing.Size(215, 19);
            ShowCustomerBalanceCheckBox.TabIndex = 16;
            ShowCustomerBalanceCheckBox.Text = "Show Customer Balance On Receipt";
            ShowCustomerBalanceCheckBox.UseVisualStyleBackColor = true;
            // 
            // ShowBarcodeInPaidCheckBox
            // 
            ShowBarcodeInPaidCheckBox.AutoSize = true;
            ShowBarcodeInPaidCheckBox.Location = new System.Drawing.Point(20, 112);
            ShowBarcodeInPaidCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ShowBarcodeInPaidCheckBox.Name = "ShowBarcodeInPaidCheckBox";
            ShowBarcodeInPaidCheckBox.Size = new System.Drawing.Size(182, 19);
            ShowBarcodeInPaidCheckBox.TabIndex = 16;
            ShowBarcodeInPaidCheckBox.Text = "Show Barcode In Paid Receipt";
            ShowBarcodeInPaidCheckBox.UseVisualStyleBackColor = true;
            // 
            // ShowItemsInPaidCheckBox
            // 
            ShowItemsInPaidCheckBox.AutoSize = true;
            ShowItemsInPaidCheckBox.Location = new System.Drawing.Point(20, 62);
            ShowItemsInPaidCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ShowItemsInPaidCheckBox.Name = "ShowItemsInPaidCheckBox";
            ShowItemsInPaidCheckBox.Size = new System.Drawing.Size(168, 19);
            ShowItemsInPaidCheckBox.TabIndex = 20;
            ShowItemsInPaidCheckBox.Text = "Show Items In Paid Receipt";
            ShowItemsInPaidCheckBox.UseVisualStyleBackColor = true;
            // 
            // ShowBarcodeInUnpaidCheckBox
            // 
            ShowBarcodeInUnpaidCheckBox.AutoSize = true;
            ShowBarcodeInUnpaidCheckBox.Location = new System.Drawing.Point(20, 87);
            ShowBarcodeInUnpaidCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ShowBarcodeInUnpaidCheckBox.Name = "ShowBarcodeInUnpaidCheckBox";
            ShowBarcodeInUnpaidCheckBox.Size = new System.Drawing.Size(197, 19);
            ShowBarcodeInUnpaidCheckBox.TabIndex = 18;
            ShowBarcodeInUnpaidCheckBox.Text = "Show Barcode In Unpaid Receipt";
            ShowBarcodeInUnpaidCheckBox.UseVisualStyleBackColor = true;
            // 
            // GroupBox1
            // 
            GroupBox1.Controls.Add(Label10);
            GroupBox1.Controls.Add(AllowedShortageTextBox);
            GroupBox1.Controls.Add(CloseWithShortageCheckBox);
            GroupBox1.Controls.Add(EnableDiscountCheckBox);
            GroupBox1.Controls.Add(EnableWholesaleCheckBox);
            GroupBox1.Controls.Add(EnableCopaymentCheckBox);
            GroupBox1.Controls.Add(EnableReturnsCheckBox);
            GroupBox1.Controls.Add(AdminIsTrustedCheckBox);
            GroupBox1.Controls.Add(EnableFullTrustCheckBox);
            GroupBox1.Location = new System.Drawing.Point(7, 47);
            GroupBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox1.Name = "GroupBox1";
            GroupBox1.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox1.Size = new System.Drawing.Size(272, 279);
            GroupBox1.TabIndex = 21;
            GroupBox1.TabStop = false;
            GroupBox1.Text = "Control";
            // 
            // Label10
            // 
            Label10.AutoSize = true;
            Label10.Location = new System.Drawing.Point(42, 191);
            Label10.Name = "Label10";
            Label10.Size = new System.Drawing.Size(100, 15);
            Label10.TabIndex = 22;
            Label10.Text = "Allowed Shortage";
            // 
            // AllowedShortageTextBox
            // 
            AllowedShortageTextBox.Location = new System.Drawing.Point(147, 191);
            AllowedShortageTextBox.Name = "AllowedShortageTextBox";
            AllowedShortageTextBox.Size = new System.Drawing.Size(100, 23);
            AllowedShortageTextBox.TabIndex = 21;
            // 
            // CloseWithShortageCheckBox
            // 
            CloseWithShortageCheckBox.AutoSize = true;
            CloseWithShortageCheckBox.Location = new System.Drawing.Point(44, 166);
            CloseWithShortageCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            CloseWithShortageCheckBox.Name = "CloseWithShortageCheckBox";
            CloseWithShortageCheckBox.Size = new System.Drawing.Size(131, 19);
            CloseWithShortageCheckBox.TabIndex = 17;
            CloseWithShortageCheckBox.Text = "Close with Shortage";
            CloseWithShortageCheckBox.UseVisualStyleBackColor = true;
            // 
            // EnableDiscountCheckBox
            // 
            EnableDiscountCheckBox.AutoSize = true;
            EnableDiscountCheckBox.Location = new System.Drawing.Point(44, 45);
            EnableDiscountCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            EnableDiscountCheckBox.Name = "EnableDiscountCheckBox";
            EnableDiscountCheckBox.Size = new System.Drawing.Size(111, 19);
            EnableDiscountCheckBox.TabIndex = 15;
            EnableDiscountCheckBox.Text = "Enable Discount";
            EnableDiscountCheckBox.UseVisualStyleBackColor = true;
            // 
            // EnableWholesaleCheckBox
            // 
            EnableWholesaleCheckBox.AutoSize = true;
            EnableWholesaleCheckBox.Location = new System.Drawing.Point(44, 143);
            EnableWholesaleCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            EnableWholesaleCheckBox.Name = "EnableWholesaleCheckBox";
            EnableWholesaleCheckBox.Size = new System.Drawing.Size(118, 19);
            EnableWholesaleCheckBox.TabIndex = 14;
            EnableWholesaleCheckBox.Text = "Enable Wholesale";
            EnableWholesaleCheckBox.UseVisualStyleBackColor = true;
            // 
            // EnableCopaymentCheckBox
            // 
            EnableCopaymentCheckBox.AutoSize = true;
            EnableCopaymentCheckBox.Location = new System.Drawing.Point(44, 20);
            EnableCopaymentCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            EnableCopaymentCheckBox.Name = "EnableCopaymentCheckBox";
            EnableCopaymentCheckBox.Size = new System.Drawing.Size(126, 19);
            EnableCopaymentCheckBox.TabIndex = 14;
            EnableCopaymentCheckBox.Text = "Enable Copayment";
            EnableCopaymentCheckBox.UseVisualStyleBackColor = true;
            // 
            // EnableReturnsCheckBox
            // 
            EnableReturnsCheckBox.AutoSize = true;
            EnableReturnsCheckBox.Location = new System.Drawing.Point(44, 70);
            EnableReturnsCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            EnableReturnsCheckBox.Name = "EnableReturnsCheckBox";
            EnableReturnsCheckBox.Size = new System.Drawing.Size(104, 19);
            EnableReturnsCheckBox.TabIndex = 8;
            EnableReturnsCheckBox.Text = "Enable Returns";
            EnableReturnsCheckBox.UseVisualStyleBackColor = true;
            // 
            // AdminIsTrustedCheckBox
            // 
            AdminIsTrustedCheckBox.AutoSize = true;
            AdminIsTrustedCheckBox.Location = new System.Drawing.Point(44, 120);
            AdminIsTrustedCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            AdminIsTrustedCheckBox.Name = "AdminIsTrustedCheckBox";
            AdminIsTrustedCheckBox.Size = new System.Drawing.Size(144, 19);
            AdminIsTrustedCheckBox.TabIndex = 2;
            AdminIsTrustedCheckBox.Text = "Admin is a Trusted Pro";
            AdminIsTrustedCheckBox.UseVisualStyleBackColor = true;
            // 
            // EnableFullTrustCheckBox
            // 
            EnableFullTrustCheckBox.AutoSize = true;
            EnableFullTrustCheckBox.Location = new System.Drawing.Point(44, 95);
            EnableFullTrustCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            EnableFullTrustCheckBox.Name = "EnableFullTrustCheckBox";
            EnableFullTrustCheckBox.Size = new System.Drawing.Size(153, 19);
            EnableFullTrustCheckBox.TabIndex = 1;
            EnableFullTrustCheckBox.Text = "Enable Full Trust Session";
            EnableFullTrustCheckBox.UseVisualStyleBackColor = true;
            // 
            // GroupBox3
            // 
            GroupBox3.Controls.Add(HideCustomerHxCheckBox);
            GroupBox3.Controls.Add(UpdateProductDetailsOnPurchaseCheckBox);
            GroupBox3.Controls.Add(AllowDispenserToMakePurchaseCheckBox);
            GroupBox3.Location = new System.Drawing.Point(547, 278);
            GroupBox3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox3.Name = "GroupBox3";
            GroupBox3.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            GroupBox3.Size = new System.Drawing.Size(252, 135);
            GroupBox3.TabIndex = 25;
            GroupBox3.TabStop = false;
            GroupBox3.Text = "Purchasing ";
            // 
            // HideCustomerHxCheckBox
            // 
            HideCustomerHxCheckBox.AutoSize = true;
            HideCustomerHxCheckBox.Location = new System.Drawing.Point(16, 80);
            HideCustomerHxCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            HideCustomerHxCheckBox.Name = "HideCustomerHxCheckBox";
            HideCustomerHxCheckBox.Size = new System.Drawing.Size(214, 19);
            HideCustomerHxCheckBox.TabIndex = 13;
            HideCustomerHxCheckBox.Text = "Hide Customer History and Balance";
            HideCustomerHxCheckBox.UseVisualStyleBackColor = true;
            // 
            // UpdateProductDetailsOnPurchaseCheckBox
            // 
            UpdateProductDetailsOnPurchaseCheckBox.AutoSize = true;
            UpdateProductDetailsOnPurchaseCheckBox.Location = new System.Drawing.Point(16, 55);
            UpdateProductDetailsOnPurchaseCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            UpdateProductDetailsOnPurchaseCheckBox.Name = "UpdateProductDetailsOnPurchaseCheckBox";
            UpdateProductDetailsOnPurchaseCheckBox.Size = new System.Drawing.Size(215, 19);
            UpdateProductDetailsOnPurchaseCheckBox.TabIndex = 12;
            UpdateProductDetailsOnPurchaseCheckBox.Text = "Update Product Details on Purchase";
            UpdateProductDetailsOnPurchaseCheckBox.UseVisualStyleBackColor = true;
            // 
            // AllowDispenserToMakePurchaseCheckBox
            // 
            AllowDispenserToMakePurchaseCheckBox.AutoSize = true;
            AllowDispenserToMakePurchaseCheckBox.Location = new System.Drawing.Point(16, 30);
            AllowDispenserToMakePurchaseCheckBox.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            AllowDispenserToMakePurchaseCheckBox.Name = "AllowDispenserToMakePurchaseCheckBox";
            AllowDispenserToMakePurchaseCheckBox.Size = new System.Drawing.Size(207, 19);
            AllowDispenserToMakePurchaseCheckBox.TabIndex = 9;
            AllowDispenserToMakePurchaseCheckBox.Text = "Allow Dispenser to Make Purchase";
            AllowDispenserToMakePurchaseCheckBox.UseVisualStyleBackColor = true;
            // 
            // Button9
            // 
            Button9.Location = new System.Drawing.Point(688, 447);
            Button9.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Button9.Name = "Button9";
            Button9.Size = new System.Drawing.Size(111, 27);
            Button9.TabIndex = 27;
            Button9.Text = "Restore Defaults";
            Button9.UseVisualStyleBackColor = true;
            // 
            // Button8
            // 
            Button8.Location = new System.Drawing.Point(547, 447);
            Button8.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Button8.Name = "Button8";
            Button8.Size = new System.Drawing.Size(111, 27);
            Button8.TabIndex = 26;
            Button8.Text = "Save Changes";
            Button8.UseVisualStyleBackColor = true;
            Button8.Click += new System.EventHandler(Button8_Click);
            // 
            // SettingsPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(Button9);
            Controls.Add(Button8);
            Controls.Add(GroupBox3);
            Controls.Add(GroupBox5);
            Controls.Add(GroupBox4);
            Controls.Add(GroupBox2);
            Controls.Add(GroupBox7);
            Controls.Add(GroupBox1);
            Name = "SettingsPage";
            Size = new System.Drawing.Size(816, 489);
            GroupBox5.ResumeLayout(false);
            GroupBox5.PerformLayout();
            GroupBox4.ResumeLayout(false);
            GroupBox4.PerformLayout();
            GroupBox2.ResumeLayout(false);
            GroupBox2.PerformLayout();
            GroupBox7.ResumeLayout(false);
            GroupBox7.PerformLayout();
            GroupBox1.ResumeLayout(false);
            GroupBox1.PerformLayout();
            GroupBox3.ResumeLayout(false);
            GroupBox3.PerformLayout();
            ResumeLayout(false);
        }

        internal System.Windows.Forms.GroupBox GroupBox5;
        internal System.Windows.Forms.Label Label9;
        internal System.Windows.Forms.ComboBox PickUpPrintOptionComboBox;
        internal System.Windows.Forms.Label Label8;
        internal System.Windows.Forms.ComboBox CashPrintOptionComboBox;
        internal System.Windows.Forms.Label Label7;
        internal System.Windows.Forms.ComboBox SalesPrintOptionComboBox;
        internal System.Windows.Forms.Label Label6;
        internal System.Windows.Forms.ComboBox DefaultPrintOptionComboBox;
        internal System.Windows.Forms.GroupBox GroupBox4;
        internal System.Windows.Forms.CheckBox EnableCashierTransferCheckBox;
        internal System.Windows.Forms.CheckBox EnableCashierPaymentCheckBox;
        internal System.Windows.Forms.CheckBox AllowUsersToViewHistoryCheckBox;
        internal System.Windows.Forms.CheckBox AllowUsersToviewOwnTotalsCheckBox;
        internal System.Windows.Forms.GroupBox GroupBox2;
        internal System.Windows.Forms.CheckBox AllowUsersToUpdateInventoryQtyCheckBox;
        internal System.Windows.Forms.CheckBox RoundUpPriceCheckBox;
        internal System.Windows.Forms.CheckBox AllowNegativeInventoryCheckBox;
        internal System.Windows.Forms.CheckBox AllowSellExpiredCheckBox;
        internal System.Windows.Forms.GroupBox GroupBox7;
        internal System.Windows.Forms.CheckBox ShowItemsInUnpaidCheckBox;
        internal System.Windows.Forms.CheckBox PrintReceiptCheckBox;
        internal System.Windows.Forms.CheckBox ShowCustomerBalanceCheckBox;
        internal System.Windows.Forms.CheckBox ShowBarcodeInPaidCheckBox;
        internal System.Windows.Forms.CheckBox ShowItemsInPaidCheckBox;
        internal System.Windows.Forms.CheckBox ShowBarcodeInUnpaidCheckBox;
        internal System.Windows.Forms.GroupBox GroupBox1;
        internal System.Windows.Forms.Label Label10;
        internal System.Windows.Forms.TextBox AllowedShortageTextBox;
        internal System.Windows.Forms.CheckBox CloseWithShortageCheckBox;
        internal System.Windows.Forms.CheckBox EnableDiscountCheckBox;
        internal System.Windows.Forms.CheckBox EnableWholesaleCheckBox;
        internal System.Windows.Forms.CheckBox EnableCopaymentCheckBox;
        internal System.Windows.Forms.CheckBox EnableReturnsCheckBox;
        internal System.Windows.Forms.CheckBox AdminIsTrustedCheckBox;
        internal System.Windows.Forms.CheckBox EnableFullTrustCheckBox;
        internal System.Windows.Forms.GroupBox GroupBox3;
        internal System.Windows.Forms.CheckBox UpdateProductDetailsOnPurchaseCheckBox;
        internal System.Windows.Forms.CheckBox AllowDispenserToMakePurchaseCheckBox;
        internal System.Windows.Forms.CheckBox HideCustomerHxCheckBox;
        internal System.Windows.Forms.Button Button9;
        internal System.Windows.Forms.Button Button8;
    }
}
