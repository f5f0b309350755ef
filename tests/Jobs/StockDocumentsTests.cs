/*
 * Drives the stock document carts and the stock-taking pages through the StockScreens helpers on
 * the screens thread. The carts cover purchase orders, returns out, transfers, requisitions, SIV
 * and SRV. Each test creates its own batch with a known quantity on hand. It then picks that batch
 * in a cart, submits, and reads back the line tables and the per-location balances with SQL.
 * BalanceAsync and LineQuantityAsync are the read side, and Branch and LocationBox pick the second
 * location on a cart. Settings such as the print option are set first so a submit does not stop to
 * print.
 */
using MelveRo;
using MelveRo.Controls;
using MelveRo.DataAccess;
using MelveRo.Pages;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.InventoryTransactions;

namespace Dranerel.Tests.Jobs;

/// <summary>Purchase orders, returns out, transfers, requisitions, SIV and SRV, stock taking.</summary>
[Collection("Shop")]
public class StockDocumentsTests(Shop shop)
{
    private int UserId => shop.Session.HostUser.ID;

    /// <summary>
    /// A missing balance row gives null, which reads as 0 instead of failing the conversion.
    /// </summary>
    private async Task<decimal> BalanceAsync(int itemId, int locationId) =>
        Convert.ToDecimal(await shop.ScalarAsync("select currentbalance from inventory_balance_by_location where inventoryid=@i and locationid=@l", ("@i", itemId), ("@l", locationId)) ?? 0m);

    /// <summary>
    /// The table name comes from the tests' own literals. The first matching line's quantity is
    /// returned, or null when the item has no line in that table.
    /// </summary>
    private Task<object?> LineQuantityAsync(string table, int itemId) =>
        shop.ScalarAsync($"select top 1 qty from {table} where itmid=@i", ("@i", itemId));

    /// <summary>The central office's second location, which holds stock.</summary>
    private BusinessLocation Branch => shop.Get<CachedBusinessLocationRepository>().All.Single(x => x.Name == "Branch");

    /// <summary>The cart's location picker (the lines have combo boxes of their own).</summary>
    private static ComboBox LocationBox(CartControl cart) =>
        StockScreens.All(cart).OfType<ComboBox>().Single(x => x.DataSource == App.Get<CachedBusinessLocationRepository>().All);

    [Fact]
    public async Task A_purchase_order_is_stored_without_moving_stock()
    {
        // The batch starts with 4 on hand; an order of 20 must be stored while the balance stays
        // at 4.
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Bandage"), 4);
        await UiThread.RunAsync(async () =>
        {
            var supplierView = new SupplierView();
            var cart = await StockScreens.OpenAsync(new OrderControl(supplierView, new PurchaseOrder(supplierView.Supplier, UserId, shop.Session.Location)));
            await StockScreens.PickAsync(cart, batch, 20);
            await StockScreens.SubmitAsync(cart);
        });
        Assert.Equal(20m, Convert.ToDecimal(await LineQuantityAsync("purchaseorderline", batch.ID)));
        Assert.Equal(4m, await BalanceAsync(batch.ID, shop.Session.Location.ID));
    }

    [Fact]
    public async Task Goods_returned_to_the_supplier_leave_the_stock()
    {
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Cotton"), 9);
        await UiThread.RunAsync(async () =>
        {
            var supplierView = new SupplierView();
            var cart = await StockScreens.OpenAsync(new ReturnsOutControl(supplierView, new ReturnsOut(supplierView.Supplier, UserId, shop.Session.Location)));
            // Returning 4 of 9 leaves 5 at the session's location.
            await StockScreens.PickAsync(cart, batch, 4);
            await StockScreens.SubmitAsync(cart);
        });
        Assert.Equal(4m, Convert.ToDecimal(await LineQuantityAsync("returnsoutline", batch.ID)));
        Assert.Equal(5m, await BalanceAsync(batch.ID, shop.Session.Location.ID));
    }

