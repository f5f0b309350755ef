/*
 * Maps Supplier entities to SupplierDTO objects and back, copying contact, balance and status
 * fields field by field. A null input gives null either way. Callers supply the user's display
 * name for ToDto and the associated user id for FromDto, so the DTO's AssociatedUser is not used
 * when rebuilding.
 */
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.Transactions;

namespace ZaldeTro.Dranerel.DtoMapper.Transactions;

public static class SupplierDtoMapper
{
    public static SupplierDTO? ToDto(Supplier? entity, string? associatedUserName)
    {
        if (entity == null)
        {
            return null;
        }

        return new SupplierDTO
        {
            FirstName = entity.FirstName,
            AssociatedUser = entity.AssociatedUser,
            AssociatedUserName = associatedUserName,
            OtherNames = entity.OtherNames,
            Address = entity.Address,
            Phone = entity.Phone,
            Country = entity.Country,
            City = entity.City,
            OpeningBalance = entity.OpeningBalance,
            IsInactive = entity.IsInactive,
            Created = entity.Created,
            ID = entity.ID,
            CurrentBalance = entity.CurrentBalance,
            AccountNumber = entity.AccountNumber,
            Email = entity.Email
        };
    }
    
    public static Supplier? FromDto(SupplierDTO? dto, int associatedUserId)
    {
        if (dto != null)
        {
            // First name, user id and other names go through the constructor, and the contact
            // fields and opening balance follow in the initializer.
            var supplier = new Supplier(dto.FirstName, associatedUserId, dto.OtherNames)
            {
                Email = dto.Email,
                Address = dto.Address,
                Phone = dto.Phone,
                Country = dto.Country,
                City = dto.City,
                OpeningBalance = dto.OpeningBalance,
            };
            // Status, creation time, ID and current balance are set after construction, so they
            // replace any values the constructor set.
            supplier.IsInactive = dto.IsInactive;
            supplier.Created = dto.Created;
            supplier.ID = dto.ID;
            supplier.CurrentBalance = dto.CurrentBalance;
            return supplier;
        }

        return null;
    }
}
