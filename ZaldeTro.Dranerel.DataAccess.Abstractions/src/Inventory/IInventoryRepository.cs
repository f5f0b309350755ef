/*
 * Declares inventory data access: generic CRUD and refresh, plus name search, unit listing,
 * conversion between items, paged history and periodic consumption data for a company.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory
{
	public interface IInventoryRepository : IRepository<InventoryDTO>, IRefreshable<InventoryDTO>
	{
		Task<IReadOnlyList<InventoryDTO>> FindByProductNameAsync(string productName, int companyId);
		Task<IReadOnlyList<string>> GetUnitsAsync(int companyId);
		/// <summary>
		/// Takes a source and a target, each named by an item id and a location id, with a decimal
		/// quantity and a conversion ratio.
		/// </summary>
		Task<FensatixResponse> ConvertInventoryAsync(int sourceItemId, int sourceLocationId, int targetItemId, int targetLocationId, decimal quantity, decimal conversionRatio);
		/// <summary>
		/// Takes an item, a location, a date range, a page number and page size, and a company id.
		/// </summary>
		Task<IReadOnlyList<InventoryHistoryItem>> GetHistoryAsync(int itemId, int locationId, DateTime fromDate, DateTime toDate, int pageNumber, int pageSize, int companyId);
		Task<IReadOnlyList<InventoryConsumptionDataItem>> GetPeriodicConsumptionDataAsync(DateTime fromDate, DateTime toDate, int companyId);

        Task<bool> ActivateAsync(InventoryDTO inventory);
        Task<bool> InactivateAsync(InventoryDTO inventory);
    }
}
