/*
 * Applies inbound sync feed items for purchases, returns in and returns out to local repositories,
 * using an entity mapping store that links each remote entity id to a local record id. Each create
 * skips a remote id that is already mapped, deserializes the payload, rewrites its reference
 * fields from remote to local ids, saves, then records the mapping. Update and delete first look
 * up the mapped local id, and they log and return when there is none. Delete removes the mapping
 * only after the repository result has gone through EnsureReplaySucceeded.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>Inbound handler for Purchase Invoices.</summary>
internal sealed class PurchaseFeedHandler : SyncFeedHandlerBase
{
    /// <summary>
    /// Repository handed to the base class save, update and delete helpers for purchases.
    /// </summary>
    private readonly PurchaseRepository _repo;
    /// <summary>
    /// Keyed by entity type and remote id; read for duplicate checks and id lookups, written after
    /// a create and cleared after a delete.
    /// </summary>
    private readonly IEntityMappingStore _entityMap;

    /// <summary>
    /// Keeps the repository and mapping store, which every override reads.
    /// </summary>
    public PurchaseFeedHandler(PurchaseDtoMapper mapper, PurchaseRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    /// <summary>
    /// Key under which purchase mappings are stored and looked up, and the label passed to the
    /// logging helpers; ReturnsOutFeedHandler resolves ReferencePurchase under this same "purchase"
    /// key.
    /// </summary>
    public override string EntityType => "purchase";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // A create whose remote id is already mapped has already been applied, so it returns
        // without saving a second record. A null or empty remote id skips this check and later
        // skips writing a mapping as well.
        if (!string.IsNullOrEmpty(item.RemoteEntityId) &&
            await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<PurchaseDto>(item);

        // Each reference field is replaced by the resolver's result before saving. The supplier
        // goes through the required resolver, and the location call also receives the cart items.
        dto.SupplierId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "supplier", dto.SupplierId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        // The user resolver returns a wrapper, and its Value is stored as the associated user.
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;

        // The save result goes through EnsureReplaySucceeded before any mapping is written.
        EnsureReplaySucceeded(await SaveInboundInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);

        // The mapping is written only when dto.ID is positive after the save. With an ID of zero
        // or below, the remote id stays unmapped, so a later update or delete for it is logged as
        // unknown.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // Updates apply only to remote ids mapped by an earlier create; an unmapped id is logged
        // and the item is dropped.
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId is null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }

        var dto = Deserialize<PurchaseDto>(item);

        dto.SupplierId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "supplier", dto.SupplierId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        // Set after the references are resolved, this overrides any ID carried in the payload. For
        // example, if the remote id maps to 42, the update targets local record 42.
        dto.ID = localId.Value;

        EnsureReplaySucceeded(await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId is null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }

        // RemoveMappingAsync runs only after the delete result has gone through
        // EnsureReplaySucceeded, so the link is dropped after the local delete has been checked.
        EnsureReplaySucceeded(await DeleteReplayInCurrentTransactionAsync<PurchaseDto>(_repo, localId.Value, companyId), EntityType, item.RemoteEntityId);
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}

/// <summary>Inbound handler for Returned Goods In.</summary>
internal sealed class ReturnsInFeedHandler : SyncFeedHandlerBase
{
    /// <summary>
    /// Repository for returns in, used through the same base helpers as the purchase handler.
    /// </summary>
    private readonly ReturnsInRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public ReturnsInFeedHandler(ReturnsInDtoMapper mapper, ReturnsInRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    /// <summary>
    /// Mapping key and log label for returns in.
    /// </summary>
    public override string EntityType => "returnsin";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // Same duplicate check as for purchases: an already mapped remote id returns early, and an
        // empty one is neither checked nor later mapped.
        if (!string.IsNullOrEmpty(item.RemoteEntityId) &&
            await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<ReturnsInDto>(item);

        // The customer is resolved under the "client" key with the required resolver. The
        // referenced sale goes through the optional resolver under "sale".
        dto.CustomerId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "client", dto.CustomerId, ct);
        dto.ReferenceSale = await ResolveOptionalLocalEntityIdAsync(_entityMap, "sale", dto.ReferenceSale, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;

        // Save, then check the result before writing any mapping.
        EnsureReplaySucceeded(await SaveInboundInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);

        // The mapping is recorded only for a positive local ID and a non-empty remote id.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // An unmapped remote id is logged as unknown and nothing is updated.
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId is null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }

        var dto = Deserialize<ReturnsInDto>(item);

        dto.CustomerId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "client", dto.CustomerId, ct);
        dto.ReferenceSale = await ResolveOptionalLocalEntityIdAsync(_entityMap, "sale", dto.ReferenceSale, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        // Assigned last so that the update targets the mapped local record rather than any ID in
        // the payload.
        dto.ID = localId.Value;

        EnsureReplaySucceeded(await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId is null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }

        // The mapping is removed after the checked delete, mirroring the purchase handler.
        EnsureReplaySucceeded(await DeleteReplayInCurrentTransactionAsync<ReturnsInDto>(_repo, localId.Value, companyId), EntityType, item.RemoteEntityId);
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}

/// <summary>Inbound handler for Returned Goods Out.</summary>
internal sealed class ReturnsOutFeedHandler : SyncFeedHandlerBase
{
    /// <summary>
    /// Repository for returns out.
    /// </summary>
    private readonly ReturnsOutRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public ReturnsOutFeedHandler(ReturnsOutDtoMapper mapper, ReturnsOutRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    /// <summary>
    /// Mapping key and log label for returns out.
    /// </summary>
    public override string EntityType => "returnsout";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // Same early return for an already mapped remote id as in the other handlers.
        if (!string.IsNullOrEmpty(item.RemoteEntityId) &&
            await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<ReturnsOutDto>(item);

        // The supplier uses the required resolver. The referenced purchase uses the optional
        // resolver under the "purchase" key, whose mappings PurchaseFeedHandler records after its
        // own creates.
        dto.SupplierId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "supplier", dto.SupplierId, ct);
        dto.ReferencePurchase = await ResolveOptionalLocalEntityIdAsync(_entityMap, "purchase", dto.ReferencePurchase, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;

        // The mapping below is written only after this save result has been checked.
        EnsureReplaySucceeded(await SaveInboundInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);

        // A positive ID and a non-empty remote id are both needed before the mapping is recorded.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // An update for an unmapped remote id is logged and skipped.
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId is null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }

        var dto = Deserialize<ReturnsOutDto>(item);

        dto.SupplierId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "supplier", dto.SupplierId, ct);
        dto.ReferencePurchase = await ResolveOptionalLocalEntityIdAsync(_entityMap, "purchase", dto.ReferencePurchase, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        // The mapped local id replaces any ID in the payload, so the update hits the existing
        // record.
        dto.ID = localId.Value;

        EnsureReplaySucceeded(await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId is null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }

        // The delete is checked first, then the remote-to-local mapping is removed.
        EnsureReplaySucceeded(await DeleteReplayInCurrentTransactionAsync<ReturnsOutDto>(_repo, localId.Value, companyId), EntityType, item.RemoteEntityId);
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}
