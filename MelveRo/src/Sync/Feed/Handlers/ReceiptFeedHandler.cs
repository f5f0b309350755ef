/*
 * Replays receipt create, update and delete rows from a sync feed into the local database. Create
 * and update deserialize the receipt, re-read six reference ids from the payload, remap them from
 * remote to local ids through the entity mapping store, and save within the current transaction.
 * Create records a remote-to-local mapping after the save, and delete removes that mapping after
 * deleting the row. Update and delete first look up the local id and log and skip a remote id that
 * has no mapping.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Applies <c>receipt</c> feed rows.
///
/// The remote <c>client</c> must already be mapped into the local database; the receipt's customer, sale,
/// session and user references are remapped to local ids before anything is saved.
/// </summary>
internal sealed class ReceiptFeedHandler : SyncFeedHandlerBase
{
	private readonly ReceiptRepository _receiptRepository;
	private readonly SaleRepository _saleRepository;
	/// <summary>
	/// Mapping store used both to remap referenced ids and to keep this handler's own receipt
	/// mappings.
	/// </summary>
	private readonly IEntityMappingStore _entityMap;

	public ReceiptFeedHandler(
		ReceiptDtoMapper mapper,
		ReceiptRepository repo,
		SaleRepository saleRepo,
		IEntityMappingStore entityMap)
	{
		_receiptRepository = repo;
		_saleRepository = saleRepo;
		_entityMap = entityMap;
	}

	/// <summary>
	/// Used as the mapping key for receipts and as the entity label in logs and replay checks.
	/// </summary>
	public override string EntityType => "receipt";

	protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
	{
		// A mapping that already exists means this create was replayed before, so it returns
		// without saving a duplicate; an empty remote id skips this check and the mapping write
		// below.
		if (!string.IsNullOrEmpty(item.RemoteEntityId)
			&& await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
		{
			AlreadyApplied(EntityType, item.RemoteEntityId);
			return;
		}

		ReceiptDto dto = DeserializeNestedOrRoot<ReceiptDto>(item, "Receipt");
		// These reference ids are read from the payload under the same "Receipt" nesting as the
		// deserialize and, at this point, still hold remote ids.
		dto.LocationId = ReadPayloadInt32(item, nameof(ReceiptDto.LocationId), "Receipt");
		dto.AccountId = ReadPayloadInt32(item, nameof(ReceiptDto.AccountId), "Receipt");
		dto.CustomerId = ReadPayloadInt32(item, nameof(ReceiptDto.CustomerId), "Receipt");
		dto.AssociatedSaleId = ReadPayloadInt32(item, nameof(ReceiptDto.AssociatedSaleId), "Receipt");
		dto.SessionId = ReadPayloadInt32(item, nameof(ReceiptDto.SessionId), "Receipt");
		dto.AssociatedUser = ReadPayloadInt32(item, nameof(ReceiptDto.AssociatedUser), "Receipt");

		await ResolveMonetaryTransactionReferencesAsync(_entityMap, dto, ct);
		// Customer must resolve to a local client, while the sale is optional, so a sale id of 0
		// stays 0 and skips the existence check.
		dto.CustomerId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "client", dto.CustomerId, ct);
		dto.AssociatedSaleId = await ResolveOptionalLocalEntityIdAsync(_entityMap, "sale", dto.AssociatedSaleId, ct);
		// A mapped sale whose local row cannot be loaded throws, which stops this item instead of
		// saving a receipt that points at a missing sale.
		if (dto.AssociatedSaleId != 0 && await _saleRepository.RetrieveAsync(dto.AssociatedSaleId) == null)
		{
			throw new InvalidOperationException($"Local sale {dto.AssociatedSaleId} could not be loaded.");
		}

		dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
		dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;

		var writeResult = await SaveInboundInCurrentTransactionAsync(_receiptRepository, dto, companyId);
		// The write result is checked before the mapping is written.
		EnsureReplaySucceeded(writeResult, EntityType, item.RemoteEntityId);

		// Only a positive saved ID with a remote id gets a mapping, so later updates and deletes
		// can find it.
		if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
		{
			await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
		}
	}

	protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
	{
		int? localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
		if (localId is null)
		{
			LogUnknownRemote(EntityType, item.RemoteEntityId, "update");
			return;
		}

		// Same remapping as create, including the required customer and the sale existence check.
		ReceiptDto dto = DeserializeNestedOrRoot<ReceiptDto>(item, "Receipt");
		dto.LocationId = ReadPayloadInt32(item, nameof(ReceiptDto.LocationId), "Receipt");
		dto.AccountId = ReadPayloadInt32(item, nameof(ReceiptDto.AccountId), "Receipt");
		dto.CustomerId = ReadPayloadInt32(item, nameof(ReceiptDto.CustomerId), "Receipt");
		dto.AssociatedSaleId = ReadPayloadInt32(item, nameof(ReceiptDto.AssociatedSaleId), "Receipt");
		dto.SessionId = ReadPayloadInt32(item, nameof(ReceiptDto.SessionId), "Receipt");
		dto.AssociatedUser = ReadPayloadInt32(item, nameof(ReceiptDto.AssociatedUser), "Receipt");

		await ResolveMonetaryTransactionReferencesAsync(_entityMap, dto, ct);
		dto.CustomerId = await ResolveRequiredLocalEntityIdAsync(_entityMap, "client", dto.CustomerId, ct);
		dto.AssociatedSaleId = await ResolveOptionalLocalEntityIdAsync(_entityMap, "sale", dto.AssociatedSaleId, ct);
		if (dto.AssociatedSaleId != 0 && await _saleRepository.RetrieveAsync(dto.AssociatedSaleId) == null)
		{
			throw new InvalidOperationException($"Local sale {dto.AssociatedSaleId} could not be loaded.");
		}

		dto.SessionId = await ResolveActivitySessionIdAsync(_entityMap, dto.SessionId, ct);
		dto.AssociatedUser = (await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct)).Value;

		// Set after remapping so the update targets the mapped local row, not whatever id the
		// payload carried.
		dto.ID = localId.Value;
		var writeResult = await UpdateReplayInCurrentTransactionAsync(_receiptRepository, dto, companyId);
		EnsureReplaySucceeded(writeResult, EntityType, item.RemoteEntityId);
	}

	protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
	{
		int? localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
		if (localId is null)
		{
			LogUnknownRemote(EntityType, item.RemoteEntityId, "delete");
			return;
		}

		var writeResult = await DeleteReplayInCurrentTransactionAsync<ReceiptDto>(_receiptRepository, localId.Value, companyId);
		EnsureReplaySucceeded(writeResult, EntityType, item.RemoteEntityId);
		// The mapping is dropped after the delete, so later rows for this remote id are logged as
		// unknown.
		await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
	}
}
