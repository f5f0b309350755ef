/*
 * Drives the stock screens end to end and then checks the database and the caches. StockScreens
 * saves a product and its batch through the cached repositories, opens a cart on the Dashboard,
 * finds an item's tile by typing in the search box, clicks it and submits, or reads the message
 * box a click raises. StockTests runs that UI work inside UiThread.RunAsync, because the helpers
 * touch controls and expect that thread. Each test then reads rows through shop.ScalarAsync. A
 * batch must be made before its cart is opened so the cart's refresh includes it. The tests share
 * one database, so they use unique names, or before-and-after differences where other tests' rows
 * would count.
 */
using MelveRo;
using MelveRo.Controls;
using MelveRo.DataAccess;
using MelveRo.NonUI_Classes;
using MelveRo.Pages;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;

namespace Dranerel.Tests.Jobs;

/// <summary>
/// What the stock screens do, as a user does it: a product and its batch saved the way
/// NewProductControl and NewInventoryItemControl save them, and the carts opened on the Dashboard,
/// an item picked from the searched tiles, then Submit.
/// </summary>
internal static class StockScreens
{
    /// <summary>
    /// Shared by every test. It is incremented atomically, so two names made within the same second
    /// still differ.
    /// </summary>
    private static int next;

    /// <summary>
    /// For example, Unique("Gauze") at 14:03:07, when next was 4, returns "Gauze 1403075": the time
    /// without separators, then the incremented counter.
    /// </summary>
    public static string Unique(string what) => $"{what} {DateTime.Now:HHmmss}{Interlocked.Increment(ref next)}";

    /// <summary>
    /// NewProductControl's save of a new product (DtoBridge), then NewInventoryItemControl's save of
    /// a new batch at the session's location, then the inventory refreshed as the carts refresh it.
    /// </summary>
    public static Task<Inventory> NewBatchAsync(string name, decimal quantity, decimal cost = 4, decimal price = 6, DateTime? expires = null) => UiThread.RunAsync(async () =>
    {
        // Both the product and the batch are owned by the session's host user, and the batch is
        // placed at the session's location.
        var session = ActivitySession.CurrentSession;
        var product = new Product(name, session.HostUser.ID, "General") { OrderLevel = 2, EmergencyOrderLevel = 1 };
        var products = App.Get<CachedProductRepository>();
        // The product must be stored before the batch below is built on it. A failed save stops
        // the test with the repository's Response text.
        var saved = await products.SaveAndAdoptAsync(product, DtoBridge.CurrentCompanyId);
        Assert.True(saved.Status, saved.Response);
        // The batch starts as "Unshelved", but the initializer below moves it to "Shelf A", which
        // the shelf test selects.
        var batch = new Inventory(product, session.HostUser.ID, session.Location, "Unshelved")
        {
            BatchNo = "B-" + name.GetHashCode().ToString("X"),
            ExpiryDate = expires ?? DateTime.Today.AddYears(2),
            UnitCost = cost,
            UnitPrice = price,
            QuantityOnHand = quantity,
            Shelf = "Shelf A",
        };
        // The DTO is what is stored; the code reads its ID back after SaveAsync, which is how the
        // batch learns its new key.
        var dto = batch.ToDto();
        var stored = await App.Get<CachedInventoryRepository>().SaveAsync(dto, DtoBridge.CurrentCompanyId);
        Assert.True(stored.Status, stored.Response);
        batch.ID = dto.ID;
        // The cache is refreshed so that AllById, and the carts built from it, include the new
        // batch; the indexer below throws KeyNotFoundException if it does not. The batch returned
        // is the cached instance, not the one built above, so later checks see the object the
        // carts work on.
        await App.Get<CachedInventoryRepository>().RefreshAsync(DtoBridge.CurrentCompanyId);
        return App.Get<CachedInventoryRepository>().AllById[batch.ID];
    });

