/*
 * Converts cash transfers between the entity and the flat DTO in both directions. ToDto replaces
 * each referenced account and location with its ID, and FromDto turns those IDs back into objects
 * through the cached repositories held as fields.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.MonetaryTransactions;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;

public class CashTransferDtoMapper : DtoMapperBase
{
    /// <summary>
    /// Read only by FromDto, to resolve both the source and the destination account IDs.
    /// </summary>
    private readonly CachedCashAccountRepository cachedCashAccountRepository;
    private readonly Base.CachedBusinessLocationRepository cachedBusinessLocationRepository;


    public CashTransferDtoMapper(CachedCashAccountRepository cachedCashAccountRepository,
        Base.CachedBusinessLocationRepository cachedBusinessLocationRepository)
    {
        this.cachedCashAccountRepository = cachedCashAccountRepository;
        this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
    }

    /// <summary>
    /// Account, ToAccount and Location are dereferenced without null checks, so each must be set or
    /// this throws. LocationName is copied for display, but FromDto ignores it and goes by
    /// LocationId.
    /// </summary>
    public CashTransferDto ToDto(CashTransfer entity)
    {
        return new CashTransferDto()
        {
            AccountId = entity.Account.ID,
            AssociatedUser = entity.AssociatedUser,
            AssociatedUserName = "",
            Created = entity.Created,
          
            ToAccountId = entity.ToAccount.ID,
            Explanation = entity.Explanation,
            ID = entity.ID,
            LocationId = entity.Location.ID,
            LocationName = entity.Location.Name,
            SessionId = entity.sessionID,
            TotalAmount = entity.TotalAmount,
            TransactionDate = entity.TransactionDate
        };
    }

    public CashTransfer FromDto(CashTransferDto d)
    {
        var x = new CashTransfer(d.AssociatedUser, cachedCashAccountRepository.AllById[d.AccountId],
            cachedCashAccountRepository.AllById[d.ToAccountId],
            cachedBusinessLocationRepository.AllById[d.LocationId], 0);
        // Fields the constructor does not take are copied across afterwards, so the rebuilt
        // transfer keeps the stored ID, session and timestamps.
        x.Explanation = d.Explanation;
        x.TotalAmount = d.TotalAmount;
        x.TransactionDate = d.TransactionDate;
        x.Created=d.Created;
        x.ID=d.ID;
        x.sessionID=d.SessionId;
        return x;
    }
}
