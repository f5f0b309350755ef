/*
 * Maps supplier payments to and from SupplierPaymentDto. ToDto reduces the supplier, cash account,
 * location and optional purchase to IDs. FromDto looks the supplier, account and location up again
 * in the cached repositories given to the constructor, then copies the explanation, amount, dates,
 * ID and session ID onto the new payment.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Transactions;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;

public class SupplierPaymentDtoMapper : DtoMapperBase
{
    private readonly Base.CachedBusinessLocationRepository cachedBusinessLocationRepository;
    private readonly CachedCashAccountRepository cachedCashAccountRepository;
    private readonly CachedSupplierRepository cachedSupplierRepository;


    public SupplierPaymentDtoMapper(CachedCashAccountRepository cachedCashAccountRepository,
        Base.CachedBusinessLocationRepository cachedBusinessLocationRepository,
        CachedSupplierRepository cachedSupplierRepository)
    {
        this.cachedCashAccountRepository = cachedCashAccountRepository;
        this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
        this.cachedSupplierRepository = cachedSupplierRepository;
    }


    public SupplierPaymentDto ToDto(SupplierPayment entity)
    {
        return new SupplierPaymentDto()
        {
            AccountId = entity.Account.ID,
            PurchaseId = entity.Purchase == null ? 0 : entity.Purchase.ID,
            AssociatedUser = entity.AssociatedUser,
            AssociatedUserName = "",
            Created = entity.Created,
            SupplierId = entity.Supplier.ID,
            Explanation = entity.Explanation,
            ID = entity.ID,
            LocationId = entity.Location.ID,
            LocationName = entity.Location.Name,
            SessionId = entity.sessionID,
            TotalAmount = entity.TotalAmount,
            TransactionDate = entity.TransactionDate
        };
    }

    public SupplierPayment FromDto(SupplierPaymentDto dto)
    {
        // The argument order differs from ExpensePaymentDtoMapper: here the counterparty, the
        // supplier, comes before the cash account.
        var result = new SupplierPayment(dto.AssociatedUser, 
            cachedSupplierRepository.AllById[dto.SupplierId],
            cachedCashAccountRepository.AllById[dto.AccountId],
            cachedBusinessLocationRepository.AllById[dto.LocationId], null,0);
        result.Explanation = dto.Explanation;
        result.TotalAmount = dto.TotalAmount;
        result.TransactionDate = dto.TransactionDate;
        result.Created=dto.Created;
        result.ID=dto.ID;
        result.sessionID=dto.SessionId;
        return result;
    }
}