    /// <summary>The cart shown on the Dashboard as its menu item shows it, with its data loaded.</summary>
    public static async Task<T> OpenAsync<T>(T cart) where T : CartControl
    {
        // Navigation alone does not leave the cart loaded. The loop polls every 20 ms until the
        // Dashboard's timer stops, then waits a further 200 ms before the awaited refresh, so the
        // tile search starts from loaded items.
        await MyApplicationContext.Dashboard!.NavigateToPageAsync(cart);
        // The Dashboard refreshes a cart it shows; let that finish, then refresh once more awaited.
        while (MyApplicationContext.Dashboard.timer1.Enabled)
            await Task.Delay(20);
        await Task.Delay(200);
        await cart.RefreshData();
        return cart;
    }

    /// <summary>Types the item's name in the search box, sets the quantity and clicks its tile.</summary>
    public static async Task PickAsync(CartControl cart, ISaleable item, decimal quantity)
    {
        (await TileAsync(cart, item, quantity)).PerformClick();
        await Task.Delay(20);
    }

    /// <summary>The item's tile, found by its name in the search box, with the quantity set.</summary>
    public static async Task<SmallItemView> TileAsync(CartControl cart, ISaleable item, decimal quantity)
    {
        // Setting the text filters the cart's tiles, and the tile is only looked for afterwards.
        Find<TextBox>(cart, "SearchTextBox").Text = item.Name;
        SmallItemView? tile = null;
        // Polls up to 100 times at 20 ms, about two seconds, for the filtered tiles to appear.
        for (int i = 0; i < 100 && tile == null; i++)
        {
            await Task.Delay(20);
            // Matches on the runtime type as well as the ID, since items of different kinds can
            // share an ID.
            tile = All(cart).OfType<SmallItemView>().FirstOrDefault(x => x.Item.ID == item.ID && x.Item.GetType() == item.GetType());
        }
        // On failure, reports how many items the cart holds, to tell an empty catalogue apart from
        // a missing item.
        Assert.True(tile != null, $"No tile for {item.Name} among {CartControl.Items.Count} items.");
        // The quantity is set after the tile is found and before any click, so the click adds this
        // amount.
        Find<NumericUpDown>(cart, "QuantityNumericUpDown").Value = quantity;
        return tile!;
    }

    /// <summary>Clicks Submit and waits until the cart reports the transaction saved.</summary>
    public static async Task SubmitAsync(CartControl cart)
    {
        // TrySetResult lets the event fire more than once without throwing. The handler is
        // attached before the click so that an event raised during the click is not missed.
        var saved = new TaskCompletionSource<bool>();
        EventHandler done = (_, _) => saved.TrySetResult(true);
        cart.TransactionSaved += done;
        // Posted, so a message box the cart shows does not hold up the wait below.
        cart.BeginInvoke(new Action(Find<Button>(cart, "SubmitButton").PerformClick));
        // The wait gives up after 15 seconds. The handler is detached either way, so a later
        // submit on the same cart completes only its own source.
        var finished = await Task.WhenAny(saved.Task, Task.Delay(TimeSpan.FromSeconds(15)));
        cart.TransactionSaved -= done;
        // On a timeout, CloseMessageBoxes supplies the text of whatever box the cart left open,
        // and closes it so the UI thread is not left inside a modal loop.
        Assert.True(finished == saved.Task, "The cart did not report the transaction saved. " + CloseMessageBoxes());
    }

    /// <summary>Clicks a button whose handler ends in a message box, and returns the box's text.</summary>
    public static async Task<string> ClickForMessageAsync(Button button)
    {
        // A snapshot of the open forms, so that the box the click opens can be told apart from
        // windows already showing.
        var before = Application.OpenForms.Cast<Form>().ToList();
        // The click is posted rather than made directly, so this method reaches its await before
        // the handler's modal box blocks the thread.
        button.BeginInvoke(new Action(button.PerformClick));
        return await MessageAsync(before);
    }

    /// <summary>Waits for a window not open before and returns its text; it is closed, or given the answer.</summary>
    public static async Task<string> MessageAsync(List<Form> before, DialogResult answer = DialogResult.None)
    {
        // Polls up to 300 times at 50 ms, about 15 seconds. If no new window appears,
        // CloseMessageBoxes finds none and returns an empty string.
        for (int i = 0; i < 300 && !Application.OpenForms.Cast<Form>().Except(before).Any(); i++)
            await Task.Delay(50);
        return CloseMessageBoxes(before, answer);
    }

