/*
 * Exercises the transactions page and the recycle bin against the shared shop data. Sales and
 * other inventory transactions are created through the KStock helpers and removed through the
 * session. They are then read back from the page's bound grid, from the bin page and from the
 * deleted-inventory bin repository. ListAsync is the common read step: it reloads a
 * TransactionsPage on the screens thread and copies its rows. Because the "Shop" collection shares
 * one database with other tests, every check looks a transaction up by its own ID. Counts are only
 * compared with the page's own label.
 */
using MelveRo;
using MelveRo.Controls;
using MelveRo.Pages;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.dto.MyBin;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;
using ZaldeTro.Dranerel.Transactions;

namespace Dranerel.Tests.Jobs;

/// <summary>The transactions page and the recycle bin.</summary>
[Collection("Shop")]
public class RecordsTests(Shop shop)
{
    /// <summary>
    /// Both the reload and the read of DataSource run inside one UiThread.RunAsync, so the page's
    /// controls are only touched on the screens thread. ToList takes a copy, so a later reload of
    /// the same page cannot change a list that has already been asserted on.
    /// </summary>
    private static Task<List<BusinessTransaction>> ListAsync(TransactionsPage page) => UiThread.RunAsync(async () =>
    {
        await page.ReloadDataAsync();
        return ((IEnumerable<BusinessTransaction>)page.ItemsDgv.DataSource).ToList();
    });

    [Fact]
    public async Task a_sale_is_listed_viewed_deleted_into_the_bin_restored_and_deleted_for_good()
    {
        var sale = await KStock.PendingSaleAsync(await KStock.CustomerAsync(KStock.Unique("Esi")));
        // The page is a control, so it is built on the screens thread. Setting TransactionType to
        // Sale limits the listing to sales.
        var page = await UiThread.Run(() => new TransactionsPage { TransactionType = typeof(Sale) });

        // The ID predicate requires the sale to appear exactly once. The listed instance is kept
        // because the later removals pass the object the page returned.
        var listed = Assert.Single(await ListAsync(page), t => t.ID == sale.ID);
        await UiThread.Run(() =>
        {
            // The view's amount label must show the sale total formatted with N2. For example,
            // 1234.5 becomes "1,234.50" under an English culture. The lambda returns true only
            // because UiThread.Run needs a result.
            Assert.Equal(sale.TotalAmount.ToString("N2"), new InventoryTransactionView((InventoryTransaction)listed).AmountLabel.Text);
            return true;
        });

        // the page's Delete goes through the session
        Assert.True((await shop.Session.RemoveTransactionAsync(listed)).Status);
        Assert.DoesNotContain(await ListAsync(page), t => t.ID == sale.ID);

        // Both reloads use one bin page, so Assert.Single below fails if the second reload appends
        // the deleted sale again instead of replacing the list.
        var bin = await UiThread.RunAsync(async () =>
        {
            var binPage = new RecycleBinPage();
            await binPage.ReloadDataAsync();
            // a second visit lists it once
            await binPage.ReloadDataAsync();
            return binPage.Items.ToList();
        });
        // The bin lists several kinds of deleted DTO; OfType keeps only deleted sales before
        // matching the ID.
        var deleted = Assert.Single(bin.OfType<DeletedSaleDto>(), d => d.ID == sale.ID);

        var repo = shop.Get<DeletedInventoryBinRepository>();
        // A restore by ID must put the sale back on the page and take it out of the repository's
        // deleted sales.
        Assert.True((await repo.RestoreSaleAsync(deleted.ID)).Status);
        Assert.Contains(await ListAsync(page), t => t.ID == sale.ID);
        Assert.DoesNotContain(await repo.GetSalesAsync(), d => d.ID == sale.ID);

        // The restored sale is removed again so it can be purged. The DTO for the purge is fetched
        // fresh from GetSalesAsync because the earlier one was read before the restore.
        Assert.True((await shop.Session.RemoveTransactionAsync(listed)).Status);
        Assert.True((await repo.PermanentlyDeleteSaleAsync((await repo.GetSalesAsync()).Single(d => d.ID == sale.ID))).Status);
        Assert.DoesNotContain(await repo.GetSalesAsync(), d => d.ID == sale.ID);
        Assert.DoesNotContain(await ListAsync(page), t => t.ID == sale.ID);
    }

