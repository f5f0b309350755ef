/*
 * Exercises sync end to end between two tills, A and B, each with its own database. Both bootstrap
 * against one central API process and run their outbox and feed workers; the fixture shares them
 * across every test in the class. A row saved through a repository on one till is pushed by its
 * outbox worker and recorded in its mapping store under a central id. The other till's feed worker
 * then pulls it, and the test finds it by looking up that central id there. Because the workers
 * poll, every cross-till check waits through Till.EventuallyAsync. Tests share A and B, so the
 * names they create carry random suffixes to keep them apart.
 */
using System.Text.Json;
using MelveRo;
using MelveRo.Sync;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;

namespace Dranerel.Tests.Sync;

/// <summary>Two bootstrapped tills, each on its own database, syncing through one central API stand-in.</summary>
public sealed class SyncTillsFixture : IAsyncLifetime
{
    /// <summary>
    /// Created when the fixture is constructed, so the central process is running before
    /// InitializeAsync makes the tills.
    /// </summary>
    public SyncServerFixture Server { get; } = new();
    /// <summary>
    /// Created with no bearer token, unlike B.
    /// </summary>
    internal Till A { get; private set; } = null!;
    /// <summary>Configured with the central office's service token (SyncApi:BearerToken).</summary>
    internal Till B { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        A = await Till.CreateAsync(Server);
        B = await Till.CreateAsync(Server, SyncServerFixture.ServiceToken);
        // Both tills bootstrap before either starts its workers. StartSync passes CompanyId, which
        // BootstrapAsync sets from the response.
        await A.BootstrapAsync();
        await B.BootstrapAsync();
        A.StartSync();
        B.StartSync();
    }

    public Task DisposeAsync()
    {
        // Null-conditional because InitializeAsync may have failed before assigning a till. The
        // server goes last, after the workers that call it have stopped.
        A?.Dispose();
        B?.Dispose();
        Server.Dispose();
        return Task.CompletedTask;
    }
}

/// <summary>
/// Tests in the "Sync" collection run one at a time, so they never overlap on the shared tills.
/// </summary>
[Collection("Sync")]
public class SyncTests : IClassFixture<SyncTillsFixture>
{
    private readonly SyncTillsFixture _f;

    public SyncTests(SyncTillsFixture fixture) => _f = fixture;

    /// <summary>
    /// The prefix plus 6 hex digits of a new GUID, e.g. "A-" and six characters.
    /// </summary>
    private static string NewName(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 6);

    /// <summary>Saves a customer on the till as the customers page does, created by the till's admin.</summary>
    private static async Task<ClientDTO> NewCustomerAsync(Till till, string name)
    {
        // Remote id "1" is the central admin from the server's data file. The mapping store gives
        // its local id on this till.
        var admin = await till.LocalIdAsync("applicationuser", "1");
        var client = new ClientDTO(name, admin!.Value);
        // Callers then use client.ID as the local id to look up the central mapping.
        Assert.True((await till.Get<ClientRepository>().SaveAsync(client, till.CompanyId)).Status);
        return client;
    }

    /// <summary>
    /// Waits up to 45 seconds for the outbox worker to push the row and record a central id. On
    /// timeout it returns whatever was last read, so the caller's assert fails.
    /// </summary>
    internal static Task<string?> CentralIdAsync(Till till, string entityType, long localId) =>
        Till.EventuallyAsync(
            async () => (await till.Get<IEntityMappingStore>().GetByLocalAsync(entityType, localId, CancellationToken.None))?.RemoteEntityId,
            id => !string.IsNullOrEmpty(id));

    private static async Task<string?> ReceivedNameAsync(Till till, string centralId)
    {
        // Waits for the feed worker to map the central id on this till. It returns null if that
        // never happens, which makes the caller's Assert.Equal fail.
        var localId = await Till.EventuallyAsync(() => till.LocalIdAsync("client", centralId), id => id != null);
        return localId is null ? null : (await till.Get<ClientRepository>().RetrieveAsync(localId.Value))?.FirstName;
    }