    /// <summary>A message box the cart showed instead (its modal loop still runs this code): its text, then closed.</summary>
    private static string CloseMessageBoxes(List<Form>? keep = null, DialogResult answer = DialogResult.None)
    {
        // Every open form except the Dashboard and the forms in keep; with no keep list, that is
        // every form but the Dashboard.
        var boxes = Application.OpenForms.Cast<Form>().Where(f => f != MyApplicationContext.Dashboard && keep?.Contains(f) != true).ToList();
        // Mono's message box draws its text itself and keeps it in msgbox_text.
        var text = string.Join(" | ", boxes.Select(f => f.Text + ": " + f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f)));
        // With DialogResult.None the box is closed. Otherwise setting DialogResult ends the modal
        // box with that answer, which the code that showed it then receives.
        boxes.ForEach(f => { if (answer == DialogResult.None) f.Close(); else f.DialogResult = answer; });
        return text;
    }

    /// <summary>
    /// Takes the first depth-first match by Name; First throws InvalidOperationException when no
    /// control of that type has the name.
    /// </summary>
    public static T Find<T>(Control root, string name) where T : Control => All(root).OfType<T>().First(x => x.Name == name);

    /// <summary>
    /// Walks the tree lazily and depth first, yielding each control before its children. The root
    /// itself is never yielded.
    /// </summary>
    public static IEnumerable<Control> All(Control root)
    {
        foreach (Control c in root.Controls)
        {
            yield return c;
            foreach (var d in All(c)) yield return d;
        }
    }
}

/// <summary>Products and batches; purchases and supplier payment; write-offs; shelves, expiry.</summary>
[Collection("Shop")]
public class StockTests(Shop shop)
{
    /// <summary>
    /// All balances are read at the session's location, where NewBatchAsync places its batches.
    /// </summary>
    private int Location => shop.Session.Location.ID;

    /// <summary>
    /// A batch with no balance row at this location reads as 0 rather than failing on null.
    /// </summary>
    private async Task<decimal> BalanceAsync(int itemId) =>
        Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from inventory_balance_by_location where inventoryid=@i and locationid=@l", ("@i", itemId), ("@l", Location)) ?? 0m);

    [Fact]
    public async Task A_new_product_and_batch_are_stored_with_prices_expiry_and_shelf()
    {
        var name = StockScreens.Unique("Paracetamol");
        var batch = await StockScreens.NewBatchAsync(name, 12, cost: 3.5m, price: 5.25m);

        Assert.Equal(name, await shop.ScalarAsync("select product_name from product where id=@p", ("@p", batch.Product.ID)));
        Assert.Equal(5.25m, Convert.ToDecimal(await shop.ScalarAsync("select unit_price from activeinventory where id=@i", ("@i", batch.ID))));
        Assert.Equal("Shelf A", await shop.ScalarAsync("select shelfname from activeinventory where id=@i", ("@i", batch.ID)));
        // The expected date is NewBatchAsync's default expiry; .Date drops any time part the
        // column may return.
        Assert.Equal(DateTime.Today.AddYears(2), Convert.ToDateTime(await shop.ScalarAsync("select exp_date from activeinventory where id=@i", ("@i", batch.ID))).Date);
        Assert.Equal(12m, await BalanceAsync(batch.ID));
        // Checks the cache as well as the database; the cache is keyed by product and location
        // rather than by batch.
        Assert.Equal(12m, App.Get<CachedInventoryRepository>().GetCurrentBalanceAtLocation(batch.Product, Location));
    }

