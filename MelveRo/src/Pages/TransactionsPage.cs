/*
 * Lists the records of one transaction type for a date range in a grid, with count, total and
 * profit labels, client-side filters and per-row actions. ReloadDataAsync picks the fetch by
 * TransactionType: sales come through GetSalesAsync one page at a time with whole-range figures,
 * receipts through GetReceiptsAsync, and every other listed type through
 * GetOtherTransactionsAsync. The result is stored in Transactions and bound to ItemsDgv. The
 * Location, Party, User and Item combos then filter that stored list without fetching again. The
 * paging controls call GotoPageAsync or refetch page 1 directly, and they set the IsBusy flag that
 * ReloadDataAsync checks before starting. ReloadDataAsync must run before any paging call, because
 * the fetch methods read the location field it sets.
 */
namespace MelveRo.Pages
{
    using ZaldeTro.Dranerel.Base;
    using ZaldeTro.Dranerel.DataAccess.Abstractions;
    using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
    using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
    using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
    using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
    using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
    using ZaldeTro.Dranerel.Inventory;
    using ZaldeTro.Dranerel.InventoryTransactions;
    using ZaldeTro.Dranerel.MonetaryTransactions;
    using ZaldeTro.Dranerel.Transactions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using MelveRo.Controls;
    using MelveRo.DataAccess;
    using MelveRo.NonUI_Classes;

