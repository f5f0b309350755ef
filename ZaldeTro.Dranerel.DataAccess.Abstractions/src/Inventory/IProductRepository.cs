/*
 * Declares product data access: generic CRUD and refresh, activation and inactivation that report
 * success as a bool, and lookup by name without a company id.
 */
using ZaldeTro.Dranerel.dto.InventoryManagement;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory
{
	public interface IProductRepository : IRepository<ProductDTO>, IRefreshable<ProductDTO>
	{
		Task<bool> ActivateAsync(ProductDTO product);
		Task<bool> InactivateAsync(ProductDTO product);
        Task<IReadOnlyList<ProductDTO>> FindByNameAsync(string query);
    }
}
