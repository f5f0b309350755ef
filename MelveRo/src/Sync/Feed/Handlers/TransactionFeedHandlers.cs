/*
 * Four handlers replay items from a sync feed into local storage: requisitions, "siv", "srv" and
 * cash transfers, each keyed by its EntityType string. On create, each handler first checks the
 * entity mapping store so that a remote id it has already seen is skipped. It then deserializes
 * the payload, swaps remote reference ids for local ones through the same store, saves inside the
 * current transaction, and records the new remote-to-local mapping. Update and delete find the
 * local row only through that mapping. Delete removes the mapping once the repository call has
 * succeeded.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Replays requisition items. The payload's session, location, cart line items and associated user
/// are rewritten to local ids before the repository is called.
/// </summary>
internal sealed class RequisitionFeedHandler : SyncFeedHandlerBase
{
    private readonly RequisitionRepository _repo;
    /// <summary>
    /// This one store serves two purposes: translating the payload's foreign references, and
    /// holding the remote-to-local id pair for the requisition itself.
    /// </summary>
    private readonly IEntityMappingStore _entityMap;

    public RequisitionFeedHandler(RequisitionDtoMapper mapper, RequisitionRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    /// <summary>
    /// Mappings are stored and looked up under this key. Renaming it would leave earlier mappings
    /// unreachable, and updates and deletes for those rows would then be logged as unknown.
    /// </summary>
    public override string EntityType => "requisition";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // This makes create idempotent. If the feed delivers the same create again, the existing
        // mapping causes a skip instead of a duplicate insert. An empty remote id bypasses the
        // check, so such an item is inserted every time.
        if (!string.IsNullOrEmpty(item.RemoteEntityId) && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<RequisitionDto>(item);
        // The payload carries the remote side's session id. It is replaced with the local one
        // before saving, so the stored row points at a local session.
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);

        // v2.7.0 — rewrite remote-valued line-item references to their local PKs.
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;

        // The save joins the transaction that is already open. EnsureReplaySucceeded turns a
        // failed result into an error tagged with the entity type and remote id, so the mapping
        // below is never written for a failed save.
        EnsureReplaySucceeded(
            await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
        // dto.ID is read after the save, so the new local key is expected to be on the dto by
        // then. The mapping is only recorded when that key is positive and a remote id exists.
        // Without it, later updates and deletes for this item would be dropped as unknown.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // The target row comes from the mapping, not from the payload, because the payload's ids
        // are the remote side's.
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        // An update for a remote id with no mapping is logged and ignored rather than thrown, so
        // the rest of the feed keeps going.
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var dto = Deserialize<RequisitionDto>(item);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);

        // v2.7.0 — rewrite remote-valued line-item references to their local PKs.
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        // The deserialized ID is overwritten after every reference has been resolved, so the
        // update hits the mapped local row.
        dto.ID = localId.Value;
        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }
        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<RequisitionDto>(_repo, localId.Value, companyId),
            EntityType, item.RemoteEntityId);
        // The mapping is removed only after the delete succeeds. If EnsureReplaySucceeded throws,
        // the mapping stays and a retried delete can still find the row.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}

/// <summary>
/// Follows the requisition flow with two differences: the destination location is also translated,
/// and new rows go through SaveInboundInCurrentTransactionAsync.
/// </summary>
internal sealed class SivFeedHandler : SyncFeedHandlerBase
{
    private readonly SivRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public SivFeedHandler(SivDtoMapper mapper, SivRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "siv";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        if (!string.IsNullOrEmpty(item.RemoteEntityId) && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<SivDto>(item);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);

        // v2.7.0 — rewrite remote-valued line-item references to their local PKs.
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        // The destination must be mapped, and a missing mapping throws before anything is saved.
        // The message shows the remote value: if remote destination 42 has no local match,
        // dto.DestinationID is still 42 when the throw expression runs, so the text reads "Remote
        // destination location 42".
        dto.DestinationID = await ResolveLocationAsync(_entityMap, dto.DestinationID, ct)
            ?? throw new InvalidOperationException($"Remote destination location {dto.DestinationID} is not mapped locally.");
        EnsureReplaySucceeded(
            await SaveInboundInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
        // The mapping is written only after the inbound save has set a positive local ID.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var dto = Deserialize<SivDto>(item);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);

        // v2.7.0 — rewrite remote-valued line-item references to their local PKs.
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        // Updates repeat the destination check, so an edit cannot point the row at a location that
        // is unknown locally.
        dto.DestinationID = await ResolveLocationAsync(_entityMap, dto.DestinationID, ct)
            ?? throw new InvalidOperationException($"Remote destination location {dto.DestinationID} is not mapped locally.");
        // The local key is assigned last, after every translation step that could throw.
        dto.ID = localId.Value;
        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }
        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<SivDto>(_repo, localId.Value, companyId),
            EntityType, item.RemoteEntityId);
        // The mapping is dropped after a successful delete, so a later create with the same remote
        // id would be inserted again.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}

/// <summary>
/// Same flow as the requisition handler. New rows are saved through
/// SaveInboundInCurrentTransactionAsync, and there is no destination field to translate.
/// </summary>
internal sealed class SrvFeedHandler : SyncFeedHandlerBase
{
    private readonly SrvRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public SrvFeedHandler(SrvDtoMapper mapper, SrvRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "srv";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // A remote id that is already mapped marks a redelivered create, which is skipped.
        if (!string.IsNullOrEmpty(item.RemoteEntityId) && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<SrvDto>(item);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);

        // v2.7.0 — rewrite remote-valued line-item references to their local PKs.
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        EnsureReplaySucceeded(
            await SaveInboundInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
        // Without this mapping, later feed updates and deletes for the row could not locate it.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        // Unmapped remote ids are only logged, because there is no local row to change.
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var dto = Deserialize<SrvDto>(item);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);

        // v2.7.0 — rewrite remote-valued line-item references to their local PKs.
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        dto.ID = localId.Value;
        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }
        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<SrvDto>(_repo, localId.Value, companyId),
            EntityType, item.RemoteEntityId);
        // Unmapping happens after the repository delete has succeeded.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}

/// <summary>
/// Replays cash transfers. There is no location or cart, so monetary references are resolved on the
/// dto itself, and the destination account is translated separately.
/// </summary>
internal sealed class CashTransferFeedHandler : SyncFeedHandlerBase
{
    private readonly CashTransferRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public CashTransferFeedHandler(CashTransferDtoMapper mapper, CashTransferRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "cashtransfer";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        if (!string.IsNullOrEmpty(item.RemoteEntityId) && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<CashTransferDto>(item);
        // The returned task carries no value, so any translated ids are set on the dto. This must
        // run before the save.
        await ResolveMonetaryTransactionReferencesAsync(_entityMap, dto, ct);
        // The account id is looked up under the "cashaccount" entity type, not this handler's key,
        // and the result replaces the remote account id.
        dto.ToAccountId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "cashaccount", dto.ToAccountId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        EnsureReplaySucceeded(
            await SaveInboundInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
        // The mapping is recorded under "cashtransfer" with the key that the inbound save returned
        // on the dto.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var dto = Deserialize<CashTransferDto>(item);
        await ResolveMonetaryTransactionReferencesAsync(_entityMap, dto, ct);
        dto.ToAccountId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "cashaccount", dto.ToAccountId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        // The ID is set from the mapping after the account and session translations, so the update
        // targets the local transfer.
        dto.ID = localId.Value;
        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }
        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<CashTransferDto>(_repo, localId.Value, companyId),
            EntityType, item.RemoteEntityId);
        // The mapping is cleared only once the delete result has passed EnsureReplaySucceeded.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}
