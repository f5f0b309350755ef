/*
 * Replays product create, update and delete events from a sync feed against the injected
 * ProductRepository, keeping a remote-to-local id mapping per item. Create skips already-mapped
 * remote ids, swaps the associated user for its local id, saves, then stores the mapping. Update
 * and delete look up the local id first, and log and skip when it is absent.
 */
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

using System.Threading;
using System.Threading.Tasks;

namespace MelveRo.Sync.Feed.Handlers;

internal sealed class ProductFeedHandler : SyncFeedHandlerBase
{
  private readonly ProductRepository _repo;
  private readonly IEntityMappingStore _entityMap;

  public ProductFeedHandler(ProductRepository repo, IEntityMappingStore entityMap)
  {
    _repo = repo;
    _entityMap = entityMap;
  }

  public override string EntityType => "product";

  protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
  {
    // A mapping for this remote id means the create was applied before, so a repeated event is
    // reported and not saved twice.
    if (!string.IsNullOrEmpty(item.RemoteEntityId) &&
        await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
    {
      AlreadyApplied(EntityType, item.RemoteEntityId);

      return;
    }

    var dto = Deserialize<ProductDTO>(item);

    var userId = await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct);

    dto.AssociatedUser = userId!.Value;

    EnsureReplaySucceeded(await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);

    // The mapping is written only when the save left a positive dto.ID and the item has a remote
    // id.
    if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
    {
      await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }
  }

  protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
  {
    var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);

    if (!localId.HasValue)
    {
      LogUnknownRemote(EntityType, item.RemoteEntityId, "update");

      return;
    }

    var dto = Deserialize<ProductDTO>(item);

    var userId = await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct);

    dto.AssociatedUser = userId!.Value;
    // The id in the payload belongs to the remote side; the mapped local id replaces it so the
    // update targets the local row.
    dto.ID = localId!.Value;

    EnsureReplaySucceeded(await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);
  }

  protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
  {
    var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);

    if (!localId.HasValue)
    {
      LogUnknownRemote(EntityType, item.RemoteEntityId, "delete");

      return;
    }

    EnsureReplaySucceeded(await DeleteReplayInCurrentTransactionAsync<ProductDTO>(_repo, localId.Value, companyId), EntityType,
                          item.RemoteEntityId);

    // The mapping is removed after the delete, so a repeated delete event for the same remote id
    // finds no local id and is only logged.
    await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
  }
}
