/*
 * Exercises the customer, copayer, supplier and expense screens and repositories against the shop
 * database. KStock builds the fixtures (a product with one batch, a customer, a pending sale) by
 * saving through the cached repositories and then refreshing their caches, so pages built
 * afterwards list the new rows. Each test drives its pages inside UiThread.RunAsync, calls private
 * click handlers by reflection, reads any message window through StockScreens, and then checks the
 * stored result with direct SQL through shop.ScalarAsync. Names come from KStock.Unique so that
 * runs against the shared database do not collide.
 */
using MelveRo;
using MelveRo.Controls;
using MelveRo.DataAccess;
using MelveRo.Pages;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.dto;

namespace Dranerel.Tests.Jobs;

/// <summary>Stock and documents the parties and records tests sell from, made as the program's screens make them.</summary>
internal static class KStock
{
    /// <summary>
    /// Shared by every call to Unique and raised with Interlocked, so two names made within the
    /// same second still differ.
    /// </summary>
    private static int counter;

    /// <summary>
    /// The name is the prefix, a space, the time as HHmmss and then the running count. For example,
    /// the seventh call at 14:30:05 with prefix "Ama" gives "Ama 1430057".
    /// </summary>
    public static string Unique(string prefix) => $"{prefix} {DateTime.Now:HHmmss}{Interlocked.Increment(ref counter)}";

    /// <summary>A product and one batch of it at the session's location (NewProductControl / NewInventoryItemControl).</summary>
    public static async Task<Inventory> ItemAsync(decimal quantity = 50m, decimal cost = 10m)
    {
        var session = ActivitySession.CurrentSession;
        var product = new Product(Unique("Item"), session.HostUser.ID, "General");
        // The save's Status must be true; otherwise the test stops here, before anything depends
        // on the product.
        Assert.True((await App.Get<CachedProductRepository>().SaveAndAdoptAsync(product, DtoBridge.CurrentCompanyId)).Status);
        // The batch sits at the session's location, the same location that PendingSaleAsync gives
        // its sale.
        var batch = new Inventory(product, session.HostUser.ID, session.Location, "Unshelved")
        {
            UnitCost = cost, MarkUp = 50m, QuantityOnHand = quantity, ExpiryDate = DateTime.Today.AddYears(2),
        };
        Assert.True((await App.Get<CachedInventoryRepository>().SaveAndAdoptAsync(batch, DtoBridge.CurrentCompanyId)).Status);
        // the screens see new stock after their caches refresh
        await App.Get<CachedProductRepository>().RefreshAsync(DtoBridge.CurrentCompanyId);
        await App.Get<CachedInventoryRepository>().RefreshAsync(DtoBridge.CurrentCompanyId);
        // Returns the cached instance looked up by batch.ID rather than the local object, so
        // callers hold the same object that the screens list.
        return App.Get<CachedInventoryRepository>().AllById[batch.ID];
    }

    /// <summary>A pending sale of two of a new item to the customer, added to the session as the sale cart does.</summary>
    public static async Task<Sale> PendingSaleAsync(Client customer)
    {
        var session = ActivitySession.CurrentSession;
        var sale = new Sale(customer, session.HostUser.ID, session.Location);
        // Every pending sale gets a fresh item (by default 50 on hand at cost 10), so sales made
        // by different tests never share a batch.
        sale.CartItems.Add(new CartItem(await ItemAsync(), 2, DiscountType.Amount));
        // The sale is stored through the session, as the cart does. The Response text becomes the
        // assertion message if saving fails.
        var saved = await session.AddTransactionAsync(sale);
        Assert.True(saved.Status, saved.Response);
        // Returns the local sale, whose ID the tests match against history rows and database rows.
        return sale;
    }

