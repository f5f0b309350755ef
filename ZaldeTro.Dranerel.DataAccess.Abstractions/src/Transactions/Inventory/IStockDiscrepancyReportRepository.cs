/*
 * Declares discrepancy report access: generic CRUD and refresh, plus generating a new report from
 * a stock take document.
 */
using ZaldeTro.Dranerel.dto.Stocktaking;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
	public interface IStockDiscrepancyReportRepository : IRepository<StockDiscrepancyReportDTO>, IRefreshable<StockDiscrepancyReportDTO>
	{
		Task<StockDiscrepancyReportDTO> GenerateNewReportAsync(StockTakeDocumentDTO stockTakeDocument);
	}
}
