/*
 * Converts receipts to and from ReceiptDto. ToDto writes the customer, account, location and
 * optional associated sale as IDs. FromDto resolves the customer, account and location through the
 * cached client, cash account and business location repositories passed to the constructor, then
 * copies the explanation, amount, dates, ID and session ID.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.MonetaryTransactions;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;

public class ReceiptDtoMapper : DtoMapperBase
{
    private readonly Base.CachedBusinessLocationRepository cachedBusinessLocationRepository;
    private readonly CachedCashAccountRepository cachedCashAccountRepository;
    private readonly CachedClientRepository cachedClientRepository;


    public ReceiptDtoMapper(CachedCashAccountRepository cachedCashAccountRepository,
        Base.CachedBusinessLocationRepository cachedBusinessLocationRepository,
        CachedClientRepository cachedClientRepository)
    {
        this.cachedCashAccountRepository = cachedCashAccountRepository;
        this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
        this.cachedClientRepository = cachedClientRepository;
    }

    public ReceiptDto ToDto(Receipt entity)
    {
        return new ReceiptDto()
        {
            AccountId = entity.Account.ID,
            AssociatedSaleId = entity.AssociatedSale == null ? 0 : entity.AssociatedSale.ID,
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

    public Receipt FromDto(ReceiptDto receiptDto)
    {
        // The arguments follow the constructor's order: user, customer, cash account and location,
        // then the remaining two.
        var result = new Receipt(receiptDto.AssociatedUser, cachedClientRepository.AllById[receiptDto.CustomerId],
            cachedCashAccountRepository.AllById[receiptDto.AccountId],
            cachedBusinessLocationRepository.AllById[receiptDto.LocationId], null, 0);

        result.Explanation = receiptDto.Explanation;
        result.TotalAmount = receiptDto.TotalAmount;
        result.TransactionDate = receiptDto.TransactionDate;
        result.Created=receiptDto.Created;
        // Copying ID keeps the rebuilt receipt tied to the same record the DTO came from.
        result.ID=receiptDto.ID;
        result.sessionID=receiptDto.SessionId;
        return result;
    }
}
