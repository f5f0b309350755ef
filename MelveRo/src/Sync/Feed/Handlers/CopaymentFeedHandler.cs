/*
 * Replays "copayment" feed items, each carrying a CopaymentDto for a copayer's coverage of a
 * product or service. Creates are guarded against repeats through the entity mapping store, and
 * updates and deletes find their local row through it. Unlike the helper-based handlers, this one
 * calls the repository's coverage replay methods directly with the connection and transaction of
 * SyncFeedApplyScope.Current. Before any save or update, ResolveReferencesAsync rewrites the
 * copayer and item ids from remote to local, and CompanyId is set from the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;

namespace MelveRo.Sync.Feed.Handlers;

internal sealed class CopaymentFeedHandler : SyncFeedHandlerBase
{
    private readonly CopayerRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public CopaymentFeedHandler(CopayerRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "copayment";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // A remote id that is already mapped means this create was applied earlier, so nothing is
        // written.
        if (!string.IsNullOrEmpty(item.RemoteEntityId) && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var coverage = Deserialize<ZaldeTro.Dranerel.dto.Transactions.CopaymentDto>(item);
        await ResolveReferencesAsync(coverage, ct);
        // CompanyId comes from the apply call rather than from the payload.
        coverage.CompanyId = companyId;

        // The repository runs on the current apply scope's connection and transaction, so this
        // write commits or rolls back together with that scope.
        var context = SyncFeedApplyScope.Current;
        EnsureReplaySucceeded(
            await _repo.SaveCoverageReplayAsync(coverage, context.Connection, context.Transaction),
            EntityType,
            item.RemoteEntityId);

        if (coverage.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, coverage.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId is null)
        {
            LogUnknownRemote(EntityType, item.RemoteEntityId, "update");
            return;
        }

        var coverage = Deserialize<ZaldeTro.Dranerel.dto.Transactions.CopaymentDto>(item);
        await ResolveReferencesAsync(coverage, ct);
        // ID is set to the mapped local id after reference resolution, so the payload's own ID is
        // never used for the update.
        coverage.ID = localId.Value;
        coverage.CompanyId = companyId;
        var context = SyncFeedApplyScope.Current;
        EnsureReplaySucceeded(
            await _repo.UpdateCoverageReplayAsync(coverage, context.Connection, context.Transaction),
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

        var context = SyncFeedApplyScope.Current;
        EnsureReplaySucceeded(
            await _repo.DeleteCoverageReplayAsync(localId.Value, context.Connection, context.Transaction),
            EntityType,
            item.RemoteEntityId);
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }

    /// <summary>
    /// Looks up the copayer under "copayer" and the item under "product" or "service" as chosen by
    /// ItemType. It throws InvalidOperationException when a lookup finds no mapping or the type is
    /// neither. For example, ItemType Service with ItemId 42 is looked up as ("service", "42").
    /// Both ids are written back only after both lookups succeed, so a failure leaves the DTO
    /// unchanged.
    /// </summary>
    private async Task ResolveReferencesAsync(ZaldeTro.Dranerel.dto.Transactions.CopaymentDto coverage, CancellationToken ct)
    {
        var localCopayerId = await _entityMap.GetLocalIdAsync("copayer", coverage.CopayerId.ToString(), ct);
        if (localCopayerId is null)
            throw new InvalidOperationException($"Remote copayer {coverage.CopayerId} is not mapped locally.");

        var itemEntityType = coverage.ItemType switch
        {
            ZaldeTro.Dranerel.dto.Transactions.CopaymentItemType.Product => "product",
            ZaldeTro.Dranerel.dto.Transactions.CopaymentItemType.Service => "service",
            _ => throw new InvalidOperationException($"Unsupported coverage item type {coverage.ItemType}.")
        };
        var localItemId = await _entityMap.GetLocalIdAsync(itemEntityType, coverage.ItemId.ToString(), ct);
        if (localItemId is null)
            throw new InvalidOperationException($"Remote {itemEntityType} {coverage.ItemId} is not mapped locally.");

        coverage.CopayerId = localCopayerId.Value;
        coverage.ItemId = localItemId.Value;
    }
}
