/*
 * Keeps an in-memory copy of a company's drug products, and passes every call other than a refresh
 * straight to the wrapped repository. RefreshAsync pulls the DTO list from the wrapped repository,
 * and ProcessDtos maps each DTO and replaces All and AllById together. Active ingredient IDs are
 * resolved only against the AllById of the CachedDrugRepository, so that cache has to be refreshed
 * first.
 */
using System.ComponentModel;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Pharmacy;
using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.DtoMapper.Inventory;
using ZaldeTro.Dranerel.Pharmacy;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

public class CachedDrugProductRepository : IDrugProductRepository
{
    private readonly IDrugProductRepository inner;
    private readonly CachedDrugRepository cachedDrugRepository;

    public Dictionary<int, DrugProduct> AllById { get => allById; }
    public BindingList<DrugProduct> All { get => all; }

    private readonly BindingList<DrugProduct> all = [];
    private readonly Dictionary<int, DrugProduct> allById = [];

    public CachedDrugProductRepository(
        IDrugProductRepository inner,
        CachedDrugRepository cachedDrugRepository
    )
    {
        this.inner = inner;
        this.cachedDrugRepository = cachedDrugRepository;
    }

    public Task<DrugProductDTO> RetrieveAsync(int id) => inner.RetrieveAsync(id);

    public Task<FensatixResponse> SaveAsync(DrugProductDTO entity, int companyId)
        => inner.SaveAsync(entity, companyId);

    public Task<FensatixResponse> UpdateAsync(DrugProductDTO entity)
        => inner.UpdateAsync(entity);

    public Task<FensatixResponse> DeleteAsync(int id) => inner.DeleteAsync(id);

    /// <summary>
    /// Builds every product into a temporary list before touching the cache. An ingredient ID
    /// missing from the drug cache makes the dictionary indexer throw KeyNotFoundException, and
    /// because the cache has not been cleared yet, All and AllById keep their previous contents.
    /// </summary>
    private void ProcessDtos(IEnumerable<DrugProductDTO> dtoList)
    {
        List<DrugProduct> tempList = [];
        foreach (var dto in dtoList)
        {
            List<IDrug> drugs = [];
            foreach (var id in dto.ActiveIngredients)
            {
                drugs.Add(cachedDrugRepository.AllById[id]);
            }

            var drug = DrugProductDtoMapper.FromDto(
                dto,
                dto.AssociatedUser,
                drugs
            );

            if (drug != null)
                tempList.Add(drug);
        }

        All.Clear();
        AllById.Clear();

        foreach (var item in tempList)
        {
            All.Add(item);
            // A repeated ID stays twice in All, but AllById keeps only the later product.
            AllById[item.ID] = item;
        }
    }

    public async Task<IEnumerable<DrugProductDTO>> RefreshAsync(int companyId)
    {
        var dtoList = await inner.RefreshAsync(companyId);
        if (dtoList != null)
            ProcessDtos(dtoList);

        return dtoList;
    }
}
