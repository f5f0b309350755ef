/*
 * Converts a Sale to and from its SaleDto transfer form. ToDto copies the header values, the
 * sale's computed VAT, copayer charges and VAT-inclusive total, and each cart line, with the
 * line's product reduced to a type name plus ID. FromDto rebuilds the Sale by resolving the
 * customer, the location and each line's inventory item or service through the cached repositories
 * passed to the constructor. Both methods return null for a null argument, and apart from those
 * repositories the mapper keeps no state.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;

public class SaleDtoMapper
{
    private readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
    private readonly CachedClientRepository cachedClientRepository;
    private readonly CachedInventoryRepository cachedInventoryRepository;
    private readonly CachedServiceRepository cachedServiceRepository;

    public SaleDtoMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository,
                                CachedClientRepository cachedClientRepository,
                                CachedInventoryRepository cachedInventoryRepository,
                                CachedServiceRepository cachedServiceRepository)
    {
        this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
        this.cachedClientRepository = cachedClientRepository;
        this.cachedInventoryRepository = cachedInventoryRepository;
        this.cachedServiceRepository = cachedServiceRepository;
    }

    public SaleDto ToDto(Sale entity)
    {
        if (entity == null)
            return null;
        // CopayerCharges comes from calling GetCopayerCharges at mapping time, and VatAmount and
        // VatInclusiveTotal are read from the sale as they stand. FromDto does not copy any of
        // these three back. Status is stored as the enum's integer value.
        var saleDto = new SaleDto
        {
            CustomerId = entity.Customer.ID,
            CustomerName = entity.Customer.Name,
            AssociatedUser = entity.AssociatedUser,
            LocationId = entity.Location.ID,
            LocationName = entity.Location.Name,
            SessionId = entity.sessionID,
            TransactionDate = entity.TransactionDate,
            DueDate = entity.DueDate,
            Note = entity.Note,
            AmountPaid = entity.AmountPaid,
            OtherCharges = entity.OtherCharges,
            Discount = entity.Discount,
            Status = (int)entity.Status,
            TotalAmount = entity.TotalAmount,
            VatAmount = entity.Vat,
            CopayerCharges = entity.GetCopayerCharges(),
            Created = entity.Created,
            ID = entity.ID,
            VatInclusiveTotal = entity.VatInclusiveTotal
        };
        foreach (var item in entity.CartItems)
        {
            // CustomerUnitAmount is filled from the same UnitPrice as UnitPrice itself, so a line
            // priced at 80 carries 80 in both fields. The copayer amount, coverage percentage and
            // copayer ID are copied unchanged.
            saleDto.CartItems .Add(new()
            {
                Item = new()
                {
                    Type = item.Item is Dranerel.Inventory.Inventory? typeof(InventoryDTO).ToString() : typeof(ServiceDTO).ToString(),
                    ID = item.Item.ID
                },
                DiscountAmount = item.DiscountAmount,
                DiscountType = (int)item.DiscountType,
                Quantity = item.Quantity,
                UnitCost = item.UnitCost,
                UnitPrice = item.UnitPrice,
                BaseUnitPrice = item.BaseUnitPrice,
                CustomerUnitAmount = item.UnitPrice,
                CopayerUnitAmount = item.CopayerUnitAmount,
                AppliedCoveragePercentage = item.AppliedCoveragePercentage,
                AppliedCopayerId = item.AppliedCopayerId
            });
        }
        return saleDto;
    }

    /// <summary>
    /// The nullable return type carries the null result produced for a null dto.
    /// </summary>
    public Sale? FromDto(SaleDto dto)
    {
        if (dto == null) return null;
        // Customer and location must already be present in the client and location caches under
        // the stored IDs. Saved is set to true on every sale rebuilt here, and Status is cast back
        // from its integer to InvoiceStatus.
        var sell =
            new Sale(
                customer: cachedClientRepository.AllById[dto.CustomerId],
                user: dto.AssociatedUser,
                location: cachedBusinessLocationRepository.AllById[dto.LocationId])
            {
                ID = dto.ID,
                Created = dto.Created,
                sessionID = dto.SessionId,
                TransactionDate = dto.TransactionDate,
                DueDate = dto.DueDate,
                Note = dto.Note,
                AmountPaid = dto.AmountPaid,
                OtherCharges = dto.OtherCharges,
                Discount = dto.Discount,
                Status = (InvoiceStatus)dto.Status,
                Saved = true,
                TotalAmount = dto.TotalAmount
            };
        foreach (var cartItemDto in dto.CartItems)
        {
            // The discriminator rule matches ToDto's tagging: any Type other than the InventoryDTO
            // name resolves through the service cache. Pricing and copayer fields are set after
            // construction from the DTO, but CustomerUnitAmount is not read back.
            sell.CartItems.Add(new CartItem(
                item: cartItemDto.Item.Type != typeof(InventoryDTO).ToString() ? 
                        (ISaleable)cachedServiceRepository.AllById[cartItemDto.Item.ID]
                            : (ISaleable)cachedInventoryRepository.AllById[cartItemDto.Item.ID],
                    quantity: cartItemDto.Quantity,
                    discountType: (DiscountType)cartItemDto.DiscountType,
                    discountAmount: cartItemDto.DiscountAmount)
            {
                UnitCost = cartItemDto.UnitCost,
                UnitPrice = cartItemDto.UnitPrice,
                BaseUnitPrice = cartItemDto.BaseUnitPrice,
                CopayerUnitAmount = cartItemDto.CopayerUnitAmount,
                AppliedCoveragePercentage = cartItemDto.AppliedCoveragePercentage,
                AppliedCopayerId = cartItemDto.AppliedCopayerId
            });
        }

        // The sale's ID and Created value come from the DTO, so a ToDto then FromDto round trip
        // keeps both.
        return sell;
    }
}
