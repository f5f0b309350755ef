/*
 * Replays remote supplier creates, updates and deletes against the local repository, translating
 * remote ids to local ids through the entity mapping store. A create whose remote id is already
 * mapped is skipped; otherwise it is saved and mapped. Updates and deletes first resolve the local
 * id, and only log when it is missing. The associated user is localized before each write.
 */
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Applies remote supplier operations. AssociatedUser is localized.
/// </summary>
internal sealed class SupplierFeedHandler : SyncFeedHandlerBase
{
    private readonly SupplierRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public SupplierFeedHandler(SupplierRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "supplier";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // The duplicate check needs a non-empty remote id. Without one, the item is saved with no
        // check and never mapped.
        if (!string.IsNullOrEmpty(item.RemoteEntityId)
            && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<SupplierDTO>(item);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser!, ct))!.Value;

        EnsureReplaySucceeded(
            await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);

        // A mapping is added only when the save produced a positive ID on the dto.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
        {
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
        }
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null)
        {
            LogUnknownRemote(EntityType, item.RemoteEntityId, "update");
            return;
        }

        var dto = Deserialize<SupplierDTO>(item);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser!, ct))!.Value;
        // The dto's ID is set from the mapping, so the remote ID in the payload is never used as
        // the local key.
        dto.ID = localId.Value;

        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        // An update or delete for a remote id that was never mapped is logged and dropped instead
        // of failing.
        if (localId == null)
        {
            LogUnknownRemote(EntityType, item.RemoteEntityId, "delete");
            return;
        }

        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<SupplierDTO>(_repo, localId.Value, companyId),
            EntityType, item.RemoteEntityId);

        // The mapping is removed only after the delete result has passed EnsureReplaySucceeded.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}
