/*
 * Replays "cashaccount" sync feed items against the local database. Create, update and delete each
 * consult the entity mapping store, which links remote ids to local ids. The payload is
 * deserialized into a CashAccountDTO and its associated user is swapped for the local one. The
 * write goes through the base class's in-current-transaction replay helpers. Creates add a mapping
 * and deletes remove it.
 */
using System.Threading;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;

namespace MelveRo.Sync.Feed.Handlers;

internal sealed class CashAccountFeedHandler : SyncFeedHandlerBase
{
    private readonly CashAccountRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public CashAccountFeedHandler(CashAccountRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "cashaccount";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // A create whose remote id is already mapped has been applied before, so it is reported
        // and skipped rather than inserted twice; an empty remote id bypasses this check.
        if (!string.IsNullOrEmpty(item.RemoteEntityId) && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<CashAccountDTO>(item);
        // AssociatedUser arrives holding a remote id; it is replaced with the local user id so the
        // saved row points at a local record.
        var localUserassId = await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct);
        dto.AssociatedUser = localUserassId!.Value;

        EnsureReplaySucceeded(
            await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType,
            item.RemoteEntityId);

        // The mapping is stored only when the save assigned a positive ID and a remote id exists,
        // so later updates and deletes can find the row.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        // An update for an unmapped remote id is logged and dropped rather than treated as an
        // error.
        if (localId is null)
        {
            LogUnknownRemote(EntityType, item.RemoteEntityId, "update");
            return;
        }

        var dto = Deserialize<CashAccountDTO>(item);
        var localUserassId = await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct);
        dto.AssociatedUser = localUserassId!.Value;
        // The local id overrides whatever ID the payload carried, so the update targets the mapped
        // row.
        dto.ID = localId.Value;

        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType,
            item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId is null)
        {
            LogUnknownRemote(EntityType, item.RemoteEntityId, "delete");
            return;
        }

        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<CashAccountDTO>(_repo, localId.Value, companyId),
            EntityType,
            item.RemoteEntityId);
        // The mapping is removed only after the delete result has gone through
        // EnsureReplaySucceeded.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}
