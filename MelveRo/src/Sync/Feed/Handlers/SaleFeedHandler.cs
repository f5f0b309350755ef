/*
 * Replays sale events from the sync feed after translating their customer, session, location,
 * cart-line copayer and associated user references to local ids. Create and update run the same
 * resolution sequence. Create then saves through the base inbound helper, while update and delete
 * call SaleRepository directly on the connection and transaction of the current
 * SyncFeedApplyScope. For update and delete, the scope's IsServerBackfill flag chooses the
 * repository's replay methods over its inbound ones. A create whose remote id is already mapped is
 * skipped, and the mapping is added after a save and removed after a delete.
 */
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Applies remote <c>sale</c> feed events after resolving customer, session, location,
/// cart and copayer references to local ids. Server backfill uses the replay methods of
/// SaleRepository; all other events use its inbound methods.
/// </summary>
internal sealed class SaleFeedHandler : SyncFeedHandlerBase
{
    private readonly SaleRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public SaleFeedHandler(SaleDtoMapper mapper, SaleRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "sale";

    protected override async Task OnCreateAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        if (!string.IsNullOrEmpty(item.RemoteEntityId)
            && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId!, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId!);
            return;
        }

        var dto = Deserialize<SaleDto>(item);
        dto.CustomerId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "client", dto.CustomerId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        // The location resolver also receives the cart items, and returns the local location id
        // that replaces the remote one.
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        // Copayer ids on the cart lines are rewritten in place on the dto's own line objects.
        await ResolveSaleCopayerAllocationsAsync(dto, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;

        EnsureReplaySucceeded(await SaveInboundInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
        {
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId!, ct);
        }
    }

    protected override async Task OnUpdateAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId!, ct);
        // An update for a sale that was never mapped locally is logged and dropped, since there is
        // no row to change.
        if (localId is not int lid) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var dto = Deserialize<SaleDto>(item);
        dto.CustomerId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "client", dto.CustomerId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.LocationId = await ResolveInventoryTransactionReferencesAsync(_entityMap, dto.LocationId, dto.CartItems, ct);
        await ResolveSaleCopayerAllocationsAsync(dto, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        // The local id is set after resolution, so the update targets the mapped local row.
        dto.ID = lid;
        // SyncFeedApplyScope.Current supplies both the backfill flag and the connection and
        // transaction that the repository call must share.
        var scope = SyncFeedApplyScope.Current;
        var response = scope.IsServerBackfill
            ? await _repo.UpdateReplayAsync(dto, scope.Connection, scope.Transaction)
            : await _repo.UpdateInboundAsync(dto, scope.Connection, scope.Transaction);
        EnsureReplaySucceeded(response, EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId!, ct);
        if (localId is not int lid) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }
        var scope = SyncFeedApplyScope.Current;
        var response = scope.IsServerBackfill
            ? await _repo.DeleteReplayAsync(lid, scope.Connection, scope.Transaction)
            : await _repo.DeleteInboundAsync(lid, 0, "sync-feed", scope.Connection, scope.Transaction);
        EnsureReplaySucceeded(response, EntityType, item.RemoteEntityId);
        await RemoveMappingAsync(_entityMap, EntityType, lid, ct);
    }

    private async Task ResolveSaleCopayerAllocationsAsync(SaleDto sale, CancellationToken ct)
    {
        // Only lines with a copayer are touched. A remote copayer id, for example 5 mapped to
        // local 12, is replaced by 12 through the "copayer" mapping.
        foreach (var line in sale.CartItems.Where(x => x.AppliedCopayerId.HasValue))
        {
            var remoteCopayerId = line.AppliedCopayerId!.Value;
            line.AppliedCopayerId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "copayer", remoteCopayerId, ct);
        }
    }
}