    [Fact]
    public async Task A_fresh_till_bootstraps_from_the_central_api_and_then_logs_in_locally()
    {
        // A separate till with no workers started, used only for its own bootstrap and disposed at
        // the end.
        using var till = await Till.CreateAsync(_f.Server);
        var status = till.Get<SqlBootstrapRepository>();
        Assert.Equal(LocalBootstrapStatus.NotStarted, await status.GetBootstrapStatus());

        await till.BootstrapAsync();

        Assert.Equal(LocalBootstrapStatus.Normal, await status.GetBootstrapStatus());
        var user = await till.Get<ApplicationUserRepository>().GetUserByUsernameAndPassword(SyncServerFixture.User, SyncServerFixture.Password);
        Assert.NotNull(user);
        // The logged-in user is the local copy of central user 1.
        Assert.Equal(await till.LocalIdAsync("applicationuser", "1"), user.ID);
        Assert.Null(await till.Get<ApplicationUserRepository>().GetUserByUsernameAndPassword(SyncServerFixture.User, "wrong"));
    }

    [Fact]
    public async Task A_user_with_several_locations_chooses_one_before_the_bootstrap_writes_anything()
    {
        using var till = await Till.CreateAsync(_f.Server);

        // The clerk works at two locations in the server's data, so a bootstrap with no location
        // only returns the choice.
        var choice = await till.BootstrapAsync(SyncServerFixture.Clerk);

        Assert.True(choice.Data.RequiresLocationSelection);
        Assert.Equal(new[] { 1, 2 }, choice.Data.AllowedLocations.Select(l => l.ID));
        // Nothing was written yet: the status is unchanged.
        Assert.Equal(LocalBootstrapStatus.NotStarted, await till.Get<SqlBootstrapRepository>().GetBootstrapStatus());

        // Repeating the bootstrap with central location 2 completes it.
        await till.BootstrapAsync(SyncServerFixture.Clerk, 2);

        Assert.Equal(LocalBootstrapStatus.Normal, await till.Get<SqlBootstrapRepository>().GetBootstrapStatus());
        var clerk = await till.LocalIdAsync("applicationuser", "2");
        var branch = await till.LocalIdAsync("businesslocation", "2");
        // Local ids of central user 2 and central location 2 must be joined in userlocations.
        Assert.Equal(branch, await till.ScalarAsync("SELECT locationid FROM userlocations WHERE userid = @id", ("@id", clerk!.Value)));
    }

    [Fact]
    public async Task A_customer_created_on_one_till_reaches_the_other_both_ways()
    {
        var fromA = await NewCustomerAsync(_f.A, NewName("A-"));
        var centralA = await CentralIdAsync(_f.A, "client", fromA.ID);
        Assert.Equal(fromA.FirstName, await ReceivedNameAsync(_f.B, centralA!));

        var fromB = await NewCustomerAsync(_f.B, NewName("B-"));
        var centralB = await CentralIdAsync(_f.B, "client", fromB.ID);
        // Each till's customer got its own central id.
        Assert.NotEqual(centralA, centralB);
        Assert.Equal(fromB.FirstName, await ReceivedNameAsync(_f.A, centralB!));
        // A's own customer came back in the feed as an echo and was not applied a second time.
        Assert.Equal(fromA.ID, await _f.A.LocalIdAsync("client", centralA!));
    }

    [Fact]
    public async Task A_replayed_push_gets_the_same_central_id()
    {
        // Hand-built and dispatched directly, bypassing the outbox table. The fixed
        // ClientOperationKey makes both dispatches identical. 900001 need not be a real local row.
        var item = new SyncOutboxItem
        {
            EntityType = "client",
            Operation = "create",
            LocalEntityId = 900001,
            PayloadJson = JsonSerializer.Serialize(new ClientDTO(NewName("R-"), 1)),
            PayloadVersion = 1,
            ClientOperationKey = "client:900001:create:v1",
        };
        var dispatcher = _f.A.Get<ISyncDispatcher>();

        var first = await dispatcher.DispatchAsync(item, null!, CancellationToken.None);
        var replay = await dispatcher.DispatchAsync(item, null!, CancellationToken.None);

        Assert.True(first.Success && replay.Success);
        // The replay received the first push's central id rather than a new one.
        Assert.Equal(first.RemoteEntityId, replay.RemoteEntityId);
    }