    [Fact]
    public async Task the_bin_shows_each_kind_of_deleted_transaction_with_its_type_party_amount_and_deleter()
    {
        var session = shop.Session;
        var customer = await KStock.CustomerAsync(KStock.Unique("Abena"));
        var sale = await KStock.PendingSaleAsync(customer);
        // A purchase from the default supplier and an adjustment against the default expense
        // account are built directly. Each gets one unit of a KStock item and is added through the
        // session, so all three kinds exist before removal.
        var purchase = new Purchase(shop.Get<CachedSupplierRepository>().Default, session.HostUser.ID, session.Location);
        var writeOff = new Adjustment(shop.Get<CachedExpenseRepository>().Default, session.HostUser.ID, session.Location);
        foreach (var tx in new InventoryTransaction[] { purchase, writeOff })
        {
            tx.CartItems.Add(new CartItem(await KStock.ItemAsync(), 1));
            Assert.True((await session.AddTransactionAsync(tx)).Status);
        }
        foreach (var tx in new InventoryTransaction[] { sale, purchase, writeOff })
            Assert.True((await session.RemoveTransactionAsync(tx)).Status);

        var rows = await UiThread.RunAsync(async () =>
        {
            var page = new RecycleBinPage();
            // The bin page is navigated to on the Dashboard before its reload. The grid's
            // FormattedValue text is read, so the checks cover what is displayed rather than the
            // DTOs.
            await MyApplicationContext.Dashboard!.NavigateToPageAsync(page);
            await page.ReloadDataAsync();
            return StockScreens.Find<DataGridView>(page, "dgvBin").Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue?.ToString() ?? "").ToArray()).ToList();
        });

        var by = session.HostUser.Name;
        // Row finds the single grid row whose column 0 is the type name and column 1 the
        // transaction ID. Column 2 holds the party, 3 the amount, 4 the deletion date and 5 the
        // deleter.
        string[] Row(string type, InventoryTransaction tx) => Assert.Single(rows, r => r[0] == type && r[1] == tx.ID.ToString());
        Assert.Equal(customer.Name, Row("Sale", sale)[2]);
        Assert.Equal(purchase.Supplier.Name, Row("Purchase", purchase)[2].TrimEnd());   // the bin joins the supplier's two names with a space
        Assert.Equal(writeOff.ExpenseAccount.Name, Row("Adjustment", writeOff)[2]);
        Assert.All(new[] { Row("Sale", sale), Row("Purchase", purchase), Row("Adjustment", writeOff) }, r =>
        {
            Assert.NotEmpty(r[3]);
            // Only the date part of the parsed text is compared, so any time of day today passes;
            // parsing uses the current culture.
            Assert.Equal(DateTime.Today, DateTime.Parse(r[4]).Date);
            Assert.Equal(by, r[5]);
        });
    }

    [Fact]
    public async Task a_sale_after_a_restore_does_not_take_the_id_of_a_sale_deleted_for_good()
    {
        var customer = await KStock.CustomerAsync(KStock.Unique("Kwesi"));
        var restored = await KStock.PendingSaleAsync(customer);
        var purged = await KStock.PendingSaleAsync(customer);
        var repo = shop.Get<DeletedInventoryBinRepository>();
        // The purged sale is created second and deleted for good before the first one is restored.
        // The next sale must then get an ID above the purged one, so a purged ID is not handed out
        // again after a restore.
        Assert.True((await shop.Session.RemoveTransactionAsync(purged)).Status);
        Assert.True((await repo.PermanentlyDeleteSaleAsync((await repo.GetSalesAsync()).Single(d => d.ID == purged.ID))).Status);
        Assert.True((await shop.Session.RemoveTransactionAsync(restored)).Status);
        Assert.True((await repo.RestoreSaleAsync(restored.ID)).Status);

        Assert.True((await KStock.PendingSaleAsync(customer)).ID > purged.ID);
    }

    [Fact]
    public async Task Sales_are_paged_by_the_page_size()
    {
        var customer = await KStock.CustomerAsync(KStock.Unique("Yaw"));
        await KStock.PendingSaleAsync(customer);
        await KStock.PendingSaleAsync(customer);
        await UiThread.RunAsync(async () =>
        {
            // With PageSize 1 every page holds one row, so the total page count must equal the
            // count label. For example, 5 sales give 5 pages. The two sales made above ensure at
            // least two pages exist.
            var page = new TransactionsPage { TransactionType = typeof(Sale), PageSize = 1 };
            await page.ReloadDataAsync();
            var count = int.Parse(page.CountLabel.Text);
            Assert.True(count >= 2);
            Assert.Equal(count, page.TotalPages);
            Assert.Single((IEnumerable<BusinessTransaction>)page.ItemsDgv.DataSource);
            // Going to page 2 must update PageNumber and still bind exactly one row.
            await page.GotoPageAsync(2);
            Assert.Equal(2, page.PageNumber);
            Assert.Single((IEnumerable<BusinessTransaction>)page.ItemsDgv.DataSource);
        });
    }

    [Theory]
    [InlineData(typeof(Receipt))]
    [InlineData(typeof(ReturnsIn))]
    [InlineData(typeof(Purchase))]
    [InlineData(typeof(ReturnsOut))]
    [InlineData(typeof(Adjustment))]
    [InlineData(typeof(PurchaseOrder))]
    [InlineData(typeof(InventoryTransfer))]
    [InlineData(typeof(CustomerPayment))]
    [InlineData(typeof(ExpensePayment))]
    [InlineData(typeof(SupplierPayment))]
    [InlineData(typeof(CashTransfer))]
    public async Task Every_transaction_type_the_menu_opens_lists_its_period(Type type)
    {
        // Each type opened from the menu must list only rows of that type. The count label must be
        // the bare row count, since it is compared as the string form of rows.Count.
        var page = await UiThread.Run(() => new TransactionsPage { TransactionType = type });
        var rows = await ListAsync(page);
        Assert.All(rows, t => Assert.IsType(type, t));
        Assert.Equal(rows.Count.ToString(), page.CountLabel.Text);
    }
}
