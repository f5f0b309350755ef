/*
 * Keeps an in-memory list of a company's inventory rows, each bound to a product from
 * CachedProductRepository and a location from CachedBusinessLocationRepository. Stock questions
 * for one product at one location are answered from that list without calling the wrapped
 * repository. Writes, conversion, history, search and unit queries are passed straight through and
 * leave the cached rows unchanged, so only RefreshAsync brings them up to date.
 */
using System.ComponentModel;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.DtoMapper.Inventory;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

/// <summary>
/// Caches inventory rows, linking each to a cached product and business location. The location
/// cache must be refreshed before this one; the product cache is refreshed with it.
/// </summary>
public class CachedInventoryRepository : IInventoryRepository
{
    private readonly IInventoryRepository inner;
    private readonly CachedProductRepository cachedProductRepository;
    private readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;

    public CachedInventoryRepository(
        IInventoryRepository repository,
        CachedProductRepository cachedProductRepository,
        CachedBusinessLocationRepository cachedBusinessLocationRepository
    )
    {
        inner = repository ?? throw new ArgumentNullException(nameof(repository));
        this.cachedProductRepository = cachedProductRepository;
        this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
    }

    public BindingList<Dranerel.Inventory.Inventory> All { get => all; }
    public Dictionary<int, Dranerel.Inventory.Inventory> AllById { get => allById; }

    public List<string> Units { get => units; }
    public List<string> Shelves { get => shelves; }

    private readonly BindingList<Dranerel.Inventory.Inventory> all = [];
    private readonly Dictionary<int, Dranerel.Inventory.Inventory> allById = [];
    private readonly List<string> units = [];
    private readonly List<string> shelves = [];

    /// <summary>
    /// Matches on both product ID and location ID and copies the hits into a new list. The
    /// read-only view of that copy cannot be changed by the caller, and later changes to All do not
    /// alter it.
    /// </summary>
    public IEnumerable<Dranerel.Inventory.Inventory> GetInventoryItemsByLocation(IProduct product, int locationId)
    {
        List<Dranerel.Inventory.Inventory> inventoryList = [];
        inventoryList.AddRange(All.Where(x => x.Product.ID == product.ID && x.Location.ID == locationId));
        return inventoryList.AsReadOnly();
    }

    public decimal GetCurrentBalanceAtLocation(IProduct product, int locationId)
    {
        var inventoryList = GetInventoryItemsByLocation(product, locationId);
        // A sum over no rows is 0, so a product with nothing at the location has a balance of
        // zero.
        return inventoryList.Sum(x => x.QuantityOnHand);
    }

    public decimal GetTotalValueAtSaleForLocation(IProduct product, int locationId)
    {
        var inventoryList = GetInventoryItemsByLocation(product, locationId);
        // Each row counts at its own price: rows of 5 at 2.00 and 3 at 4.00 give 5*2 + 3*4 = 22.
        return inventoryList.Sum(x => x.QuantityOnHand * x.UnitPrice);
    }

    public decimal GetTotalValueAtCostForLocation(IProduct product, int locationId)
    {
        var inventoryList = GetInventoryItemsByLocation(product, locationId);
        // Same per-row sum as the sale value, using UnitCost in place of UnitPrice.
        return inventoryList.Sum(x => x.QuantityOnHand * x.UnitCost);
    }

    /// <summary>
    /// The order of checks decides overlapping ranges. Example with OrderLevel 10 and
    /// EmergencyOrderLevel 4: balance 6 gives IsAtOrder, 3 gives IsAtEmergencyOrder, 0
    /// or less gives IsFinished, and 10 or more gives IsOptimal.
    /// </summary>
    public ProductAvailability GetAvailabilityAtLocation(IProduct product, int locationId)
    {
        // A balance exactly equal to EmergencyOrderLevel still passes the first check: with levels
        // 10 and 4, a balance of 4 gives IsAtOrder. A product with no rows at the location has
        // balance 0 and gives IsFinished.
        var balance = GetCurrentBalanceAtLocation(product, locationId);
        if (balance < product.OrderLevel && balance >= product.EmergencyOrderLevel && balance > 0)
        {
            return ProductAvailability.IsAtOrder;
        }
        else if (balance < product.EmergencyOrderLevel && balance > 0)
        {
            return ProductAvailability.IsAtEmergencyOrder;
        }
        else if (balance <= 0)
        {
            return ProductAvailability.IsFinished;
        }
        return ProductAvailability.IsOptimal;
    }

