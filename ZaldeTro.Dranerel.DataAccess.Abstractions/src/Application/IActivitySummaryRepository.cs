using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Application
{
	/// <summary>
	/// Repository for retrieving activity summary data
	/// </summary>
	public interface IActivitySummaryRepository
	{
		/// <summary>
		/// Get transactions within a time range
		/// </summary>
		/// <param name="companyId">Company identifier</param>
		/// <param name="startTime">Start of time range</param>
		/// <param name="endTime">End of time range</param>
		/// <returns>List of transactions</returns>
		Task<IReadOnlyList<MinimalBusinessTransactionDto>> GetTransactionsAsync(
			int companyId,
			DateTime startTime,
			DateTime endTime);
	}
}
