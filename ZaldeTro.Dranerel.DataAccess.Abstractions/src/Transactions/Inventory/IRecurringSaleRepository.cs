/*
 * Declares recurring sale access: generic CRUD and date-range listing, listing a company's active
 * recurring sales, inactivating one, and raising a new entry from a SaleDto.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
	public interface IRecurringSaleRepository : IRepository<RecurringSaleDto>, IGetMany<RecurringSaleDto>
	{
		Task<IReadOnlyList<RecurringSaleDto>> GetActiveAsync(int companyId);
		Task<FensatixResponse> InactivateAsync(RecurringSaleDto recurringSale);
		Task<FensatixResponse> RaiseNew(SaleDto sale, int companyId);
	}
}
