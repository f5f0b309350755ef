/*
 * Declares copayer data access: generic CRUD and refresh, management of the coverage records tied
 * to a copayer, and reports returned as untyped DataTables.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.Transactions;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions
{
	public interface ICopayerRepository : IRepository<CopayerDTO>, IRefreshable<CopayerDTO>
	{
		Task<FensatixResponse> AddItemsCovered(IEnumerable<Copayment> items, CopayerDTO copayer);
		Task<IReadOnlyList<CopaymentDto>> RetrieveCoverageAsync(int copayerId);
		Task<FensatixResponse> SaveCoverageAsync(CopaymentDto coverage);
		Task<FensatixResponse> UpdateCoverageAsync(CopaymentDto coverage);
		Task<FensatixResponse> DeleteCoverageAsync(int coverageId);
		/// <summary>
		/// Takes a copayer id and a read-only collection of coverage records as the replacement
		/// set.
		/// </summary>
		Task<FensatixResponse> ReplaceCoverageAsync(int copayerId, IReadOnlyCollection<CopaymentDto> coverage);
		/// <summary>
		/// These three report methods return System.Data tables rather than DTOs.
		/// </summary>
		Task<DataTable> GetItemsCoveredAsync(CopayerDTO copayer);
		Task<DataTable> GetRecentTransactionsAsync(CopayerDTO copayer);
		Task<DataTable> GetAllTransactionsAsync(CopayerDTO copayer);
	}
}
