/*
 * Keeps an in-memory copy of business locations fetched through an inner repository and forwards
 * all other calls to it unchanged. On refresh, each DTO's administrator is looked up by
 * AdministratorId in the cached user repository. That repository must therefore be refreshed first
 * and hold that ID, or the refresh fails. Locations are kept in a bindable list and an ID-keyed
 * dictionary that are replaced together. Default reads the location stored under
 * defaultLocationID, or the first cached location when that key is absent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.DtoMapper.Base;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Base
{

    /// <summary>
    /// In-memory decorator for IBusinessLocationRepository.
    /// Caches businnes locations after refresh.
    /// </summary>
    public class CachedBusinessLocationRepository : IBusinessLocationRepository
    {
        private readonly IBusinessLocationRepository _inner;

        private readonly int defaultLocationID;

        public IBusinessLocation Default
        {
            get
            {
                BusinessLocation? result;
                // TryGetValue leaves result null when the key is missing, which selects the
                // fallback below.
                _allById.TryGetValue(defaultLocationID, out result);
                if (result == null)
                {
                    // Fallback to the first location in list order; First throws
                    // InvalidOperationException when the cache is empty, such as before any
                    // refresh.
                    return _all.First();
                }
                return _allById[defaultLocationID];
            }
        }


        // in-memory data source
        private readonly BindingList<BusinessLocation> _all = new();
        private readonly Dictionary<int, BusinessLocation> _allById = new();
        private readonly CachedApplicationUserRepository cachedApplicationUserRepository;

        public CachedBusinessLocationRepository(IBusinessLocationRepository inner, CachedApplicationUserRepository cachedApplicationUserRepository)
        {
            _inner = inner;
            this.cachedApplicationUserRepository = cachedApplicationUserRepository;
        }


        // ------------------------------------------------------------
        // PUBLIC READ ACCESS
        // ------------------------------------------------------------
        public BindingList<BusinessLocation> All => _all;
        public Dictionary<int, BusinessLocation> AllById => _allById;

        // ------------------------------------------------------------
        // EXTRA HELPER — Locations-specific queries (optional)
        // ------------------------------------------------------------
        public BusinessLocation? GetParentLocation(BusinessLocation location)
        {
            // Looks up the given location's own LocationID in the dictionary and returns the match
            // or null; a null argument throws NullReferenceException.
            _allById.TryGetValue(location.LocationID, out var parent);
            return parent;
        }

        public List<BusinessLocation> GetChildLocations(int locationId)
        {
            // Linear scan over the cached list; returns every location whose LocationID equals
            // locationId, or an empty list.
            return _all
                .Where(x => x.LocationID == locationId)
                .ToList();
        }

        // ------------------------------------------------------------
        // LOCAL CACHE MUTATION HELPERS
        // ------------------------------------------------------------
        private void ProcessDtos(
            IEnumerable<BusinessLocationDTO> dtoList)
        {

            List<BusinessLocation> processed = new();

            foreach (var dto in dtoList)
            {
                // The indexer throws KeyNotFoundException when the administrator is not in the
                // user cache; that aborts the refresh before anything is cleared, so the old
                // locations stay.
                ApplicationUser admin = cachedApplicationUserRepository.AllById[dto.AdministratorId];
                
                BusinessLocation location = BusinessLocationDtoMapper.FromDto(dto, admin, dto.AssociatedUser, dto.LocationID);
                if (location != null)
                    processed.Add(location);
            }
            // Cleared only after all DTOs mapped, so both collections are swapped in one step and
            // stay in agreement.
            _all.Clear();
            _allById.Clear();

            foreach (var obj in processed)
            {
                _all.Add(obj);
                _allById[obj.ID] = obj;
            }
        }

        // ------------------------------------------------------------
        // IREFRESHABLE
        // ------------------------------------------------------------
        public async Task<IEnumerable<BusinessLocationDTO>> RefreshAsync(int companyId)
        {
            // delegate to inner
            var dtoList = await _inner.RefreshAsync(companyId);
            // A null result keeps the previous locations, while an empty list empties the cache.
            if (dtoList != null) ProcessDtos(dtoList);
            return dtoList;
        }

        // ------------------------------------------------------------
        // PASS-THROUGH CRUD
        // ------------------------------------------------------------

        // RetrieveAsync
        public Task<BusinessLocationDTO> RetrieveAsync(int id)
        {
            // Pass-through: writes below change the cached locations only after the next
            // RefreshAsync.
            return _inner.RetrieveAsync(id);
        }

        // SaveAsync
        public Task<FensatixResponse> SaveAsync(BusinessLocationDTO entity, int companyId)
        {
            return _inner.SaveAsync(entity, companyId);
        }

        // UpdateAsync
        public Task<FensatixResponse> UpdateAsync(BusinessLocationDTO entity)
        {
            return _inner.UpdateAsync(entity);
        }

        // DeleteAsync
        public Task<FensatixResponse> DeleteAsync(int id)
        {
            return _inner.DeleteAsync(id);
        }

        // ActivateAsync
        public Task ActivateAsync(BusinessLocationDTO location)
        {
            return _inner.ActivateAsync(location);
        }

        // InActivateAsync
        public Task InActivateAsync(BusinessLocationDTO location)
        {
            return _inner.InActivateAsync(location);
        }
    }
}
