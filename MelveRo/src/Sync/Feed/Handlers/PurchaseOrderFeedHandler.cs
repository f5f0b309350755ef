/*
 * Applies purchase order records from the sync feed locally through create, update and delete
 * hooks. Each hook resolves the remote supplier, session, location and user IDs to local ones via
 * the entity mapping store, then calls the purchase order repository. Create records the
 * remote-to-local mapping after a successful save. Update and delete need that mapping and skip
 * remote IDs that lack it. Delete removes the mapping afterwards.
 */
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;

namespace MelveRo.Sync.Feed.Handlers;

internal sealed class PurchaseOrderFeedHandler : SyncFeedHandlerBase
{
    private readonly PurchaseOrderRepository _repo;
    private readonly IEntityMappingStore     _entityMap;

    public PurchaseOrderFeedHandler(
        PurchaseOrderDtoMapper mapper,
        PurchaseOrderRepository repo,
        IEntityMappingStore entityMap) => (_repo, _entityMap) = (repo, entityMap);

    public override string EntityType => "purchaseorder";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // A remote ID that is already mapped means this order was applied earlier, so it is
        // reported and skipped. An item without a remote ID is always saved.
        if (!string.IsNullOrEmpty(item.RemoteEntityId) &&
            await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId!, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<PurchaseOrderDto>(item);
        // The supplier is looked up under the "supplier" mapping kind. The resolved value replaces
        // the remote ID in place.
        dto.SupplierId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "supplier", dto.SupplierId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync<CartItemDTO>(
            _entityMap,
            dto.LocationId,
            dto.CartItems,
            ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;

        EnsureReplaySucceeded(
            await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType,
            item.RemoteEntityId);

        // A mapping is stored only when the save left a positive dto.ID and a remote ID exists.
        // Without it, later updates and deletes for this order would be logged as unknown.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId!, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // Update depends on the mapping written by create. An unmapped remote ID is logged and
        // ignored.
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId!, ct);
        if (localId is null)
        {
            LogUnknownRemote(EntityType, item.RemoteEntityId, "update");
            return;
        }

        var dto = Deserialize<PurchaseOrderDto>(item);
        dto.SupplierId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "supplier", dto.SupplierId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync<CartItemDTO>(
            _entityMap,
            dto.LocationId,
            dto.CartItems,
            ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        // The ID is switched to the local key after resolution, so the update hits the local row.
        dto.ID = localId.Value;

        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType,
            item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId!, ct);
        if (localId is null)
        {
            LogUnknownRemote(EntityType, item.RemoteEntityId, "delete");
            return;
        }

        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<PurchaseOrderDto>(_repo, localId.Value, companyId),
            EntityType,
            item.RemoteEntityId);
        // The mapping is dropped only after the delete result passes EnsureReplaySucceeded.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}
