using ZaldeTro.Dranerel.dto;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Application
{
	/// <summary>
	/// Repository interface for retrieving transaction history
	/// </summary>
	public interface IHistoryRepository
	{
		/// <summary>
		/// Get transaction history for a customer/client
		/// </summary>
		Task<IReadOnlyList<TransactionHistoryItem>> GetCustomerTransactionHistoryAsync(int clientId, int pageNumber, int pageSize, DateTime fromDate, DateTime toDate);

		/// <summary>
		/// Get transaction history for a supplier
		/// </summary>
		Task<IReadOnlyList<TransactionHistoryItem>> GetSupplierTransactionHistoryAsync(int supplierId, int pageNumber, int pageSize, DateTime fromDate, DateTime toDate);
	}
}