    [Fact]
    public async Task A_drug_product_is_stored_with_its_drug_details()
    {
        var drug = new ZaldeTro.Dranerel.Pharmacy.DrugProduct(StockScreens.Unique("Amoxil"), shop.Session.HostUser.ID, "Antibiotics")
        {
            IsBranded = true, Manufacturer = "Acme Pharma", DosageForm = "Capsule",
        };
        // The drug product is saved through its own repository on the UI thread, like the product
        // save in NewBatchAsync.
        var saved = await UiThread.RunAsync(() => shop.Get<IDrugProductRepository>().SaveAndAdoptAsync(drug, DtoBridge.CurrentCompanyId));

        Assert.True(saved.Status, saved.Response);
        // A branded name is stored with its ® mark.
        Assert.Equal(drug.Name + "®", await shop.ScalarAsync("select product_name from product where id=@p", ("@p", drug.ID)));
        // The drug's details are stored in a drug_product row keyed by the product's ID.
        Assert.Equal("Capsule", await shop.ScalarAsync("select dosage_form from drug_product where product_id=@p", ("@p", drug.ID)));
    }

    [Fact]
    public async Task A_write_off_takes_the_stock_off_against_an_expense_account()
    {
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Gauze"), 10);
        var expense = shop.Get<CachedExpenseRepository>().Default.ID;
        // The expense account is shared with other tests, so only its change is asserted.
        var expenseBefore = Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from expenseitems where id=@e", ("@e", expense)));
        await UiThread.RunAsync(async () =>
        {
            var expenseView = new ExpenseView();
            // The write-off is an Adjustment charged to the ExpenseView's expense, by the host
            // user at the session's location.
            var cart = await StockScreens.OpenAsync(new WriteOffControl(expenseView, new Adjustment(expenseView.Expense, shop.Session.HostUser.ID, shop.Session.Location)));
            await StockScreens.PickAsync(cart, batch, 3);
            StockScreens.Find<TextBox>(cart, "ExplanationTextBox").Text = "Soiled";
            await StockScreens.SubmitAsync(cart);
        });

        // 10 on hand − 3 written off = 7.
        Assert.Equal(7m, await BalanceAsync(batch.ID));
        // The expense rises by the stock's cost: 3 units × NewBatchAsync's default unit cost of 4
        // = 12.
        Assert.Equal(expenseBefore + 12m, Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from expenseitems where id=@e", ("@e", expense))));
        // The product name is unique, so the first write-off line for this batch is the one this
        // test made.
        Assert.Equal("Soiled", await shop.ScalarAsync("select top 1 w.explanation from writeoff w inner join writeoffline l on l.txid=w.id where l.itmid=@i", ("@i", batch.ID)));

        // The header and its line are stored together.
        Assert.Equal(3m, Convert.ToDecimal(await shop.ScalarAsync("select top 1 qty from writeoffline where itmid=@i", ("@i", batch.ID))));
        Assert.Equal(expense, Convert.ToInt32(await shop.ScalarAsync("select top 1 w.expenseid from writeoff w inner join writeoffline l on l.txid=w.id where l.itmid=@i", ("@i", batch.ID))));
    }

    [Fact]
    public async Task A_purchase_on_credit_raises_stock_and_the_supplier_is_then_paid()
    {
        // The batch starts with 2 on hand at a unit cost of 4.
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Syringe"), 2, cost: 4);
        var supplier = shop.Get<CachedSupplierRepository>().Default;
        await UiThread.RunAsync(async () =>
        {
            var supplierView = new SupplierView();
            var cart = await StockScreens.OpenAsync(new PurchaseControl(supplierView, new Purchase(supplierView.Supplier, shop.Session.HostUser.ID, shop.Session.Location)));
            // Unticked so the purchase is stored owing, which leaves a balance to pay below.
            StockScreens.Find<CheckBox>(cart, "SubmitAsPaidCheckBox").Checked = false;
            await StockScreens.PickAsync(cart, batch, 5);
            await StockScreens.SubmitAsync(cart);
        });
        // 2 on hand + 5 bought = 7.
        Assert.Equal(7m, await BalanceAsync(batch.ID));
        // The purchase is found through its only line for this batch.
        var purchaseId = Convert.ToInt32(await shop.ScalarAsync("select top 1 txid from purchaseline where itmid=@i", ("@i", batch.ID)));
        var supplierBefore = Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from supplier where id=@s", ("@s", supplier.ID)));

        // The payment NewSupplierPaymentControl makes for the purchase's balance.
        var purchase = (await shop.Get<IPurchaseRepository>().RetrieveAsync(purchaseId)).ToEntity();
        // Pays the whole balance from the default cash account to the default supplier.
        var paid = await UiThread.RunAsync(() => PaymentRouter.PayAsync(purchase, purchase.Balance, supplier, shop.Get<CachedCashAccountRepository>().Default));

        Assert.True(paid.Status, paid.Response);
        // 5 units × cost 4 = 20, paid in full, so the purchase is marked Paid.
        Assert.Equal(20m, Convert.ToDecimal(await shop.ScalarAsync("select sum(amount) from payment where purchid=@p", ("@p", purchaseId))));
        Assert.Equal(20m, Convert.ToDecimal(await shop.ScalarAsync("select amountpaid from purchase where id=@p", ("@p", purchaseId))));
        Assert.Equal((int)InvoiceStatus.Paid, Convert.ToInt32(await shop.ScalarAsync("select invoicestatus from purchase where id=@p", ("@p", purchaseId))));
        // Only a change in the supplier's balance is asserted, not its direction or size.
        Assert.NotEqual(supplierBefore, Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from supplier where id=@s", ("@s", supplier.ID))));
    }

    [Fact]
    public async Task A_shelf_lists_its_batches_with_their_totals_and_its_stock_list_prints()
    {
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Iodine"), 3);
        var (listed, atCost, atSale, markup) = await UiThread.RunAsync(async () =>
        {
            // The shelves page is built on the cached shelf locations, then shown on the
            // Dashboard.
            var page = new InventoryShelvesPage(App.Get<CachedShelfLocationRepository>());
            await MyApplicationContext.Dashboard!.NavigateToPageAsync(page);
            // Reloads so that the new batch's shelf and rows are present before selection.
            await page.ReloadDataAsync();
            // Selecting the shelf fills the grid, whose data source is read as the list of
            // batches.
            StockScreens.Find<ListBox>(page, "LBXAllShelves").SelectedItem = "Shelf A";
            var rows = (IEnumerable<Inventory>)StockScreens.Find<DataGridView>(page, "itmdgv").DataSource;
            // The stock list of the shelf, printed to the default printer.
            new PrintInventoryModel(rows, "Inventory on Shelf: Shelf A", false).Print(1);
            // The labels are read on the UI thread and returned, with the rows, for the asserts.
            return (rows.ToList(), page.Label4.Text, page.Label5.Text, page.Label6.Text);
        });
        Assert.Contains(listed, x => x.ID == batch.ID);
        Assert.All(listed, x => Assert.Equal("Shelf A", x.Shelf));
        // The shelf's totals: value at cost, at sale and the markup on cost, over the batches listed.
        decimal cost = listed.Sum(x => x.QuantityOnHand * x.UnitCost), sale = listed.Sum(x => x.QuantityOnHand * x.UnitPrice);
        // Other tests' batches share the shelf, so the totals are recomputed over every row
        // listed. With this batch alone, 3 × 4 = 12 at cost, 3 × 6 = 18 at sale, and (18 − 12) /
        // 12 × 100 = 50.00 markup, each formatted N2 like the labels.
        Assert.Equal((cost.ToString("N2"), sale.ToString("N2"), ((sale - cost) / cost * 100).ToString("N2")), (atCost, atSale, markup));
    }

    [Fact]
    public async Task A_purchase_saved_then_submitted_with_more_counts_its_stock_once()
    {
        // One unit on hand before the purchase.
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Catheter"), 1);
        await UiThread.RunAsync(async () =>
        {
            var supplierView = new SupplierView();
            var cart = await StockScreens.OpenAsync(new PurchaseControl(supplierView, new Purchase(supplierView.Supplier, shop.Session.HostUser.ID, shop.Session.Location)));
            StockScreens.Find<CheckBox>(cart, "SubmitAsPaidCheckBox").Checked = false;
            await StockScreens.PickAsync(cart, batch, 5);
            // Save stores the purchase without submitting it. EditMode turning true, polled for up
            // to 15 seconds, shows the cart now holds the stored purchase.
            StockScreens.Find<Button>(cart, "SaveButton").PerformClick();
            for (int i = 0; i < 300 && !cart.EditMode; i++)
                await Task.Delay(50);
            Assert.True(cart.EditMode, "The purchase was not saved.");
            // Picking the same batch again adds to its line, so the cart holds 7 in one line.
            await StockScreens.PickAsync(cart, batch, 2);
            await StockScreens.SubmitAsync(cart);
        });
        // Submitting alters the saved purchase: its first 5 are taken back and the 7 applied.
        Assert.Equal(8m, await BalanceAsync(batch.ID));
        // The edit replaces the line rather than adding a second one.
        Assert.Equal(1, Convert.ToInt32(await shop.ScalarAsync("select count(*) from purchaseline where itmid=@i", ("@i", batch.ID))));
    }

    [Fact]
    public async Task Two_quantity_edits_of_a_new_batch_in_one_window_land_as_typed()
    {
        var product = (Product)(await StockScreens.NewBatchAsync(StockScreens.Unique("Cannula"), 1)).Product;
        var id = await UiThread.RunAsync(async () =>
        {
            // The window NewProductControl's Add Inventory opens for a new batch.
            var window = new NewInventoryItemControl(product, new Inventory(product, shop.Session.HostUser.ID, shop.Session.Location, "Unshelved") { UnitCost = 4, UnitPrice = 6 });
            // Hosted on its own form so that FindForm, ValidateChildren and the message boxes work
            // as they do in the program.
            new Form { Width = 400, Height = 600 }.Controls.Add(window);
            window.FindForm()!.Show();
            // The first save stores the batch and the next two edit it, all in one window.
            foreach (var typed in new[] { 30m, 26m, 20m })
            {
                StockScreens.Find<NumericUpDown>(window, "NUDQuantity").Value = typed;
                window.ValidateChildren(); // as leaving the box for the Save button does
                // Each save must report "Success!" before the next value is typed.
                Assert.Contains("Success!", await StockScreens.ClickForMessageAsync(StockScreens.Find<Button>(window, "BTNSave")));
            }
            window.FindForm()!.Close();
            // The ID the window's batch received on its first save.
            return window.InventoryItem.ID;
        });
        // The last value typed, 20, is the balance; 30 + 26 + 20 = 76 would mean the edits were
        // added up.
        Assert.Equal(20m, await BalanceAsync(id));
        // Each edit is queued with the batch's stored lastused, which the other tills' replay writes.
        Assert.Equal(0, Convert.ToInt32(await shop.ScalarAsync("select count(*) from sync_outbox where entity_type = 'inventory' and local_entity_id = @i and payload_json like '%\"LastUsed\":\"0001%'", ("@i", id))));
    }

    [Fact]
    public async Task A_product_saved_in_the_session_is_sold_at_the_next_refresh()
    {
        // Keeps the sale's submit from printing. The setting is not restored afterwards.
        App.Settings.SalesPrintOption = "Do not Print";
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Crutch"), 6);
        await UiThread.RunAsync(async () =>
        {
            var customerView = new CustomerView();
            var cart = await StockScreens.OpenAsync(new SaleControl(customerView, new Sale(customerView.Customer, shop.Session.HostUser.ID, shop.Session.Location)));
            StockScreens.Find<CheckBox>(cart, "SubmitAsPaidCheckBox").Checked = false;
            await StockScreens.PickAsync(cart, batch, 2);
            await StockScreens.SubmitAsync(cart);
        });
        // 6 on hand − 2 sold = 4.
        Assert.Equal(4m, await BalanceAsync(batch.ID));
    }

    /// <summary>The Write Off cart opened from the Dashboard, worked on the UI thread with negative stock not allowed.</summary>
    private async Task<T> WithWriteOffCartAsync<T>(Func<WriteOffControl, Task<T>> work)
    {
        // The setting is restored in finally, so a failing test does not leave negative stock
        // refused for the rest of the collection.
        var allowNegative = App.Settings.AllowNegativeInventory;
        App.Settings.AllowNegativeInventory = false;
        try
        {
            return await UiThread.RunAsync(async () =>
            {
                var expenseView = new ExpenseView();
                // Opens the cart and runs the caller's work on the UI thread, returning the work's
                // result.
                return await work(await StockScreens.OpenAsync(new WriteOffControl(expenseView, new Adjustment(expenseView.Expense, shop.Session.HostUser.ID, shop.Session.Location))));
            });
        }
        finally
        {
            App.Settings.AllowNegativeInventory = allowNegative;
        }
    }

    [Fact]
    public async Task Writing_off_more_than_is_on_hand_is_refused()
    {
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Splint"), 2);
        var (message, lines) = await WithWriteOffCartAsync(async cart =>
        {
            // The tile itself is the button clicked, with 3 requested against 2 on hand, and the
            // refusal box's text is returned.
            var text = await StockScreens.ClickForMessageAsync(await StockScreens.TileAsync(cart, batch, 3));
            return (text, cart.Transaction.CartItems.Count);
        });
        Assert.Contains("Cannot write off more than you have!", message);
        // Refusal adds no line to the cart.
        Assert.Equal(0, lines);
        // The cached batch NewBatchAsync returned still shows its 2 units.
        Assert.Equal(2m, batch.QuantityOnHand);
    }

    [Fact]
    public async Task After_a_write_off_its_cart_shows_and_checks_the_stock_left()
    {
        // 49 on hand − 45 written off leaves 4.
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Bandage"), 49);
        var (shown, message) = await WithWriteOffCartAsync(async cart =>
        {
            await StockScreens.PickAsync(cart, batch, 45);
            await StockScreens.SubmitAsync(cart);
            // On the same visit: the tile, once the cart has reloaded, and a second write-off of 10.
            var tile = await StockScreens.TileAsync(cart, batch, 10);
            // Polls up to 100 times at 50 ms until the tile shows 4 in N2 format, since the cart
            // reloads after the submit.
            for (int i = 0; i < 100 && tile.QuantityRemainingLabel.Text != 4m.ToString("N2"); i++)
                await Task.Delay(50);
            // A second write-off of 10 against the 4 left must be refused.
            return (tile.QuantityRemainingLabel.Text, await StockScreens.ClickForMessageAsync(tile));
        });
        Assert.Equal(4m.ToString("N2"), shown);
        Assert.Contains("Cannot write off more than you have!", message);
    }

    [Fact]
    public async Task The_expiry_report_counts_batches_by_expiry_and_lists_the_expiring_ones_a_page_at_a_time()
    {
        var report = shop.Get<ExpiryInventoryRepository>();
        // Counts before the new batches, so other tests' batches cancel out of the differences.
        var before = await report.GetSummaryAsync(Location);
        // One batch in each band: expired a day ago, 10 days left, 45 days left and one year left.
        // Each adds 1 to exactly one count.
        await StockScreens.NewBatchAsync(StockScreens.Unique("Expired"), 1, expires: DateTime.Today.AddDays(-1));
        var soon = await StockScreens.NewBatchAsync(StockScreens.Unique("Soon"), 1, expires: DateTime.Today.AddDays(10));
        await StockScreens.NewBatchAsync(StockScreens.Unique("Later"), 1, expires: DateTime.Today.AddDays(45));
        await StockScreens.NewBatchAsync(StockScreens.Unique("Healthy"), 1, expires: DateTime.Today.AddYears(1));

        var after = await report.GetSummaryAsync(Location);
        Assert.Equal((1, 1, 1, 1), (after.ExpiredItems - before.ExpiredItems, after.ExpiringInOneMonthItems - before.ExpiringInOneMonthItems,
            after.ExpiringInThreeMonthsItems - before.ExpiringInThreeMonthsItems, after.HealthyItems - before.HealthyItems));
        // The other job tests' batches expire in two years: these three are the whole list, soonest first.
        var page = await report.GetExpiringItemsAsync(Location, 2, 1);
        Assert.Equal(3, page.TotalItems);
        Assert.Equal(soon.ID, Assert.Single(page.Items).ID);
    }
}
