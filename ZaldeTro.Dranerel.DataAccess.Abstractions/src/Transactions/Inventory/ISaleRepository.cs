/*
 * Declares sale data access: generic CRUD, date-range listing, ICreditable, and charging a client
 * wallet.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using System;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
	public interface ISaleRepository : IRepository<SaleDto>, IGetMany<SaleDto>, ICreditable<SaleDto>
	{
		Task<FensatixResponse> ChargeClientWallet(SaleDto sale, int companyId);
		/// <summary>
		/// This paged overload of GetManyAsync returns one report object instead of a list.
		/// </summary>
		Task<SaleTransactionReportDto> GetManyAsync(DateTime startDate, DateTime endDate, int pageNumber, int pageSize, int companyId);
	}
}
