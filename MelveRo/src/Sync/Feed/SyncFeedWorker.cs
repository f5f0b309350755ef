using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;

namespace MelveRo.Sync.Feed;

/// <summary>
/// Polls the central sync feed on a timer, comparing each event's
/// source client id against the local client id and applying the ones
/// that originated elsewhere (SyncFeedApplicator). Own events are not applied,
/// and already-applied events are skipped thanks to SyncFeedInboxStore. A failed
/// event leaves the cursor in place and is retried; events that keep failing
/// until the retry limit are dead-lettered, and the cursor may advance past them
/// so one poison event cannot block the rest of the feed.
///
/// Items are processed one at a time until the backlog is drained. Applied
/// events refresh the matching cache through SyncFeedApplicator.
/// </summary>
internal sealed class SyncFeedWorker : IDisposable
{
    public const string SourceSystem = "central-api";

    /// <summary>Raised with a human-readable status while draining or after each pass.</summary>
    internal event Action<string>? StatusChanged;

    private readonly SyncFeedHttpClient _feedClient;
    private readonly SyncInboxCursorStore _cursorStore;
    private readonly SyncFeedApplicator _applicator;
    private readonly SyncApiConfig _config;
    private readonly SyncFeedWorkerOptions _options;
    private readonly IRemoteAuthorizationCoordinator _authorizationCoordinator;
    private readonly RemoteAuthorizationSession _authorizationSession;
    private readonly ISqlConnectionFactory _connectionFactory;
    private readonly SyncFeedInboxStore _inboxStore;
    private readonly HashSet<string> _retryingEvents = new(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> _deadLetterEvents = new(StringComparer.OrdinalIgnoreCase);
    private System.Threading.Timer? _timer;
    private SynchronizationContext? _screens;
    private int _running;
    private int _companyId;
    private int _appliedCount;

    public SyncFeedWorker(
        SyncFeedHttpClient feedClient,
        SyncInboxCursorStore cursorStore,
        SyncFeedApplicator applicator,
        SyncApiConfig config,
        SyncFeedWorkerOptions options,
        IRemoteAuthorizationCoordinator authorizationCoordinator,
        RemoteAuthorizationSession authorizationSession,
        ISqlConnectionFactory connectionFactory,
        SyncFeedInboxStore inboxStore)
    {
        _feedClient = feedClient;
        _cursorStore = cursorStore;
        _applicator = applicator;
        _config = config;
        _options = options;
        _authorizationCoordinator = authorizationCoordinator;
        _authorizationSession = authorizationSession;
        _connectionFactory = connectionFactory;
        _inboxStore = inboxStore;
    }

    internal void Start(int companyId)
    {
        // A second Start is ignored while a timer exists, and the company id of the first call is
        // kept; after Dispose the timer is null and Start works again.
        if (_timer is not null) return;
        _companyId = companyId;
        _screens = SynchronizationContext.Current as WindowsFormsSynchronizationContext;
        PublishStatus();
        _timer = new System.Threading.Timer(
            OnTick, null,
            dueTime: TimeSpan.FromSeconds(5),
            period: _options.PollInterval);
        Trace.TraceInformation("[SyncFeedWorker] Started (interval={0}s, batchSize={1})",
            _options.PollInterval.TotalSeconds, _options.BatchSize);
    }

    internal void Stop()
    {
        // Only pauses the timer; a drain already running finishes its current pass.
        _timer?.Change(Timeout.Infinite, Timeout.Infinite);
        Trace.TraceInformation("[SyncFeedWorker] Stopped.");
    }

    public void Dispose()
    {
        Stop();
        _timer?.Dispose();
        _timer = null;
    }

    private void OnTick(object? state)
    {
        // Non-reentrant guard: a tick that fires while a previous drain is still running is
        // dropped, so a long backlog never runs two drains at once against the same cursor.
        if (Interlocked.CompareExchange(ref _running, 1, 0) != 0) return;
        // Blocks the timer thread on the async drain; exceptions are logged only, so the timer
        // keeps firing after a failed pass.
        try { DrainFeedAsync(CancellationToken.None).GetAwaiter().GetResult(); }
        catch (Exception ex) { Trace.TraceError("[SyncFeedWorker] Unhandled error: {0}", ex); }
        finally { Interlocked.Exchange(ref _running, 0); }
    }

    /// <summary>
    /// Processes feed pages one event at a time until the backlog is drained.
    /// Each successfully applied event moves the cursor forward independently.
    /// </summary>
    private async Task DrainFeedAsync(CancellationToken ct)
    {
        // No feed is polled without a base url, and localhost urls are ignored unless
        // AllowLocalhost is set.
        if (string.IsNullOrWhiteSpace(_config.BaseUrl)
            || (_config.BaseUrl!.Contains("localhost") && !_options.AllowLocalhost))
        {
            return;
        }

        var cursor = await _cursorStore.LoadAsync(SourceSystem, ct);
        SyncFeedPage page;

        do
        {
            ct.ThrowIfCancellationRequested();
            try
            {
                page = await FetchWithAuthorizationAsync(cursor, ct);
            }
            catch (OperationCanceledException) { throw; }
            catch (Exception ex)
            {
                Trace.TraceWarning("[SyncFeedWorker] Feed fetch failed (cursor={0}): {1}", cursor, ex.Message);
                return;
            }

            // An empty page ends the pass even when HasMore is true, so an empty page with HasMore
            // set cannot loop forever.
            if (page.Items.Count == 0) return;

            // Used only for the trace count; the loop below walks every page item, own events
            // included, so their queue ids still move the cursor.
            var external = FilterExternal(page.Items).ToList();
            Trace.TraceInformation(
                "[SyncFeedWorker] Fetched {0} item(s) (cursor={1}→{2}), {3} external.",
                page.Items.Count, cursor, page.NextCursor, external.Count);

            // Sort the fetched page by queue id so the cursor cannot advance past
            // a lower queue id that appears later in the page.
            // Each event gets its own write transaction so one local hiccup on a
            // single event only costs a retry for that event, never for events
            // before it in the batch.
            foreach (var item in page.Items.OrderBy(x => x.QueueId))
            {
                // An empty or blank source client id counts as external, matching FilterExternal,
                // so events of unknown origin are applied rather than dropped.
                var isExternal = string.IsNullOrWhiteSpace(item.SourceClientId) ||
                                 !string.Equals(item.SourceClientId, _config.SourceClientId,
                                     StringComparison.OrdinalIgnoreCase);
                var feature = await ApplyItemAtomicallyAsync(item, isExternal, ct);
                // A null result for an external event means the event was neither applied nor
                // skipped past, so the pass stops here and the cursor stays at the last committed
                // queue id; the next tick re-reads from there. Own events also return null but
                // carry on, since nothing needs applying for them.
                if (feature is null && isExternal)
                {
                    // The transaction rolled back and queued a bounded retry.
                    // Stop before cursor/lower-event semantics can skip it.
                    return;
                }

                if (!string.IsNullOrEmpty(feature))
                    await RefreshCacheAsync(feature);
                // Tracks the last committed queue id so that a later return in this pass leaves
                // the local variable matching what was saved in SQL.
                cursor = item.QueueId;
            }

            // Jumps to the server's next cursor only after every item on the page committed or was
            // skipped past; the saved cursor is the last item's queue id, not NextCursor.
            cursor = page.NextCursor;
        }
        while (page.HasMore);
    }

    /// <summary>
    /// Runs the whole per-event apply sequence -- inbox claim ->
    /// target apply -> create-mapping check -> mark
    /// applied -> cursor advance -- inside one SQL transaction, committed only at the end,
    /// so a failure mid-way rolls back every write and a restart retries
    /// the same event cleanly. Returns the feature that was applied for an
    /// external event, an empty string when only the cursor advanced, or null
    /// for a non-external event, a retry-later decision or a failure that
    /// left the cursor in place.
    /// </summary>
    private async Task<string?> ApplyItemAtomicallyAsync(
        SyncFeedItem item, bool isExternal, CancellationToken ct)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync(ct);
        await using var transaction = connection.BeginTransaction();

        try
        {
            // The inbox claim runs inside the apply transaction, so a rollback releases the claim
            // together with every other write.
            var decision = await _inboxStore.TryBeginAsync(
                connection, transaction, SourceSystem, item, ct);
            if (decision == SyncFeedInboxDecision.RetryLater)
            {
                await transaction.RollbackAsync(ct);
                return null;
            }

            if (decision is SyncFeedInboxDecision.AlreadyApplied
                or SyncFeedInboxDecision.DeadLettered)
            {
                if (decision == SyncFeedInboxDecision.DeadLettered)
                {
                    _retryingEvents.Remove(item.EventId);
                    _deadLetterEvents.Add(item.EventId);
                    PublishStatus();
                }

                // A dead-lettered event keeps the cursor in place unless AdvanceCursorOnDeadLetter
                // is set, so by default a poison event holds the feed at its queue id until it is
                // handled elsewhere.
                if (decision == SyncFeedInboxDecision.AlreadyApplied || _options.AdvanceCursorOnDeadLetter)
                {
                    await SyncInboxCursorStore.SaveAsync(connection, transaction, SourceSystem, item.QueueId, ct);
                    await transaction.CommitAsync(ct);
                    return string.Empty; // cursor advanced, but no cache refresh needed
                }

                await transaction.RollbackAsync(ct);
                return null;
            }

            string? appliedFeature = null;
            if (isExternal)
            {
                appliedFeature = await _applicator.ApplyOneAsync(
                    item, _companyId,
                    new SyncFeedApplyContext(
                        connection,
                        transaction,
                        SyncFeedApplyContext.IsServerBackfillSource(item.SourceSystem)),
                    ct);
            }

            // Runs inside the same transaction as the apply, so a missing mapping throws and rolls
            // back the whole apply rather than marking a half-created entity applied.
            if (isExternal && string.Equals(item.Operation, "create", StringComparison.OrdinalIgnoreCase))
                await EnsureCreateMappingAsync(connection, transaction, item, ct);

            await SyncFeedInboxStore.MarkAppliedAsync(
                connection, transaction, SourceSystem, item.EventId, ct);
            await SyncInboxCursorStore.SaveAsync(connection, transaction, SourceSystem, item.QueueId, ct);
            await transaction.CommitAsync(ct);

            if (isExternal)
            {
                _appliedCount++;
                _retryingEvents.Remove(item.EventId);
                PublishStatus();
            }
            // Falls back to the entity type as the cache key when the applicator returns null, so
            // a successful external apply always yields a non-empty refresh key.
            return isExternal ? appliedFeature ?? item.EntityType : null;
        }
        catch (OperationCanceledException)
        {
            // Rollback uses CancellationToken.None so the transaction is still undone after the
            // caller's token was cancelled.
            await transaction.RollbackAsync(CancellationToken.None);
            throw;
        }
        catch (Exception ex)
        {
            // Everything written so far in this transaction is rolled back.
            await transaction.RollbackAsync(CancellationToken.None);

            // Called after the rollback and outside any transaction, so the failure count survives
            // even though every write of the apply was undone; it returns true once MaxAttempts is
            // reached.
            var deadLettered = await _inboxStore.RecordFailureAsync(
                SourceSystem, item, ex.ToString(), _options.MaxAttempts, _options.RetryDelay, ct);
            if (deadLettered)
            {
                _retryingEvents.Remove(item.EventId);
                _deadLetterEvents.Add(item.EventId);
            }
            else
            {
                _retryingEvents.Add(item.EventId);
            }
            PublishStatus();

            // The original transaction is already rolled back, so the cursor is saved on a fresh
            // connection; this only runs once RecordFailureAsync has reported the event as
            // dead-lettered.
            if (deadLettered && _options.AdvanceCursorOnDeadLetter)
            {
                // The event is durably audited. Record the source cursor in an
                // independent short transaction so the next pass does not replay
                // the poison event.
                await using var cursorConnection = _connectionFactory.Create();
                await cursorConnection.OpenAsync(ct);
                await using var cursorTransaction = cursorConnection.BeginTransaction();
                await SyncInboxCursorStore.SaveAsync(
                    cursorConnection, cursorTransaction, SourceSystem, item.QueueId, ct);
                await cursorTransaction.CommitAsync(ct);
                Trace.TraceError(
                    "[SyncFeedWorker] Event {0} queueId={1} dead-lettered; cursor advanced.",
                    item.EventId, item.QueueId);
                return string.Empty;
            }

            // Failures advance the cursor only after the bounded-attempt store
            // persists a durable dead-letter decision.
            Trace.TraceError(
                "[SyncFeedWorker] Event {0} queueId={1} failed; cursor not advanced: {2}",
                item.EventId, item.QueueId, ex);
            return null;
        }
    }

