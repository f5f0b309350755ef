/*
 * Maps Expense entities to ExpenseDTO objects and back, and a null input gives null either way.
 * The account type travels as an int and is cast back to CashAccountType. Callers supply the
 * user's display name for ToDto and the associated user id for FromDto.
 */
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.Transactions;

namespace ZaldeTro.Dranerel.DtoMapper.Transactions;

public static class ExpenseDtoMapper
{
    public static ExpenseDTO? ToDto(Expense? entity, string? associatedUserName)
    {
        if (entity == null)
        {
            return null;
        }

        return new ExpenseDTO
        {
            AccountNumber = entity.AccountNumber,
            AccountType = (int)entity.AccountType,
            AssociatedUser = entity.AssociatedUser,
            AssociatedUserName = associatedUserName,
            Created = entity.Created,
            CurrentBalance = entity.CurrentBalance,
            Description = entity.Description,
            ID = entity.ID,
            IsInactive = entity.IsInactive,
            Name = entity.Name,
            OpeningBalance = entity.OpeningBalance
        };
    }
    
    public static Expense? FromDto(ExpenseDTO? dto, int associatedUserId)
    {
        if (dto != null)
        {
            // Unlike the cash account mapping, Description is copied as it stands, null included.
            // The int-to-enum cast does not check that the value names a CashAccountType member.
            var account = new Expense(dto.Name, associatedUserId)
            {
                Description = dto.Description,
                AccountNumber = dto.AccountNumber,
                AccountType = (CashAccountType)dto.AccountType,
                OpeningBalance = dto.OpeningBalance,
                CurrentBalance = dto.CurrentBalance
            };
            // IsInactive, Created and ID are set after construction, so they replace any values
            // the constructor set.
            account.IsInactive = dto.IsInactive;
            account.Created = dto.Created;
            account.ID = dto.ID;
            return account;
        }

        return null;
    }
}
