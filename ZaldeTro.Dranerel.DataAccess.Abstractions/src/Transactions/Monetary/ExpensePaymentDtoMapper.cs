/*
 * Maps expense payments to and from ExpensePaymentDto. The account, expense and location become
 * IDs in ToDto and are looked up again in three cached repositories in FromDto, and the remaining
 * fields are copied one to one.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.MonetaryTransactions;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;

public class ExpensePaymentDtoMapper : DtoMapperBase
{
    private readonly Base.CachedBusinessLocationRepository cachedBusinessLocationRepository;
    private readonly CachedCashAccountRepository cachedCashAccountRepository;
    /// <summary>
    /// Read only by FromDto, to turn ExpenseId back into the expense object.
    /// </summary>
    private readonly CachedExpenseRepository cachedExpenseRepository;


    public ExpensePaymentDtoMapper(CachedCashAccountRepository cachedCashAccountRepository,
        Base.CachedBusinessLocationRepository cachedBusinessLocationRepository,
        CachedExpenseRepository cachedExpenseRepository)
    {
        this.cachedCashAccountRepository = cachedCashAccountRepository;
        this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
        this.cachedExpenseRepository = cachedExpenseRepository;
    }

    /// <summary>
    /// Account, Expense and Location are dereferenced without null checks, so the entity must have
    /// all three set. AssociatedUserName is not filled from the entity here.
    /// </summary>
    public ExpensePaymentDto ToDto(ExpensePayment entity)
    {
        return new ExpensePaymentDto()
        {
            AccountId = entity.Account.ID,
            AssociatedUser = entity.AssociatedUser,
            AssociatedUserName = "",
            Created = entity.Created,
            
            ExpenseId = entity.Expense.ID,
            Explanation = entity.Explanation,
            ID = entity.ID,
            LocationId = entity.Location.ID,
            LocationName = entity.Location.Name,
            SessionId = entity.sessionID,
            TotalAmount = entity.TotalAmount,
            TransactionDate = entity.TransactionDate
        };
    }

    public ExpensePayment FromDto(ExpensePaymentDto d)
    {
        var x = new ExpensePayment(d.AssociatedUser, cachedCashAccountRepository.AllById[d.AccountId],
            cachedExpenseRepository.AllById[d.ExpenseId], cachedBusinessLocationRepository.AllById[d.LocationId], 0);
        // Fields the constructor does not take, including ID and sessionID, are set afterwards
        // from the DTO.
        x.Explanation = d.Explanation;
        x.TotalAmount = d.TotalAmount;
        x.TransactionDate = d.TransactionDate;
        x.Created=d.Created;
        x.ID=d.ID;
        x.sessionID=d.SessionId;
        return x;
    }
}