    [Fact]
    public async Task A_rejected_token_on_the_feed_leads_to_reauthorisation()
    {
        var session = _f.B.Get<RemoteAuthorizationSession>();
        // Overwrites B's session token with one the central API refuses, so B's next feed request
        // is rejected.
        await session.SetAsync("a-token-the-server-rejects", CancellationToken.None);

        var fromA = await NewCustomerAsync(_f.A, NewName("T-"));
        var central = await CentralIdAsync(_f.A, "client", fromA.ID);

        Assert.Equal(fromA.FirstName, await ReceivedNameAsync(_f.B, central!));
        // After the rejection B authorised again, and its session holds the configured service
        // token once more.
        Assert.Equal(SyncServerFixture.ServiceToken, await session.GetTokenAsync(CancellationToken.None));
    }

    [Fact]
    public async Task A_feed_event_that_keeps_failing_is_dead_lettered_after_the_retries()
    {
        // A customer whose creator the tills have never heard of: B cannot apply it.
        var item = new SyncOutboxItem
        {
            EntityType = "client",
            Operation = "create",
            LocalEntityId = 900002,
            PayloadJson = JsonSerializer.Serialize(new ClientDTO(NewName("D-"), 999999)),
            PayloadVersion = 1,
            ClientOperationKey = "client:900002:create:" + Guid.NewGuid().ToString("N"),
        };
        // Pushed from A directly, so the event enters the central feed that B reads.
        var pushed = await _f.A.Get<ISyncDispatcher>().DispatchAsync(item, null!, CancellationToken.None);
        Assert.True(pushed.Success);

        // Waits until B's inbox row for the event reaches status 4.
        var status = await Till.EventuallyAsync(
            () => _f.B.ScalarAsync("SELECT status FROM dbo.sync_feed_inbox WHERE entity_type = 'client' AND remote_entity_id = @id", ("@id", pushed.RemoteEntityId!)),
            s => s is byte b && b == 4);
        Assert.Equal((byte)4, status);
        // Two attempts matches MaxAttempts = 2 in Till.CreateAsync's feed options. With RetryDelay
        // zero, the retries follow each other without delay.
        Assert.Equal(2, await _f.B.ScalarAsync("SELECT attempt_count FROM dbo.sync_feed_inbox WHERE entity_type = 'client' AND remote_entity_id = @id", ("@id", pushed.RemoteEntityId!)));
        // No local client was ever mapped for the event.
        Assert.Null(await _f.B.LocalIdAsync("client", pushed.RemoteEntityId!));
    }

    [Fact]
    public async Task The_upload_backfill_sends_data_that_existed_before_sync()
    {
        // Saved without an outbox entry, as data from before sync was.
        var admin = await _f.A.LocalIdAsync("applicationuser", "1");
        var old = new ClientDTO(NewName("O-"), admin!.Value);
        // SaveReplayAsync is the save path this test uses for a row with no outbox entry.
        Assert.True((await _f.A.Get<ClientRepository>().SaveReplayAsync(old, _f.A.CompanyId)).Status);

        // The backfiller takes its services from the static App, so App must point at A.
        App.Initialize(_f.A.Services);
        var summary = await SyncUploadBackfiller.RunAsync(_f.A.CompanyId, new[] { "client" });

        // At least one, since any other unsent clients on A are counted too.
        Assert.True(summary["client"] >= 1);
        var central = await CentralIdAsync(_f.A, "client", old.ID);
        Assert.Equal(old.FirstName, await ReceivedNameAsync(_f.B, central!));
        // A second run finds nothing left to send for clients.
        Assert.Equal(0, (await SyncUploadBackfiller.RunAsync(_f.A.CompanyId, new[] { "client" }))["client"]);
    }

    [Fact]
    public async Task A_tills_admin_logs_in_again_after_the_other_till_bootstrapped()
    {
        // Both bootstraps gave the admin the Super role; A has applied B's change (and its own echo).
        await Till.EventuallyAsync(() => _f.A.ScalarAsync("SELECT count(*) FROM dbo.sync_feed_inbox WHERE entity_type = 'applicationuser' AND operation = 'update' AND status = 3"),
            n => Convert.ToInt32(n) >= 2);
        // After B's and A's own admin updates have been applied on A (two rows with status 3), the
        // central password still logs the admin in on A.
        Assert.NotNull(await _f.A.Get<ApplicationUserRepository>().GetUserByUsernameAndPassword(SyncServerFixture.User, SyncServerFixture.Password));
    }

