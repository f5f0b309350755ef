/*
 * Converts between ApplicationUser entities and ApplicationUserDTO objects in both directions, and
 * a null input gives null either way. Roles travel in the DTO as an array of role names: ToDto
 * builds it by testing each AvailableRoles name against the user, and FromDto hands it back
 * through SetUserRoles.
 */
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.DtoMapper;

public static class ApplicationUserDtoMapper
{
    public static ApplicationUserDTO? ToDto(ApplicationUser? applicationUser)
    {
        if (applicationUser == null)
        {
            return null;
        }

        // LocationIDs goes through ToList, so the DTO gets a new list and not the entity's own
        // collection.
        return new ApplicationUserDTO
        {
            Address = applicationUser.Address,
            City = applicationUser.City,
            Country = applicationUser.Country,
            Created = applicationUser.Created,
            Email = applicationUser.Email,
            FirstName = applicationUser.FirstName,
            ID = applicationUser.ID,
            IsInactive = applicationUser.IsInactive,
            OtherNames = applicationUser.OtherNames,
            Phone = applicationUser.Phone,
            AssociatedUser = applicationUser.AssociatedUser,
            CompanyId = applicationUser.CompanyId,
            LocationIDs = applicationUser.LocationIDs.ToList(),
            // The roles the program offers, as IsInRole reports them.
            Role = Enum.GetNames(typeof(AvailableRoles)).Where(applicationUser.IsInRole).ToArray()
        };
    }
    
    public static ApplicationUser? FromDto(ApplicationUserDTO? dto)
    {
        if (dto == null)
        {
            return null;
        }

        // Name, email, other names and associated user go through the constructor, and the rest is
        // set afterwards. Active is always the inverse of IsInactive, and Saved is set to true for
        // every rebuilt user.
        var applicationUser = new ApplicationUser(dto.FirstName, dto.Email, dto.OtherNames, dto.AssociatedUser)
        {
            ID = dto.ID,
            Created = dto.Created,
            IsInactive = dto.IsInactive,
            Active = !dto.IsInactive,
            Address = dto.Address,
            City = dto.City,
            Country = dto.Country,
            Phone = dto.Phone,
            Saved = true,
            CompanyId = dto.CompanyId
        };

        // Adds each DTO location id that the entity's list does not already hold, so DTO ids [3,
        // 3, 5] put 3 in once.
        foreach (var locationId in dto.LocationIDs)
        {
            if (!applicationUser.LocationIDs.Contains(locationId))
            {
                applicationUser.LocationIDs.Add(locationId);
            }
        }
        // Roles are applied last, once every other field has been set.
        applicationUser.SetUserRoles(dto.Role);
        return applicationUser;
    }

}
