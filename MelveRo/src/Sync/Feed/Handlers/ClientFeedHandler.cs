/*
 * Replays remote client creates, updates and deletes against the local repository, translating ids
 * through the entity mapping store. A create is skipped when its remote id is already mapped, and
 * otherwise saved and then mapped. Updates and deletes look up the local id first, and are logged
 * and dropped when none exists. Copayer and associated-user references in the payload are replaced
 * with local values before any repository call.
 */
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Transactions;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Applies remote client operations. AssociatedUser is localized and CopayerId
/// is resolved and stored as the local id.
/// </summary>
internal sealed class ClientFeedHandler : SyncFeedHandlerBase
{
    private readonly ClientRepository _repo;
    private readonly CachedCopayerRepository _cachedCopayers;
    private readonly IEntityMappingStore _entityMap;

    public ClientFeedHandler(
        ClientRepository repo,
        CachedCopayerRepository cachedCopayers,
        IEntityMappingStore entityMap)
    {
        _repo = repo;
        _cachedCopayers = cachedCopayers;
        _entityMap = entityMap;
    }

    public override string EntityType => "client";

    /// <summary>
    /// Resolves the owning copayer's remote id to the local copayer, for storage
    /// on the client row. Null when absent/unmapped.
    /// </summary>
    private async Task<Copayer?> ResolveCopayerAsync(int? remoteCopayerId, CancellationToken ct)
    {
        // Zero counts as absent, so a payload with copayer 0 stores no copayer and does no map
        // lookup.
        if (remoteCopayerId == null || remoteCopayerId == 0)
            return null;

        var localCopayerId = await _entityMap.GetLocalIdAsync("copayer", remoteCopayerId.Value.ToString(), ct);

        // Both steps must succeed. If remote copayer 42 maps to local 7 and 7 is cached, the
        // result is copayer 7. If 7 is missing from AllById, the client is stored with no copayer,
        // the same as for an unmapped id.
        return localCopayerId.HasValue && _cachedCopayers.AllById.TryGetValue(localCopayerId.Value, out var cp)
            ? cp
            : null;
    }

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // With an empty remote id there is no duplicate check and no mapping is written below, so
        // such an item is saved again on every replay.
        if (!string.IsNullOrEmpty(item.RemoteEntityId)
            && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<ClientDTO>(item);
        // The copayer is resolved while CopayerId still holds the remote id; two lines down it is
        // overwritten with the local id or null.
        var copayer = await ResolveCopayerAsync(dto.CopayerId, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser!, ct))!.Value;
        dto.CopayerId = copayer?.ID;

        EnsureReplaySucceeded(
            await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);

        // The mapping is written only when the save left a positive ID on the dto.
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

        var dto = Deserialize<ClientDTO>(item);
        var copayer = await ResolveCopayerAsync(dto.CopayerId, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser!, ct))!.Value;
        dto.CopayerId = copayer?.ID;
        // The payload's ID is replaced by the mapped local id, so the update targets the local
        // row.
        dto.ID = localId.Value;

        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null)
        {
            LogUnknownRemote(EntityType, item.RemoteEntityId, "delete");
            return;
        }

        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<ClientDTO>(_repo, localId.Value, companyId),
            EntityType, item.RemoteEntityId);

        // The mapping is removed only after EnsureReplaySucceeded has returned for the delete.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }
}