    /// <summary>
    /// Back-office list of one transaction type over the date range chosen in the two pickers.
    /// TransactionType decides which repository is read, which parties fill the Party filter and
    /// which columns show. Sales are fetched a page at a time; every other type is loaded whole.
    /// </summary>
    public class TransactionsPage : IFensatixPage, ISupportPaging
    {
        /// <summary>
        /// Both pickers are built in code rather than in InitializeComponent. Their values are read
        /// again on every fetch, so a changed date applies from the next reload or page move.
        /// </summary>
        private readonly System.Windows.Forms.DateTimePicker FromDatePicker;
        private readonly System.Windows.Forms.DateTimePicker ToDatePicker;
        /// <summary>
        /// Sits between the two date pickers, which are appended to ToolStrip2 in the constructor.
        /// </summary>
        private readonly ToolStripLabel DateLabel2;
        /// <summary>
        /// Last loaded set. For sales this is only the current page. The filter handlers always
        /// start from this list and never overwrite it.
        /// </summary>
        private IEnumerable<BusinessTransaction> Transactions;
        /// <summary>
        /// Null until the first ReloadDataAsync. Only that method assigns it, and only while it is
        /// null, so every fetch method that reads location.ID depends on that first reload.
        /// </summary>
        private IBusinessLocation location;
        /// <summary>
        /// Owns ContextMenuStrip1 and ToolTip1, which are created with it, and is released in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal ToolStripMenuItem DeleteMenuItem;
        internal ToolStripMenuItem ReprintMenuItem1;
        internal ToolStripMenuItem ViewMenuItem;
        internal ContextMenuStrip ContextMenuStrip1;
        internal ToolStripLabel ToolStripLabel2;
        internal ToolStripSeparator ToolStripSeparator3;
        internal ToolStripComboBox ItemComboBox;
        internal ToolStripLabel ToolStripLabel4;
        internal ToolStripSeparator ToolStripSeparator2;
        internal ToolStripComboBox UserComboBox;
        internal ToolStripLabel ToolStripLabel3;
        internal ToolStripSeparator ToolStripSeparator1;
        /// <summary>
        /// The Party, User, Item and Location combos each filter Transactions on their own, through
        /// their SelectedIndexChanged handlers.
        /// </summary>
        internal ToolStripComboBox PartyCombobox;
        internal ToolStripLabel PartyLabel;
        internal ToolStripLabel ToolStripLabel1;
        internal ToolStrip ToolStrip2;
        internal ToolStripButton RestoreButton;
        internal ToolStrip ToolStrip1;
        internal TableLayoutPanel TableLayoutPanel1;
        internal DataGridView ItemsDgv;
        internal ToolTip ToolTip1;
        /// <summary>
        /// Holds the page title. Each fetch method writes its own title text here before it
        /// queries.
        /// </summary>
        private ToolStripLabel TypeNameLabel;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        internal Label label1;
        internal Label label2;
        /// <summary>
        /// After a load this shows the whole-range count. After a filter it shows the number of
        /// filtered rows.
        /// </summary>
        internal Label CountLabel;
        internal Label TotalLabel;
        private ToolStripLabel toolStripLabel5;
        internal Label ProfitLabel;
        internal Label label4;
        internal ToolStripComboBox LocationToolStripComboBox;
        internal TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// These picture boxes act as the paging buttons through the Click handlers wired in
        /// InitializeComponent.
        /// </summary>
        private PictureBox GotoLast;
        private PictureBox GotoNext;
        private PictureBox GotoPrevious;
        internal TextBox CurrentPageTextBox;
        private PictureBox GotoFirst;
        private Label TotalPagesLabel;
        private ToolStripMenuItem viewReferencedTransactionToolStripMenuItem;
        /// <summary>
        /// Filled only from Progress callbacks created on the UI thread.
        /// </summary>
        private ProgressBar progressBar1;
        /// <summary>
        /// Most of these columns are reached by Name string through ItemsDgv.Columns, so each
        /// field's Name set in InitializeComponent must stay as it is. ProfitColumn is also used
        /// directly.
        /// </summary>
        private DataGridViewTextBoxColumn LocationColumn;
        private DataGridViewTextBoxColumn IdColumn;
        private DataGridViewTextBoxColumn RefIdColumn;
        private DataGridViewTextBoxColumn PartyColumn;
        private DataGridViewTextBoxColumn TotalColumn;
        private DataGridViewTextBoxColumn AccountColumn;
        private DataGridViewTextBoxColumn StatusColumn;
        private DataGridViewTextBoxColumn DateColumn;
        private DataGridViewTextBoxColumn UserColumn;
        private DataGridViewTextBoxColumn DiscountColumn;
        private DataGridViewTextBoxColumn ProfitColumn;
        /// <summary>
        /// Must be above zero. It divides the sale count below, and a decimal division by zero
        /// throws DivideByZeroException.
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// One-based page index. GotoPageAsync never moves it outside 1 to TotalPages.
        /// </summary>
        public int PageNumber { get; set; }
        /// <summary>
        /// Kept as a decimal because it comes from Math.Ceiling on a decimal division. It always
        /// holds a whole number.
        /// </summary>
        public decimal TotalPages { get; set; }
        /// <summary>
        /// Compared with == on Type, so only the exact listed types match a branch. A subclass of
        /// Sale, for example, falls through to GetOtherTransactionsAsync. Set this before the first
        /// reload.
        /// </summary>
        public Type TransactionType { get; set; }
        /// <summary>
        /// Raised only through NotifyPropertyChanged.
        /// </summary>
        public override event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public TransactionsPage()
        {
            // DateTime.Today is midnight at the start of the current day, so the range starts at
            // the beginning of today.
            FromDatePicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Value = DateTime.Today, Width = 110 };
            // Midnight tomorrow minus one tick is 23:59:59.9999999 today, so the default range
            // covers the whole current day and nothing of the next.
            ToDatePicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Value = DateTime.Today.AddDays(1).AddTicks(-1), Width = 110 };
            DateLabel2 = new ToolStripLabel("End Date");
            // The defaults are page 1 of 1 at 50 rows per page. TotalPages 1 lets the first sales
            // reload pass the page range check before any count is known.
            PageSize = 50;
            PageNumber = 1;
            TotalPages = 1;
            // This must come before the AddRange below, because ToolStrip2 is created inside it.
            // The pickers are appended after the existing items, so they follow the "Start Date"
            // label that ends the AddRange in InitializeComponent.
            InitializeComponent();
            ToolStrip2.Items.AddRange(new ToolStripItem[] { new ToolStripControlHost(FromDatePicker), DateLabel2, new ToolStripControlHost(ToDatePicker) });
        }

        public async Task GotoPageAsync(int newPageNumber)
        {
            // Out-of-range requests are dropped before IsBusy is touched. For example, with
            // TotalPages 3, Next on page 3 asks for page 4 and nothing happens.
            if (newPageNumber < 1 || newPageNumber > TotalPages)
                return;

            // While IsBusy is set, ReloadDataAsync returns at once, so a page fetch and a full
            // reload do not overlap.
            IsBusy = true;
            try
            {
                // PageNumber is set before the fetch. If GetSalesAsync throws, it already holds
                // the new page while the grid still shows the old rows.
                PageNumber = newPageNumber;
                // The Progress instance is created on the UI thread. Its callback therefore runs
                // there, which is what lets it set progressBar1 directly. Reported values must lie
                // within the bar's Minimum and Maximum, or setting Value throws.
                var progress = new Progress<int>(value =>
            {
                progressBar1.Value = value;
            });

                // Always fetches sales, whatever TransactionType is, because only sales are paged.
                var results = await GetSalesAsync(FromDatePicker.Value, ToDatePicker.Value, PageNumber, PageSize, progress);

                // The text box is updated only after the fetch has succeeded.
                CurrentPageTextBox.Text = PageNumber.ToString();

                // Only the rows change. Count, total and profit labels keep the whole-range figures
                // from the last full load.
                Transactions = results.Transactions;
                // Rebinding shows the new page unfiltered. A selection made earlier in a filter
                // combo is not applied again.
                ItemsDgv.DataSource = Transactions;
            }
            finally
            {
                // Runs on success or exception, so a failed page fetch does not leave later
                // reloads blocked.
                IsBusy = false;
            }
        }

        public override async Task ReloadDataAsync()
        {
            // Re-entry guard. A reload requested while a load is running is dropped, not queued.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // The first load falls back to the default location. The isDefaultLocation checks
                // in the fetch methods read location.ID and need it set.
                location ??= App.Get<CachedBusinessLocationRepository>().Default;

            // Column bindings are set here, before DataSource is assigned further down.
            LoadComboBoxItems();
            ConfigureDataGridView();

            // Reset first, because only the Sale and Receipt branches write a profit figure. Other
            // types would otherwise keep a stale one.
            ProfitLabel.Text = 0.ToString("N2");
            // Both dates are read once, so the first sales fetch and the retry below use the same
            // range even if a picker changes during an await.
            var fromDate = FromDatePicker.Value;
            var toDate = ToDatePicker.Value;

            if (TransactionType == typeof(Sale))
            {
                // This is the same pattern as in GotoPageAsync: the callback runs on the UI thread
                // and must report values inside the bar's range.
                var progress = new Progress<int>(value =>
            {
                progressBar1.Value = value;
            });
                // This check uses TotalPages from the previous load, since the new count is known
                // only after the fetch. An out-of-range page leaves the grid unchanged, and the
                // finally block still clears IsBusy.
                if (PageNumber < 1 || PageNumber > TotalPages)
                {
                    return;
                }
                // A new date range can hold fewer sales, so this fetch may ask for a page past the
                // new end. The block below handles that case.
                var results = await GetSalesAsync(fromDate, toDate, PageNumber, PageSize, progress);
                // The count here covers the whole date range, not just one page. For example, 45
                // sales with PageSize 20 gives 2.25, which rounds up to 3 pages.
                var pages = results.NumberOfTransactions / (decimal)PageSize;
                TotalPages = Math.Ceiling(pages);
                // With no sales the ceiling is 0. Raising it to 1 shows "of 1" and keeps page 1
                // inside the range check on the next reload.
                if (TotalPages < 1)
                    TotalPages = 1;
                // For example, if PageNumber was 5 and the new range gives 3 pages, page 3 is
                // fetched again so the grid is not left with an empty page. Because TotalPages is
                // at least 1, PageNumber never drops below 1 here.
                if (PageNumber > TotalPages)
                {
                    // This conversion is exact, since TotalPages is always a whole number.
                    PageNumber = Convert.ToInt32(TotalPages);
                    results = await GetSalesAsync(fromDate, toDate, PageNumber, PageSize, progress);
                }

                CurrentPageTextBox.Text = PageNumber.ToString();
                TotalPagesLabel.Text = "of " + TotalPages.ToString();

                // Transactions receives only this page of rows, while the three labels below
                // receive whole-range figures from the same report.
                Transactions = results.Transactions;
                ProfitLabel.Text = results.Profit.ToString("N2");
                CountLabel.Text = results.NumberOfTransactions.ToString();
                TotalLabel.Text = results.TotalOfTransactions.ToString("N2");

                // Columns are looked up by their designer Name. Renaming a column in the designer
                // breaks these lookups at run time.
                ItemsDgv.Columns["AccountColumn"].Visible = false;
                ItemsDgv.Columns["RefIdColumn"].Visible = false;
            }
            else if (TransactionType == typeof(Receipt))
            {
                // The list of receipts is stored through the covariant
                // IEnumerable<BusinessTransaction>, so the filter handlers treat receipts like any
                // other transaction.
                Transactions = await GetReceiptsAsync(fromDate, toDate);

                // Profit is summed only over Receipt items. OfType skips anything else.
                ProfitLabel.Text = Transactions?.OfType<Receipt>().Sum(x => x.Profit).ToString("N2");
                CountLabel.Text = Transactions?.Count().ToString();
                TotalLabel.Text = Transactions?.Sum(x => x.TotalAmount).ToString("N2");

                // Account and Ref Id are shown only for receipts. They are hidden again whenever
                // another type is loaded.
                ItemsDgv.Columns["AccountColumn"].Visible = true;
                ItemsDgv.Columns["RefIdColumn"].Visible = true;
            }
            else
            {
                // This branch never touches ProfitLabel, so the label keeps the 0.00 written
                // above.
                Transactions = await GetOtherTransactionsAsync(fromDate, toDate);
                CountLabel.Text = Transactions?.Count().ToString();
                TotalLabel.Text = Transactions?.Sum(x => x.TotalAmount).ToString("N2");

                ItemsDgv.Columns["AccountColumn"].Visible = false;
                ItemsDgv.Columns["RefIdColumn"].Visible = false;
            }

            // Binding happens only after the branch has chosen which columns are visible.
            ItemsDgv.DataSource = Transactions;

            ItemsDgv.Columns["TotalColumn"].DefaultCellStyle.Format = "N2";
            ItemsDgv.Columns["DiscountColumn"].DefaultCellStyle.Format = "N2";
            ItemsDgv.Columns["ProfitColumn"].DefaultCellStyle.Format = "N2";
            // The profit column is shown only for the two types whose branches above fill in a
            // profit figure.
            ProfitColumn.Visible = TransactionType == typeof(Sale) || TransactionType == typeof(Receipt);
        }
            finally
            {
                // Also runs after the early return for an out-of-range page, which leaves the grid
                // as it was.
                IsBusy = false;
            }
        }

    private void LoadComboBoxItems()
        {
            // The Party list is rebuilt on every reload, because its contents depend on
            // TransactionType.
            PartyCombobox.Items.Clear();
            // The Party list depends on the type: clients for sale-side types, suppliers for
            // purchase-side types, expenses, locations or cash accounts. Any other type leaves the
            // list empty after the Clear.
            if (TransactionType == typeof(Sale) || TransactionType == typeof(ReturnsIn) || TransactionType == typeof(Receipt) || TransactionType == typeof(CustomerPayment))
            {
                // The spread builds an array from the cached collection to match AddRange's
                // object[] parameter.
                PartyCombobox.Items.AddRange([.. App.Get<CachedClientRepository>().All]);
            }
            else if (TransactionType == typeof(Purchase) || TransactionType == typeof(ReturnsOut) || TransactionType == typeof(PurchaseOrder) || TransactionType == typeof(SupplierPayment))
            {
                PartyCombobox.Items.AddRange([.. App.Get<CachedSupplierRepository>().All]);
            }
            else if (TransactionType == typeof(ExpensePayment) || TransactionType == typeof(Adjustment))
            {
                PartyCombobox.Items.AddRange([.. App.Get<CachedExpenseRepository>().All]);
            }
            else if (TransactionType == typeof(InventoryTransfer))
            {
                PartyCombobox.Items.AddRange([.. App.Get<CachedBusinessLocationRepository>().All]);
            }
            else if (TransactionType == typeof(CashTransfer))
            {
                PartyCombobox.Items.AddRange([.. App.Get<CachedCashAccountRepository>().All]);
            }

            // The location, user and item lists do not depend on the type. They are still cleared
            // and refilled on every reload, so each list always matches its cached repository.
            LocationToolStripComboBox.Items.Clear();
            LocationToolStripComboBox.Items.AddRange([.. App.Get<CachedBusinessLocationRepository>().All]);
            UserComboBox.Items.Clear();
            // The user filter casts the selected item back to ApplicationUser and compares that
            // user's ID with AssociatedUser.
            UserComboBox.Items.AddRange([.. App.Get<CachedApplicationUserRepository>().All]);

            ItemComboBox.Items.Clear();
            // The item filter compares each cart item's Name with the combo's Text. A row
            // therefore matches only when the text shown for an inventory item equals its Name.
            ItemComboBox.Items.AddRange([.. App.Get<CachedInventoryRepository>().All]);
}

