/*
 * Holds an in-memory list and ID map of a company's drugs, plus lookup lists for dosage forms,
 * drug classes, strengths and schedules. Drug create, read, update and delete calls go to the
 * wrapped repository and do not change the cache; only RefreshAsync reloads All and AllById.
 * CachedDrugProductRepository resolves active ingredient IDs through this AllById, so this cache
 * has to be refreshed before that one.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.DtoMapper.Pharmacy;
using ZaldeTro.Dranerel.Pharmacy;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Pharmacy;

public class CachedDrugRepository : IDrugRepository
{
    private readonly IDrugRepository inner;
    /// <summary>
    /// A plain List rather than a BindingList, so adding or clearing raises no change events for
    /// bound views.
    /// </summary>
    private readonly List<Drug> all;
    private readonly List<string> knownClasses;
    private readonly List<string> availableDosageForms;
    private readonly List<IDrugDose> availableStrengths;
    private readonly List<string> approvedSchedules;
    public Dictionary<int, Drug> AllById { get => allById; }
    public List<Drug> All { get => all; }
    public List<string> KnownClasses { get => knownClasses; }
    public List<string> AvailableDosageForms { get => availableDosageForms; }
    public List<IDrugDose> AvailableStrengths { get => availableStrengths; }
    public List<string> ApprovedSchedules { get => approvedSchedules; }
    private readonly Dictionary<int, Drug> allById = [];

    public CachedDrugRepository(IDrugRepository inner)
    {
        this.inner = inner;
        all = [];
        availableDosageForms = [];
        availableStrengths = [];
        approvedSchedules = [];
        // The dosage form and class lists are fixed here and RefreshAsync does not change them;
        // strengths and schedules start empty.
        availableDosageForms = [
            "Other",
            "Tablets/Capsules",
            "Syrups/Suspensions",
            "IV Fluids",
            "Injectables",
            "Creams/Ointments/Lotions",
            "Eye/Ear Drops",
        ];

        knownClasses = [
            "Pain Killers",
            "Antibiotics",
            "Antidiabetics",
            "Antihypertensives",
            "Antiulcer",
        ];
    }

    public Task<DrugDto> RetrieveAsync(int id) => inner.RetrieveAsync(id);

    public Task<FensatixResponse> SaveAsync(DrugDto entity, int companyId)
        => inner.SaveAsync(entity, companyId);

    public Task<FensatixResponse> UpdateAsync(DrugDto entity)
        => inner.UpdateAsync(entity);

    public Task<FensatixResponse> DeleteAsync(int id) => inner.DeleteAsync(id);

    /// <summary>
    /// Each DTO maps without any other cache. Building the temporary list first keeps the old
    /// contents if a mapping throws, and null results are dropped.
    /// </summary>
    private void ProcessDtos(IEnumerable<DrugDto> dtoList)
    {
        List<Drug> tempList = [];
        foreach (var dto in dtoList)
        {
            var drug = DrugDtoMapper.FromDto(dto);

            if (drug != null)
                tempList.Add(drug);
        }

        All.Clear();
        AllById.Clear();

        foreach (var item in tempList)
        {
            All.Add(item);
            AllById[item.ID] = item;
        }
    }

    public async Task<IEnumerable<DrugDto>> RefreshAsync(int companyId)
    {
        var dtoList = await inner.RefreshAsync(companyId);
        if (dtoList != null)
            ProcessDtos(dtoList);

        return dtoList;
    }
}
