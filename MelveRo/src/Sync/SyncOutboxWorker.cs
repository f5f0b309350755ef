using System.Diagnostics;
using Timer = System.Threading.Timer;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace MelveRo.Sync;

/// <summary>
/// Background loop that drains the local outbox and pushes mutations to the
/// Dranerels API. Polls on a timer, claims a small batch with a lease, and
/// dispatches each item through <see cref="ISyncDispatcher"/>.
///
/// Failure handling:
///   - retryable: schedule next attempt via <see cref="SyncRetryPolicy"/>.
///   - permanent: mark as dead-letter; the operator can inspect/retry later.
///
/// State machine is intentionally small to keep behaviour predictable.
/// </summary>
internal sealed class SyncOutboxWorker : IDisposable
{
    private readonly ISyncOutboxStore _outboxStore;
    private readonly ISyncDispatcher _dispatcher;
    private readonly IEntityMappingStore _entityMap;
    private readonly OutboundPayloadTranslator _translator;
    private readonly SyncRetryPolicy _retryPolicy;
    private readonly SyncOutboxWorkerOptions _options;

    private Timer? _timer;
    private int _running;
    private int _sentCount;

    /// <summary>
    /// These sets count ids seen by this instance only; they start empty on each run and do not
    /// reflect what the store holds. An id stays in the dead-letter set even after a later success.
    /// </summary>
    private readonly HashSet<long> _retryingItems = new();
    private readonly HashSet<long> _deadLetterItems = new();

    internal event Action<string>? StatusChanged;

    public SyncOutboxWorker(
        ISyncOutboxStore outboxStore,
        ISyncDispatcher dispatcher,
        IEntityMappingStore entityMap,
        OutboundPayloadTranslator translator,
        SyncRetryPolicy retryPolicy,
        SyncOutboxWorkerOptions options)
    {
        _outboxStore = outboxStore;
        _dispatcher = dispatcher;
        _entityMap = entityMap;
        _translator = translator;
        _retryPolicy = retryPolicy;
        _options = options;
    }

    /// <summary>
    /// Begin the background poll loop. Safe to call once during login; subsequent
    /// calls are ignored.
    /// </summary>
    internal void Start()
    {
        if (_timer != null) return;

        // The first tick fires after three seconds, then every PollInterval.
        _timer = new Timer(OnTick, null,
            TimeSpan.FromSeconds(3),           // initial warmup
            _options.PollInterval);

        Trace.TraceInformation("[SyncWorker] Started (interval={0}s, batch={1})",
            _options.PollInterval.TotalSeconds, _options.BatchSize);
    }

    /// <summary>
    /// Stop the poll loop. Does not flush in-flight work — the lease mechanism
    /// will make those items reappear on the next start.
    /// </summary>
    internal void Stop()
    {
        // Stops future ticks only; a tick already running keeps going until its batch is done.
        _timer?.Change(Timeout.Infinite, Timeout.Infinite);
        Trace.TraceInformation("[SyncWorker] Stopped.");
    }

    public void Dispose()
    {
        Stop();
        _timer?.Dispose();
        _timer = null;
    }

    private void OnTick(object? _)
    {
        // Timer callbacks can overlap when a batch outlasts PollInterval; this flag lets only one
        // tick run at a time, and a tick that finds it set is dropped, not queued.
        if (Interlocked.CompareExchange(ref _running, 1, 0) != 0) return;

        try
        {
            // Blocks a thread-pool thread until the batch finishes; the batch uses
            // CancellationToken.None, so it only stops between ticks.
            ProcessBatchAsync(CancellationToken.None).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            Trace.TraceError("[SyncWorker] Unhandled error in tick: {0}", ex);
        }
        finally
        {
            // Cleared in finally so an exception thrown by the batch can never leave the worker
            // stuck skipping every later tick.
            Interlocked.Exchange(ref _running, 0);
        }
    }

    private async Task ProcessBatchAsync(CancellationToken ct)
    {
        try
        {
            // Claimed items carry a lease for LeaseDuration; any item not marked before the lease
            // ends becomes claimable again, which is how work cut short by Stop or a crash comes
            // back.
            var batch = await _outboxStore
                .ClaimReadyBatchAsync(_options.BatchSize, _options.LeaseDuration, ct);

            if (batch.Count == 0)
            {
                PublishStatus();
                return;
            }

            Trace.TraceInformation("[SyncWorker] Processing batch of {0} item(s).", batch.Count);

            // Items go out one at a time in claim order, so a create earlier in the batch can
            // record its mapping before a dependent item in the same batch is translated.
            foreach (var item in batch)
            {
                await DispatchItemAsync(item, ct);
            }

            PublishStatus();
        }
        catch (Exception)
        {
            throw;
        }
    }

    private void PublishStatus()
    {
        StatusChanged?.Invoke(
            $"Push: {_sentCount} sent, {_retryingItems.Count} retrying" +
            (_deadLetterItems.Count > 0 ? $", {_deadLetterItems.Count} dead-lettered" : string.Empty));
    }

