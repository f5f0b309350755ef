/*
 * Walks one company's local records, type by type, and queues a create in the outbox for each
 * record the entity map does not link to a remote id. RunAsync holds a process-wide flag for the
 * whole run, checks the requested type names against AvailableEntityTypes, and loads each selected
 * type from its repository. It turns each record into an (id, sync session id, payload) tuple and
 * passes the tuples to SweepAsync. SweepAsync filters against the entity map first, then writes
 * through OutboxSync in transactions of up to 100 items. Per-type counts of new enqueues are
 * returned, and progress lines and trace messages report both enqueued and already-queued records.
 */
using System.Data.Common;
using System.Diagnostics;
using ZaldeTro.Dranerel.SqlDataAccess.Client;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Pharmacy;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Base;
using Microsoft.Data.SqlClient;

namespace MelveRo.Sync;

/// <summary>
/// Seeds the upload queue from existing local data. Records that were never
/// sent to the remote and have no entity map entry get a create enqueued.
/// Only one backfill runs at a time.
/// </summary>
internal static class SyncUploadBackfiller
{
    /// <summary>
    /// 0 when idle and 1 while RunAsync is active; it is static, so the guard covers every caller
    /// in the process.
    /// </summary>
    private static int _running;

    /// <summary>
    /// A snapshot only: a run can start or finish right after this is read, so callers should not
    /// treat it as a lock.
    /// </summary>
    internal static bool IsRunning => _running == 1;

