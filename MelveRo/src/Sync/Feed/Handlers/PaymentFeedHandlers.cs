/*
 * Replays customer, supplier and expense payment events from a sync feed into the local database,
 * with one handler per entity type. A create first asks the mapping store whether the remote id is
 * already known and skips the item if so. Otherwise it deserializes the payload, rewrites every
 * foreign id to its local value, saves in the current transaction and records the new
 * local-to-remote mapping. Updates and deletes look up the local id by remote id, and when it is
 * unknown they log and stop. The mapping store is the shared state: creates add rows to it,
 * deletes remove them, and updates only read it.
 */
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Replays money paid out to customers. Besides the monetary references, the customer and the returns-in record it refunds are rewritten to local ids.
/// </summary>
internal sealed class CustomerPaymentFeedHandler : SyncFeedHandlerBase
{
    private readonly CustomerPaymentRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public CustomerPaymentFeedHandler(CustomerPaymentDtoMapper mapper, CustomerPaymentRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    /// <summary>
    /// Key for this handler's rows in the mapping store; every lookup, upsert and removal below
    /// uses it.
    /// </summary>
    public override string EntityType => "customerpayment";

    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        // An item with no remote id skips this check and later gets no mapping, so every replay of
        // such an item goes straight to the save.
        if (!string.IsNullOrEmpty(item.RemoteEntityId) && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<CustomerPaymentDto>(item);
        // References are rewritten before the save so the repository only ever receives local ids.
        await ResolveReferencesAsync(dto, ct);
        EnsureReplaySucceeded(
            await SaveInboundInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
        // The mapping is written only after the save result has passed through
        // EnsureReplaySucceeded, and only when the save left a positive ID on the dto; for
        // example, an ID of 0 after the save means no mapping row is written.
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        // An update for a remote id that was never mapped is logged and dropped rather than turned
        // into a create.
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var dto = Deserialize<CustomerPaymentDto>(item);
        await ResolveReferencesAsync(dto, ct);
        // Assigned after deserializing and resolving, so any ID carried in the payload is replaced
        // by the mapped local id that the repository updates by.
        dto.ID = localId.Value;
        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }
        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<CustomerPaymentDto>(_repo, localId.Value, companyId),
            EntityType, item.RemoteEntityId);
        // The mapping row is removed only after the delete result has passed through
        // EnsureReplaySucceeded, keyed by the local id looked up above.
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }

    /// <summary>
    /// Rewrites each foreign id on the dto in place through the mapping store; the entity-type
    /// strings used here must match the types under which those records were mapped.
    /// </summary>
    private async Task ResolveReferencesAsync(CustomerPaymentDto dto, CancellationToken ct)
    {
        await ResolveMonetaryTransactionReferencesAsync(_entityMap, dto, ct);
        // The customer goes through the required resolver, while the returns-in record goes
        // through the optional one.
        dto.CustomerId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "client", dto.CustomerId, ct);
        dto.AssociatedReturnsInId = await ResolveOptionalLocalEntityIdAsync(_entityMap, "returnsin", dto.AssociatedReturnsInId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
    }
}

/// <summary>
/// Replays payments to suppliers. Besides the monetary references, the supplier and the purchase it pays are rewritten to local ids.
/// </summary>
internal sealed class SupplierPaymentFeedHandler : SyncFeedHandlerBase
{
    private readonly SupplierPaymentRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public SupplierPaymentFeedHandler(SupplierPaymentDtoMapper mapper, SupplierPaymentRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "supplierpayment";

    /// <summary>
    /// Follows the same sequence as the customer handler: skip if already mapped, resolve
    /// references, save, then map.
    /// </summary>
    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        if (!string.IsNullOrEmpty(item.RemoteEntityId) && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<SupplierPaymentDto>(item);
        await ResolveReferencesAsync(dto, ct);
        EnsureReplaySucceeded(
            await SaveInboundInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var dto = Deserialize<SupplierPaymentDto>(item);
        await ResolveReferencesAsync(dto, ct);
        dto.ID = localId.Value;
        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }
        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<SupplierPaymentDto>(_repo, localId.Value, companyId),
            EntityType, item.RemoteEntityId);
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }

    private async Task ResolveReferencesAsync(SupplierPaymentDto dto, CancellationToken ct)
    {
        await ResolveMonetaryTransactionReferencesAsync(_entityMap, dto, ct);
        // The supplier is resolved as required and the purchase as optional, under the "supplier"
        // and "purchase" mapping keys.
        dto.SupplierId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "supplier", dto.SupplierId, ct);
        dto.PurchaseId = await ResolveOptionalLocalEntityIdAsync(_entityMap, "purchase", dto.PurchaseId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
    }
}

/// <summary>
/// Replays expense payments. Besides the monetary references, the expense account is rewritten to local ids.
/// </summary>
internal sealed class ExpensePaymentFeedHandler : SyncFeedHandlerBase
{
    private readonly ExpensePaymentRepository _repo;
    private readonly IEntityMappingStore _entityMap;

    public ExpensePaymentFeedHandler(ExpensePaymentDtoMapper mapper, ExpensePaymentRepository repo, IEntityMappingStore entityMap)
    {
        _repo = repo;
        _entityMap = entityMap;
    }

    public override string EntityType => "expensepayment";

    /// <summary>
    /// Follows the same sequence as the other handlers: skip if already mapped, resolve references,
    /// save, then map.
    /// </summary>
    protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        if (!string.IsNullOrEmpty(item.RemoteEntityId) && await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
        {
            AlreadyApplied(EntityType, item.RemoteEntityId);
            return;
        }

        var dto = Deserialize<ExpensePaymentDto>(item);
        await ResolveReferencesAsync(dto, ct);
        EnsureReplaySucceeded(
            await SaveInboundInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
        if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
            await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }

    protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "update"); return; }
        var dto = Deserialize<ExpensePaymentDto>(item);
        await ResolveReferencesAsync(dto, ct);
        dto.ID = localId.Value;
        EnsureReplaySucceeded(
            await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId),
            EntityType, item.RemoteEntityId);
    }

    protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
        if (localId == null) { LogUnknownRemote(EntityType, item.RemoteEntityId, "delete"); return; }
        EnsureReplaySucceeded(
            await DeleteReplayInCurrentTransactionAsync<ExpensePaymentDto>(_repo, localId.Value, companyId),
            EntityType, item.RemoteEntityId);
        await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
    }

    private async Task ResolveReferencesAsync(ExpensePaymentDto dto, CancellationToken ct)
    {
        await ResolveMonetaryTransactionReferencesAsync(_entityMap, dto, ct);
        // The expense is the only reference with its own lookup here, and it goes through the
        // required resolver.
        dto.ExpenseId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "expense", dto.ExpenseId, ct);
        dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
        dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;
    }
}