    [Fact]
    public async Task A_transfer_moves_stock_to_another_location()
    {
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Gloves"), 10);
        // Read on the UI thread: after the save the cart reloads the cached locations there.
        var branch = await UiThread.RunAsync(async () =>
        {
            var locationsControl = new LocationsControl();
            var cart = await StockScreens.OpenAsync(new InventoryTransferControl(locationsControl,
                new InventoryTransfer(locationsControl.SourceLocation, locationsControl.DestinationLocation, UserId, shop.Session.Location)));
            // The source is the session's own location and the destination the branch. Moving 6 of
            // 10 leaves 4 here and 6 at the branch.
            StockScreens.Find<ComboBox>(cart, "fromLocationComboBox").SelectedItem = (BusinessLocation)shop.Session.Location;
            StockScreens.Find<ComboBox>(cart, "toLocationcomboBox").SelectedItem = Branch;
            await StockScreens.PickAsync(cart, batch, 6);
            await StockScreens.SubmitAsync(cart);
            return Branch.ID;
        });
        Assert.Equal(4m, await BalanceAsync(batch.ID, shop.Session.Location.ID));
        Assert.Equal(6m, await BalanceAsync(batch.ID, branch));
    }

    [Fact]
    public async Task Requisition_SIV_and_SRV_documents_are_stored_and_vouchers_move_stock()
    {
        App.Settings.SalesPrintOption = "Do not Print";
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Mask"), 10);
        await UiThread.RunAsync(async () =>
        {
            // The requisition and SRV are built with an empty string and the SIV with null as
            // their first argument; each then gets the branch through the cart's location box.
            var requisition = await StockScreens.OpenAsync(new RequisitionControl(new Requisition(string.Empty, UserId, shop.Session.Location)));
            LocationBox(requisition).SelectedItem = Branch;
            await StockScreens.PickAsync(requisition, batch, 3);
            await StockScreens.SubmitAsync(requisition);

            var siv = await StockScreens.OpenAsync(new SivControl(new SIV(null, UserId, shop.Session.Location)));
            LocationBox(siv).SelectedItem = Branch;
            await StockScreens.PickAsync(siv, batch, 2);
            await StockScreens.SubmitAsync(siv);

            var srv = await StockScreens.OpenAsync(new SrvControl(new SRV(string.Empty, UserId, shop.Session.Location)));
            LocationBox(srv).SelectedItem = Branch;
            await StockScreens.PickAsync(srv, batch, 5);
            await StockScreens.SubmitAsync(srv);
        });
        // Each document stores its own line quantity: 3 on the requisition, 2 on the SIV and 5 on
        // the SRV. The requisition does not move stock.
        Assert.Equal(3m, Convert.ToDecimal(await LineQuantityAsync("requisitionline", batch.ID)));
        Assert.Equal("Branch", await shop.ScalarAsync("select top 1 r.destinationid from requisition r inner join requisitionline l on l.txid=r.id where l.itmid=@i", ("@i", batch.ID)));
        Assert.Equal(2m, Convert.ToDecimal(await LineQuantityAsync("sivline", batch.ID)));
        Assert.Equal(5m, Convert.ToDecimal(await LineQuantityAsync("srvline", batch.ID)));
        // 10, less 2 issued, plus 5 received.
        Assert.Equal(13m, await BalanceAsync(batch.ID, shop.Session.Location.ID));
    }

    [Fact]
    public async Task An_SIV_to_the_tills_own_location_is_refused()
    {
        App.Settings.SalesPrintOption = "Do not Print";
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Lancet"), 5);
        var message = await UiThread.RunAsync(async () =>
        {
            var siv = await StockScreens.OpenAsync(new SivControl(new SIV(null, UserId, shop.Session.Location)));
            // Picking the session's own location as the SIV target must give a refusal message,
            // with no sivline written and the balance left at 5.
            LocationBox(siv).SelectedItem = (BusinessLocation)shop.Session.Location;
            await StockScreens.PickAsync(siv, batch, 2);
            return await StockScreens.ClickForMessageAsync(StockScreens.Find<Button>(siv, "SubmitButton"));
        });
        Assert.Contains("Cannot issue to the selected location", message);
        Assert.Null(await LineQuantityAsync("sivline", batch.ID));
        Assert.Equal(5m, await BalanceAsync(batch.ID, shop.Session.Location.ID));
    }

