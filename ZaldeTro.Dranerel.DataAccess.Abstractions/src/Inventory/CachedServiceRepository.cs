/*
 * Keeps an in-memory copy of a company's services, each linked to a location object taken from
 * CachedBusinessLocationRepository, and hands every other operation to the wrapped repository
 * unchanged. RefreshAsync fetches the DTOs, and ProcessDtos swaps the mapped services into All and
 * AllById. This class refreshes no other cache, so the location cache must already hold every
 * LocationId the services refer to.
 */
using System.ComponentModel;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.DtoMapper.Inventory;
using ZaldeTro.Dranerel.Service;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

public class CachedServiceRepository : IServiceRepository
{
    private readonly IServiceRepository inner;
    private readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;

    public BindingList<Service.Service> All { get => all; }
    public Dictionary<int, Service.Service> AllById { get => allById; }

    private readonly BindingList<Service.Service> all = [];
    private readonly Dictionary<int, Service.Service> allById = [];

    public CachedServiceRepository(
        IServiceRepository inner,
        CachedBusinessLocationRepository cachedBusinessLocationRepository
    )
    {
        this.inner = inner;
        this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
    }

    public Task<bool> ActivateAsync(ServiceDTO service) => inner.ActivateAsync(service);

    public Task<bool> InactivateAsync(ServiceDTO service) => inner.InactivateAsync(service);

    public Task<ServiceDTO> RetrieveAsync(int id) => inner.RetrieveAsync(id);

    public Task<FensatixResponse> SaveAsync(ServiceDTO entity, int companyId)
        => inner.SaveAsync(entity, companyId);

    public Task<FensatixResponse> UpdateAsync(ServiceDTO entity)
        => inner.UpdateAsync(entity);

    public Task<FensatixResponse> DeleteAsync(int id) => inner.DeleteAsync(id);

    private void ProcessDtos(IEnumerable<ServiceDTO> dtoList)
    {
        List<Service.Service> tempList = [];
        foreach (var dto in dtoList)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown LocationId.
            // Mapping finishes before All and AllById are cleared, so such a failure leaves the
            // previous services in place.
            var location = cachedBusinessLocationRepository.AllById[dto.LocationId];
            var service = ServiceDtoMapper.FromDto(dto, dto.AssociatedUser, location);

            // Null mapper results are skipped, and a repeated ID keeps only the later service in
            // AllById while All holds both.
            if (service != null)
                tempList.Add(service);
        }

        All.Clear();
        AllById.Clear();

        foreach (var item in tempList)
        {
            All.Add(item);
            AllById[item.ID] = item;
        }
    }

    public async Task<IEnumerable<ServiceDTO>> RefreshAsync(int companyId)
    {
        // A null result from the wrapped call leaves the cache unchanged and is passed back to the
        // caller.
        var dtoList = await inner.RefreshAsync(companyId);
        if (dtoList != null)
            ProcessDtos(dtoList);

        return dtoList;
    }
}
