/*
 * Maps customer payments to and from their DTO. ToDto flattens the customer, account, location and
 * optional returns-in reference into IDs. FromDto rebuilds a CustomerPayment by looking those IDs
 * up in the cached repositories injected through the constructor, then copies the scalar fields
 * across.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Transactions;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;

public class CustomerPaymentDtoMapper : DtoMapperBase
{
    private readonly Base.CachedBusinessLocationRepository cachedBusinessLocationRepository;
    private readonly CachedCashAccountRepository cachedCashAccountRepository;
    private readonly CachedClientRepository cachedClientRepository;


    public CustomerPaymentDtoMapper(CachedCashAccountRepository cachedCashAccountRepository,
        Base.CachedBusinessLocationRepository cachedBusinessLocationRepository,
        CachedClientRepository cachedClientRepository)
    {
        this.cachedCashAccountRepository = cachedCashAccountRepository;
        this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
        this.cachedClientRepository = cachedClientRepository;
    }


    public CustomerPaymentDto ToDto(CustomerPayment entity)
    {
        return new CustomerPaymentDto()
        {
            AccountId = entity.Account.ID,
            AssociatedReturnsInId = entity.AssociatedReturnsIn == null ? 0 : entity.AssociatedReturnsIn.ID,
            AssociatedUser = entity.AssociatedUser,
            AssociatedUserName = "",
            Created = entity.Created,
            CustomerId = entity.Customer.ID,
            Explanation = entity.Explanation,
            ID = entity.ID,
            LocationId = entity.Location.ID,
            LocationName = entity.Location.Name,
            SessionId = entity.sessionID,
            TotalAmount = entity.TotalAmount,
            TransactionDate = entity.TransactionDate
        };
    }

    public CustomerPayment FromDto(CustomerPaymentDto d)
    {
        // The customer, account and location are resolved by indexing each repository's AllById
        // with the DTO's IDs.
        var x = new CustomerPayment(d.AssociatedUser, cachedClientRepository.AllById[d.CustomerId],
            cachedCashAccountRepository.AllById[d.AccountId], cachedBusinessLocationRepository.AllById[d.LocationId],
            null, 0);

        // The ID, session and dates are copied after construction, so the rebuilt payment keeps
        // the identity and timestamps of the stored one.
        x.Explanation = d.Explanation;
        x.TotalAmount = d.TotalAmount;
        x.TransactionDate = d.TransactionDate;
        x.Created=d.Created;
        x.ID=d.ID;
        x.sessionID=d.SessionId;
        return x;
    }
}
