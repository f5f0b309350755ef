/*
 * Tests the location, product and inventory caches, and the InventoryCache and ProductCache
 * figures built on them, without a database. The constructor fills each cache by hand with the
 * locations, products and stock rows from the class summary. It then makes an HQ session current,
 * so figures scoped to the current location are read at HQ. Some tests change a row or product,
 * but xUnit builds a fresh class instance for each test, so every test starts from the same
 * objects.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Pharmacy;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.Pharmacy;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Pharmacy;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using Stock = ZaldeTro.Dranerel.Inventory.Inventory;

namespace Dranerel.Tests.DataAccess;

/// <summary>
/// The caches as the program builds them (over the SQL repositories, which these tests never
/// reach), filled as a refresh leaves them. The session runs at HQ.
/// HQ 1 has children Branch 2 and Store 3; Outlet 4 hangs under Branch.
/// Rows: P at HQ 3 x (8/10) and 2 x (9/12), Q at HQ (row inactive) 2 x (30/35),
/// R (inactive product, inactive row, expired) at HQ 1 x (100/120), P at Branch 10 x (10/15);
/// D is a drug product with no stock.
/// </summary>
[Collection("ActivitySession")]
public class CacheTests
{
    /// <summary>
    /// The fixture objects from the class summary; a, a2, b, c and e are the five stock rows in
    /// that order, with IDs 1 to 5.
    /// </summary>
    private readonly BusinessLocation hq, branch, store, outlet;
    private readonly Product p, q, r;
    private readonly DrugProduct d;
    private readonly Stock a, a2, b, c, e;
    private readonly CachedBusinessLocationRepository locations;
    private readonly CachedProductRepository products;
    private readonly CachedInventoryRepository inventory;
    private readonly CachedDrugProductRepository drugProducts;

    public CacheTests()
    {
        // Needed only so the SQL repositories can be constructed; no test here opens this
        // connection.
        var factory = new SqlConnectionFactory("Server=127.0.0.1,1;Database=none");
        var admin = new ApplicationUser("Ama", "ama@example.org") { ID = 1 };
        hq = Location(1, "HQ", 0, admin);
        branch = Location(2, "Branch", 1, admin);
        store = Location(3, "Store", 1, admin);
        outlet = Location(4, "Outlet", 2, admin);
        // Built with null dependencies and filled directly below instead of by a refresh.
        locations = new CachedBusinessLocationRepository(null, null);
        foreach (var location in new[] { hq, branch, store, outlet })
        {
            // Each item goes into both All and AllById, as a refresh leaves them, so a lookup by
            // ID and a scan of the list find the same object.
            locations.All.Add(location);
            locations.AllById[location.ID] = location;
        }

        p = new Product("Paracetamol", 1, "General") { ID = 1 };
        q = new Product("Quinine", 1, "General") { ID = 2 };
        r = new Product("Retired", 1, "General") { ID = 3, IsInactive = true };
        d = new DrugProduct("Doxycycline", 1, "Drugs") { ID = 4 };
        products = new CachedProductRepository(new ProductRepository(factory));
        foreach (var product in new Product[] { p, q, r, d })
        {
            products.All.Add(product);
            products.AllById[product.ID] = product;
        }
        drugProducts = new CachedDrugProductRepository(new DrugProductRepository(factory),
            new CachedDrugRepository(new DrugRepository(factory)));
        // Only D is a drug product; the ProductCache test expects D alone to be left out of
        // NonDrugProducts.
        drugProducts.All.Add(d);

        // The arguments after the location are quantity, unit cost, unit price, days until expiry
        // and usage index. a and a2 are two batches of P at HQ, so P's HQ figures add both rows.
        a = Row(1, p, hq, 3, 8, 10, 10, 5);
        a2 = Row(2, p, hq, 2, 9, 12, 200, 0);
        b = Row(3, q, hq, 2, 30, 35, 400, 9);
        b.IsInactive = true;
        // Expiry -1 means c expired yesterday; it still has stock, so it heads the expiry list.
        c = Row(4, r, hq, 1, 100, 120, -1, 1);
        c.IsInactive = true;
        e = Row(5, p, branch, 10, 10, 15, 5, 100);
        // Built over the products and locations caches filled above, so its lookups reach these
        // same objects.
        inventory = new CachedInventoryRepository(new InventoryRepository(factory), products, locations);
        foreach (var row in new[] { a, a2, b, c, e })
        {
            inventory.All.Add(row);
            inventory.AllById[row.ID] = row;
        }

        // Set last, at HQ (location 1); every location-scoped figure below is taken there.
        ActivitySession.SetCurrentSession(new ActivitySession(admin, hq) { ID = 7 });
    }

    /// <summary>
    /// A parentId of 0 marks a top-level location: the parent lookup returns null for HQ.
    /// </summary>
    private static BusinessLocation Location(int id, string name, int parentId, ApplicationUser admin) =>
        new(name, admin, 1, parentId) { ID = id };

    private static Stock Row(int id, Product product, BusinessLocation location, decimal quantity,
        decimal cost, decimal price, int expiresInDays, int usage) =>
        new(product, 1, location, "A1")
        {
            ID = id,
            QuantityOnHand = quantity,
            UnitCost = cost,
            UnitPrice = price,
            ExpiryDate = DateTime.Today.AddDays(expiresInDays),
            UsageIndex = usage,
        };

    /// <summary>
    /// Projects to IDs so that ordered comparisons check both membership and order.
    /// </summary>
    private static int[] Ids<T>(IEnumerable<T> items) where T : BusinessObject => items.Select(x => x.ID).ToArray();

    [Fact]
    public void A_location_finds_its_parent_and_its_children()
    {
        Assert.Same(hq, locations.GetParentLocation(branch));
        Assert.Same(branch, locations.GetParentLocation(outlet));
        Assert.Null(locations.GetParentLocation(hq));
        // Only direct children come back: Outlet sits under Branch and is not among HQ's children.
        Assert.Equal(new[] { 2, 3 }, Ids(locations.GetChildLocations(hq.ID)));
        Assert.Empty(locations.GetChildLocations(store.ID));
    }

    [Fact]
    public void Balance_and_values_count_only_the_product_at_that_location()
    {
        Assert.Equal(5m, inventory.GetCurrentBalanceAtLocation(p, hq.ID));
        // Both HQ batches of P are added: 30 + 24 = 54 at sale, and 24 + 18 = 42 at cost.
        Assert.Equal(3 * 10m + 2 * 12m, inventory.GetTotalValueAtSaleForLocation(p, hq.ID));
        Assert.Equal(3 * 8m + 2 * 9m, inventory.GetTotalValueAtCostForLocation(p, hq.ID));
        // Only row e lies at Branch. Q has no row there at all, and the balance comes back as zero
        // rather than an error.
        Assert.Equal(10m, inventory.GetCurrentBalanceAtLocation(p, branch.ID));
        Assert.Equal(0m, inventory.GetCurrentBalanceAtLocation(q, branch.ID));
    }

    [Theory]
    [InlineData(10, ProductAvailability.IsOptimal)]
    [InlineData(6, ProductAvailability.IsAtOrder)]
    [InlineData(3, ProductAvailability.IsAtEmergencyOrder)]
    [InlineData(0, ProductAvailability.IsFinished)]
    public void Availability_follows_the_order_and_emergency_levels(int balance, ProductAvailability expected)
    {
        // The order level 10 and emergency level 4 split the cases: 10 is still optimal, 6 lies
        // between the levels, 3 is below the emergency level and 0 is finished.
        var x = new Product("X", 1, "General") { ID = 9, OrderLevel = 10, EmergencyOrderLevel = 4 };
        // Row 9 is X's only stock, so its quantity is X's whole HQ balance.
        inventory.All.Add(Row(9, x, hq, balance, 1, 2, 100, 0));

        Assert.Equal(expected, inventory.GetAvailabilityAtLocation(x, hq.ID));
    }

    [Fact]
    public void Inventory_figures_cover_the_current_location_and_hold_until_marked_dirty()
    {
        var cache = new InventoryCache(inventory);
        // Covers HQ rows only, active or not. At cost: a 3 x 8, a2 2 x 9, b 2 x 30, c 1 x 100. At
        // sale: 3 x 10, 2 x 12, 2 x 35, 1 x 120. Branch's row e is left out.
        decimal cost = 24 + 18 + 60 + 100, sale = 30 + 24 + 70 + 120;

        Assert.Equal(cost, cache.InventoryValueAtCost);
        Assert.Equal(sale, cache.InventoryValueAtSale);
        // The markup is (244 - 202) / 202 x 100, about 20.8 percent.
        Assert.Equal((sale - cost) / cost * 100, cache.AverageMarkup);
        // Only active rows of active products: Q's row is inactive, R is inactive on both counts.
        Assert.Equal(new[] { 1, 2 }, Ids(cache.ActiveInventory));
        // In stock and expiring within three months, from every location, soonest (or expired) first.
        Assert.Equal(new[] { 4, 5, 1 }, Ids(cache.Expiry));

        // The cache keeps the value it computed first, so the change shows only after MarkDirty;
        // then a's 3 x 8 = 24 drops out.
        a.QuantityOnHand = 0;
        Assert.Equal(cost, cache.InventoryValueAtCost);
        cache.MarkDirty();
        Assert.Equal(cost - 24, cache.InventoryValueAtCost);
    }

    [Fact]
    public void An_issue_voucher_keeps_its_id_and_creation_time_through_its_dto()
    {
        var siv = new SIV(branch, 1, hq) { ID = 8, Created = new DateTime(2026, 3, 4, 5, 6, 7) };
        siv.CartItems.Add(new CartItem(a, 2));
        // Only the location and inventory caches are supplied; this round trip succeeds without
        // the third dependency.
        var mapper = new SivDtoMapper(locations, inventory, null!);

        var back = mapper.FromDto(mapper.ToDto(siv));

        // The tuple checks the ID, the creation time to the second and the line quantity in one
        // assertion.
        Assert.Equal((8, siv.Created, 2m), (back.ID, back.Created, back.CartItems[0].Quantity));
    }

    [Fact]
    public void Product_rankings_use_usage_and_balance_at_the_current_location()
    {
        // Set before the ProductCache is built, so P's HQ balance of exactly 5 is compared against
        // it.
        p.OptimumQuantity = 5;
        var cache = new ProductCache(products, inventory, drugProducts);

        // Usage at HQ: Q 9, P 5, R 1, D 0 (P's 100 at Branch does not count).
        Assert.Same(q, cache.Featured);
        Assert.Equal(new[] { 2, 1, 3, 4 }, Ids(cache.Top10));
        // Only the highest-usage product falls in VitalFew. The two lowest fall in TrivialMany,
        // lowest usage first: D 0, then R 1.
        Assert.Equal(new[] { 2 }, Ids(cache.VitalFew));
        Assert.Equal(new[] { 4, 3 }, Ids(cache.TrivialMany));
        // D is left out here as a drug product, and R is left out of ActiveProducts as an inactive
        // one.
        Assert.Equal(new[] { 1, 2, 3 }, Ids(cache.NonDrugProducts));
        Assert.Equal(new[] { 1, 2, 4 }, Ids(cache.ActiveProducts));
        // Below optimum at HQ, lowest balance first: D 0, R 1, Q 2 (P holds 5 of 5).
        Assert.Equal(new[] { 4, 3, 2 }, Ids(cache.OS));
    }
}