    /// <summary>
    /// Verifies that applying a create event left a local sync_entity_map row
    /// for its remote entity id. Throws otherwise, so the caller's transaction
    /// rolls back and the event is retried instead of being marked applied.
    /// </summary>
    private static async Task EnsureCreateMappingAsync(
        SqlConnection connection, SqlTransaction transaction,
        SyncFeedItem item, CancellationToken ct)
    {
        if (string.IsNullOrWhiteSpace(item.RemoteEntityId))
        {
            throw new InvalidOperationException(
                $"Cannot apply create for {item.EntityType}: the feed event has no remote entity id.");
        }

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@entity_type", item.EntityType);
        command.Parameters.AddWithValue("@remote_entity_id", item.RemoteEntityId);
        command.CommandText = @"
SELECT TOP (1) 1
FROM dbo.sync_entity_map
WHERE entity_type = @entity_type AND remote_entity_id = @remote_entity_id;";
        var exists = await command.ExecuteScalarAsync(ct);
        if (exists is null)
        {
            throw new InvalidOperationException(
                $"Cannot mark create for {item.EntityType} remoteId={item.RemoteEntityId} as applied because no local mapping was created.");
        }
    }

    /// <summary>
    /// The caches are the lists the screens are bound to, so they are refreshed on the screens'
    /// thread (the one that called Start) where there is one: under Mono, a bound list changed from
    /// this worker's thread leaves the screens' awaits, such as a cart's save, never resuming.
    /// </summary>
    private Task RefreshCacheAsync(string feature)
    {
        if (_screens is null) return SyncFeedApplicator.RefreshCacheAsync(feature, _companyId);
        var refreshed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        _screens.Post(async _ =>
        {
            try { await SyncFeedApplicator.RefreshCacheAsync(feature, _companyId); refreshed.SetResult(true); }
            catch (Exception ex) { refreshed.SetException(ex); }
        }, null);
        return refreshed.Task;
    }