    /// <summary>A product and its batch at the till's location, saved as the stock pages save them.</summary>
    private static async Task<InventoryDTO> NewBatchAsync(Till till)
    {
        // Every row created here belongs to the local copy of central user 1.
        var admin = (await till.LocalIdAsync("applicationuser", "1"))!.Value;
        var product = new ProductDTO(NewName("P-"), admin, "General");
        Assert.True((await till.Get<ProductRepository>().SaveAsync(product, till.CompanyId)).Status);
        // The batch sits at the local copy of central location 1 with 5 on hand at 6 each. The
        // sale tests take it down to 4.
        var batch = new InventoryDTO(product.ID, product.Name, admin, (await till.LocalIdAsync("businesslocation", "1"))!.Value, "", "Shelf A")
        { BatchNo = "B1", ManufacturingDate = DateTime.Today, ExpiryDate = DateTime.Today.AddYears(2), UnitPrice = 6, QuantityOnHand = 5 };
        // After the save, batch.ID is the local id that callers look up.
        Assert.True((await till.Get<InventoryRepository>().SaveAsync(batch, till.CompanyId)).Status);
        return batch;
    }

    [Fact]
    public async Task A_batch_made_on_one_till_reaches_the_other()
    {
        App.Initialize(_f.B.Services); // B's feed refreshes its caches through App
        var batch = await NewBatchAsync(_f.A);

        var central = await CentralIdAsync(_f.A, "inventory", batch.ID);
        Assert.NotNull(await Till.EventuallyAsync(() => _f.B.LocalIdAsync("inventory", central!), id => id != null));
    }

    /// <summary>A Walk-in sale of one batch for 6, saved as the sale cart saves it.</summary>
    private static async Task<SaleDto> NewWalkInSaleAsync(Till till, int sessionId = 0)
    {
        // The default client is the seeded Walk-in customer.
        var walkIn = await till.Get<ClientRepository>().GetDefaultClientAsync(till.CompanyId);
        // sessionId stays 0 unless a caller passes the admin's open session.
        var sale = new SaleDto(walkIn!.ID, walkIn.FirstName, (await till.LocalIdAsync("applicationuser", "1"))!.Value,
            (await till.LocalIdAsync("businesslocation", "1"))!.Value, sessionId) { DueDate = DateTime.Today, TotalAmount = 6, VatInclusiveTotal = 6 };
        // Each sale creates a fresh batch, so its stock always starts at 5.
        sale.CartItems.Add(new CartItemDTO { Item = await NewBatchAsync(till), Quantity = 1, UnitPrice = 6, LineTotal = 6 });
        Assert.True((await till.Get<SaleRepository>().SaveAsync(sale, till.CompanyId)).Status);
        return sale;
    }

    /// <summary>The till admin's open session at the first location, as the login opens it.</summary>
    private static async Task<ActivitySessionDTO> SessionAsync(Till till)
    {
        var user = await till.Get<ApplicationUserRepository>().RetrieveAsync((await till.LocalIdAsync("applicationuser", "1"))!.Value);
        var location = await till.Get<BusinessLocationRepository>().RetrieveAsync((await till.LocalIdAsync("businesslocation", "1"))!.Value);
        // Returns the admin's current session at that location, as a login would leave it.
        return await till.Get<ActivitySessionRepository>().GetCurrentSessionAsync(user, location!, till.CompanyId);
    }

    [Fact]
    public async Task A_walk_in_sale_is_pushed()
    {
        var sale = await NewWalkInSaleAsync(_f.A);

        // The outbox pushed the sale and recorded its central id.
        Assert.NotNull(await CentralIdAsync(_f.A, "sale", sale.ID));
    }

    [Fact]
    public async Task A_sale_paid_on_one_till_is_paid_on_the_other()
    {
        App.Initialize(_f.B.Services);
        var session = await SessionAsync(_f.A);
        var sale = await NewWalkInSaleAsync(_f.A, session.ID);
        // Paid in full into the cash account, as the session saves a receipt against an invoice.
        var receipt = new ReceiptDto(session.HostUserId, sale.CustomerId, 1, session.LocationId, session.ID, sale.ID, 6);
        // The receipt covers the whole 6 of the sale.
        Assert.True((await _f.A.Get<ReceiptRepository>().SaveAsync(receipt, 6, 2, _f.A.CompanyId)).Status);

        var central = await CentralIdAsync(_f.A, "sale", sale.ID);
        var centralReceipt = await CentralIdAsync(_f.A, "receipt", receipt.ID);
        // B's copy of the sale is read only after the receipt has arrived there.
        Assert.NotNull(await Till.EventuallyAsync(() => _f.B.LocalIdAsync("receipt", centralReceipt!), id => id != null));
        var onB = await _f.B.Get<SaleRepository>().RetrieveAsync((await _f.B.LocalIdAsync("sale", central!))!.Value);
        // The 6 paid equals the sale's TotalAmount. The status is expected to be 2.
        Assert.Equal((6m, 2), (onB!.AmountPaid, onB.Status));
    }