    public static async Task<Client> CustomerAsync(string name)
    {
        var client = new Client(name, ActivitySession.CurrentSession.HostUser.ID, "Tester") { Phone = "0201234567" };
        var saved = await App.Get<CachedClientRepository>().SaveAndAdoptAsync(client, DtoBridge.CurrentCompanyId);
        Assert.True(saved.Status, saved.Response);
        // Copayer and client caches are both reloaded before the lookup, so AllById already holds
        // the new client.
        await App.Get<CachedCopayerRepository>().RefreshAsync(DtoBridge.CurrentCompanyId);
        await App.Get<CachedClientRepository>().RefreshAsync(DtoBridge.CurrentCompanyId);
        return App.Get<CachedClientRepository>().AllById[client.ID];
    }
}

/// <summary>Customers, copayers, and suppliers and expenses as parties.</summary>
[Collection("Shop")]
public class PartiesTests(Shop shop)
{
    [Fact]
    public async Task a_customer_is_added_listed_edited_and_deleted()
    {
        var name = KStock.Unique("Ama");
        var customer = await KStock.CustomerAsync(name);

        // WinForms controls are created and read on the UI thread, so every page and control work
        // runs inside UiThread.RunAsync.
        await UiThread.RunAsync(async () =>
        {
            var page = new CustomersPage();
            await page.ReloadDataAsync();
            // Grid rows are bound to Client objects, so DataBoundItem is cast to reach the ID.
            Assert.Contains(page.CustomersDGV.Rows.Cast<DataGridViewRow>(), r => ((Client)r.DataBoundItem).ID == customer.ID);

            // the edit form is filled from the customer
            var edit = new NewCustomerControl(customer.ShallowCopy() as Client) { ClientCopy = customer };
            // The name given to the Client constructor is what the edit form shows as the first
            // name.
            Assert.Equal(name, edit.TXTFirstName.Text);
        });

        // The change is made on a shallow copy and sent as a DTO, so the check below proves the
        // update reached the database.
        var changed = (Client)customer.ShallowCopy();
        changed.Phone = "0249999999";
        Assert.True((await shop.Get<CachedClientRepository>().UpdateAsync(changed.ToDto())).Status);
        // Read from the person table itself rather than from the cache.
        Assert.Equal("0249999999", await shop.ScalarAsync("select phone from person where id = @id", ("@id", customer.ID)));

        Assert.True((await shop.Get<CachedClientRepository>().DeleteAsync(customer.ID)).Status);
        await shop.Get<CachedClientRepository>().RefreshAsync(DtoBridge.CurrentCompanyId);
        // After the delete and a cache refresh, the ID is gone from AllById.
        Assert.False(shop.Get<CachedClientRepository>().AllById.ContainsKey(customer.ID));
    }

    [Fact]
    public async Task a_customers_pending_sale_shows_in_history_opens_in_the_viewer_and_in_the_cart_for_editing()
    {
        var customer = await KStock.CustomerAsync(KStock.Unique("Kwame"));
        var sale = await KStock.PendingSaleAsync(customer);

        await UiThread.RunAsync(async () =>
        {
            using var form = new Form();
            var page = await ShowPageAsync(form);
            var history = await LoadHistoryAsync(page, customer);
            // The row must match both the ID and the Sale type, because the history lists several
            // transaction types.
            var item = Assert.Single(history, h => h.ID == sale.ID && h.TypeName == nameof(Sale));

            // View and Edit load it as the transaction menu does
            var entity = DtoBridge.ToEntity(await App.Get<ISaleRepository>().RetrieveAsync(item.ID));
            var view = new InventoryTransactionView(invTran: entity);
            Assert.Equal(customer.Name, view.PartyNameLabel.Text);
            // The label shows the total formatted with N2 in the current culture, for example 20
            // shown as "20.00".
            Assert.Equal(sale.TotalAmount.ToString("N2"), view.AmountLabel.Text);
            Assert.True(entity.IsPending);
            // The cart opens in edit mode. It works on a deep copy and keeps the retrieved entity
            // as TransactionCopy.
            var cart = new SaleControl(new CustomerView(), entity)
            {
                CustomerView = { Customer = entity.Customer }, Transaction = (Sale)entity.DeepCopy(), TransactionCopy = entity, EditMode = true,
            };
            // The only line keeps the quantity of 2 that PendingSaleAsync gave it.
            Assert.Equal(2m, Assert.Single(cart.Transaction.CartItems).Quantity);

            // Mark as Paid on a listed sale that is gone meanwhile (deleted at another till) counts it as failed.
            var row = page.TransactionDGV.Rows.Cast<DataGridViewRow>().Single(r => r.DataBoundItem == item);
            // Both the current cell and the selection are set, so the handler sees this row as the
            // one chosen.
            page.TransactionDGV.CurrentCell = row.Cells[0];
            row.Selected = true;
            // The rows are removed straight from the database after listing, so the grid still
            // holds a sale that no longer exists.
            await shop.ScalarAsync("delete from salesline where txid = @id; delete from sales where id = @id", ("@id", sale.ID));
            // A snapshot of the open forms, so MessageAsync can pick out the message window that
            // opens after it.
            var before = Application.OpenForms.Cast<Form>().ToList();
            // BeginInvoke queues the click to run after this code awaits, so a modal message box
            // opened by the handler does not block the test.
            page.BeginInvoke(new Action(() => Click(page, "MarkPaidMenuItem1_Click")));
            // The one selected sale is counted as failed, with none succeeding.
            Assert.Contains("0 Succeeded, 1 Failed!", await StockScreens.MessageAsync(before));
            form.Close();
        });
    }

