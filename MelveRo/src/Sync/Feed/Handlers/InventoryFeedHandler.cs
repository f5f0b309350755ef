/*
 * Replays inventory events from the sync feed, rewriting each record's product and location ids
 * from remote to local before saving. ResolveAsync deserializes the payload and resolves both
 * references through the entity map and the cached product and location catalogs. Create and
 * update proceed only when it reports success; otherwise the event is logged and dropped without
 * writing. A create is skipped when the remote inventory id is already mapped, and the mapping is
 * added after a successful save and removed after a delete.
 */
using System.Diagnostics;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Applies remote <c>inventory</c> feed events with ProductId / LocationId resolved
/// through the shared <see cref="IEntityMappingStore"/>
/// (remote product id -> local id -> Product cache; remote location id -> local id ->
/// BusinessLocation cache).
/// Unresolvable ProductId/LocationId skips (logged).
/// </summary>
internal sealed class InventoryFeedHandler : SyncFeedHandlerBase
{
    private readonly InventoryRepository _repo;
    private readonly CachedProductRepository _cachedProducts;
    private readonly CachedBusinessLocationRepository _cachedLocations;
    private readonly IEntityMappingStore _entityMap;

    public InventoryFeedHandler(InventoryRepository repo,
        CachedProductRepository cachedProducts,
        CachedBusinessLocationRepository cachedLocations,
        IEntityMappingStore entityMap)
    {
        _repo = repo;
        _cachedProducts = cachedProducts;
        _cachedLocations = cachedLocations;
        _entityMap = entityMap;
    }

    public override string EntityType => "inventory";

    protected override async Task OnCreateAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        if (!string.IsNullOrEmpty(item.RemoteEntityId)
            && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId!, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId!);
            return;
        }

        var (inventory, ok) = await ResolveAsync(item, ct);
        // A skipped create leaves no mapping behind, so the same event is attempted again if it is
        // replayed after the product or location is available.
        if (!ok || inventory is null) return;
        EnsureReplaySucceeded(await SaveReplayInCurrentTransactionAsync(_repo, inventory, companyId), EntityType, item.RemoteEntityId);
        if (inventory.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
        {
            await UpsertMappingAsync(_entityMap, EntityType, inventory.ID, item.RemoteEntityId!, ct);
        }
    }

    protected override async Task OnUpdateAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId!, ct);
        if (localId is not int lid) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var (inventory, ok) = await ResolveAsync(item, ct);
        // Update shares this resolution with create; on failure the existing local row and its
        // mapping are left unchanged.
        if (!ok || inventory is null) return;
        // The mapped local id replaces the payload id, so the update targets the local row.
        inventory.ID = lid;
        EnsureReplaySucceeded(await UpdateReplayInCurrentTransactionAsync(_repo, inventory, companyId), EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId!, ct);
        if (localId is not int lid) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }
        EnsureReplaySucceeded(await DeleteReplayInCurrentTransactionAsync(_repo, lid, companyId), EntityType, item.RemoteEntityId);
        await RemoveMappingAsync(_entityMap, EntityType, lid, ct);
    }

    /// <summary>
    /// Deserialize the feed event's InventoryDTO and resolve its foreign-key
    /// references (ProductId/LocationId) to local ids per the device's cache. Returns
    /// (null, false) when either is unresolvable (logged here; the caller skips).
    /// </summary>
    private async Task<(InventoryDTO? Dto, bool Ok)> ResolveAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, CancellationToken ct)
    {
        var dto = Deserialize<InventoryDTO>(item);
        // ProductId in the payload is a remote id looked up under "product". For example, remote
        // 42 mapped to local 17 is accepted only if AllById contains 17.
        var productLocal = await _entityMap.GetLocalIdAsync("product", dto.ProductId.ToString(), ct);
        // GetValueOrDefault yields null for a missing key, so an unmapped id and a mapped id
        // missing from the cache both end in the skip below.
        var product = productLocal is int pl && _cachedProducts.AllById.GetValueOrDefault(pl) is { } p ? p : null;
        if (product is null)
        {
            Trace.TraceWarning("[SyncFeed] Inventory eventId={0}: remoteProductId={1} not resolved — skipping.",
                item.EventId, dto.ProductId);
            return (null, false);
        }
        // The location is looked up only after the product has resolved, so an event missing both
        // logs just the product warning.
        var locationLocal = await _entityMap.GetLocalIdAsync("businesslocation", dto.LocationId.ToString(), ct);
        var location = locationLocal is int ll && _cachedLocations.AllById.GetValueOrDefault(ll) is { } l ? l : null;
        if (location is null)
        {
            Trace.TraceWarning("[SyncFeed] Inventory eventId={0}: remoteLocationId={1} not resolved — skipping.",
                item.EventId, dto.LocationId);
            return (null, false);
        }
        // Fields are overwritten only once both references have resolved. The associated user is
        // translated here, so create and update both receive it.
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        dto.ProductId = product.ID;
        dto.LocationId = location.ID;
        return (dto, true);
    }
}
