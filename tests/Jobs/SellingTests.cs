/*
 * Drives the sale and returns carts as a cashier would and then checks the stored rows with SQL.
 * SaleCart and ReturnsCart subclass the real cart controls to expose AddCartItem, the submit
 * button and the current transaction. Press clicks a button and waits for the cart's
 * TransactionSaved event. StockAsync saves a product and one batch through DTOs, OpenSaleCartAsync
 * shows a sale cart in a form and refreshes it, and Tile finds the batch in CartControl.Items, a
 * list reached through the type. Tests set App.Settings before opening a cart, since
 * EnablePaymentByCashier decides whether submit leaves the transaction pending. Other tests raise
 * a recurring sale again and check which thread the sync feed changes the customer list on.
 */
using System.Text.Json;
using MelveRo;
using MelveRo.Sync;
using Dranerel.Tests.Sync;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;
using MelveRo.Controls;
using MelveRo.DataAccess;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;

namespace Dranerel.Tests.Jobs;

/// <summary>Sales, customer returns and recurring sales, through the cart screens.</summary>
[Collection("Shop")]
public class SellingTests(Shop shop)
{
    /// <summary>The sale cart as the Dashboard builds it; the test presses its keys.</summary>
    internal sealed class SaleCart(CustomerView view, Sale sale) : SaleControl(view, sale)
    {
        /// <summary>
        /// Calls the base cart's AddCartItem, the same path a tile click takes.
        /// </summary>
        public Task<bool> AddAsync(ISaleable item, decimal quantity) => AddCartItem(item, quantity);

        public Task SubmitAsync() => Press(SubmitButton, this);

        /// <summary>
        /// The base cart's currentTransaction, the transaction the submit stores.
        /// </summary>
        public InventoryTransaction Current => currentTransaction;
    }

    internal sealed class ReturnsCart(CustomerView view, ReturnsIn returns) : ReturnsInControl(view, returns)
    {
        public Task<bool> AddAsync(ISaleable item, decimal quantity) => AddCartItem(item, quantity);

        public Task SubmitAsync() => Press(SubmitButton, this);

        /// <summary>Clicks Save and waits until the return is stored.</summary>
        public async Task SaveAsync()
        {
            // Polls up to 600 times at 50 ms, about 30 seconds. EditMode turning true is taken as
            // the sign that the return was stored.
            SaveButton.PerformClick();
            for (int i = 0; i < 600 && !EditMode; i++) await Task.Delay(50);
        }
    }

    /// <summary>Clicks a cart's submit key on a shown window and waits for the cart's saved notice.</summary>
    private static async Task Press(Button button, CartControl cart)
    {
        var saved = new TaskCompletionSource<bool>();
        // The handler is attached before the click so that a notice raised during the click is not
        // missed. TrySetResult keeps repeat notices harmless.
        cart.TransactionSaved += (_, _) => saved.TrySetResult(true);
        button.PerformClick();
        // Waits up to 30 seconds for the notice, then throws.
        if (await Task.WhenAny(saved.Task, Task.Delay(TimeSpan.FromSeconds(30))) != saved.Task)
            throw new TimeoutException("The cart did not report the transaction saved.");
    }

    /// <summary>A product with one batch at the session's location, saved as NewProductControl and NewInventoryItemControl save them.</summary>
    internal static async Task<int> StockAsync(string name, decimal quantity, decimal price)
    {
        var session = ActivitySession.CurrentSession;
        var product = new Product(name, session.HostUser.ID, "General");
        var productDto = DtoBridge.ToDto(product);
        Assert.True((await App.Get<CachedProductRepository>().SaveAsync(productDto, DtoBridge.CurrentCompanyId)).Status);
        // The save fills the DTO's ID, which is copied back so the batch refers to the stored
        // product.
        product.ID = productDto.ID;
        await App.Get<CachedProductRepository>().RefreshAsync(DtoBridge.CurrentCompanyId); // as the session start does
        // The cost is half the price. For example, price 5 gives a unit cost of 2.5.
        var batch = new Inventory(product, session.HostUser.ID, session.Location, "Unshelved")
        {
            BatchNo = "B1",
            UnitCost = price / 2,
            UnitPrice = price,
            QuantityOnHand = quantity,
            ExpiryDate = DateTime.Today.AddYears(2),
        };
        var batchDto = batch.ToDto();
        Assert.True((await App.Get<CachedInventoryRepository>().SaveAsync(batchDto, DtoBridge.CurrentCompanyId)).Status);
        // The batch ID is the key the tests use for the tile and for the location balance.
        return batchDto.ID;
    }

