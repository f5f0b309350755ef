/*
 * Replays drug product events from the sync feed, translating the product's active-ingredient drug
 * ids and associated user from remote to local values before writing. Creates, updates and deletes
 * follow the same pattern as the drug handler: skip a create whose remote id is already mapped,
 * look up the local id for an update or delete, write through the base transactional helpers, then
 * add or remove the mapping. Ingredient resolution reads the drug mappings and the cached drug
 * catalog, so it only finds drugs whose own events were applied earlier.
 */
using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Pharmacy;
using ZaldeTro.Dranerel.Pharmacy;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Pharmacy;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Applies remote <c>drugproduct</c> feed events with ActiveIngredients resolved through
/// the shared <see cref="IEntityMappingStore"/> (remote drug id -> local id -> drug catalog).
/// Ingredients that cannot be resolved from the cached drug catalog are skipped and the
/// product is synced with the remaining ingredients.
/// </summary>
internal sealed class DrugProductFeedHandler : SyncFeedHandlerBase
{
    private readonly DrugProductRepository _repo;
    private readonly CachedDrugRepository _cachedDrugs;
    private readonly IEntityMappingStore _entityMap;

    public DrugProductFeedHandler(DrugProductRepository repo, CachedDrugRepository cachedDrugs, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _cachedDrugs = cachedDrugs;
        _entityMap = entityMap;
    }

    public override string EntityType => "drugproduct";

    protected override async Task OnCreateAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        if (!string.IsNullOrEmpty(item.RemoteEntityId)
            && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId!, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId!);
            return;
        }

        var dto = Deserialize<DrugProductDTO>(item);
        // This reads the remote ids before they are replaced below. For remote ids [7, 9] where
        // only 7 maps to local drug 3 in the cache, the product is saved with ActiveIngredientIds
        // [3].
        var ingredients = await ResolveIngredientsAsync(dto.ActiveIngredientIds, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        dto.ActiveIngredientIds = ingredients.Select(x => x.ID).ToList();
        // ActiveIngredients is rebuilt from the same resolved id list, so both properties agree.
        dto.ActiveIngredients = [.. dto.ActiveIngredientIds];
        EnsureReplaySucceeded(await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
        {
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId!, ct);
        }
    }

    protected override async Task OnUpdateAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId!, ct);
        if (localId is not int lid) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var dto = Deserialize<DrugProductDTO>(item);
        var ingredients = await ResolveIngredientsAsync(dto.ActiveIngredientIds, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
        dto.ActiveIngredientIds = ingredients.Select(x => x.ID).ToList();
        dto.ActiveIngredients = [.. dto.ActiveIngredientIds];
        // The local id is set after resolution, so the update targets the mapped row rather than
        // the id carried in the payload.
        dto.ID = lid;
        EnsureReplaySucceeded(await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId!, ct);
        if (localId is not int lid) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }
        EnsureReplaySucceeded(await DeleteReplayInCurrentTransactionAsync(_repo, lid, companyId), EntityType, item.RemoteEntityId);
        await RemoveMappingAsync(_entityMap, EntityType, lid, ct);
    }

    /// <summary>
    /// Resolve ActiveIngredients: remote drug id -> local id (entity map) -> Drug from the
    /// cached drug catalog. Unresolvable ingredients are skipped.
    /// </summary>
    private async Task<List<IDrug>> ResolveIngredientsAsync(IList<int>? remoteIds, CancellationToken ct)
    {
        var result = new List<IDrug>();
        // A null list yields an empty result, so the product is saved with no ingredients instead
        // of failing.
        if (remoteIds is null) return result;
        foreach (var remoteId in remoteIds)
        {
            var localId = await _entityMap.GetLocalIdAsync("drug", remoteId.ToString(), ct);
            // An ingredient is kept only if its remote id is mapped under "drug" and that local id
            // is present in AllById. Duplicates in the input are kept, and each is resolved
            // separately.
            if (localId is int lid && _cachedDrugs.AllById.TryGetValue(lid, out var drug))
            {
                result.Add(drug);
            }
        }
        return result;
    }
}