    private void PublishStatus()
    {
        StatusChanged?.Invoke($"Sync: {_appliedCount} applied, {_retryingEvents.Count} retrying" +
            (_deadLetterEvents.Count > 0 ? $", {_deadLetterEvents.Count} dead-lettered" : string.Empty));
    }

    private async Task<SyncFeedPage> FetchWithAuthorizationAsync(long cursor, CancellationToken ct)
    {
        try
        {
            return await _feedClient.FetchPageAsync(cursor, _options.BatchSize, ct);
        }
        catch (SyncAuthorizationRequiredException)
        {
            // The cached session is cleared before re-authorizing so the retry cannot reuse the
            // rejected credentials; one retry only, and a second rejection clears it again and
            // propagates.
            await _authorizationSession.ClearAsync(ct);
            if (!await _authorizationCoordinator.EnsureAuthorizedAsync(ct))
                throw;

            try
            {
                return await _feedClient.FetchPageAsync(cursor, _options.BatchSize, ct);
            }
            catch (SyncAuthorizationRequiredException)
            {
                await _authorizationSession.ClearAsync(ct);
                throw;
            }
        }
    }

    /// <summary>
    /// Yields the items that did not originate from this client, tracing the skipped own events.
    /// </summary>
    private IEnumerable<SyncFeedItem> FilterExternal(IEnumerable<SyncFeedItem> items)
    {
        foreach (var item in items)
        {
            if (!string.IsNullOrWhiteSpace(item.SourceClientId) &&
                string.Equals(item.SourceClientId, _config.SourceClientId, StringComparison.OrdinalIgnoreCase))
            {
                Trace.TraceInformation("[SyncFeedWorker] Skipping own event: {0} {1} eventId={2}",
                    item.Operation, item.EntityType, item.EventId);
                continue;
            }
            yield return item;
        }
    }

    /// <summary>
    /// Splits a batch into maximal runs of consecutive items sharing the same EntityType.
    /// </summary>
    private static IEnumerable<List<SyncFeedItem>> SplitContiguousByEntityType(IEnumerable<SyncFeedItem> items)
    {
        List<SyncFeedItem>? current = null;
        string? currentType = null;
        foreach (var item in items)
        {
            // Type names compare ignoring case, so "Order" and "order" fall in the same run; an
            // empty input yields no runs.
            if (current is null || !string.Equals(currentType, item.EntityType, StringComparison.OrdinalIgnoreCase))
            {
                if (current is { Count: > 0 })
                    yield return current;
                current = new List<SyncFeedItem>();
                currentType = item.EntityType;
            }
            current.Add(item);
        }
        if (current is { Count: > 0 })
            yield return current;
    }
}
