/*
 * Declares an asynchronous contract for reading pages of minimal business transactions, scoped
 * either to one cash handling session or to one company's cashier queue.
 */
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary
{
	public interface ICashHandlingSessionRepository
	{
		/// <summary>
		/// Returns one page per call, chosen by pageNumber and pageSize, as a read-only list.
		/// </summary>
		Task<IReadOnlyList<MinimalBusinessTransactionDto>> RestoreAllTransactionsAsync(int sessionId, int pageNumber, int pageSize);

		/// <summary>
		/// Paged by company, where RestoreAllTransactionsAsync is paged by session.
		/// </summary>
		Task<IReadOnlyList<MinimalBusinessTransactionDto>> RefreshCashierQueueAsync(int companyId, int pageNumber, int pageSize);
	}
}
