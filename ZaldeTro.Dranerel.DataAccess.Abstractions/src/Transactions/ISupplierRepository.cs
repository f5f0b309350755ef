/*
 * Declares supplier data access: generic CRUD and refresh, plus fetching a company's default
 * supplier.
 */
using ZaldeTro.Dranerel.dto.Transactions;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions
{
	public interface ISupplierRepository : IRepository<SupplierDTO>, IRefreshable<SupplierDTO>
	{
		Task<SupplierDTO> GetDefaultSupplierAsync(int companyId);
	}
}
