/*
 * Replays drug create, update and delete events from the sync feed into the local drug table, and
 * keeps the entity map between remote and local ids in step. A create is skipped when its remote
 * id is already mapped, so a repeated event inserts nothing. An update or delete first translates
 * the remote id to a local id, and is dropped with a log call when no mapping exists. Writes go
 * through the base class's in-current-transaction helpers; the mapping is written after a save and
 * removed after a delete.
 */
using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Pharmacy;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Applies remote <c>drug</c> feed events.
/// </summary>
internal sealed class DrugFeedHandler : SyncFeedHandlerBase
{
    private readonly DrugRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public DrugFeedHandler(DrugRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "drug";

    protected override async Task OnCreateAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        if (!string.IsNullOrEmpty(item.RemoteEntityId)
            && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId!, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId!);
            return;
        }

        var dto = Deserialize<DrugDto>(item);
        EnsureReplaySucceeded(await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);
        // The mapping is recorded only when the save left a positive local ID on the dto and the
        // event carries a remote id; otherwise later updates for this remote id find no mapping
        // and are logged as unknown.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
        {
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId!, ct);
        }
    }

    protected override async Task OnUpdateAsync(ZaldeTro.Dranerel.dto.Sync.SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId!, ct);
        if (localId is not int lid) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var dto = Deserialize<DrugDto>(item);
        // The mapped local id replaces the id carried in the payload, so the update targets the
        // local row.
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
}