    /// <summary>
    /// Same filter as GetInventoryItemsByLocation but keyed by IDs, and it returns a new mutable
    /// list that the caller can change without affecting the cache.
    /// </summary>
    public List<Dranerel.Inventory.Inventory> GetByProductAndLocation(int productId, int locationId)
        => [.. All.Where(x => x.Product.ID == productId && x.Location.ID == locationId)];

    public Task<bool> ActivateAsync(InventoryDTO inventory)
        => inner.ActivateAsync(inventory);

    public Task<bool> InactivateAsync(InventoryDTO inventory)
        => inner.InactivateAsync(inventory);

    public Task<FensatixResponse> ConvertInventoryAsync(
        int sourceItemId, int sourceLocationId,
        int targetItemId, int targetLocationId,
        decimal quantity, decimal conversionRatio)
        => inner.ConvertInventoryAsync(sourceItemId, sourceLocationId, targetItemId, targetLocationId, quantity, conversionRatio);

    public Task<FensatixResponse> DeleteAsync(int id) => inner.DeleteAsync(id);

    public Task<IReadOnlyList<InventoryHistoryItem>> GetHistoryAsync(int itemId, int locationId, DateTime fromDate, DateTime toDate, int pageNumber, int pageSize, int companyId)
        => inner.GetHistoryAsync(itemId, locationId, fromDate, toDate, pageNumber, pageSize, companyId);

    public Task<IReadOnlyList<InventoryDTO>> FindByProductNameAsync(string productName, int companyId)
        => inner.FindByProductNameAsync(productName, companyId);

    public Task<IReadOnlyList<string>> GetUnitsAsync(int companyId)
        => inner.GetUnitsAsync(companyId);

    public Task<IReadOnlyList<InventoryConsumptionDataItem>> GetPeriodicConsumptionDataAsync(DateTime fromDate, DateTime toDate, int companyId)
        => inner.GetPeriodicConsumptionDataAsync(fromDate, toDate, companyId);
    public Task<InventoryDTO> RetrieveAsync(int id)
        => inner.RetrieveAsync(id);

    public Task<FensatixResponse> SaveAsync(InventoryDTO entity, int companyId)
        => inner.SaveAsync(entity, companyId);

    public Task<FensatixResponse> UpdateAsync(InventoryDTO entity)
        => inner.UpdateAsync(entity);

    /// <summary>
    /// All rows are mapped before the cache is cleared. A ProductId or LocationId missing from
    /// either cache throws KeyNotFoundException and leaves the old rows in place. Null mapper
    /// results are dropped, and a repeated ID stays twice in All but only once, as the later row,
    /// in AllById.
    /// </summary>
    private void ProcessDtos(IEnumerable<InventoryDTO> dtoList)
    {
        List<Dranerel.Inventory.Inventory> tempList = [];
        foreach (var dto in dtoList)
        {
            var product = cachedProductRepository.AllById[dto.ProductId];
            var location = cachedBusinessLocationRepository.AllById[dto.LocationId];

            var item = InventoryDtoMapper.FromDto(dto, dto.AssociatedUser, product, location);

            if (item != null)
                tempList.Add(item);
        }

        All.Clear();
        AllById.Clear();

        foreach (var item in tempList)
        {
            All.Add(item);
            AllById[item.ID] = item;
        }
    }

    public async Task<IEnumerable<InventoryDTO>> RefreshAsync(int companyId)
    {
        // Products are refreshed first so that product IDs in the new rows resolve against current
        // entries. The product refresh still runs when the inventory fetch returns null; in that
        // case the cached rows stay as they were and null is returned.
        await cachedProductRepository.RefreshAsync(companyId);
        var dtoList = await inner.RefreshAsync(companyId);
        if (dtoList != null)
            ProcessDtos(dtoList);

        return dtoList;
    }
}
