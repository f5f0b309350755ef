/*
 * Declares service data access as generic CRUD and refresh, plus activation and inactivation that
 * each report a bool.
 */
using ZaldeTro.Dranerel.dto.InventoryManagement;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory
{
	public interface IServiceRepository : IRepository<ServiceDTO>, IRefreshable<ServiceDTO>
	{
		Task<bool> ActivateAsync(ServiceDTO service);
		Task<bool> InactivateAsync(ServiceDTO service);
	}
}
