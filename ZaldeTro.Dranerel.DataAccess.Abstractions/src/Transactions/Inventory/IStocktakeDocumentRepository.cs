/*
 * Declares stock take document access: generic CRUD, date-range listing, adding stock items to a
 * document, resetting location balances, and loading a company's documents.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Stocktaking;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
	public interface IStocktakeDocumentRepository : IRepository<StockTakeDocumentDTO>, IGetMany<StockTakeDocumentDTO>
	{
		Task<FensatixResponse> AddItemsAsync(int stockTakeId, IEnumerable<StockItemDto> items);
		/// <summary>
		/// Takes both the stock take id and the id of the location whose balances are targeted.
		/// </summary>
		Task<FensatixResponse> ApplyStockBalancesToInventoryLocationAsync(int stockTakeId, int locationId);
		Task<FensatixResponse> ResetInventoryLocationBalancesAsync(int locationId);
		Task<IReadOnlyList<StockTakeDocumentDTO>> LoadStockDocsAsync(int companyId);
	}
}