    /// <summary>The Customers page shown in a window and loaded.</summary>
    private static async Task<CustomersPage> ShowPageAsync(Form form)
    {
        var page = new CustomersPage();
        form.Controls.Add(page);
        form.Show();
        // The page is placed in the form and shown before it loads its data.
        await page.ReloadDataAsync();
        return page;
    }

    /// <summary>A click on one of the page's private handlers.</summary>
    private static void Click(CustomersPage page, string handler) =>
        typeof(CustomersPage).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.Invoke(page, new object[] { page, EventArgs.Empty });

    /// <summary>Selects the customer and clicks Load History (the From picker is set two days back on reload).</summary>
    private static async Task<IEnumerable<TransactionHistoryItem>> LoadHistoryAsync(CustomersPage page, Client customer)
    {
        // Single throws unless the customer appears exactly once in the grid.
        var row = page.CustomersDGV.Rows.Cast<DataGridViewRow>().Single(r => ((Client)r.DataBoundItem).ID == customer.ID);
        page.CustomersDGV.CurrentCell = row.Cells[0];
        row.Selected = true;
        // The history handler is private, so it is called through Click by reflection.
        Click(page, "LoadHistoryButton_Click");
        // Polls up to 100 times at 100 ms, about 10 seconds, until the handler has bound the
        // history grid.
        for (var i = 0; i < 100 && page.TransactionDGV.DataSource == null; i++) await Task.Delay(100);
        // Fails if the grid is still unbound after polling or holds something other than history
        // items.
        return Assert.IsAssignableFrom<IEnumerable<TransactionHistoryItem>>(page.TransactionDGV.DataSource);
    }

    [Fact]
    public async Task a_sale_in_a_customers_history_is_made_recurring()
    {
        var customer = await KStock.CustomerAsync(KStock.Unique("Efua"));
        var sale = await KStock.PendingSaleAsync(customer);
        var message = await UiThread.RunAsync(async () =>
        {
            using var form = new Form();
            var page = await ShowPageAsync(form);
            await LoadHistoryAsync(page, customer);
            // The property pattern matches only Sale rows with this sale's ID.
            var row = page.TransactionDGV.Rows.Cast<DataGridViewRow>().Single(r => r.DataBoundItem is TransactionHistoryItem { TypeName: nameof(Sale) } h && h.ID == sale.ID);
            page.TransactionDGV.CurrentCell = row.Cells[0];
            row.Selected = true;
            var before = Application.OpenForms.Cast<Form>().ToList();
            // Queued with BeginInvoke for the same reason as in the pending-sale test, so the
            // message box can be awaited.
            page.BeginInvoke(new Action(() => Click(page, "makeRecurringToolStripMenuItem_Click")));
            return await StockScreens.MessageAsync(before);
        });
        Assert.Contains("Success!", message);
        // Checked through the repository's active list, not through the message alone.
        Assert.Contains(await App.Get<IRecurringSaleRepository>().GetActiveAsync(DtoBridge.CurrentCompanyId), x => x.SaleId == sale.ID);
    }

