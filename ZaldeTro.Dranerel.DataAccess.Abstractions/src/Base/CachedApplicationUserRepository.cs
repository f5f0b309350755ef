/*
 * Wraps another application-user repository and forwards every call to it. It also keeps an
 * in-memory copy of users, which is rebuilt only when RefreshAsync gets a non-null list back. The
 * copy is held as a bindable list and an ID-keyed dictionary that ProcessDtos replaces together. A
 * lazily built active-user list is discarded on each rebuild. Saves, updates, deletes and
 * activation changes go straight to the inner repository and leave the copy as it was until the
 * next refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.DtoMapper;
using ZaldeTro.Dranerel.DtoMapper.Base;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Base
{
    /// <summary>
    /// In-memory decorator for IApplicationUserRepository.
    /// Caches users after refresh.
    /// </summary>
    public class CachedApplicationUserRepository : IApplicationUserRepository
    {
        private readonly IApplicationUserRepository _inner;

        // in-memory data source
        private readonly BindingList<ApplicationUser> _all = new();
        /// <summary>
        /// Keyed by ID; if two mapped users share an ID, the later one wins here while both stay in
        /// _all.
        /// </summary>
        private readonly Dictionary<int, ApplicationUser> _allById = new();

        
        public CachedApplicationUserRepository(IApplicationUserRepository inner)
        {
            _inner = inner;
        }

        // ------------------------------------------------------------
        // PUBLIC READ ACCESS
        // ------------------------------------------------------------
        public BindingList<ApplicationUser> All => _all;
        public Dictionary<int, ApplicationUser> AllById => _allById;

        /// <summary>
        /// Null means the snapshot must be rebuilt; ProcessDtos sets it back to null after every
        /// rebuild of _all.
        /// </summary>
        BindingList<ApplicationUser> cachedActiveUsers = null;

        public BindingList<ApplicationUser> ActiveUsers
        {
            get
            {
                if (cachedActiveUsers == null)
                {
                    // Snapshot of the users in _all whose IsInactive is false at first read; later
                    // changes to _all or to a user's flag are not reflected until ProcessDtos
                    // clears this field.
                    cachedActiveUsers = new BindingList<ApplicationUser>
                    (
                        new List<ApplicationUser>(_all.Where(x => !x.IsInactive))
                    );
                }
                return cachedActiveUsers;
            }
        }


        // ------------------------------------------------------------
        // LOCAL CACHE MUTATION HELPERS
        // ------------------------------------------------------------
        private void ProcessDtos(IEnumerable<ApplicationUserDTO> dtoList)
        {
            // Every DTO is mapped before anything is cleared, so an exception from the mapper
            // leaves the previous cache intact; null mapping results are dropped.
            var processed = new List<ApplicationUser>();

            foreach (var dto in dtoList)
            {
                var obj = ApplicationUserDtoMapper.FromDto(dto);
                if (obj != null) processed.Add(obj);
            }

            // Both collections are cleared and refilled together so they keep the same users; on
            // the BindingList, Clear and each Add raise ListChanged events for any bound
            // listeners.
            All.Clear();
            AllById.Clear();

            foreach (var obj in processed)
            {
                All.Add(obj);
                AllById[obj.ID] = obj;
            }

            // clear cache so it is regenerated on next access
            cachedActiveUsers = null;
        }

        // ------------------------------------------------------------
        // IREFRESHABLE
        // ------------------------------------------------------------
        public async Task<IEnumerable<ApplicationUserDTO>> RefreshAsync(int companyId)
        {
            // delegate to inner
            var dtoList = await _inner.RefreshAsync(companyId);
            // A null result keeps the previous cache, while an empty list empties it.
            if (dtoList != null) ProcessDtos(dtoList);
            return dtoList;
        }

        // ------------------------------------------------------------
        // PASS-THROUGH CRUD
        // ------------------------------------------------------------
        
        // SaveAsync
        public Task<FensatixResponse> SaveAsync(ApplicationUserDTO user, string passCode, List<int> locationIds, int companyId)
        {
            // Pass-through: the cached lists show the effect of this and the other write calls
            // below only after the next RefreshAsync.
            return _inner.SaveAsync(user, passCode, locationIds, companyId);
        }
        public Task<FensatixResponse> SaveAsync(ApplicationUserDTO entity, int companyId)
        {
            return _inner.SaveAsync(entity, companyId);
        }

        public Task<FensatixResponse> UpdateAsync(ApplicationUserDTO user, List<int> locationIds)
        {
            return _inner.UpdateAsync(user, locationIds);
        }
        public Task<FensatixResponse> UpdateAsync(ApplicationUserDTO entity)
        {
            return _inner.UpdateAsync(entity);
        }


        // ChangePassCodeAsync
        public Task<FensatixResponse> ChangePassCodeAsync(ApplicationUserDTO user, string oldPassCode, string newPassCode)
        {
            return _inner.ChangePassCodeAsync(user, oldPassCode, newPassCode);
        }

        // ChangeRolesAsync
        public Task<FensatixResponse> ChangeRolesAsync(ApplicationUserDTO user, string[] newRoles)
        {
            return _inner.ChangeRolesAsync(user, newRoles);
        }

        // DeleteAsync
        public Task<FensatixResponse> DeleteAsync(int id)
        {
            return _inner.DeleteAsync(id);
        }

        // GetUserByUsernameAndPassword
        public Task<ApplicationUserDTO> GetUserByUsernameAndPassword(string username, string passcode, BusinessLocationDTO location = null)
        {
            return _inner.GetUserByUsernameAndPassword(username, passcode, location);
        }

        // ResetPassCodeAsync
        public Task<FensatixResponse> ResetPassCodeAsync(ApplicationUserDTO user)
        {
            return _inner.ResetPassCodeAsync(user);
        }

        // RetrieveAsync
        public Task<ApplicationUserDTO> RetrieveAsync(int id)
        {
            return _inner.RetrieveAsync(id);
        }

        // ActivateAsync
        public Task ActivateAsync(ApplicationUserDTO user)
        {
            return _inner.ActivateAsync(user);
        }

        // InActivateAsync
        public Task InActivateAsync(ApplicationUserDTO user)
        {
            return _inner.InActivateAsync(user);
        }
    }


}
