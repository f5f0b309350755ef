using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using MelveRo.Controls;
using MelveRo.NonUI_Classes;
using MelveRo.Pages;

namespace MelveRo
{
    /// <summary>
    /// The main window. Its menu opens every page and cart screen; each is created once, kept in
    /// MyApplicationContext.Pages and swapped into Controls by NavigateToPageAsync. The tool strip
    /// switches the session's location.
    /// </summary>
    public partial class Dashboard : Form
    {
        public Dashboard()
        {
            InitializeComponent();

            SalesTransactionsMenuItem.Tag = typeof(Sale);
            ReceiptsTransactionsMenuItem.Tag = typeof(Receipt);
            ReturnsInTransactionsMenuItem.Tag = typeof(ReturnsIn);
            PurchasesTransactionsMenuItem.Tag = typeof(Purchase);
            ReturnsOutTransactionsMenuItem.Tag = typeof(ReturnsOut);
            AdjustmentsTransactionsMenuItem.Tag = typeof(Adjustment);
            PurchaseOrdersTransactionsMenuItem.Tag = typeof(PurchaseOrder);
            InventoryTransfersTransactionsMenuItem.Tag = typeof(InventoryTransfer);
            CustomerPaymentsTransactionsMenuItem.Tag = typeof(CustomerPayment);
            ExpensePaymentsTransactionsMenuItem.Tag = typeof(ExpensePayment);
            SupplierPaymentsTransactionsMenuItem.Tag = typeof(SupplierPayment);
            CashTransfersTransactionsMenuItem.Tag = typeof(CashTransfer);
            // The pages kept for reuse go with it: left to Mono's finalizer at exit or restart, a
            // page's tool strip combo box is disposed there after its font and the program aborts.
            Disposed += (_, _) => { MyApplicationContext.Pages.ForEach(x => x.Dispose()); MyApplicationContext.Pages.Clear(); };
        }

        public Task NavigateToPageAsync(IFensatixPage page)
        {
            return MyApplicationContext.NavigateToPageAsync(page);
        }

        private void Dashboard_Load(object? sender, EventArgs e)
        {
            // MyApplicationContext.ShowDashboard selects the session's location before showing
            // the window, so only later changes of the selection switch the session.
            LocationToolStripComboBox.SelectedIndexChanged += LocationToolStripLabel_SelectedIndexChanged;
            ShowSessionUser();
        }

        private void ShowSessionUser()
        {
            var session = ActivitySession.CurrentSession;
            if (session != null)
                UserToolStripLabel.Text = session.HostUser?.Name + " @ " + session.Location?.Name;
        }

        /// <summary>
        /// A page is docked to fill the window; at the front of the z-order it is docked last, so
        /// it fills what the menu and tool strip leave.
        /// </summary>
        private void Dashboard_ControlAdded(object? sender, ControlEventArgs e)
        {
            if (e.Control is UserControl)
                e.Control.BringToFront();
        }

        /// <summary>
        /// NavigateToPageAsync starts the timer once a page is in place; the page then loads its
        /// data.
        /// </summary>
        private async void Timer1_Tick(object? sender, EventArgs e)
        {
            timer1.Stop();

            var page = Controls.OfType<IFensatixPage>().FirstOrDefault();
            if (page == null)
                return;

            try
            {
                // A cart reloads its party list (suppliers, expenses, locations) and the caches
                // before its tiles, so each visit shows what was added since.
                await (page is CartControl cart ? cart.RefreshData() : page.LoadDataAsync());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Galrirex Says:");
            }
        }

        /// <summary>
        /// Opens the cached page that matches, or creates it and adds it to the cache first.
        /// </summary>
        private Task OpenPageAsync<T>(Func<T> create, Func<T, bool>? matches = null) where T : IFensatixPage
        {
            var page = MyApplicationContext.Pages.OfType<T>().FirstOrDefault(x => matches == null || matches(x));
            if (page == null)
            {
                page = create();
                MyApplicationContext.Pages.Add(page);
            }

            return NavigateToPageAsync(page);
        }

        /// <summary>
        /// Hosts a dialog control in its own window, counted among the open forms.
        /// </summary>
        private static void ShowPopup(UserControl control, string title)
        {
            var form = new Form
            {
                Text = title,
                Height = control.Height + 32,
                Width = control.Width + 10,
                StartPosition = FormStartPosition.CenterScreen
            };
            form.Controls.Add(control);
            MyApplicationContext.ShowForm(form);
        }

        private static int UserId => ActivitySession.CurrentSession.HostUser.ID;

        private static IBusinessLocation SessionLocation => ActivitySession.CurrentSession.Location;

        // Pages

        private async void AccountingMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new AccountingPage());