    [Fact]
    public async Task a_customer_added_shows_at_once_and_a_later_sale_is_in_the_history_by_type_and_search()
    {
        var name = KStock.Unique("Abena");
        await UiThread.RunAsync(async () =>
        {
            using var form = new Form();
            var page = await ShowPageAsync(form);
            // Built with no customer and hosted in its own shown form, as an add form.
            var add = new NewCustomerControl(null);
            new Form { Controls = { add } }.Show();
            add.TXTFirstName.Text = name;
            // Clicks Save and returns the text of the message window that follows.
            Assert.Contains("Success!", await StockScreens.ClickForMessageAsync(add.BTNSave));
            // The page is not reloaded before this lookup, so the new customer has to reach the
            // grid straight from the save.
            var customer = page.CustomersDGV.Rows.Cast<DataGridViewRow>().Select(r => (Client)r.DataBoundItem).Single(x => x.FirstName == name);

            var sale = await KStock.PendingSaleAsync(customer);
            await page.ReloadDataAsync();
            await LoadHistoryAsync(page, customer);
            // With the invoice filter on, the sale is still in the bound list.
            page.InvoiceRadioButton.Checked = true;
            Assert.Contains((IEnumerable<TransactionHistoryItem>)page.TransactionDGV.DataSource, h => h.ID == sale.ID);
            var search = StockScreens.Find<TextBox>(page, "textBox4");
            Assert.True(search.Visible);
            // The search text "sale: " plus the ID narrows the list to this one sale.
            search.Text = "sale: " + sale.ID;
            Assert.Single((IEnumerable<TransactionHistoryItem>)page.TransactionDGV.DataSource, h => h.ID == sale.ID);
        });
    }

