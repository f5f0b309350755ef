/*
 * Replays "expense" sync feed items into local ExpenseDTO rows. The entity mapping store
 * translates remote ids to local ones, and the associated user is remapped before writing. Saves,
 * updates and deletes run through the base class's current-transaction replay helpers, with each
 * result checked by EnsureReplaySucceeded.
 */
using System.Threading;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;

namespace MelveRo.Sync.Feed.Handlers;

internal sealed class ExpenseFeedHandler : SyncFeedHandlerBase
{
    private readonly ExpenseRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public ExpenseFeedHandler(ExpenseRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "expense";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // An already-mapped remote id means this create was replayed before, so it is reported via
        // AlreadyApplied and nothing is written.
        if (!string.IsNullOrEmpty(item.RemoteEntityId) && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<ExpenseDTO>(item);
        // The remote user id in AssociatedUser is swapped for its local counterpart before the row
        // is saved.
        var localUserassId = await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct);
        dto.AssociatedUser = localUserassId!.Value;

        EnsureReplaySucceeded(
            await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType,
            item.RemoteEntityId);

        // Without a positive ID from the save or a non-empty remote id no mapping is written, and
        // later updates or deletes for that remote id will be logged as unknown.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId is null)
        {
            LogUnknownRemote(EntityType, item.RemoteEntityId, "update");
            return;
        }

        var dto = Deserialize<ExpenseDTO>(item);
        var localUserassId = await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct);
        dto.AssociatedUser = localUserassId!.Value;
        // Pointing ID at the mapped local row makes the update hit that row regardless of the
        // payload's ID.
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
            await DeleteReplayInCurrentTransactionAsync<ExpenseDTO>(_repo, localId.Value, companyId),
            EntityType,
            item.RemoteEntityId);
        // The mapping is dropped after the delete result is checked, so the remote id stops
        // resolving once its row is gone.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}
