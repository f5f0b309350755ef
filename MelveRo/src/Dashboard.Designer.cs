namespace MelveRo
{
    partial class Dashboard
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            menuStrip1 = new MenuStrip();
            SessionMenu = new ToolStripMenuItem();
            SalesMenu = new ToolStripMenuItem();
            StockMenu = new ToolStripMenuItem();
            TransactionsMenu = new ToolStripMenuItem();
            AccountsMenu = new ToolStripMenuItem();
            AdministrationMenu = new ToolStripMenuItem();
            ChangePasswordMenuItem = new ToolStripMenuItem();
            CloseSessionMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            ExitMenuItem = new ToolStripMenuItem();
            SaleMenuItem = new ToolStripMenuItem();
            ReturnsInMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            PaymentMenuItem = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            CustomersMenuItem = new ToolStripMenuItem();
            CopayersMenuItem = new ToolStripMenuItem();
            PurchaseMenuItem = new ToolStripMenuItem();
            OrderMenuItem = new ToolStripMenuItem();
            ReturnsOutMenuItem = new ToolStripMenuItem();
            WriteOffMenuItem = new ToolStripMenuItem();
            InventoryTransferMenuItem = new ToolStripMenuItem();
            RequisitionMenuItem = new ToolStripMenuItem();
            SivMenuItem = new ToolStripMenuItem();
            SrvMenuItem = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            NewProductMenuItem = new ToolStripMenuItem();
            InventoryShelvesMenuItem = new ToolStripMenuItem();
            StockTakingMenuItem = new ToolStripMenuItem();
            RecycleBinMenuItem = new ToolStripMenuItem();
            SalesTransactionsMenuItem = new ToolStripMenuItem();
            ReceiptsTransactionsMenuItem = new ToolStripMenuItem();
            ReturnsInTransactionsMenuItem = new ToolStripMenuItem();
            PurchasesTransactionsMenuItem = new ToolStripMenuItem();
            ReturnsOutTransactionsMenuItem = new ToolStripMenuItem();
            AdjustmentsTransactionsMenuItem = new ToolStripMenuItem();
            PurchaseOrdersTransactionsMenuItem = new ToolStripMenuItem();
            InventoryTransfersTransactionsMenuItem = new ToolStripMenuItem();
            toolStripSeparator5 = new ToolStripSeparator();
            CustomerPaymentsTransactionsMenuItem = new ToolStripMenuItem();
            ExpensePaymentsTransactionsMenuItem = new ToolStripMenuItem();
            SupplierPaymentsTransactionsMenuItem = new ToolStripMenuItem();
            CashTransfersTransactionsMenuItem = new ToolStripMenuItem();
            AccountingMenuItem = new ToolStripMenuItem();
            SessionsMenuItem = new ToolStripMenuItem();
            UsersAndSecurityMenuItem = new ToolStripMenuItem();
            SettingsMenuItem = new ToolStripMenuItem();
            toolStrip1 = new ToolStrip();
            LocationLabel = new ToolStripLabel();
            LocationToolStripComboBox = new ToolStripComboBox();
            toolStripSeparator6 = new ToolStripSeparator();
            UserToolStripLabel = new ToolStripLabel();
            timer1 = new System.Windows.Forms.Timer(components);
            menuStrip1.SuspendLayout();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            //
            // menuStrip1
            //
            menuStrip1.Items.AddRange(new ToolStripItem[] { SessionMenu, SalesMenu, StockMenu, TransactionsMenu, AccountsMenu, AdministrationMenu });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(1184, 24);
            menuStrip1.TabIndex = 0;
            menuStrip1.Text = "menuStrip1";
            //
            // SessionMenu
            //
            SessionMenu.DropDownItems.AddRange(new ToolStripItem[] { ChangePasswordMenuItem, CloseSessionMenuItem, toolStripSeparator1, ExitMenuItem });
            SessionMenu.Image = Properties.Resources.Lock_16x;
            SessionMenu.Name = "SessionMenu";
            SessionMenu.Size = new Size(90, 20);
            SessionMenu.Text = "&Session";
            //
            // ChangePasswordMenuItem
            //
            ChangePasswordMenuItem.Image = Properties.Resources.User_16x;
            ChangePasswordMenuItem.Name = "ChangePasswordMenuItem";
            ChangePasswordMenuItem.Size = new Size(220, 22);
            ChangePasswordMenuItem.Text = "Change &Password";
            ChangePasswordMenuItem.Click += ChangePasswordMenuItem_Click;
            //
            // CloseSessionMenuItem
            //
            CloseSessionMenuItem.Image = Properties.Resources.ShutDown_16x;
            CloseSessionMenuItem.Name = "CloseSessionMenuItem";
            CloseSessionMenuItem.Size = new Size(220, 22);
            CloseSessionMenuItem.Text = "&Close Session / Log Out";
            CloseSessionMenuItem.Click += CloseSessionMenuItem_Click;
            //
            // ExitMenuItem
            //
            ExitMenuItem.Name = "ExitMenuItem";
            ExitMenuItem.Size = new Size(220, 22);
            ExitMenuItem.Text = "E&xit";
            ExitMenuItem.Click += ExitMenuItem_Click;
            //
            // SalesMenu
            //
            SalesMenu.DropDownItems.AddRange(new ToolStripItem[] { SaleMenuItem, ReturnsInMenuItem, toolStripSeparator2, PaymentMenuItem, toolStripSeparator3, CustomersMenuItem, CopayersMenuItem });
            SalesMenu.Image = Properties.Resources.Sales;
            SalesMenu.Name = "SalesMenu";
            SalesMenu.Size = new Size(90, 20);
            SalesMenu.Text = "S&ales";
            //
            // SaleMenuItem
            //
            SaleMenuItem.Image = Properties.Resources.cart;
            SaleMenuItem.Name = "SaleMenuItem";
            SaleMenuItem.Size = new Size(220, 22);
            SaleMenuItem.Text = "&Sale";
            SaleMenuItem.Click += SaleMenuItem_Click;
            //
            // ReturnsInMenuItem
            //
            ReturnsInMenuItem.Name = "ReturnsInMenuItem";
            ReturnsInMenuItem.Size = new Size(220, 22);
            ReturnsInMenuItem.Text = "&Returns In";
            ReturnsInMenuItem.Click += ReturnsInMenuItem_Click;
            //
            // PaymentMenuItem
            //
            PaymentMenuItem.Image = Properties.Resources.MoneyEditor_16x;
            PaymentMenuItem.Name = "PaymentMenuItem";
            PaymentMenuItem.Size = new Size(220, 22);
            PaymentMenuItem.Text = "&Payment";
            PaymentMenuItem.Click += PaymentMenuItem_Click;
            //
            // CustomersMenuItem
            //
            CustomersMenuItem.Image = Properties.Resources.Customers;
            CustomersMenuItem.Name = "CustomersMenuItem";
            CustomersMenuItem.Size = new Size(220, 22);
            CustomersMenuItem.Text = "&Customers";
            CustomersMenuItem.Click += CustomersMenuItem_Click;
            //
            // CopayersMenuItem
            //
            CopayersMenuItem.Name = "CopayersMenuItem";
            CopayersMenuItem.Size = new Size(220, 22);
            CopayersMenuItem.Text = "C&opayers";
            CopayersMenuItem.Click += CopayersMenuItem_Click;
            //
            // StockMenu
            //
            StockMenu.DropDownItems.AddRange(new ToolStripItem[] { PurchaseMenuItem, OrderMenuItem, ReturnsOutMenuItem, WriteOffMenuItem, InventoryTransferMenuItem, RequisitionMenuItem, SivMenuItem, SrvMenuItem, toolStripSeparator4, NewProductMenuItem, InventoryShelvesMenuItem, StockTakingMenuItem, RecycleBinMenuItem });
            StockMenu.Image = Properties.Resources.Stock;
            StockMenu.Name = "StockMenu";
            StockMenu.Size = new Size(90, 20);
            StockMenu.Text = "S&tock";
            //
            // PurchaseMenuItem
            //
            PurchaseMenuItem.Name = "PurchaseMenuItem";
            PurchaseMenuItem.Size = new Size(220, 22);
            PurchaseMenuItem.Text = "&Purchase";
            PurchaseMenuItem.Click += PurchaseMenuItem_Click;
            //
            // OrderMenuItem
            //
            OrderMenuItem.Name = "OrderMenuItem";
            OrderMenuItem.Size = new Size(220, 22);
            OrderMenuItem.Text = "Purchase &Order";
            OrderMenuItem.Click += OrderMenuItem_Click;
            //
            // ReturnsOutMenuItem
            //
            ReturnsOutMenuItem.Name = "ReturnsOutMenuItem";
            ReturnsOutMenuItem.Size = new Size(220, 22);
            ReturnsOutMenuItem.Text = "Returns O&ut";
            ReturnsOutMenuItem.Click += ReturnsOutMenuItem_Click;
            //
            // WriteOffMenuItem
            //
            WriteOffMenuItem.Name = "WriteOffMenuItem";
            WriteOffMenuItem.Size = new Size(220, 22);
            WriteOffMenuItem.Text = "&Write Off";
            WriteOffMenuItem.Click += WriteOffMenuItem_Click;
            //
            // InventoryTransferMenuItem
            //
            InventoryTransferMenuItem.Name = "InventoryTransferMenuItem";
            InventoryTransferMenuItem.Size = new Size(220, 22);
            InventoryTransferMenuItem.Text = "Inventory &Transfer";
            InventoryTransferMenuItem.Click += InventoryTransferMenuItem_Click;
            //
            // RequisitionMenuItem
            //
            RequisitionMenuItem.Name = "RequisitionMenuItem";
            RequisitionMenuItem.Size = new Size(220, 22);
            RequisitionMenuItem.Text = "Re&quisition";
            RequisitionMenuItem.Click += RequisitionMenuItem_Click;
            //
            // SivMenuItem
            //
            SivMenuItem.Name = "SivMenuItem";
            SivMenuItem.Size = new Size(220, 22);
            SivMenuItem.Text = "S&IV";
            SivMenuItem.Click += SivMenuItem_Click;
            //
            // SrvMenuItem
            //
            SrvMenuItem.Name = "SrvMenuItem";
            SrvMenuItem.Size = new Size(220, 22);
            SrvMenuItem.Text = "S&RV";
            SrvMenuItem.Click += SrvMenuItem_Click;
            //
            // NewProductMenuItem
            //
            NewProductMenuItem.Image = Properties.Resources.Add_16x;
            NewProductMenuItem.Name = "NewProductMenuItem";
            NewProductMenuItem.Size = new Size(220, 22);
            NewProductMenuItem.Text = "&New Product";
            NewProductMenuItem.Click += NewProductMenuItem_Click;
            //
            // InventoryShelvesMenuItem
            //
            InventoryShelvesMenuItem.Image = Properties.Resources.inventory;
            InventoryShelvesMenuItem.Name = "InventoryShelvesMenuItem";
            InventoryShelvesMenuItem.Size = new Size(220, 22);
            InventoryShelvesMenuItem.Text = "Inventory &Shelves";
            InventoryShelvesMenuItem.Click += InventoryShelvesMenuItem_Click;
            //
            // StockTakingMenuItem
            //
            StockTakingMenuItem.Name = "StockTakingMenuItem";
            StockTakingMenuItem.Size = new Size(220, 22);
            StockTakingMenuItem.Text = "Stoc&k Taking";
            StockTakingMenuItem.Click += StockTakingMenuItem_Click;
            //
            // RecycleBinMenuItem
            //
            RecycleBinMenuItem.Name = "RecycleBinMenuItem";
            RecycleBinMenuItem.Size = new Size(220, 22);
            RecycleBinMenuItem.Text = "Recycle &Bin";
            RecycleBinMenuItem.Click += RecycleBinMenuItem_Click;
            //
            // TransactionsMenu
            //
            TransactionsMenu.DropDownItems.AddRange(new ToolStripItem[] { SalesTransactionsMenuItem, ReceiptsTransactionsMenuItem, ReturnsInTransactionsMenuItem, PurchasesTransactionsMenuItem, ReturnsOutTransactionsMenuItem, AdjustmentsTransactionsMenuItem, PurchaseOrdersTransactionsMenuItem, InventoryTransfersTransactionsMenuItem, toolStripSeparator5, CustomerPaymentsTransactionsMenuItem, ExpensePaymentsTransactionsMenuItem, SupplierPaymentsTransactionsMenuItem, CashTransfersTransactionsMenuItem });
            TransactionsMenu.Image = Properties.Resources.Document_16x;
            TransactionsMenu.Name = "TransactionsMenu";
            TransactionsMenu.Size = new Size(90, 20);
            TransactionsMenu.Text = "T&ransactions";
            //
            // SalesTransactionsMenuItem
            //
            SalesTransactionsMenuItem.Name = "SalesTransactionsMenuItem";
            SalesTransactionsMenuItem.Size = new Size(220, 22);
            SalesTransactionsMenuItem.Text = "&Sales";
            SalesTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // ReceiptsTransactionsMenuItem
            //
            ReceiptsTransactionsMenuItem.Name = "ReceiptsTransactionsMenuItem";
            ReceiptsTransactionsMenuItem.Size = new Size(220, 22);
            ReceiptsTransactionsMenuItem.Text = "&Receipts";
            ReceiptsTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // ReturnsInTransactionsMenuItem
            //
            ReturnsInTransactionsMenuItem.Name = "ReturnsInTransactionsMenuItem";
            ReturnsInTransactionsMenuItem.Size = new Size(220, 22);
            ReturnsInTransactionsMenuItem.Text = "Returns &In";
            ReturnsInTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // PurchasesTransactionsMenuItem
            //
            PurchasesTransactionsMenuItem.Name = "PurchasesTransactionsMenuItem";
            PurchasesTransactionsMenuItem.Size = new Size(220, 22);
            PurchasesTransactionsMenuItem.Text = "&Purchases";
            PurchasesTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // ReturnsOutTransactionsMenuItem
            //
            ReturnsOutTransactionsMenuItem.Name = "ReturnsOutTransactionsMenuItem";
            ReturnsOutTransactionsMenuItem.Size = new Size(220, 22);
            ReturnsOutTransactionsMenuItem.Text = "Returns &Out";
            ReturnsOutTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // AdjustmentsTransactionsMenuItem
            //
            AdjustmentsTransactionsMenuItem.Name = "AdjustmentsTransactionsMenuItem";
            AdjustmentsTransactionsMenuItem.Size = new Size(220, 22);
            AdjustmentsTransactionsMenuItem.Text = "&Adjustments";
            AdjustmentsTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // PurchaseOrdersTransactionsMenuItem
            //
            PurchaseOrdersTransactionsMenuItem.Name = "PurchaseOrdersTransactionsMenuItem";
            PurchaseOrdersTransactionsMenuItem.Size = new Size(220, 22);
            PurchaseOrdersTransactionsMenuItem.Text = "Purchase O&rders";
            PurchaseOrdersTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // InventoryTransfersTransactionsMenuItem
            //
            InventoryTransfersTransactionsMenuItem.Name = "InventoryTransfersTransactionsMenuItem";
            InventoryTransfersTransactionsMenuItem.Size = new Size(220, 22);
            InventoryTransfersTransactionsMenuItem.Text = "Inventory &Transfers";
            InventoryTransfersTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // CustomerPaymentsTransactionsMenuItem
            //
            CustomerPaymentsTransactionsMenuItem.Name = "CustomerPaymentsTransactionsMenuItem";
            CustomerPaymentsTransactionsMenuItem.Size = new Size(220, 22);
            CustomerPaymentsTransactionsMenuItem.Text = "&Customer Payments";
            CustomerPaymentsTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // ExpensePaymentsTransactionsMenuItem
            //
            ExpensePaymentsTransactionsMenuItem.Name = "ExpensePaymentsTransactionsMenuItem";
            ExpensePaymentsTransactionsMenuItem.Size = new Size(220, 22);
            ExpensePaymentsTransactionsMenuItem.Text = "&Expense Payments";
            ExpensePaymentsTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // SupplierPaymentsTransactionsMenuItem
            //
            SupplierPaymentsTransactionsMenuItem.Name = "SupplierPaymentsTransactionsMenuItem";
            SupplierPaymentsTransactionsMenuItem.Size = new Size(220, 22);
            SupplierPaymentsTransactionsMenuItem.Text = "S&upplier Payments";
            SupplierPaymentsTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // CashTransfersTransactionsMenuItem
            //
            CashTransfersTransactionsMenuItem.Name = "CashTransfersTransactionsMenuItem";
            CashTransfersTransactionsMenuItem.Size = new Size(220, 22);
            CashTransfersTransactionsMenuItem.Text = "Cash Trans&fers";
            CashTransfersTransactionsMenuItem.Click += TransactionsMenuItem_Click;
            //
            // AccountsMenu
            //
            AccountsMenu.DropDownItems.AddRange(new ToolStripItem[] { AccountingMenuItem, SessionsMenuItem });
            AccountsMenu.Image = Properties.Resources.AccountGroup_16x;
            AccountsMenu.Name = "AccountsMenu";
            AccountsMenu.Size = new Size(90, 20);
            AccountsMenu.Text = "A&ccounts";
            //
            // AccountingMenuItem
            //
            AccountingMenuItem.Name = "AccountingMenuItem";
            AccountingMenuItem.Size = new Size(220, 22);
            AccountingMenuItem.Text = "&Accounting";
            AccountingMenuItem.Click += AccountingMenuItem_Click;
            //
            // SessionsMenuItem
            //
            SessionsMenuItem.Image = Properties.Resources.today;
            SessionsMenuItem.Name = "SessionsMenuItem";
            SessionsMenuItem.Size = new Size(220, 22);
            SessionsMenuItem.Text = "&Sessions";
            SessionsMenuItem.Click += SessionsMenuItem_Click;
            //
            // AdministrationMenu
            //
            AdministrationMenu.DropDownItems.AddRange(new ToolStripItem[] { UsersAndSecurityMenuItem, SettingsMenuItem });
            AdministrationMenu.Image = Properties.Resources.SettingsOutline_16x;
            AdministrationMenu.Name = "AdministrationMenu";
            AdministrationMenu.Size = new Size(90, 20);
            AdministrationMenu.Text = "A&dministration";
            //
            // UsersAndSecurityMenuItem
            //
            UsersAndSecurityMenuItem.Image = Properties.Resources.GroupOfUsers_16x;
            UsersAndSecurityMenuItem.Name = "UsersAndSecurityMenuItem";
            UsersAndSecurityMenuItem.Size = new Size(220, 22);
            UsersAndSecurityMenuItem.Text = "&Users and Security";
            UsersAndSecurityMenuItem.Click += UsersAndSecurityMenuItem_Click;
            //
            // SettingsMenuItem
            //
            SettingsMenuItem.Image = Properties.Resources.SettingsOutline_16x;
            SettingsMenuItem.Name = "SettingsMenuItem";
            SettingsMenuItem.Size = new Size(220, 22);
            SettingsMenuItem.Text = "&Settings";
            SettingsMenuItem.Click += SettingsMenuItem_Click;
            //
            // toolStripSeparator1
            //
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(217, 6);
            //
            // toolStripSeparator2
            //
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(217, 6);
            //
            // toolStripSeparator3
            //
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(217, 6);
            //
            // toolStripSeparator4
            //
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(217, 6);
            //
            // toolStripSeparator5
            //
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new Size(217, 6);
            //
            // toolStrip1
            //
            toolStrip1.Items.AddRange(new ToolStripItem[] { LocationLabel, LocationToolStripComboBox, toolStripSeparator6, UserToolStripLabel });
            toolStrip1.Location = new Point(0, 24);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new Size(1184, 25);
            toolStrip1.TabIndex = 1;
            toolStrip1.Text = "toolStrip1";
            //
            // LocationLabel
            //
            LocationLabel.Name = "LocationLabel";
            LocationLabel.Size = new Size(56, 22);
            LocationLabel.Text = "Location:";
            //
            // LocationToolStripComboBox
            //
            LocationToolStripComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            LocationToolStripComboBox.Name = "LocationToolStripComboBox";
            LocationToolStripComboBox.Size = new Size(200, 25);
            LocationToolStripComboBox.ToolTipText = "Switch the session to another location";
            //
            // toolStripSeparator6
            //
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new Size(6, 25);
            //
            // UserToolStripLabel
            //
            UserToolStripLabel.Image = Properties.Resources.User_16x;
            UserToolStripLabel.Name = "UserToolStripLabel";
            UserToolStripLabel.Size = new Size(16, 22);
            //
            // timer1
            //
            timer1.Interval = 50;
            timer1.Tick += Timer1_Tick;
            //
            // Dashboard
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1184, 711);
            Controls.Add(toolStrip1);
            Controls.Add(menuStrip1);
            Icon = Properties.Resources.fensatix;
            MainMenuStrip = menuStrip1;
            Name = "Dashboard";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Dranerel";
            WindowState = FormWindowState.Maximized;
            Load += Dashboard_Load;
            ControlAdded += Dashboard_ControlAdded;
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private MenuStrip menuStrip1;
        private ToolStripMenuItem SessionMenu;
        private ToolStripMenuItem ChangePasswordMenuItem;
        private ToolStripMenuItem CloseSessionMenuItem;
        private ToolStripMenuItem ExitMenuItem;
        private ToolStripMenuItem SalesMenu;
        private ToolStripMenuItem SaleMenuItem;
        private ToolStripMenuItem ReturnsInMenuItem;
        private ToolStripMenuItem PaymentMenuItem;
        private ToolStripMenuItem CustomersMenuItem;
        private ToolStripMenuItem CopayersMenuItem;
        private ToolStripMenuItem StockMenu;
        private ToolStripMenuItem PurchaseMenuItem;
        private ToolStripMenuItem OrderMenuItem;
        private ToolStripMenuItem ReturnsOutMenuItem;
        private ToolStripMenuItem WriteOffMenuItem;
        private ToolStripMenuItem InventoryTransferMenuItem;
        private ToolStripMenuItem RequisitionMenuItem;
        private ToolStripMenuItem SivMenuItem;
        private ToolStripMenuItem SrvMenuItem;
        private ToolStripMenuItem NewProductMenuItem;
        private ToolStripMenuItem InventoryShelvesMenuItem;
        private ToolStripMenuItem StockTakingMenuItem;
        private ToolStripMenuItem RecycleBinMenuItem;
        private ToolStripMenuItem TransactionsMenu;
        private ToolStripMenuItem SalesTransactionsMenuItem;
        private ToolStripMenuItem ReceiptsTransactionsMenuItem;
        private ToolStripMenuItem ReturnsInTransactionsMenuItem;
        private ToolStripMenuItem PurchasesTransactionsMenuItem;
        private ToolStripMenuItem ReturnsOutTransactionsMenuItem;
        private ToolStripMenuItem AdjustmentsTransactionsMenuItem;
        private ToolStripMenuItem PurchaseOrdersTransactionsMenuItem;
        private ToolStripMenuItem InventoryTransfersTransactionsMenuItem;
        private ToolStripMenuItem CustomerPaymentsTransactionsMenuItem;
        private ToolStripMenuItem ExpensePaymentsTransactionsMenuItem;
        private ToolStripMenuItem SupplierPaymentsTransactionsMenuItem;
        private ToolStripMenuItem CashTransfersTransactionsMenuItem;
        private ToolStripMenuItem AccountsMenu;
        private ToolStripMenuItem AccountingMenuItem;
        private ToolStripMenuItem SessionsMenuItem;
        private ToolStripMenuItem AdministrationMenu;
        private ToolStripMenuItem UsersAndSecurityMenuItem;
        private ToolStripMenuItem SettingsMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStrip toolStrip1;
        private ToolStripLabel LocationLabel;
        internal ToolStripComboBox LocationToolStripComboBox;
        private ToolStripLabel UserToolStripLabel;
        internal System.Windows.Forms.Timer timer1;
    }
}