private void ConfigureDataGridView()
        {
            // nameof ties each binding to a real property name, so renaming that property changes
            // the binding with it. LocationColumn and ProfitColumn also get DataPropertyName in
            // InitializeComponent; this method sets ProfitColumn again.
            ItemsDgv.Columns["IdColumn"].DataPropertyName = nameof(BusinessTransaction.ID);
            ItemsDgv.Columns["PartyColumn"].DataPropertyName = nameof(BusinessTransaction.Party);
            ItemsDgv.Columns["TotalColumn"].DataPropertyName = nameof(BusinessTransaction.TotalAmount);
            ItemsDgv.Columns["DateColumn"].DataPropertyName = nameof(BusinessTransaction.Created);
            // UserColumn is bound again below to the same property.
            ItemsDgv.Columns["UserColumn"].DataPropertyName = nameof(BusinessTransaction.AssociatedUser);
            // Uses the name of Sale's Profit property. For rows without such a property the cell
            // stays empty.
            ItemsDgv.Columns["ProfitColumn"].DataPropertyName = nameof(Sale.Profit);
            ItemsDgv.Columns["StatusColumn"].DataPropertyName = nameof(BusinessTransaction.TransactionStatus);
            ItemsDgv.Columns["AccountColumn"].DataPropertyName = nameof(MonetaryTransaction.Account);
            ItemsDgv.Columns["UserColumn"].DataPropertyName = nameof(BusinessTransaction.AssociatedUser);
            ItemsDgv.Columns["DiscountColumn"].DataPropertyName = nameof(Sale.CumulativeDiscountAllowed);
            // The Ref Id cell holds the associated sale object itself, which the CellFormatting
            // handler turns into text.
            ItemsDgv.Columns["RefIdColumn"].DataPropertyName = nameof(Receipt.AssociatedSale);
        }

        private async Task<List<BusinessTransaction>> GetOtherTransactionsAsync(DateTime fromDate, DateTime toDate)
        {
            // The default location means "all locations": nothing is filtered. Any other location
            // keeps only transactions whose Location equals it.
            var isDefaultLocation = location.ID.Equals(App.Get<CachedBusinessLocationRepository>().Default.ID);

            // Every branch follows the same steps: it sets the title, fetches by date range and
            // company, converts each record with ToEntity, and applies the location filter. At
            // most one branch runs, because each one returns.
            if (TransactionType == typeof(ReturnsIn))
            {
                TypeNameLabel.Text = "Returns Inwards";
                // The list is typed for this branch and cast to BusinessTransaction only on
                // return.
                var results = new List<ReturnsIn>();

                // A null result from the repository is treated as an empty list.
                foreach (var result in (await App.Get<IReturnsInRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? []).Select(d => d.ToEntity()))
                {
                    results.Add(result);
                }

                // The `?? false` drops transactions with no Location whenever a non-default
                // location is selected.
                return isDefaultLocation ? results.Cast<BusinessTransaction>().ToList() : [.. results.Where(x => x?.Location?.Equals(location) ?? false).Cast<BusinessTransaction>()];
            }

            if (TransactionType == typeof(Purchase))
            {
                TypeNameLabel.Text = "Purchases";
                var results = new List<Purchase>();

                foreach (var result in (await App.Get<IPurchaseRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? []).Select(d => d.ToEntity()))
                {
                    results.Add(result);
                }

                return isDefaultLocation ? results.Cast<BusinessTransaction>().ToList() : [.. results.Where(x => x?.Location?.Equals(location) ?? false).Cast<BusinessTransaction>()];
            }

            if (TransactionType == typeof(ReturnsOut))
            {
                TypeNameLabel.Text = "Returns Outwards";
                var results = new List<ReturnsOut>();

                foreach (var result in (await App.Get<IReturnsOutRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? []).Select(d => d.ToEntity()))
                {
                    results.Add(result);
                }

                return isDefaultLocation ? results.Cast<BusinessTransaction>().ToList() : [.. results.Where(x => x?.Location?.Equals(location) ?? false).Cast<BusinessTransaction>()];
            }

            if (TransactionType == typeof(Adjustment))
            {
                // Adjustment is shown under the title "Write Off", and its Party list comes from
                // expenses.
                TypeNameLabel.Text = "Write Off";
                var results = new List<Adjustment>();

                foreach (var result in (await App.Get<IAdjustmentRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? []).Select(d => d.ToEntity()))
                {
                    results.Add(result);
                }

                return isDefaultLocation ? results.Cast<BusinessTransaction>().ToList() : [.. results.Where(x => x?.Location?.Equals(location) ?? false).Cast<BusinessTransaction>()];
            }

            if (TransactionType == typeof(PurchaseOrder))
            {
                TypeNameLabel.Text = "Orders";
                var results = new List<PurchaseOrder>();

                foreach (var result in (await App.Get<IPurchaseOrderRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? []).Select(d => d.ToEntity()))
                {
                    results.Add(result);
                }

                return isDefaultLocation ? results.Cast<BusinessTransaction>().ToList() : [.. results.Where(x => x?.Location?.Equals(location) ?? false).Cast<BusinessTransaction>()];
            }

            if (TransactionType == typeof(InventoryTransfer))
            {
                TypeNameLabel.Text = "Inventory Transfers";
                var results = new List<InventoryTransfer>();

                foreach (var result in (await App.Get<IInventoryTransferRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? []).Select(d => d.ToEntity()))
                {
                    results.Add(result);
                }

                return isDefaultLocation ? results.Cast<BusinessTransaction>().ToList() : [.. results.Where(x => x?.Location?.Equals(location) ?? false).Cast<BusinessTransaction>()];
            }

            if (TransactionType == typeof(CustomerPayment))
            {
                // CustomerPayment records are shown under the title "Refunds".
                TypeNameLabel.Text = "Refunds";
                var results = new List<CustomerPayment>();

                foreach (var result in (await App.Get<ICustomerPaymentRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? []).Select(d => d.ToEntity()))
                {
                    results.Add(result);
                }

                return isDefaultLocation ? results.Cast<BusinessTransaction>().ToList() : [.. results.Where(x => x?.Location?.Equals(location) ?? false).Cast<BusinessTransaction>()];
            }

            if (TransactionType == typeof(ExpensePayment))
            {
                TypeNameLabel.Text = "Expenses";
                var results = new List<ExpensePayment>();

                foreach (var result in (await App.Get<IExpensePaymentRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? []).Select(d => d.ToEntity()))
                {
                    results.Add(result);
                }

                return isDefaultLocation ? results.Cast<BusinessTransaction>().ToList() : [.. results.Where(x => x?.Location?.Equals(location) ?? false).Cast<BusinessTransaction>()];
            }

            if (TransactionType == typeof(SupplierPayment))
            {
                TypeNameLabel.Text = "Supplier Payments";
                var results = new List<SupplierPayment>();

                foreach (var result in (await App.Get<ISupplierPaymentRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? []).Select(d => d.ToEntity()))
                {
                    results.Add(result);
                }

                return isDefaultLocation ? results.Cast<BusinessTransaction>().ToList() : [.. results.Where(x => x?.Location?.Equals(location) ?? false).Cast<BusinessTransaction>()];
            }

            if (TransactionType == typeof(CashTransfer))
            {
                TypeNameLabel.Text = "Cash Transfer";
                var results = new List<CashTransfer>();

                foreach (var result in (await App.Get<ICashTransferRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? []).Select(d => d.ToEntity()))
                {
                    results.Add(result);
                }

                return isDefaultLocation ? results.Cast<BusinessTransaction>().ToList() : [.. results.Where(x => x?.Location?.Equals(location) ?? false).Cast<BusinessTransaction>()];
            }

            // For types not listed above, the result is an empty list, and TypeNameLabel keeps its
            // previous text.
            return [];
        }

        /// <summary>
        /// Returns one page of rows together with count, total and profit for the whole date range.
        /// Paging is computed from the count.
        /// </summary>
        private async Task<SaleTransactionReport> GetSalesAsync(DateTime fromDate, DateTime toDate, int pageNumber, int pageSize, IProgress<int> progress = null)
        {
            var isDefaultLocation = location.ID.Equals(App.Get<CachedBusinessLocationRepository>().Default.ID);
            TypeNameLabel.Text = "Sales Invoices";
            // Paging happens in the repository. Only the requested page's rows come back, together
            // with totals for the whole range.
            var results = await App.Get<ISaleRepository>().GetManyAsync(fromDate, toDate, pageNumber, pageSize, App.Settings.CompanyId);
            if (results == null)
            {
                // A null repository result becomes an empty report. ReloadDataAsync then shows 0
                // and one page.
                return new SaleTransactionReport(0, 0m, 0m, []);
            }
            // The count, total and profit are passed through unchanged. They describe the whole
            // date range, not only the page that was returned.
            var NumberOfTransactions = results.NumberOfTransactions;
            var TotalOfTransactions = results.TotalOfTransactions;
            var Profit = results.Profit;
            var Transactions = new List<Sale>();

            // Only the page rows are converted. For example, with PageSize 50, at most 50 Sale
            // objects are built here, whatever the range count is.
            foreach (var result in results.Transactions.Select(d => d.ToEntity()))
            {
                Transactions.Add(result);
            }

            return new(NumberOfTransactions, TotalOfTransactions, Profit, [.. Transactions]);
        }

        private async Task<List<Receipt>> GetReceiptsAsync(DateTime fromDate, DateTime toDate)
        {
            var isDefaultLocation = location.ID.Equals(App.Get<CachedBusinessLocationRepository>().Default.ID);
            TypeNameLabel.Text = "Receipts";
            var results = new List<Receipt>();
            // A null result becomes an empty list, so the caller's count shows 0 and the sums show
            // 0.00.
            var receipts = await App.Get<IReceiptRepository>().GetManyAsync(fromDate, toDate, App.Settings.CompanyId) ?? [];
            foreach (var result in receipts.Select(d => d.ToEntity()))
            {
                results.Add(result);
            }

            return results;
        }

        protected override bool SetProperty<T>(T value, ref T storage, string propertyName)
        {
            // No PropertyChanged is raised when the value is unchanged. The static Equals also
            // handles a null storage or value.
            if (Equals(storage, value))
            {
                return false;
            }

            // The new value is stored before the event is raised, so handlers read the updated
            // value.
            storage = value;
            NotifyPropertyChanged(propertyName);
            // True tells the caller that the value changed and PropertyChanged was raised.
            return true;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name when no name is passed.
        /// </summary>
        protected override void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // With no subscribers, the ?. skips the call and no event args object is created.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private void ViewMenuItem_Click(object sender, EventArgs e)
        {
            // InventoryTransaction is checked before MonetaryTransaction. A row of neither type
            // opens nothing.
            if (ItemsDgv.SelectedRows.Count != 0)
            {
                // Only the first selected row is opened, even when several are selected.
                if (ItemsDgv.SelectedRows[0].DataBoundItem is InventoryTransaction inventoryTransaction)
                {
// The form is sized from the view: the same width, and 25 pixels more height.
var View = new InventoryTransactionView(inventoryTransaction);
                    Form form = new()
                    {
                        Height = View.Height + 25,
                        Width = View.Width,
                        StartPosition = FormStartPosition.CenterScreen
                    };
                    form.Controls.Add(View);
                    // Show is modeless, so this handler returns at once and several views can be
                    // open side by side.
                    form.Show();
                }
                else if (ItemsDgv.SelectedRows[0].DataBoundItem is MonetaryTransaction monetaryTransaction)
                {
                    // This mirrors the inventory branch, with the monetary view in its own form.
                    var View = new MonetaryTransactionView(monetaryTransaction);
                    Form form = new()
                    {
                        Height = View.Height + 25,
                        Width = View.Width,
                        StartPosition = FormStartPosition.CenterScreen
                    };
                    form.Controls.Add(View);
                    form.Show();
                }
            }
        }

        private void ReprintMenuItem1_Click(object sender, EventArgs e)
        {
            if (ItemsDgv.SelectedRows.Count != 0)
            {
                // Only the first selected row is reprinted, using the print helper that matches
                // its transaction type.
                if (ItemsDgv.SelectedRows[0].DataBoundItem is InventoryTransaction inventoryTransaction)
                {
                    new InventoryTransactionPrintHelper(inventoryTransaction, false).Print(0);
                }
                else if (ItemsDgv.SelectedRows[0].DataBoundItem is MonetaryTransaction monetaryTransaction)
                {
                    new MonetaryTransactionPrintHelper(monetaryTransaction).Print(0);
                }
            }
        }

        private async void DeleteMenuItem_Click(object sender, EventArgs e)
        {
            // With nothing selected, no question is asked and nothing is removed.
            if (ItemsDgv.SelectedRows.Count == 0)
                return;

            // Any answer other than Yes cancels the whole delete.
            if (MessageBox.Show("Selected Transaction(s) Will Be Deleted! Continue?", "Galrirex Says:", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

            // These counts feed the summary message. Their sum can be less than the number of
            // selected rows, since rows of other types are skipped.
            var succeeded = 0;
            var failed = 0;
            // Removals are awaited one at a time, in selection order. A failed removal is counted
            // and the loop moves on. A row of any other type is counted as neither success nor
            // failure.
            for (int i = 0; i < ItemsDgv.SelectedRows.Count; i++)
            {
                if (ItemsDgv.SelectedRows[i].DataBoundItem is InventoryTransaction inventoryTransaction)
                {
                    // The Status of the returned result decides which counter goes up.
                    if ((await ActivitySession.CurrentSession.RemoveTransactionAsync(inventoryTransaction)).Status)
                        succeeded++;
                    else
                        failed++;
                }
                else if (ItemsDgv.SelectedRows[i].DataBoundItem is MonetaryTransaction monetaryTransaction)
                {
                    if ((await ActivitySession.CurrentSession.RemoveTransactionAsync(monetaryTransaction)).Status)
                        succeeded++;
                    else
                        failed++;
                }
            }

            // Only a message is shown. The grid and Transactions keep their rows until the next
            // reload or page move.
            MessageBox.Show($"{succeeded} Succeeded, {failed} Failed!");
        }

        private void PartyCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each filter starts from the full Transactions list. Picking a second filter
            // therefore replaces the first instead of narrowing it.
            var filtered = Transactions?.Where(x => x.Party.Equals(PartyCombobox.SelectedItem)).ToList();
            // For sales, Transactions holds one page, so a filter searches only that page. With
            // PageSize 50, at most 50 rows can match even when the range has more.
            ItemsDgv.DataSource = filtered;

            // Only count and total are recomputed from the filtered rows. ProfitLabel keeps the
            // figure from the last load.
            CountLabel.Text = filtered?.Count().ToString();
            TotalLabel.Text = filtered?.Sum(x => x.TotalAmount).ToString("N2");
        }

        private void UserComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // AssociatedUser is compared with the selected user's ID, not with the user object
            // itself.
            var filtered = Transactions?.Where(x => x.AssociatedUser.Equals((UserComboBox.SelectedItem as ApplicationUser).ID)).ToList();
            // The grid is rebound to a new list, so the previous filter's rows are dropped.
            ItemsDgv.DataSource = filtered;

            CountLabel.Text = filtered?.Count().ToString();
            TotalLabel.Text = filtered?.Sum(x => x.TotalAmount).ToString("N2");
        }

        private void ItemComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Matches by the combo's display text against item names. Transactions that are not
            // InventoryTransaction are always excluded.
            var filtered = Transactions?.Where(x => x is InventoryTransaction trans
                && trans.CartItems.Any(y => y.Item.Name == ItemComboBox.Text)).ToList();
            // For a type whose rows are never InventoryTransaction, this filter always gives an
            // empty grid with count 0.
            ItemsDgv.DataSource = filtered;

            CountLabel.Text = filtered?.Count().ToString();
            TotalLabel.Text = filtered?.Sum(x => x.TotalAmount).ToString("N2");
        }

        private void ItemsDgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Every non-null cell value becomes its ToString text, so object values such as Party
            // and Location display as text.
            e.Value = e.Value?.ToString();
        }

        private void LocationToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected location object is compared with each row's Location through Equals.
            // The ?? false drops rows with no Location.
            var filtered = Transactions?.Where(x => x.Location?.Equals(LocationToolStripComboBox.SelectedItem) ?? false).ToList();
            ItemsDgv.DataSource = filtered;

            // These labels reflect only the rows that passed the location filter.
            CountLabel.Text = filtered?.Count().ToString();
            TotalLabel.Text = filtered?.Sum(x => x.TotalAmount).ToString("N2");
        }

        private async void GotoNext_Click(object sender, EventArgs e)
        {
            // On the last page this asks for one past TotalPages, which GotoPageAsync ignores.
            await GotoPageAsync(PageNumber + 1);
        }

        private async void GotoPrevious_Click(object sender, EventArgs e)
        {
            // On page 1 this asks for page 0, which GotoPageAsync ignores.
            await GotoPageAsync(PageNumber - 1);
        }

        /// <summary>
        /// TotalPages is already whole, so this conversion does no rounding.
        /// </summary>
        private async void GotoLast_Click(object sender, EventArgs e)
        {
            await GotoPageAsync(Convert.ToInt32(TotalPages));
        }

        /// <summary>
        /// Unlike GotoPageAsync, this recomputes TotalPages and refreshes the count, total and
        /// profit labels. It serves as a refresh of page 1 for the current dates.
        /// </summary>
        private async void GotoFirst_Click(object sender, EventArgs e)
        {
            // While this is set, a ReloadDataAsync that starts during the fetch below returns at
            // once.
            IsBusy = true;
            try
            {
                PageNumber = 1;
                var progress = new Progress<int>(value =>
                {
                    progressBar1.Value = value;
                });

                // Uses the dates as the pickers show them now, so changed dates take effect here
                // without a full reload.
                var results = await GetSalesAsync(FromDatePicker.Value, ToDatePicker.Value, PageNumber, PageSize, progress);

                // This is the same calculation as in ReloadDataAsync. For example, 101 sales at
                // PageSize 50 gives 2.02, which rounds up to 3 pages.
                var pages = results.NumberOfTransactions / (decimal)PageSize;
                TotalPages = Math.Ceiling(pages);
                if (TotalPages < 1)
                    TotalPages = 1;
                TotalPagesLabel.Text = "of " + TotalPages.ToString();
                CurrentPageTextBox.Text = PageNumber.ToString();

                Transactions = results.Transactions;
                ProfitLabel.Text = results.Profit.ToString("N2");
                CountLabel.Text = results.NumberOfTransactions.ToString();
                TotalLabel.Text = results.TotalOfTransactions.ToString("N2");
                // The grid is bound only after all labels are set. If the fetch throws, the grid
                // keeps its old rows and only IsBusy is cleared.
                ItemsDgv.DataSource = Transactions;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void ContextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no current row there is nothing to act on, so the menu is suppressed entirely.
            if (ItemsDgv.CurrentRow == null)
            {
                // Cancelling stops the menu from appearing, so none of its handlers can run
                // without a current row.
                e.Cancel = true;
                return;
            }

            // This is the only place that makes the item visible.
            if (ItemsDgv.CurrentRow.DataBoundItem is Receipt)
                viewReferencedTransactionToolStripMenuItem.Visible = true;
        }

        private void viewReferencedTransactionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ItemsDgv.SelectedRows.Count != 0)
            {
                if (ItemsDgv.SelectedRows[0].DataBoundItem is Receipt receipt)
                {
                    // Nothing opens when the receipt has no associated sale or it is not a Sale.
                    if (receipt.AssociatedSale is not Sale sale)
                        return;
                    {
                        if (sale is Sale)
                        {
                            // The referenced sale is opened in the same view type that View uses
                            // for inventory transactions.
                            var View = new InventoryTransactionView(sale);
                            Form form = new()
                            {
                                Height = View.Height + 25,
                                Width = View.Width,
                                StartPosition = FormStartPosition.CenterScreen
                            };
                            form.Controls.Add(View);
                            // Modeless, like the other views, so the receipt list stays usable.
                            form.Show();
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // base.Dispose runs on both the disposing and the finalizer path.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, sets the Names that the string column lookups depend on, and
        /// wires each event handler this page reacts to. The title and buttons sit in ToolStrip1,
        /// the filters in ToolStrip2, the grid in TableLayoutPanel1, and the paging controls in
        /// tableLayoutPanel2. The count, total and profit labels sit on the page itself. Each
        /// SuspendLayout or BeginInit here is paired with a ResumeLayout or EndInit at the end, so
        /// layout runs once after all settings are in place.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DeleteMenuItem = new ToolStripMenuItem();
            ReprintMenuItem1 = new ToolStripMenuItem();
            ViewMenuItem = new ToolStripMenuItem();
            ContextMenuStrip1 = new ContextMenuStrip(components);
            viewReferencedTransactionToolStripMenuItem = new ToolStripMenuItem();
            ToolStripLabel2 = new ToolStripLabel();
            ToolStripSeparator3 = new ToolStripSeparator();
            ItemComboBox = new ToolStripComboBox();
            ToolStripLabel4 = new ToolStripLabel();
            ToolStripSeparator2 = new ToolStripSeparator();
            UserComboBox = new ToolStripComboBox();
            ToolStripLabel3 = new ToolStripLabel();
            ToolStripSeparator1 = new ToolStripSeparator();
            PartyCombobox = new ToolStripComboBox();
            PartyLabel = new ToolStripLabel();
            ToolStripLabel1 = new ToolStripLabel();
            ToolStrip2 = new ToolStrip();
            toolStripLabel5 = new ToolStripLabel();
            LocationToolStripComboBox = new ToolStripComboBox();
            RestoreButton = new ToolStripButton();
            ToolStrip1 = new ToolStrip();
            TypeNameLabel = new ToolStripLabel();
            toolStripButton1 = new ToolStripButton();
            toolStripButton2 = new ToolStripButton();
            TableLayoutPanel1 = new TableLayoutPanel();
            ItemsDgv = new DataGridView();
            LocationColumn = new DataGridViewTextBoxColumn();
            IdColumn = new DataGridViewTextBoxColumn();
            RefIdColumn = new DataGridViewTextBoxColumn();
            PartyColumn = new DataGridViewTextBoxColumn();
            TotalColumn = new DataGridViewTextBoxColumn();
            AccountColumn = new DataGridViewTextBoxColumn();
            StatusColumn = new DataGridViewTextBoxColumn();
            DateColumn = new DataGridViewTextBoxColumn();
            UserColumn = new DataGridViewTextBoxColumn();
            DiscountColumn = new DataGridViewTextBoxColumn();
            ProfitColumn = new DataGridViewTextBoxColumn();
            ToolTip1 = new ToolTip(components);
            label1 = new Label();
            label2 = new Label();
            label4 = new Label();
            ProfitLabel = new Label();
            CountLabel = new Label();
            TotalLabel = new Label();
            tableLayoutPanel2 = new TableLayoutPanel();
            GotoLast = new PictureBox();
            GotoNext = new PictureBox();
            GotoPrevious = new PictureBox();
            CurrentPageTextBox = new TextBox();
            GotoFirst = new PictureBox();
            TotalPagesLabel = new Label();
            progressBar1 = new ProgressBar();
            ContextMenuStrip1.SuspendLayout();
            ToolStrip2.SuspendLayout();
            ToolStrip1.SuspendLayout();
            TableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ItemsDgv).BeginInit();
            tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)GotoLast).BeginInit();
            ((System.ComponentModel.ISupportInitialize)GotoNext).BeginInit();
            ((System.ComponentModel.ISupportInitialize)GotoPrevious).BeginInit();
            ((System.ComponentModel.ISupportInitialize)GotoFirst).BeginInit();
            SuspendLayout();

            DeleteMenuItem.Name = "DeleteMenuItem";
            DeleteMenuItem.Size = new System.Drawing.Size(268, 24);
            DeleteMenuItem.Text = "Delete";
            DeleteMenuItem.Click += DeleteMenuItem_Click;

            ReprintMenuItem1.Name = "ReprintMenuItem1";
            ReprintMenuItem1.Size = new System.Drawing.Size(268, 24);
            ReprintMenuItem1.Text = "Reprint";
            ReprintMenuItem1.Click += ReprintMenuItem1_Click;

            ViewMenuItem.Name = "ViewMenuItem";
            ViewMenuItem.Size = new System.Drawing.Size(268, 24);
            ViewMenuItem.Text = "View";
            ViewMenuItem.Click += ViewMenuItem_Click;

            ContextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            ContextMenuStrip1.Items.AddRange(new ToolStripItem[] { ViewMenuItem, ReprintMenuItem1, DeleteMenuItem, viewReferencedTransactionToolStripMenuItem });
            ContextMenuStrip1.Name = "ContextMenuStrip1";
            ContextMenuStrip1.Size = new System.Drawing.Size(269, 100);
            ContextMenuStrip1.Opening += ContextMenuStrip1_Opening;

            viewReferencedTransactionToolStripMenuItem.Name = "viewReferencedTransactionToolStripMenuItem";
            viewReferencedTransactionToolStripMenuItem.Size = new System.Drawing.Size(268, 24);
            viewReferencedTransactionToolStripMenuItem.Text = "View Referenced Transaction";
            viewReferencedTransactionToolStripMenuItem.Visible = false;
            viewReferencedTransactionToolStripMenuItem.Click += viewReferencedTransactionToolStripMenuItem_Click;

            ToolStripLabel2.Name = "ToolStripLabel2";
            ToolStripLabel2.Size = new System.Drawing.Size(76, 20);
            ToolStripLabel2.Text = "Start Date";

            ToolStripSeparator3.Name = "ToolStripSeparator3";
            ToolStripSeparator3.Size = new System.Drawing.Size(6, 25);

            ItemComboBox.Name = "ItemComboBox";
            ItemComboBox.Size = new System.Drawing.Size(140, 28);
            ItemComboBox.SelectedIndexChanged += ItemComboBox_SelectedIndexChanged;

            ToolStripLabel4.Name = "ToolStripLabel4";
            ToolStripLabel4.Size = new System.Drawing.Size(104, 29);
            ToolStripLabel4.Text = "Inventory Item";

            ToolStripSeparator2.Name = "ToolStripSeparator2";
            ToolStripSeparator2.Size = new System.Drawing.Size(6, 32);

            UserComboBox.Name = "UserComboBox";
            UserComboBox.Size = new System.Drawing.Size(159, 32);
            UserComboBox.SelectedIndexChanged += UserComboBox_SelectedIndexChanged;

            ToolStripLabel3.Name = "ToolStripLabel3";
            ToolStripLabel3.Size = new System.Drawing.Size(38, 29);
            ToolStripLabel3.Text = "User";

            ToolStripSeparator1.Name = "ToolStripSeparator1";
            ToolStripSeparator1.Size = new System.Drawing.Size(6, 32);

            PartyCombobox.Name = "PartyCombobox";
            PartyCombobox.Size = new System.Drawing.Size(159, 32);
            PartyCombobox.SelectedIndexChanged += PartyCombobox_SelectedIndexChanged;

            PartyLabel.Name = "PartyLabel";
            PartyLabel.Size = new System.Drawing.Size(41, 29);
            PartyLabel.Text = "Party";

            ToolStripLabel1.Name = "ToolStripLabel1";
            ToolStripLabel1.Size = new System.Drawing.Size(51, 29);
            ToolStripLabel1.Text = "Filters:";

            ToolStrip2.ImageScalingSize = new System.Drawing.Size(20, 20);
            ToolStrip2.Items.AddRange(new ToolStripItem[] { ToolStripLabel1, toolStripLabel5, LocationToolStripComboBox, PartyLabel, PartyCombobox, ToolStripSeparator1, ToolStripLabel3, UserComboBox, ToolStripSeparator2, ToolStripLabel4, ItemComboBox, ToolStripSeparator3, ToolStripLabel2 });
            ToolStrip2.Location = new System.Drawing.Point(0, 62);
            ToolStrip2.Name = "ToolStrip2";
            ToolStrip2.Size = new System.Drawing.Size(933, 32);
            ToolStrip2.TabIndex = 32;
            ToolStrip2.Text = "ToolStrip2";

            toolStripLabel5.Name = "toolStripLabel5";
            toolStripLabel5.Size = new System.Drawing.Size(89, 29);
            toolStripLabel5.Text = "Department";

            LocationToolStripComboBox.Name = "LocationToolStripComboBox";
            LocationToolStripComboBox.Size = new System.Drawing.Size(138, 32);
            LocationToolStripComboBox.SelectedIndexChanged += LocationToolStripComboBox_SelectedIndexChanged;

            RestoreButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            RestoreButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            RestoreButton.Name = "RestoreButton";
            RestoreButton.Size = new System.Drawing.Size(122, 24);
            RestoreButton.Text = "Restore Window";

            ToolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            ToolStrip1.Items.AddRange(new ToolStripItem[] { TypeNameLabel, RestoreButton, toolStripButton1, toolStripButton2 });
            ToolStrip1.Location = new System.Drawing.Point(0, 35);
            ToolStrip1.Name = "ToolStrip1";
            ToolStrip1.Size = new System.Drawing.Size(933, 27);
            ToolStrip1.TabIndex = 31;
            ToolStrip1.Text = "ToolStrip1";

            TypeNameLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            TypeNameLabel.Name = "TypeNameLabel";
            TypeNameLabel.Size = new System.Drawing.Size(0, 24);

            toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton1.Image = global::MelveRo.Properties.Resources.Print_16x;
            toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton1.Name = "toolStripButton1";
            toolStripButton1.Size = new System.Drawing.Size(29, 24);
            toolStripButton1.Text = "Print";

            toolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton2.Image = global::MelveRo.Properties.Resources.Export_16x;
            toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton2.Name = "toolStripButton2";
            toolStripButton2.Size = new System.Drawing.Size(29, 24);
            toolStripButton2.Text = "Export";

            TableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TableLayoutPanel1.ColumnCount = 3;
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            TableLayoutPanel1.Controls.Add(ItemsDgv, 0, 0);
            TableLayoutPanel1.Location = new System.Drawing.Point(25, 120);
            TableLayoutPanel1.Margin = new Padding(5, 4, 5, 4);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.RowCount = 1;
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 475F));
            TableLayoutPanel1.Size = new System.Drawing.Size(738, 475);
            TableLayoutPanel1.TabIndex = 30;

            ItemsDgv.AllowUserToAddRows = false;
            ItemsDgv.AllowUserToDeleteRows = false;
            ItemsDgv.AllowUserToResizeColumns = false;
            ItemsDgv.AllowUserToResizeRows = false;
            ItemsDgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            ItemsDgv.BackgroundColor = System.Drawing.SystemColors.Control;
            ItemsDgv.BorderStyle = BorderStyle.None;
            ItemsDgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            ItemsDgv.Columns.AddRange(new DataGridViewColumn[] { LocationColumn, IdColumn, RefIdColumn, PartyColumn, TotalColumn, AccountColumn, StatusColumn, DateColumn, UserColumn, DiscountColumn, ProfitColumn });
            TableLayoutPanel1.SetColumnSpan(ItemsDgv, 3);
            ItemsDgv.ContextMenuStrip = ContextMenuStrip1;
            ItemsDgv.Dock = DockStyle.Fill;
            ItemsDgv.Location = new System.Drawing.Point(5, 4);
            ItemsDgv.Margin = new Padding(5, 4, 5, 4);
            ItemsDgv.Name = "ItemsDgv";
            ItemsDgv.ReadOnly = true;
            ItemsDgv.RowHeadersVisible = false;
            ItemsDgv.RowHeadersWidth = 51;
            ItemsDgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            ItemsDgv.Size = new System.Drawing.Size(728, 467);
            ItemsDgv.TabIndex = 15;
            ItemsDgv.CellFormatting += ItemsDgv_CellFormatting;

            LocationColumn.DataPropertyName = "Location";
            LocationColumn.HeaderText = "Department";
            LocationColumn.MinimumWidth = 6;
            LocationColumn.Name = "LocationColumn";
            LocationColumn.ReadOnly = true;

            IdColumn.HeaderText = "ID";
            IdColumn.MinimumWidth = 6;
            IdColumn.Name = "IdColumn";
            IdColumn.ReadOnly = true;

            RefIdColumn.HeaderText = "Ref Id";
            RefIdColumn.MinimumWidth = 6;
            RefIdColumn.Name = "RefIdColumn";
            RefIdColumn.ReadOnly = true;

            PartyColumn.FillWeight = 200F;
            PartyColumn.HeaderText = "Party";
            PartyColumn.MinimumWidth = 6;
            PartyColumn.Name = "PartyColumn";
            PartyColumn.ReadOnly = true;

            TotalColumn.HeaderText = "Total";
            TotalColumn.MinimumWidth = 6;
            TotalColumn.Name = "TotalColumn";
            TotalColumn.ReadOnly = true;

            AccountColumn.HeaderText = "Account";
            AccountColumn.MinimumWidth = 6;
            AccountColumn.Name = "AccountColumn";
            AccountColumn.ReadOnly = true;

            StatusColumn.HeaderText = "Status";
            StatusColumn.MinimumWidth = 6;
            StatusColumn.Name = "StatusColumn";
            StatusColumn.ReadOnly = true;

            DateColumn.HeaderText = "Date and Time";
            DateColumn.MinimumWidth = 6;
            DateColumn.Name = "DateColumn";
            DateColumn.ReadOnly = true;

            UserColumn.HeaderText = "Created By";
            UserColumn.MinimumWidth = 6;
            UserColumn.Name = "UserColumn";
            UserColumn.ReadOnly = true;

            DiscountColumn.HeaderText = "Discount";
            DiscountColumn.MinimumWidth = 6;
            DiscountColumn.Name = "DiscountColumn";
            DiscountColumn.ReadOnly = true;

            ProfitColumn.DataPropertyName = "Profit";
            ProfitColumn.HeaderText = "Profit";
            ProfitColumn.MinimumWidth = 6;
            ProfitColumn.Name = "ProfitColumn";
            ProfitColumn.ReadOnly = true;

            label1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            label1.ForeColor = System.Drawing.Color.Maroon;
            label1.Location = new System.Drawing.Point(773, 157);
            label1.Margin = new Padding(5, 0, 5, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(55, 17);
            label1.TabIndex = 35;
            label1.Text = "Count:";
            label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

            label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            label2.ForeColor = System.Drawing.Color.Maroon;
            label2.Location = new System.Drawing.Point(773, 268);
            label2.Margin = new Padding(5, 0, 5, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(50, 17);
            label2.TabIndex = 35;
            label2.Text = "Total:";
            label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

            label4.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            label4.ForeColor = System.Drawing.Color.Maroon;
            label4.Location = new System.Drawing.Point(773, 371);
            label4.Margin = new Padding(5, 0, 5, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(52, 17);
            label4.TabIndex = 37;
            label4.Text = "Profit:";
            label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

            ProfitLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ProfitLabel.AutoSize = true;
            ProfitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            ProfitLabel.ForeColor = System.Drawing.Color.Maroon;
            ProfitLabel.Location = new System.Drawing.Point(773, 388);
            ProfitLabel.Margin = new Padding(5, 0, 5, 0);
            ProfitLabel.Name = "ProfitLabel";
            ProfitLabel.Size = new System.Drawing.Size(107, 25);
            ProfitLabel.TabIndex = 36;
            ProfitLabel.Text = "Loading...";
            ProfitLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

            CountLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            CountLabel.AutoSize = true;
            CountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            CountLabel.ForeColor = System.Drawing.Color.Maroon;
            CountLabel.Location = new System.Drawing.Point(773, 175);
            CountLabel.Margin = new Padding(5, 0, 5, 0);
            CountLabel.Name = "CountLabel";
            CountLabel.Size = new System.Drawing.Size(107, 25);
            CountLabel.TabIndex = 35;
            CountLabel.Text = "Loading...";
            CountLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

            TotalLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            TotalLabel.AutoSize = true;
            TotalLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            TotalLabel.ForeColor = System.Drawing.Color.Maroon;
            TotalLabel.Location = new System.Drawing.Point(773, 285);
            TotalLabel.Margin = new Padding(5, 0, 5, 0);
            TotalLabel.Name = "TotalLabel";
            TotalLabel.Size = new System.Drawing.Size(107, 25);
            TotalLabel.TabIndex = 35;
            TotalLabel.Text = "Loading...";
            TotalLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

            tableLayoutPanel2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            tableLayoutPanel2.ColumnCount = 6;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
            tableLayoutPanel2.Controls.Add(GotoLast, 5, 0);
            tableLayoutPanel2.Controls.Add(GotoNext, 4, 0);
            tableLayoutPanel2.Controls.Add(GotoPrevious, 1, 0);
            tableLayoutPanel2.Controls.Add(CurrentPageTextBox, 2, 0);
            tableLayoutPanel2.Controls.Add(GotoFirst, 0, 0);
            tableLayoutPanel2.Controls.Add(TotalPagesLabel, 3, 0);
            tableLayoutPanel2.Location = new System.Drawing.Point(25, 609);
            tableLayoutPanel2.Margin = new Padding(5, 4, 5, 4);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new System.Drawing.Size(312, 31);
            tableLayoutPanel2.TabIndex = 96;

            GotoLast.Dock = DockStyle.Fill;
            GotoLast.Image = global::MelveRo.Properties.Resources.GoToLast_16x;
            GotoLast.Location = new System.Drawing.Point(265, 4);
            GotoLast.Margin = new Padding(3, 4, 3, 4);
            GotoLast.Name = "GotoLast";
            GotoLast.Size = new System.Drawing.Size(44, 23);
            GotoLast.TabIndex = 11;
            GotoLast.TabStop = false;
            GotoLast.Click += GotoLast_Click;

            GotoNext.Dock = DockStyle.Fill;
            GotoNext.Image = global::MelveRo.Properties.Resources.Next_16x;
            GotoNext.Location = new System.Drawing.Point(219, 4);
            GotoNext.Margin = new Padding(3, 4, 3, 4);
            GotoNext.Name = "GotoNext";
            GotoNext.Size = new System.Drawing.Size(40, 23);
            GotoNext.TabIndex = 10;
            GotoNext.TabStop = false;
            GotoNext.Click += GotoNext_Click;

            GotoPrevious.Dock = DockStyle.Fill;
            GotoPrevious.Image = global::MelveRo.Properties.Resources.Previous_16x;
            GotoPrevious.Location = new System.Drawing.Point(49, 4);
            GotoPrevious.Margin = new Padding(3, 4, 3, 4);
            GotoPrevious.Name = "GotoPrevious";
            GotoPrevious.Size = new System.Drawing.Size(40, 23);
            GotoPrevious.TabIndex = 9;
            GotoPrevious.TabStop = false;
            GotoPrevious.Click += GotoPrevious_Click;

            CurrentPageTextBox.BorderStyle = BorderStyle.None;
            CurrentPageTextBox.Dock = DockStyle.Fill;
            CurrentPageTextBox.Enabled = false;
            CurrentPageTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            CurrentPageTextBox.Location = new System.Drawing.Point(92, 4);
            CurrentPageTextBox.Margin = new Padding(0, 4, 0, 0);
            CurrentPageTextBox.Name = "CurrentPageTextBox";
            CurrentPageTextBox.Size = new System.Drawing.Size(46, 19);
            CurrentPageTextBox.TabIndex = 6;

            GotoFirst.Dock = DockStyle.Fill;
            GotoFirst.Image = global::MelveRo.Properties.Resources.GoToFirst_16x;
            GotoFirst.Location = new System.Drawing.Point(3, 4);
            GotoFirst.Margin = new Padding(3, 4, 3, 4);
            GotoFirst.Name = "GotoFirst";
            GotoFirst.Size = new System.Drawing.Size(40, 23);
            GotoFirst.TabIndex = 8;
            GotoFirst.TabStop = false;
            GotoFirst.Click += GotoFirst_Click;

            TotalPagesLabel.AutoSize = true;
            TotalPagesLabel.Dock = DockStyle.Fill;
            TotalPagesLabel.Font = new System.Drawing.Font("Segoe UI", 10F);
            TotalPagesLabel.Location = new System.Drawing.Point(141, 0);
            TotalPagesLabel.Name = "TotalPagesLabel";
            TotalPagesLabel.Size = new System.Drawing.Size(72, 31);
            TotalPagesLabel.TabIndex = 12;
            TotalPagesLabel.Text = "of 1";

            progressBar1.Dock = DockStyle.Top;
            progressBar1.Location = new System.Drawing.Point(0, 94);
            progressBar1.Margin = new Padding(3, 4, 3, 4);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(933, 7);
            progressBar1.Style = ProgressBarStyle.Continuous;
            progressBar1.TabIndex = 97;

            AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(progressBar1);
            Controls.Add(tableLayoutPanel2);
            Controls.Add(ProfitLabel);
            Controls.Add(label4);
            Controls.Add(TotalLabel);
            Controls.Add(label2);
            Controls.Add(CountLabel);
            Controls.Add(label1);
            Controls.Add(ToolStrip2);
            Controls.Add(ToolStrip1);
            Controls.Add(TableLayoutPanel1);
            Margin = new Padding(3, 4, 3, 4);
            Name = "TransactionsPage";
            Padding = new Padding(0, 35, 0, 0);
            Size = new System.Drawing.Size(933, 652);
            ContextMenuStrip1.ResumeLayout(false);
            ToolStrip2.ResumeLayout(false);
            ToolStrip2.PerformLayout();
            ToolStrip1.ResumeLayout(false);
            ToolStrip1.PerformLayout();
            TableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ItemsDgv).EndInit();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)GotoLast).EndInit();
            ((System.ComponentModel.ISupportInitialize)GotoNext).EndInit();
            ((System.ComponentModel.ISupportInitialize)GotoPrevious).EndInit();
            ((System.ComponentModel.ISupportInitialize)GotoFirst).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
