/*
 * Maps CashAccount entities to CashAccountDTO objects and back, and a null input gives null either
 * way. The account type travels as an int and is cast back to CashAccountType. Callers supply the
 * user's display name for ToDto and the associated user id for FromDto.
 */
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.Transactions;

namespace ZaldeTro.Dranerel.DtoMapper.Transactions;

public static class CashAccountDtoMapper
{
    public static CashAccountDTO? ToDto(CashAccount? entity, string? associatedUserName)
    {
        if (entity == null)
        {
            return null;
        }

        return new CashAccountDTO
        {
            AssociatedUser = entity.AssociatedUser,
            AssociatedUserName = associatedUserName,
            ID = entity.ID,
            Created = entity.Created,
            Name = entity.Name,
            IsInactive = entity.IsInactive,
            OpeningBalance = entity.OpeningBalance,
            AccountNumber = entity.AccountNumber,
            AccountType = (int)entity.AccountType,
            CurrentBalance = entity.CurrentBalance,
            Description = entity.Description
        };
    }
    
    public static CashAccount? FromDto(CashAccountDTO? dto, int associatedUserId)
    {
        if (dto != null)
        {
            // A null Description reaches the constructor as an empty string. Casting the int back
            // to the enum does not check it, so a value that matches no CashAccountType member
            // still passes.
            var account = new CashAccount(dto.Name, associatedUserId, dto.AccountNumber,
                dto.Description ?? "")
            {
                AccountType = (CashAccountType)dto.AccountType,
                OpeningBalance = dto.OpeningBalance,
                CurrentBalance = dto.CurrentBalance
            };
            // IsInactive, Created and ID are copied after construction, so they replace any values
            // the constructor set.
            account.IsInactive = dto.IsInactive;
            account.Created = dto.Created;
            account.ID = dto.ID;
            return account;
        }

        return null;
    }
}