    [Fact]
    public async Task Stock_taking_lists_on_a_second_visit_and_New_starts_a_fresh_count()
    {
        await UiThread.RunAsync(async () =>
        {
            var page = new StockTakingPage();
            // Two reloads of one page must both finish, leaving IsBusy false.
            await page.ReloadDataAsync();
            await page.ReloadDataAsync();
            Assert.False(page.IsBusy);
            StockCountControl NewCount()
            {
                // Clicks the page's New button and expects exactly one StockCountControl in the
                // Dashboard, so a previous count must have been replaced rather than kept.
                page.Controls.OfType<ToolStrip>().SelectMany(x => x.Items.Cast<ToolStripItem>()).Single(x => x.Name == "NewStockDocToolStripButton").PerformClick();
                return StockScreens.All(MyApplicationContext.Dashboard!).OfType<StockCountControl>().Single();
            }
            await MyApplicationContext.Dashboard!.NavigateToPageAsync(page);
            var first = NewCount();
            await MyApplicationContext.Dashboard.NavigateToPageAsync(page);
            // After a second navigation, New must give a different Document instance, so each
            // count starts fresh.
            Assert.NotSame(first.Document, NewCount().Document);
        });
    }

    [Fact]
    public async Task A_stock_count_is_saved_and_its_discrepancy_report_stored()
    {
        // Ten on hand at cost 2 and price 3.
        var batch = await StockScreens.NewBatchAsync(StockScreens.Unique("Plaster"), 10, cost: 2, price: 3);
        var report = await UiThread.RunAsync(async () =>
        {
            // StockTakingPage's New: a count of every item, opened on NewStocktakingPage.
            var page = new StockTakingPage();
            await MyApplicationContext.Dashboard!.NavigateToPageAsync(page);
            page.Controls.OfType<ToolStrip>().SelectMany(x => x.Items.Cast<ToolStripItem>()).Single(x => x.Name == "NewStockDocToolStripButton").PerformClick();
            // The short wait gives the count control time to open before it is looked up.
            await Task.Delay(50);
            var counting = StockScreens.All(MyApplicationContext.Dashboard).OfType<StockCountControl>().Single();
            await counting.LoadDataAsync();
            // Counting 8 against 10 on hand makes a difference of 2.
            counting.Document.Items.Single(x => x.InventoryItem.ID == batch.ID).Quantity = 8;
            var saved = await StockScreens.ClickForMessageAsync(StockScreens.Find<Button>(counting, "SaveButton"));
            // The saved message is shown as the failure text if the document has no ID.
            Assert.True(counting.Document.ID > 0, saved);

            // StockViewControl's New Report, then Save on the report it opens.
            var view = new StockViewControl(counting.Document);
            var host = new Form();
            host.Controls.Add(view);
            host.Show();
            StockScreens.Find<Button>(view, "NewReportButton").PerformClick();
            Form? shown = null;
            // Polls up to 100 times at 50 ms, about 5 seconds, for the report window by its title.
            for (int i = 0; i < 100 && shown == null; i++)
            {
                await Task.Delay(50);
                shown = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == "Stock Discrepancy Report");
            }
            Assert.NotNull(shown);
            var reportControl = shown!.Controls.OfType<StockReportControl>().Single();
            await StockScreens.ClickForMessageAsync(StockScreens.Find<Button>(reportControl, "Button3"));
            shown.Close();
            host.Close();
            return reportControl.StockReportDocument;
        });

        Assert.Equal(8m, Convert.ToDecimal(await shop.ScalarAsync("select top 1 qty from stocktakeline where itmid=@i", ("@i", batch.ID))));
        Assert.True(report.ID > 0);
        // The stored count is 8, the report has an ID, and its line records the difference of 2
        // (10 less 8).
        Assert.Equal(2m, Convert.ToDecimal(await shop.ScalarAsync("select differenceinquantity from stockdiscrepancyreportline where reportid=@r and itmid=@i", ("@r", report.ID), ("@i", batch.ID))));
    }
}