    [Fact]
    public async Task a_copayer_is_added_given_items_covered_and_a_payment_lowers_its_balance()
    {
        var companyId = DtoBridge.CurrentCompanyId;
        var copayers = shop.Get<CachedCopayerRepository>();
        // a new copayer starts at zero (its balance moves only with co-paid sales and payments)
        var copayer = new Copayer(KStock.Unique("Insurer"), 0m, shop.Session.HostUser.ID);
        Assert.True((await copayers.SaveAndAdoptAsync(copayer, companyId)).Status);
        // The phone is changed on the saved object and sent as an update.
        copayer.Phone = "0301111111";
        Assert.True((await copayers.UpdateAsync(copayer.ToDto())).Status);
        Assert.Equal("0301111111", await shop.ScalarAsync("select phone from copayer where id = @id", ("@id", copayer.ID)));

        var item = await KStock.ItemAsync();
        // Covers the new batch's product at 80. GetItemsCoveredAsync then lists exactly one row.
        var covered = await copayers.AddItemsCovered(new[] { new Copayment(item.Product, 80m) }, copayer.ToDto());
        Assert.True(covered.Status, covered.Response);
        Assert.Equal(1, (await copayers.GetItemsCoveredAsync(copayer.ToDto())).Rows.Count);

        // the payment dialog's values, as the page passes them on after OK
        var adjustments = App.Get<CopayerBalanceAdjustmentRepository>();
        var paid = await UiThread.RunAsync(async () =>
        {
            Assert.Equal(copayer.Name, new NewCopayerControl(copayer.ShallowCopy()) { CopayerCopy = copayer }.TXTName.Text);
            using var dialog = new CopayerPaymentDialog(copayer);
            dialog.NUDAmount.Value = 120m;
            dialog.CBXAdjustmentType.SelectedItem = "Settlement";
            // The reference is given with surrounding spaces, so the check below can show they are
            // trimmed.
            dialog.TXTReference.Text = " CHQ-7 ";
            // The amount, type and reference are read back through the dialog's properties, as the
            // page passes them on.
            return await adjustments.RecordPaymentAsync(companyId, copayer.ID, dialog.Amount, dialog.AdjustmentType, dialog.ReferenceNumber, dialog.Notes, shop.Session.HostUser.ID);
        });
        // " CHQ-7 " is stored trimmed as "CHQ-7".
        Assert.Equal("CHQ-7", paid.ReferenceNumber);
        // The balance goes from 0 to 0 − 120 = −120.
        Assert.Equal(-120m, paid.BalanceAfter);
        // The same −120 is stored in the copayer row, not only returned.
        Assert.Equal(-120m, Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from copayer where id = @id", ("@id", copayer.ID))));
        Assert.Equal(1, (await adjustments.GetAdjustmentsAsync(companyId, copayer.ID)).Rows.Count);

        // the page lists it with its balance
        await UiThread.RunAsync(async () =>
        {
            var page = new CopayersPage();
            await page.ReloadDataAsync();
            // The copayers grid shows the copayer with the balance of −120.
            Assert.Contains(page.CopayersDGV.Rows.Cast<DataGridViewRow>(), r => ((Copayer)r.DataBoundItem).ID == copayer.ID && ((Copayer)r.DataBoundItem).CurrentBalance == -120m);
        });
    }

    [Fact]
    public async Task A_copayer_payment_without_a_reference_is_refused_and_the_balance_stays()
    {
        var copayer = new Copayer(KStock.Unique("Insurer"), 0m, shop.Session.HostUser.ID);
        Assert.True((await shop.Get<CachedCopayerRepository>().SaveAndAdoptAsync(copayer, DtoBridge.CurrentCompanyId)).Status);

        // A reference of only a space is refused with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => App.Get<CopayerBalanceAdjustmentRepository>()
            .RecordPaymentAsync(DtoBridge.CurrentCompanyId, copayer.ID, 50m, "Deposit", " ", null, shop.Session.HostUser.ID));
        // Neither the balance nor an adjustment row is written when the payment is refused.
        Assert.Equal(0m, Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from copayer where id = @id", ("@id", copayer.ID))));
        Assert.Equal(0L, Convert.ToInt64(await shop.ScalarAsync("select count(*) from copayer_balance_adjustments where copayer_id = @id", ("@id", copayer.ID))));
    }

    [Fact]
    public async Task a_new_supplier_and_a_new_expense_are_picked_in_their_views()
    {
        var supplier = new Supplier(KStock.Unique("Acme"), shop.Session.HostUser.ID);
        Assert.True((await shop.Get<CachedSupplierRepository>().SaveAndAdoptAsync(supplier, DtoBridge.CurrentCompanyId)).Status);
        var expense = new Expense(KStock.Unique("Fuel"), shop.Session.HostUser.ID);
        Assert.True((await shop.Get<CachedExpenseRepository>().SaveAndAdoptAsync(expense, DtoBridge.CurrentCompanyId)).Status);

        await UiThread.RunAsync(async () =>
        {
            var suppliers = new SupplierView();
            await suppliers.ReloadData();
            // Choosing the combo box item is what sets the view's Supplier, which the next line
            // reads.
            suppliers.ItemsComboBox.SelectedItem = suppliers.ItemsComboBox.Items.Cast<Supplier>().Single(x => x.ID == supplier.ID);
            Assert.Equal(supplier.ID, ((Supplier)suppliers.Supplier).ID);

            var expenses = new ExpenseView();
            await expenses.ReloadData();
            // The expense view follows the same rule: selecting the item sets Expense.
            expenses.ItemsComboBox.SelectedItem = expenses.ItemsComboBox.Items.Cast<Expense>().Single(x => x.ID == expense.ID);
            Assert.Equal(expense.ID, expenses.Expense.ID);
        });
    }
}