    private async Task DispatchItemAsync(SyncOutboxItem item, CancellationToken ct)
    {
        try
        {
            // 1) For non-create operations we need the remote id from the mapping table.
            string? remoteEntityId = null;
            // A create has no remote id yet, so only update and delete look one up. An item with
            // no local id skips this and is sent with a null remote id.
            if (item.LocalEntityId is not null && (item.Operation == "update" || item.Operation == "delete"))
            {
                var map = await _entityMap.GetByLocalAsync(item.EntityType, item.LocalEntityId.Value, ct);
                remoteEntityId = map?.RemoteEntityId;

                // The parent create has not synced yet, so this item waits and is retried instead
                // of being sent against an unknown server row.
                if (string.IsNullOrWhiteSpace(remoteEntityId))
                {
                    var nextTry = _retryPolicy.ComputeNextAttempt(item.AttemptCount);
                    await _outboxStore.MarkRetryAsync(
                        item.Id,
                        $"Remote id not yet known for {item.EntityType}:{item.LocalEntityId}",
                        nextTry,
                        ct);
                    _retryingItems.Add(item.Id);
                    return;
                }
            }

            // 2) Rewrite the payload's id-shaped fields - local ids -> remote ids, price
            //    lists included - using the API's OWN snake_case DTO, so the shape always
            //    matches what the server deserialises. A dependency with no remote id yet
            //    (the parent row hasn't synced) defers this item rather than sending a
            //    payload with a stale LOCAL id the server would misread.
            OutboundTranslationResult translation = await _translator.TranslateAsync(item, remoteEntityId, ct);

            if (!translation.Success)
            {
                var nextTry = _retryPolicy.ComputeNextAttempt(item.AttemptCount);
                await _outboxStore.MarkRetryAsync(
                    item.Id,
                    $"Waiting for dependency mapping: {translation.UnmappedDependency}",
                    nextTry,
                    ct);
                Trace.TraceInformation(
                    "[SyncWorker] ⧗ {0} {1} id={2} deferred — unmapped {3}",
                    item.Operation, item.EntityType, item.LocalEntityId, translation.UnmappedDependency);
                _retryingItems.Add(item.Id);
                return;
            }

            // Replaces the payload on the in-memory item only; this is what the dispatcher sends.
            item.PayloadJson = translation.PayloadJson;

            // 3) Dispatch.
            var result = await _dispatcher.DispatchAsync(item, remoteEntityId, ct);

            if (result.Success)
            {
                // A create must come back with a remote id, or every child row that
                // depends on this one is deferred forever waiting on a mapping that
                // never lands. If the server accepts the payload but returns nothing
                // to map, treat that as a failed push (retryable), not a success.
                if (item.Operation == "create"
                    && item.LocalEntityId is not null
                    && string.IsNullOrWhiteSpace(result.RemoteEntityId))
                {
                    var nextTry = _retryPolicy.ComputeNextAttempt(item.AttemptCount);
                    await _outboxStore.MarkRetryAsync(
                        item.Id,
                        $"Server accepted the create but returned no remote id for {item.EntityType}:{item.LocalEntityId}",
                        nextTry,
                        ct);
                    _retryingItems.Add(item.Id);
                    Trace.TraceError(
                        "[SyncWorker] x {0} {1} id={2} - accepted with no remote id; refusing to mark it synced.",
                        item.Operation, item.EntityType, item.LocalEntityId);
                    return;
                }

                // Persist the local->remote id mapping for future updates/deletes.
                if (item.Operation == "create" && item.LocalEntityId is not null)
                {
                    await _entityMap.UpsertAsync(
                        item.EntityType, item.LocalEntityId.Value, result.RemoteEntityId!, ct);
                }

                // The mapping is saved before the item is marked sent, so a failure in between
                // retries the create rather than leaving a sent row with no mapping.
                await _outboxStore.MarkSucceededAsync(item.Id, result.RemoteEntityId, ct);
                _sentCount++;
                // A success clears any earlier retry mark for the same id, keeping the status
                // count to items still pending.
                _retryingItems.Remove(item.Id);

                Trace.TraceInformation("[SyncWorker] ✓ {0} {1} id={2} → remote={3}",
                    item.Operation, item.EntityType, item.LocalEntityId, result.RemoteEntityId);
            }
            else if (result.IsRetryable)
            {
                var nextTry = _retryPolicy.ComputeNextAttempt(item.AttemptCount);
                await _outboxStore.MarkRetryAsync(item.Id, result.Error ?? "retryable failure", nextTry, ct);
                _retryingItems.Add(item.Id);

                Trace.TraceWarning(
                    "[SyncWorker] ↺ {0} {1} id={2} — retry at {3}: {4}",
                    item.Operation, item.EntityType, item.LocalEntityId, nextTry, result.Error);
            }
            else
            {
                // Permanent failures get no next-attempt time; the item leaves the ready queue
                // until someone acts on it.
                await _outboxStore.MarkDeadLetterAsync(item.Id, result.Error ?? "permanent failure", ct);
                _deadLetterItems.Add(item.Id);
                _retryingItems.Remove(item.Id);

                Trace.TraceError(
                    "[SyncWorker] ✗ {0} {1} id={2} — dead-letter: {3}",
                    item.Operation, item.EntityType, item.LocalEntityId, result.Error);
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation goes up to the tick handler instead of being recorded as a retry.
            throw;
        }
        catch (Exception ex)
        {
            // Defensive: never crash the worker loop from a single bad item.
            var nextTry = _retryPolicy.ComputeNextAttempt(item.AttemptCount);
            // If recording the retry also fails, the item stays leased and is picked up again once
            // the lease ends; the worker keeps going with the next item either way.
            try { await _outboxStore.MarkRetryAsync(item.Id, ex.Message, nextTry, ct); }
            catch { /* swallow — record is already leased; lease expiry will retry */ }
            _retryingItems.Add(item.Id);

            Trace.TraceError("[SyncWorker] Exception dispatching {0} {1} id={2}: {3}",
                item.Operation, item.EntityType, item.LocalEntityId, ex);
        }
    }
}
