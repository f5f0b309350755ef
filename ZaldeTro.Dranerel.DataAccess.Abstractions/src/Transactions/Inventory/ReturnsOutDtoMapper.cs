/*
 * Converts a supplier return (ReturnsOut) to and from its ReturnsOutDto transfer form. ToDto
 * reduces the supplier, the location and each cart item's product to IDs, copies the other values,
 * and tags each item with a type name string. FromDto reverses this by looking the IDs up in the
 * four cached repositories given to the constructor. Beyond those repositories the mapper keeps no
 * state, so the methods can be called in any order. FromDto does need every referenced supplier,
 * location, inventory item and service to be present in the caches.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;

public class ReturnsOutDtoMapper: DtoMapperBase
{
    private readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
    private readonly CachedSupplierRepository cachedSupplierRepository;
    private readonly CachedInventoryRepository cachedInventoryRepository;
    private readonly CachedServiceRepository cachedServiceRepository;

    /// <summary>
    /// Arguments are assigned to fields by name, so the parameter order differing from the field
    /// declaration order has no effect.
    /// </summary>
    public ReturnsOutDtoMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository,
                                CachedInventoryRepository cachedInventoryRepository,
                                CachedServiceRepository cachedServiceRepository,
                                CachedSupplierRepository cachedSupplierRepository)
    {
        this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
        this.cachedSupplierRepository = cachedSupplierRepository;
        this.cachedInventoryRepository = cachedInventoryRepository;
        this.cachedServiceRepository = cachedServiceRepository;
    }
    
    public ReturnsOutDto ToDto(ReturnsOut entity)
    {
        // This cast throws if the supplier is not a Dranerel.Transactions.Supplier, so ToDto only
        // accepts returns whose supplier has that concrete type.
        Dranerel.Transactions.Supplier supplier = (Dranerel.Transactions.Supplier)entity.Supplier;
        // Only the supplier's ID is kept, while the location keeps both ID and name. Status is
        // stored as the enum's integer value, so renumbering the status enum would change how
        // stored returns map back.
        var returnsOutDto = new ReturnsOutDto
        {
            ID = entity.ID,
            SupplierId = entity.Supplier.ID,
            AssociatedUser = entity.AssociatedUser,
            LocationId = entity.Location.ID,
            LocationName = entity.Location.Name,
            SessionId = entity.sessionID,
            TransactionDate = entity.TransactionDate,
            Note = entity.Note,
            AmountPaid = entity.AmountPaid,
            OtherCharges = entity.OtherCharges,
            Discount = entity.Discount,
            Status = (int)entity.Status,
            TotalAmount = entity.TotalAmount,
            ReferencePurchase = entity.ReferencePurchase
        };
        foreach (var item in entity.CartItems)
        {
            // Each line records its product as a type discriminator plus ID: an Inventory gets the
            // full type name of InventoryDTO, and any other saleable gets the ServiceDTO name.
            returnsOutDto.CartItems.Add(new()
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
                UnitPrice = item.UnitPrice
            });
        }
        return returnsOutDto;
    }
    public ReturnsOut FromDto(ReturnsOutDto returnsOutDto)
    {
        // Supplier and location are resolved from the caches by the stored IDs, so those entities
        // must already be loaded there. Saved is set to true on every return rebuilt here, and
        // Status is cast back from its integer.
        var returnsOut = new ReturnsOut(
            cachedSupplierRepository.AllById[returnsOutDto.SupplierId],
            returnsOutDto.AssociatedUser,
            cachedBusinessLocationRepository.AllById[returnsOutDto.LocationId]
        )
        {
            ID = returnsOutDto.ID,
            Created = returnsOutDto.Created,
            sessionID = returnsOutDto.SessionId,
            TransactionDate =
                returnsOutDto.TransactionDate,
            TotalAmount = returnsOutDto.TotalAmount,
            Note = returnsOutDto.Note,
            AmountPaid = returnsOutDto.AmountPaid,
            OtherCharges = returnsOutDto.OtherCharges,
            Discount = returnsOutDto.Discount,
            Status = (RefundStatus)returnsOutDto.Status,
            Saved = true,
            ReferencePurchase =returnsOutDto.ReferencePurchase,
        };
        foreach (var cartItemDto in returnsOutDto.CartItems)
        {
            // Any Type string other than the InventoryDTO name is looked up in the service cache,
            // so only lines tagged with that exact name come from the inventory cache. Unit cost
            // and price are assigned after construction, taking the values stored in the DTO.
            returnsOut.CartItems.Add(new CartItem(
                item: cartItemDto.Item.Type != typeof(InventoryDTO).ToString() ? 
                    (ISaleable)cachedServiceRepository.AllById[cartItemDto.Item.ID]
                        : (ISaleable)cachedInventoryRepository.AllById[cartItemDto.Item.ID],
                quantity: cartItemDto.Quantity,
                discountType: (DiscountType)cartItemDto.DiscountType,
                discountAmount: cartItemDto.DiscountAmount)
            {
                UnitCost = cartItemDto.UnitCost,
                UnitPrice = cartItemDto.UnitPrice
            });
        }
        // Values such as LocationName that ToDto wrote are not read back; the location comes from
        // the cache instead.
        return returnsOut;
    }
}
