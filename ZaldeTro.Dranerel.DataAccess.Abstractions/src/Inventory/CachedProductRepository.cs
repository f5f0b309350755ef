/*
 * Keeps an in-memory copy of a company's products as a BindingList and an ID dictionary, filled
 * only by RefreshAsync. Activation, search, create, update and delete go straight to the wrapped
 * repository and leave the copy unchanged. Products map without any other cache, so this refresh
 * can run on its own, and CachedInventoryRepository calls it before loading inventory rows.
 */
using System.ComponentModel;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.DtoMapper.Inventory;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

public class CachedProductRepository : IProductRepository
{
    private readonly IProductRepository inner;

    public CachedProductRepository(IProductRepository repository)
    {
        inner = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    public BindingList<Product> All { get => all; }
    public List<string> Groups { get => groups; }
    public Dictionary<int, Product> AllById { get => allById; }

    private readonly Dictionary<int, Product> allById = [];

    private readonly BindingList<Product> all = [];
    private readonly List<string> groups = [];

    public Task<bool> ActivateAsync(ProductDTO product) => inner.ActivateAsync(product);

    public Task<bool> InactivateAsync(ProductDTO product) => inner.InactivateAsync(product);

    public Task<IReadOnlyList<ProductDTO>> FindByNameAsync(string query) => inner.FindByNameAsync(query);

    public Task<FensatixResponse> DeleteAsync(int id) => inner.DeleteAsync(id);

    public Task<ProductDTO> RetrieveAsync(int id)
        => inner.RetrieveAsync(id);

    public Task<FensatixResponse> SaveAsync(ProductDTO entity, int companyId)
        => inner.SaveAsync(entity, companyId);

    public Task<FensatixResponse> UpdateAsync(ProductDTO entity)
        => inner.UpdateAsync(entity);

    /// <summary>
    /// Maps everything into a temporary list first, then clears and refills both collections,
    /// dropping null mapper results. With a repeated ID, All keeps both products and AllById keeps
    /// the later one.
    /// </summary>
    private void ProcessDtos(IEnumerable<ProductDTO> dtoList)
    {
        List<Product> tempList = [];
        foreach (var dto in dtoList)
        {
            var product = ProductDtoMapper.FromDto(dto, dto.AssociatedUser);

            if (product != null)
                tempList.Add(product);
        }

        All.Clear();
        AllById.Clear();

        foreach (var item in tempList)
        {
            All.Add(item);
            AllById[item.ID] = item;
        }
    }

    public async Task<IEnumerable<ProductDTO>> RefreshAsync(int companyId)
    {
        var dtoList = await inner.RefreshAsync(companyId);
        // A null result from the wrapped repository leaves the cache as it was and is returned
        // unchanged.
        if (dtoList != null)
            ProcessDtos(dtoList);

        return dtoList;
    }
}
