/*
 * Replays remote copayer creates, updates and deletes against the local repository, translating
 * remote ids to local ids through the entity mapping store. Creates are deduplicated by remote id
 * and mapped after saving. Updates and deletes need an existing mapping and are logged and ignored
 * otherwise. The associated user is localized before each save or update.
 */
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Applies remote copayer operations. AssociatedUser is localized.
/// </summary>
internal sealed class CopayerFeedHandler : SyncFeedHandlerBase
{
    private readonly CopayerRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public CopayerFeedHandler(CopayerRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "copayer";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // An empty remote id skips this duplicate check, and the mapping step below is skipped as
        // well.
        if (!string.IsNullOrEmpty(item.RemoteEntityId)
            && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<CopayerDTO>(item);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser!, ct))!.Value;

        EnsureReplaySucceeded(
            await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);

        // The mapping is recorded only if the save left a positive ID on the dto and a remote id
        // exists.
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

        var dto = Deserialize<CopayerDTO>(item);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser!, ct))!.Value;
        // The mapped local id overrides whatever ID the remote payload carried.
        dto.ID = localId.Value;

        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        // An unmapped remote id leaves nothing to delete, so the item is only logged.
        if (localId == null)
        {
            LogUnknownRemote(EntityType, item.RemoteEntityId, "delete");
            return;
        }

        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<CopayerDTO>(_repo, localId.Value, companyId),
            EntityType, item.RemoteEntityId);

        // This runs after EnsureReplaySucceeded returns, so the mapping outlives the delete call
        // until then.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}