    [Fact]
    public async Task The_tills_share_one_set_of_built_in_rows()
    {
        // A customer from each till reaching the other: each feed has passed the other's seeded rows.
        foreach (var (from, to) in new[] { (_f.A, _f.B), (_f.B, _f.A) })
        {
            // A customer sent each way shows that each feed has passed the other's earlier events.
            var marker = await NewCustomerAsync(from, NewName("M-"));
            Assert.Equal(marker.FirstName, await ReceivedNameAsync(to, (await CentralIdAsync(from, "client", marker.ID))!));
        }
        foreach (var till in new[] { _f.A, _f.B })
        {
            // Although both tills bootstrapped and seeded, each holds exactly one Walk-in person
            // and one Cash account.
            Assert.Equal(1, Convert.ToInt32(await till.ScalarAsync("SELECT count(*) FROM person WHERE firstname = 'Walk-in'")));
            Assert.Equal(1, Convert.ToInt32(await till.ScalarAsync("SELECT count(*) FROM cashacct WHERE acctname = 'Cash'")));
        }
        var walkInA = await _f.A.Get<ClientRepository>().GetDefaultClientAsync(_f.A.CompanyId);
        var walkInB = await _f.B.Get<ClientRepository>().GetDefaultClientAsync(_f.B.CompanyId);
        // Both tills' Walk-in clients map to the same central id.
        Assert.Equal(await CentralIdAsync(_f.A, "client", walkInA!.ID), await CentralIdAsync(_f.B, "client", walkInB!.ID));
    }

    [Fact]
    public async Task A_user_with_other_names_only_saved_on_one_till_reaches_the_other()
    {
        // Only OtherNames is filled in; FirstName stays unset.
        var user = new ApplicationUserDTO { OtherNames = NewName("Okafor-"), Email = NewName("okafor-"), AssociatedUser = (await _f.A.LocalIdAsync("applicationuser", "1"))!.Value };
        var request = new ApplicationUserSaveRequest { ApplicationUser = user, Passcode = "Okafor#1", LocationIds = [(await _f.A.LocalIdAsync("businesslocation", "1"))!.Value] };
        Assert.True((await _f.A.Get<ApplicationUserRepository>().SaveAsync(request, _f.A.CompanyId)).Status);

        var central = await CentralIdAsync(_f.A, "applicationuser", user.ID);
        // B received the user under A's central id.
        Assert.NotNull(await Till.EventuallyAsync(() => _f.B.LocalIdAsync("applicationuser", central!), id => id != null));
    }

    [Fact]
    public async Task A_sale_from_one_till_lowers_the_cached_stock_on_the_other()
    {
        App.Initialize(_f.B.Services); // B's feed refreshes its caches through App
        var sale = await NewWalkInSaleAsync(_f.A, (await SessionAsync(_f.A)).ID);

        var central = await CentralIdAsync(_f.A, "sale", sale.ID);
        await Till.EventuallyAsync(() => _f.B.LocalIdAsync("sale", central!), id => id != null);
        // Maps the sold batch from A's local id, through its central id, to B's local id.
        var batch = await _f.B.LocalIdAsync("inventory", (await CentralIdAsync(_f.A, "inventory", ((InventoryDTO)sale.CartItems[0].Item).ID))!);
        // Reads B's in-memory inventory cache: 5 on hand minus the 1 sold gives 4. An unmapped
        // batch looks up id 0, and an uncached one reads as -1, so the wait times out.
        var cached = await Till.EventuallyAsync(() => Task.FromResult(_f.B.Get<CachedInventoryRepository>().AllById.TryGetValue(batch ?? 0, out var b) ? b.QuantityOnHand : -1), q => q == 4);
        Assert.Equal(4m, cached);
    }
}