    internal static async Task<SaleCart> OpenSaleCartAsync()
    {
        var session = ActivitySession.CurrentSession;
        var view = new CustomerView();
        // The sale is made out to the customer view's current customer at the session's location.
        var cart = new SaleCart(view, new Sale(view.Customer, session.HostUser.ID, session.Location));
        new Form { Width = 1000, Height = 650 }.Controls.Add(cart);
        cart.FindForm()!.Show();
        // Loads the carts' stock tiles, which Tile then searches.
        await cart.RefreshData();
        return cart;
    }

    /// <summary>
    /// Items can hold other saleable kinds, so the match also requires an Inventory. Single throws
    /// unless exactly one tile matches.
    /// </summary>
    internal static ISaleable Tile(int inventoryId) => CartControl.Items.Single(x => x is Inventory && x.ID == inventoryId);

    [Fact]
    public async Task A_sale_submitted_from_the_cart_is_stored_with_its_lines_and_stock_falls()
    {
        App.Settings.SalesPrintOption = "Do not Print";
        App.Settings.EnablePaymentByCashier = true; // submit leaves the invoice for the cashier
        var batch = await StockAsync("Tablets " + Guid.NewGuid().ToString("N").Substring(0, 6), 10, 5);

        int saleId = await UiThread.RunAsync(async () =>
        {
            var cart = await OpenSaleCartAsync();
            // Adding 3 of 10 lowers the tile to 7 at once, before any submit.
            Assert.True(await cart.AddAsync(Tile(batch), 3));
            Assert.Equal(7m, Tile(batch).QuantityOnHand);
            var quantity = StockScreens.All(cart).OfType<CartItemView>().Single().QuantityNumericUpDown;
            quantity.Value = 5; // the line's own box moves the tile by the step
            // Raising the line to 5 leaves 10 − 5 = 5 on the tile. Setting it back to 3 restores
            // 7.
            Assert.Equal(5m, Tile(batch).QuantityOnHand);
            quantity.Value = 3;
            Assert.Equal(7m, Tile(batch).QuantityOnHand);
            var sale = (Sale)cart.Current;
            ((CartItem)sale.CartItems[0]).DiscountAmount = 1; // line discount
            await cart.SubmitAsync();
            Assert.Equal(7m, Tile(batch).QuantityOnHand); // the tile shows what is left
            cart.FindForm()!.Close();
            return sale.ID;
        });

        Assert.True(saleId > 0);
        // The location balance in the database matches the tile: 10 − 3 = 7.
        Assert.Equal(7m, Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from inventory_balance_by_location where inventoryid = @id", ("@id", batch))));
        Assert.Equal(3m, Convert.ToDecimal(await shop.ScalarAsync("select qty from salesline where txid = @id", ("@id", saleId))));
        // The total is 3 × 5 = 15, less the line discount of 1, giving 14.
        Assert.Equal(14m, Convert.ToDecimal(await shop.ScalarAsync("select total from sales where id = @id", ("@id", saleId))));
        // With EnablePaymentByCashier on, the sale waits in the session's pending list.
        Assert.Contains(shop.Session.PendingTransactions, x => x.TypeName == nameof(Sale) && x.ID == saleId);
    }

    [Fact]
    public async Task A_customer_return_raises_stock_and_its_refund_settles_it()
    {
        App.Settings.EnablePaymentByCashier = true; // the return waits for the cashier's refund
        var batch = await StockAsync("Syrup " + Guid.NewGuid().ToString("N").Substring(0, 6), 5, 8);

        await UiThread.RunAsync(async () =>
        {
            var view = new CustomerView();
            var cart = new ReturnsCart(view, new ReturnsIn(view.Customer, shop.Session.HostUser.ID, shop.Session.Location));
            new Form { Width = 1000, Height = 650 }.Controls.Add(cart);
            cart.FindForm()!.Show();
            await cart.RefreshData();
            // Two units are returned into a batch of 5, so the stock becomes 7.
            Assert.True(await cart.AddAsync(Tile(batch), 2));
            await cart.SubmitAsync();
            cart.FindForm()!.Close();
        });
        var queued = shop.Session.PendingTransactions.First(x => x.TypeName == "Returns In");
        Assert.Equal(7m, Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from inventory_balance_by_location where inventoryid = @id", ("@id", batch))));

        // The cashier's queue menu: the return as PaymentPage loads it, refunded in full through NewRefundControl's call.
        var returnsIn = await UiThread.RunAsync(() => App.Get<MinimalBusinessTransactionExtension>().ToReturnsInTransactionAsync(queued));
        // Uses whichever account the refund control selects first.
        var account = await UiThread.Run(() => (CashAccount)new NewRefundControl(returnsIn).AccountComboBox.SelectedItem);
        var paid = await ZaldeTro.Dranerel.Application.PaymentRouter.PayAsync(returnsIn, returnsIn.Balance, returnsIn.Customer, account, "");

        Assert.True(paid.Status, paid.Response);
        // The refund is the full balance: 2 × 8 = 16.
        Assert.Equal(16m, Convert.ToDecimal(await shop.ScalarAsync("select sum(amount) from payment where returnid = @id", ("@id", queued.ID))));
        Assert.DoesNotContain(shop.Session.PendingTransactions, x => x.TypeName == "Returns In" && x.ID == queued.ID);

        // The refund deleted, then the same delete retried: the second changes no balance.
        var payments = (ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary.CustomerPaymentRepository)App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary.ICustomerPaymentRepository>();
        var refund = (await payments.RetrieveAsync(Convert.ToInt32(await shop.ScalarAsync("select id from payment where returnid = @id", ("@id", queued.ID)))))!;
        Assert.True((await payments.DeleteAsync(refund, shop.Session.HostUser.ID, "wrong till")).Status);
        // Reads the account balance and the return's amount paid as one "balance/paid" string, so
        // one comparison covers both.
        Task<object?> Balances() => shop.ScalarAsync("select concat(a.currentbalance, '/', r.amountpaid) from cashacct a, returnsin r where a.id = @a and r.id = @r", ("@a", account.ID), ("@r", queued.ID));
        var balances = await Balances();
        // Deleting the same refund again reports failure and leaves both values as they were.
        Assert.False((await payments.DeleteAsync(refund, shop.Session.HostUser.ID, "wrong till")).Status);
        Assert.Equal(balances, await Balances());
    }

    [Fact]
    public async Task A_return_saved_and_then_submitted_as_paid_is_stored_once()
    {
        App.Settings.EnablePaymentByCashier = false; // submit settles the return at once
        var batch = await StockAsync("Drops " + Guid.NewGuid().ToString("N").Substring(0, 6), 5, 8);

        await UiThread.RunAsync(async () =>
        {
            var view = new CustomerView();
            var cart = new ReturnsCart(view, new ReturnsIn(view.Customer, shop.Session.HostUser.ID, shop.Session.Location));
            new Form { Width = 1000, Height = 650 }.Controls.Add(cart);
            cart.FindForm()!.Show();
            await cart.RefreshData();
            Assert.True(await cart.AddAsync(Tile(batch), 2));
            // Save first, then submit. The checks below show the return stored once.
            await cart.SaveAsync();
            await cart.SubmitAsync();
            cart.FindForm()!.Close();
        });

        // Only one returns line exists for the batch, so submit did not store the saved return a
        // second time.
        Assert.Equal(1, Convert.ToInt32(await shop.ScalarAsync("select count(*) from returnsinline where itmid = @id", ("@id", batch))));
        // The stock rose by the returned 2 only once: 5 + 2 = 7.
        Assert.Equal(7m, Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from inventory_balance_by_location where inventoryid = @id", ("@id", batch))));
    }

    [Fact]
    public async Task A_recurring_sale_is_raised_again_with_its_lines_and_stock()
    {
        var batch = await StockAsync("Refill " + Guid.NewGuid().ToString("N").Substring(0, 6), 10, 4);
        var session = shop.Session;
        var inventory = App.Get<CachedInventoryRepository>();
        // The refresh makes the new batch available in AllById.
        await inventory.RefreshAsync(DtoBridge.CurrentCompanyId);
        var sale = new Sale(App.Get<CachedClientRepository>().Default, session.HostUser.ID, session.Location);
        sale.CartItems.Add(new CartItem(inventory.AllById[batch], 2));
        // Storing the first sale lowers the stock from 10 to 8.
        Assert.True((await session.AddTransactionAsync(sale)).Status);
        // CustomersPage's "Make recurring", then what RecurringTransactionsHelper's noon tick does.
        var recurring = App.Get<IRecurringSaleRepository>();
        Assert.True((await recurring.SaveAsync(new RecurringSaleDto { SaleId = sale.ID, IsActive = true, AssociatedUser = session.HostUser.ID }, DtoBridge.CurrentCompanyId)).Status);
        var due = (await recurring.GetActiveAsync(DtoBridge.CurrentCompanyId)).Single(x => x.SaleId == sale.ID);
        var stored = await App.Get<ISaleRepository>().RetrieveAsync(due.SaleId);
        // RaiseNew stores a new sale from the retrieved DTO.
        Assert.True((await recurring.RaiseNew(stored, DtoBridge.CurrentCompanyId)).Status);

        // The stored DTO now carries an ID above the first sale's ID, the new sale's ID used
        // below.
        Assert.True(stored.ID > sale.ID);
        Assert.Equal(2m, Convert.ToDecimal(await shop.ScalarAsync("select qty from salesline where txid = @id", ("@id", stored.ID))));
        // Both sales took 2 each: 10 − 2 − 2 = 6.
        Assert.Equal(6m, Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from inventory_balance_by_location where inventoryid = @id", ("@id", batch))));
    }

    [Fact]
    public async Task The_feed_changes_the_lists_the_screens_show_on_the_screens_thread()
    {
        // Under Mono, a bound list changed from the feed worker's thread left a cart's submit never coming back.
        var customer = await KStock.CustomerAsync(KStock.Unique("Esi"));
        // The UI thread is captured so later list changes can be compared against it.
        var screens = await UiThread.Run(() => Thread.CurrentThread);
        // A concurrent bag, because the handler records whichever thread raises ListChanged.
        var changedOn = new System.Collections.Concurrent.ConcurrentBag<Thread>();
        System.ComponentModel.ListChangedEventHandler seen = (_, _) => changedOn.Add(Thread.CurrentThread);
        shop.Get<CachedClientRepository>().All.ListChanged += seen;

        // Another till renames the customer; this till's feed applies it and refreshes its customer list.
        var renamed = await shop.Get<ClientRepository>().RetrieveAsync(customer.ID);
        renamed.FirstName += " Jr";
        renamed.AssociatedUser = 1; // the central office's admin
        // The push addresses the customer by its central ID, not the local one.
        var central = await SyncTests.CentralIdAsync(shop.Till, "client", customer.ID);
        var http = new System.Net.Http.HttpClient(new RemoteAuthorizationHandler(shop.Get<RemoteAuthorizationSession>())) { BaseAddress = new Uri(shop.Till.Config.BaseUrl) };
        // A second dispatcher under its own name, "another-till", plays the other till.
        var otherTill = new ApiSyncDispatcher(http, new Dictionary<string, string> { ["client"] = "/api/sync/push" }, "another-till");
        var pushed = await otherTill.DispatchAsync(new SyncOutboxItem
        {
            EntityType = "client", Operation = "update", LocalEntityId = customer.ID, PayloadVersion = 1,
            PayloadJson = JsonSerializer.Serialize(renamed), ClientOperationKey = "client:update:" + Guid.NewGuid().ToString("N"),
        }, central, CancellationToken.None);
        Assert.True(pushed.Success, pushed.Error);
        // Waits until this till's cached customer shows the new name, which means the feed has
        // applied the push.
        await Till.EventuallyAsync(() => Task.FromResult(shop.Get<CachedClientRepository>().AllById[customer.ID].FirstName), name => name == renamed.FirstName);
        // The handler is removed before the checks, so nothing later adds to the bag.
        shop.Get<CachedClientRepository>().All.ListChanged -= seen;

        Assert.NotEmpty(changedOn);
        // At least one change was seen, and every change was raised on the UI thread.
        Assert.All(changedOn, thread => Assert.Same(screens, thread));
    }
}