        private async void CopayersMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new CopayersPage());

        private async void CustomersMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new CustomersPage());

        private async void InventoryShelvesMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new InventoryShelvesPage(App.Get<CachedShelfLocationRepository>()));

        private async void PaymentMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new PaymentPage());

        private async void RecycleBinMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new RecycleBinPage());

        private async void SessionsMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new SessionsPage());

        private async void SettingsMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new SettingsPage());

        private async void StockTakingMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new StockTakingPage());

        private async void UsersAndSecurityMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new UsersAndSecurityPage());

        /// <summary>
        /// One TransactionsPage per transaction type; the menu item's Tag holds the type.
        /// </summary>
        private async void TransactionsMenuItem_Click(object? sender, EventArgs e)
        {
            var type = (Type)((ToolStripItem)sender!).Tag;
            await OpenPageAsync(
                () => new TransactionsPage { TransactionType = type, PageSize = 50, PageNumber = 1, TotalPages = 1 },
                x => x.TransactionType == type);
        }

        // Cart screens, each with its party picker and a fresh transaction as its Reset builds it

        private async void SaleMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() =>
            {
                var customerView = new CustomerView();
                return new SaleControl(customerView, new Sale(customerView.Customer, UserId, SessionLocation));
            });

        private async void ReturnsInMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() =>
            {
                var customerView = new CustomerView();
                return new ReturnsInControl(customerView, new ReturnsIn(customerView.Customer, UserId, SessionLocation));
            });

        private async void PurchaseMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() =>
            {
                var supplierView = new SupplierView();
                return new PurchaseControl(supplierView, new Purchase(supplierView.Supplier, UserId, SessionLocation));
            });

        private async void OrderMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() =>
            {
                var supplierView = new SupplierView();
                return new OrderControl(supplierView, new PurchaseOrder(supplierView.Supplier, UserId, SessionLocation));
            });

        private async void ReturnsOutMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() =>
            {
                var supplierView = new SupplierView();
                return new ReturnsOutControl(supplierView, new ReturnsOut(supplierView.Supplier, UserId, SessionLocation));
            });

        private async void WriteOffMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() =>
            {
                var expenseView = new ExpenseView();
                return new WriteOffControl(expenseView, new Adjustment(expenseView.Expense, UserId, SessionLocation));
            });

        private async void InventoryTransferMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() =>
            {
                var locationsControl = new LocationsControl();
                return new InventoryTransferControl(locationsControl,
                    new InventoryTransfer(locationsControl.SourceLocation, locationsControl.DestinationLocation, UserId, SessionLocation));
            });

        private async void RequisitionMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new RequisitionControl(new Requisition(string.Empty, UserId, SessionLocation)));

        private async void SivMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new SivControl(new SIV(null, UserId, SessionLocation)));

        private async void SrvMenuItem_Click(object? sender, EventArgs e)
            => await OpenPageAsync(() => new SrvControl(new SRV(string.Empty, UserId, SessionLocation)));

        // Session and user commands

        private void ChangePasswordMenuItem_Click(object? sender, EventArgs e)
            => ShowPopup(new ChangePasswordControl(), "Change Password");

        private void NewProductMenuItem_Click(object? sender, EventArgs e)
            => ShowPopup(new NewProductControl(), "New Product");

        private void CloseSessionMenuItem_Click(object? sender, EventArgs e)
            => ShowPopup(new SessionCloseControl(ActivitySession.CurrentSession), "Close Session");

        private void ExitMenuItem_Click(object? sender, EventArgs e)
            => Close();

        /// <summary>
        /// Starts a session at the chosen location under the same rules as the login: an inactive
        /// location only for a "Super" user, and only a location the user is assigned to. A refused
        /// or failed switch puts the selection back. The open pages belong to the old location and
        /// are dropped.
        /// </summary>
        private async void LocationToolStripLabel_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (LocationToolStripComboBox.SelectedIndex == MyApplicationContext.indexOfSelectedLocation
                || LocationToolStripComboBox.SelectedItem is not IBusinessLocation location)
                return;

            var user = ActivitySession.CurrentSession.HostUser;
            if (!user.IsInRole("Super") && (location.IsInactive || !user.LocationIDs.Contains(location.ID)))
            {
                MessageBox.Show(location.IsInactive ? "Selected Location is Inactive, Cannot Proceed" : "You are not assigned to this location",
                    "Galrirex Says:");
                LocationToolStripComboBox.SelectedIndex = MyApplicationContext.indexOfSelectedLocation;
                return;
            }

            try
            {
                UseWaitCursor = true;
                await SessionBootstrapper.StartAsync(user, location);
                await SessionInitializer.CacheDataAsync(user.CompanyId);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Galrirex Says:");
                LocationToolStripComboBox.SelectedIndex = MyApplicationContext.indexOfSelectedLocation;
                return;
            }
            finally
            {
                UseWaitCursor = false;
            }

            MyApplicationContext.indexOfSelectedLocation = LocationToolStripComboBox.SelectedIndex;

            foreach (var page in Controls.OfType<IFensatixPage>().ToList())
                Controls.Remove(page);
            foreach (var page in MyApplicationContext.Pages.Where(x => x is not BillingPage))
                page.Dispose();
            MyApplicationContext.Pages.Clear();

            ShowSessionUser();
        }
    }
}
