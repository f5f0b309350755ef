/*
 * Maps business locations to and from their DTO. Outgoing, the administrator is reduced to its ID
 * and name. Incoming, the administrator, associated user ID and location ID come from the caller
 * rather than from the DTO.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.DtoMapper.Base
{
    public static class BusinessLocationDtoMapper
    {
        public static BusinessLocationDTO? ToDto(BusinessLocation? businessLocation)
        {
            if (businessLocation is null)
                return null;

            // Administrator is dereferenced without a check. AssociatedUserName is always left
            // empty here, while the inventory mappers take that name as a parameter.
            return new BusinessLocationDTO
            {
                Address = businessLocation.Address,
                AdministratorId = businessLocation.Administrator.ID,
                AdministratorName = businessLocation.Administrator.Name,
                AssociatedUser = businessLocation.AssociatedUser,
                AssociatedUserName = "",
                City = businessLocation.City,
                ContainsInventory = businessLocation.ContainsInventory,
                Country = businessLocation.Country,
                Created = businessLocation.Created,
                Email = businessLocation.Email,
                ID = businessLocation.ID,
                IsInactive = businessLocation.IsInactive,
                IsStore = businessLocation.IsStore,
                LocationID = businessLocation.LocationID,
                Name = businessLocation.Name,
                Phone = businessLocation.Phone
            };
        }

        public static BusinessLocation? FromDto(BusinessLocationDTO? dto, ApplicationUser administrator, int associatedUserId, int locationId = 0)
        {
            if (dto is not null)
            {
                // The null-forgiving operators do no runtime check, so a null Name, City, Country,
                // Email or Phone passes straight through. Active is derived as the inverse of
                // IsInactive, so IsInactive true gives Active false. Saved is set to true on every
                // rebuilt location.
                var businessLocation = new BusinessLocation(dto.Name!, administrator, associatedUserId, locationId)
                {
                    ID = dto.ID,
                    Created = dto.Created,
                    IsInactive = dto.IsInactive,
                    Active = dto.IsInactive == false,
                    Address = dto.Address,
                    City = dto.City!,
                    ContainsInventory = dto.ContainsInventory,
                    Country = dto.Country!,
                    Email = dto.Email!,
                    IsStore = dto.IsStore,
                    Phone = dto.Phone!,
                    Saved = true
                };
                return businessLocation;
            }

            return null;
        }
    }
}