    /// <summary>
    /// Returns enqueued counts keyed by lowercase type name, and only for types that were swept.
    /// Types run in the fixed order of the if-blocks below, whatever order the caller passes.
    /// </summary>
    internal static async Task<IReadOnlyDictionary<string, int>> RunAsync(
        int companyId,
        IReadOnlyCollection<string>? entityTypes = null,
        IProgress<string>? progress = null,
        CancellationToken ct = default)
    {
        // Atomically sets the flag to 1 only if it was 0, so of two concurrent callers exactly one
        // proceeds. This sits before the try so a rejected caller does not reach the finally and
        // clear the first run's flag.
        if (Interlocked.CompareExchange(ref _running, 1, 0) != 0)
            throw new InvalidOperationException("An upload backfill is already running.");

        try
        {
            var summary = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            // A null collection means every available type, while an empty collection falls
            // through to the count check below and throws. Matching ignores case, so "Sale"
            // selects "sale".
            var selected = entityTypes is null
                ? new HashSet<string>(AvailableEntityTypes, StringComparer.OrdinalIgnoreCase)
                : new HashSet<string>(entityTypes, StringComparer.OrdinalIgnoreCase);
            // Unknown names are checked before emptiness, so { "foo" } throws the unknown-type
            // error listing "foo" rather than the empty-selection error.
            var unknown = selected.Except(AvailableEntityTypes, StringComparer.OrdinalIgnoreCase).ToArray();
            if (unknown.Length > 0)
                throw new ArgumentException($"Unknown upload backfill type(s): {string.Join(", ", unknown)}.");
            if (selected.Count == 0)
                throw new ArgumentException("Select at least one upload backfill type.");

            // Transactions are read over a local-time range covering all dates.
            var rangeStart = new DateTime(1753, 1, 2);
            // One day past now keeps records dated later today inside the range.
            var rangeEnd = DateTime.Now.AddDays(1);

            if (Wants("applicationuser"))
            {
                // Each master-data type is reloaded for the company through its repository before
                // sweeping.
                var items = await App.Get<ApplicationUserRepository>().RefreshAsync(companyId);
                // Users are queued wrapped in a save request with an empty passcode and an empty
                // location list rather than as the bare user object.
                summary["applicationuser"] = await SweepAsync("applicationuser", items.Select(u => (u.ID, (int?)null, (object)new ApplicationUserSaveRequest
                {
                    ApplicationUser = u, Passcode = string.Empty, LocationIds = new List<int>()
                })), progress, ct);
            }

            if (Wants("businesslocation"))
            {
                // Master-data records carry no sync session, so the middle tuple element is null.
                var items = await App.Get<BusinessLocationRepository>().RefreshAsync(companyId);
                summary["businesslocation"] = await SweepAsync("businesslocation", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("copayer"))
            {
                var items = await App.Get<CopayerRepository>().RefreshAsync(companyId);
                summary["copayer"] = await SweepAsync("copayer", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("supplier"))
            {
                var items = await App.Get<SupplierRepository>().RefreshAsync(companyId);
                summary["supplier"] = await SweepAsync("supplier", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("expense"))
            {
                var items = await App.Get<ExpenseRepository>().RefreshAsync(companyId);
                summary["expense"] = await SweepAsync("expense", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("cashaccount"))
            {
                var items = await App.Get<CashAccountRepository>().RefreshAsync(companyId);
                summary["cashaccount"] = await SweepAsync("cashaccount", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("product"))
            {
                var items = await App.Get<ProductRepository>().RefreshAsync(companyId);
                summary["product"] = await SweepAsync("product", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("service"))
            {
                var items = await App.Get<ServiceRepository>().RefreshAsync(companyId);
                summary["service"] = await SweepAsync("service", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("activitysession"))
            {
                var items = await App.Get<ActivitySessionRepository>().GetAllSessionsAsync(companyId);
                // The session's own ID is used both as the record id and as its sync session id.
                summary["activitysession"] = await SweepAsync("activitysession", items.Select(x => ((long)x.ID, (int?)x.ID, (object)x)), progress, ct);
            }

            if (Wants("client"))
            {
                var items = await App.Get<ClientRepository>().RefreshAsync(companyId);
                summary["client"] = await SweepAsync("client", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("drugproduct"))
            {
                var items = await App.Get<DrugProductRepository>().RefreshAsync(companyId);
                summary["drugproduct"] = await SweepAsync("drugproduct", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("inventory"))
            {
                var items = await App.Get<InventoryRepository>().RefreshAsync(companyId);
                summary["inventory"] = await SweepAsync("inventory", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("sale"))
            {
                // Transaction types pass their SessionId as the sync session id. Note the argument
                // order here is (start, end, company), unlike the payment repositories below.
                var items = await App.Get<SaleRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["sale"] = await SweepAsync("sale", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("purchase"))
            {
                var items = await App.Get<PurchaseRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["purchase"] = await SweepAsync("purchase", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("returnsin"))
            {
                var items = await App.Get<ReturnsInRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["returnsin"] = await SweepAsync("returnsin", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("returnsout"))
            {
                var items = await App.Get<ReturnsOutRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["returnsout"] = await SweepAsync("returnsout", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("adjustment"))
            {
                var items = await App.Get<AdjustmentRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["adjustment"] = await SweepAsync("adjustment", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("inventorytransfer"))
            {
                var items = await App.Get<InventoryTransferRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["inventorytransfer"] = await SweepAsync("inventorytransfer", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("purchaseorder"))
            {
                var items = await App.Get<PurchaseOrderRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["purchaseorder"] = await SweepAsync("purchaseorder", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("requisition"))
            {
                var items = await App.Get<RequisitionRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["requisition"] = await SweepAsync("requisition", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("siv"))
            {
                var items = await App.Get<SivRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["siv"] = await SweepAsync("siv", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("srv"))
            {
                var items = await App.Get<SrvRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["srv"] = await SweepAsync("srv", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("stocktakedocument"))
            {
                // Stock take documents are loaded for the whole company without the date range.
                var items = await App.Get<StockTakeDocumentRepository>().LoadStockDocsAsync(companyId);
                summary["stocktakedocument"] = await SweepAsync("stocktakedocument", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("receipt"))
            {
                // Receipts and the payment repositories take the company id first, then the range.
                var items = await App.Get<ReceiptRepository>().GetManyAsync(companyId, rangeStart, rangeEnd);
                summary["receipt"] = await SweepAsync("receipt", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("customerpayment"))
            {
                var items = await App.Get<CustomerPaymentRepository>().GetManyAsync(companyId, rangeStart, rangeEnd);
                summary["customerpayment"] = await SweepAsync("customerpayment", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("supplierpayment"))
            {
                var items = await App.Get<SupplierPaymentRepository>().GetManyAsync(companyId, rangeStart, rangeEnd);
                summary["supplierpayment"] = await SweepAsync("supplierpayment", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("expensepayment"))
            {
                var items = await App.Get<ExpensePaymentRepository>().GetManyAsync(companyId, rangeStart, rangeEnd);
                summary["expensepayment"] = await SweepAsync("expensepayment", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("cashtransfer"))
            {
                var items = await App.Get<CashTransferRepository>().GetManyAsync(companyId, rangeStart, rangeEnd);
                summary["cashtransfer"] = await SweepAsync("cashtransfer", items.Select(x => ((long)x.ID, (int?)x.SessionId, (object)x)), progress, ct);
            }

            if (Wants("recurringsale"))
            {
                // Recurring sales are read over the date range but queued with no sync session id.
                var items = await App.Get<RecurringSaleRepository>().GetManyAsync(rangeStart, rangeEnd, companyId);
                summary["recurringsale"] = await SweepAsync("recurringsale", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            if (Wants("stockdiscrepancyreport"))
            {
                // Discrepancy reports, like stock take documents, ignore the date range.
                var items = await App.Get<StockDiscrepancyReportRepository>().LoadReportsAsync(companyId);
                summary["stockdiscrepancyreport"] = await SweepAsync("stockdiscrepancyreport", items.Select(x => (x.ID, (int?)null, (object)x)), progress, ct);
            }

            // Only enqueued items are summed; records skipped as already queued are not part of
            // the total.
            var total = summary.Values.Sum();
            progress?.Report($"Backfill sweep complete — {total} item(s) enqueued for upload.");
            Trace.TraceInformation("[UploadBackfill] Complete: {0} item(s) enqueued.", total);
            return summary;

            // Captures the validated, case-insensitive set, so each block can test its literal
            // type name.
            bool Wants(string entityType) => selected.Contains(entityType);
        }
        finally
        {
            // Runs on success, exception or cancellation, so a failed run does not block the next
            // one.
            Interlocked.Exchange(ref _running, 0);
        }
    }

    /// <summary>Records keyed by an int id are swept like the rest.</summary>
    private static Task<int> SweepAsync(
        string entityType,
        IEnumerable<(int Id, int? SyncSessionId, object Dto)> candidates,
        IProgress<string>? progress,
        CancellationToken ct)
        => SweepAsync(entityType, candidates.Select(c => ((long)c.Id, c.SyncSessionId, c.Dto)), progress, ct);

    /// <summary>Enqueues creates for unmapped local records, skipping items with a live create already pending.</summary>
    private static async Task<int> SweepAsync(
        string entityType,
        IEnumerable<(long Id, int? SyncSessionId, object Dto)> candidates,
        IProgress<string>? progress,
        CancellationToken ct)
    {
        // Both services are resolved once per sweep and shared by every candidate and chunk.
        var entityMap = App.Get<IEntityMappingStore>();
        var connectionFactory = App.Get<ISqlConnectionFactory>();

        // All candidates are filtered before any write, so the map lookups run outside the outbox
        // transactions.
        var pending = new List<(long Id, int? SyncSessionId, object Dto)>();
        foreach (var candidate in candidates)
        {
            // Cancellation is checked per candidate, so a long lookup pass stops promptly and
            // nothing has been written yet.
            ct.ThrowIfCancellationRequested();
            // Ids of zero or below are dropped silently and counted neither as enqueued nor as
            // already queued.
            if (candidate.Id <= 0) continue;

            var existing = await entityMap.GetByLocalAsync(entityType, candidate.Id, ct);
            // A map entry whose remote id is blank counts as unmapped, so the record is still
            // queued.
            if (existing is null || string.IsNullOrWhiteSpace(existing.RemoteEntityId))
                pending.Add(candidate);
        }

        var enqueued = 0;
        var deduped = 0;
        // Each chunk commits on its own: 250 pending items give chunks of 100, 100 and 50, and a
        // failure in the third leaves the first two committed. With nothing pending no connection
        // is opened and 0 is returned.
        foreach (var chunk in pending.Chunk(100))
        {
            // A fresh connection per chunk, disposed at the end of each loop iteration.
            await using var connection = connectionFactory.Create();
            await connection.OpenAsync(ct);
            var transaction = connection.BeginTransaction();
            try
            {
                foreach (var item in chunk)
                {
                    // The enqueue shares this connection and transaction, so a chunk's creates
                    // commit or roll back together. A false result is counted as an existing
                    // pending create.
                    if (await OutboxSync.EnqueueCreateAsync(entityType, item.Id, item.SyncSessionId, item.Dto, connection, transaction))
                        enqueued++;
                    else
                        deduped++;
                }
                // Counters are incremented before commit, so if a later chunk fails the exception
                // propagates and these counts are never returned.
                await transaction.CommitAsync(ct);
            }
            catch
            {
                // The rollback gets no token, so it is still attempted when the failure came from
                // cancellation.
                await transaction.RollbackAsync();
                throw;
            }
            finally
            {
                // Disposed in finally whether the chunk committed or rolled back.
                if (transaction is not null) await transaction.DisposeAsync();
            }
        }

        // A type with nothing new produces no enqueue line.
        if (enqueued > 0)
        {
            var line = $"Backfill: {entityType} — {enqueued} enqueued";
            progress?.Report(line);
            Trace.TraceInformation("[UploadBackfill] {0}: {1} item(s) enqueued.", entityType, enqueued);
        }

        // A record can have no map yet still have a pending create; say plainly
        // when the sweep declined rather than reporting a run that looks like a no-op.
        if (deduped > 0)
        {
            var line = $"Backfill: {entityType} — {deduped} unmapped record(s) already have a queued create; check the outbox for why they are not sending.";
            progress?.Report(line);
            // Logged as a warning, not information, because these records stay unsent until the
            // existing queued create goes out.
            Trace.TraceWarning("[UploadBackfill] {0}: {1} item(s) skipped as already queued.", entityType, deduped);
        }

        // Already-queued records are reported above but left out of the returned count, so
        // RunAsync's summary shows new work only.
        return enqueued;
    }

    /// <summary>
    /// Entity types the sweep supports, in the order they are swept.
    /// </summary>
    internal static IReadOnlyList<string> AvailableEntityTypes { get; } = new List<string>
    {
        "applicationuser", "businesslocation", "copayer", "supplier",
        "expense", "cashaccount", "product", "service", "activitysession",
        "client", "drugproduct", "inventory", "sale", "purchase", "returnsin",
        "returnsout", "adjustment", "inventorytransfer", "purchaseorder",
        "requisition", "siv", "srv", "stocktakedocument", "receipt",
        "customerpayment", "supplierpayment", "expensepayment", "cashtransfer",
        "recurringsale", "stockdiscrepancyreport"
    };
}
