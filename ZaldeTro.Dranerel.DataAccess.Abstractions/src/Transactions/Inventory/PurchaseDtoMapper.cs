/*
 * Converts purchases between entities and transfer objects, carrying the supplier, location, due
 * date and amount paid along with the cart. ToDto reduces the supplier and location to an ID plus
 * a name and tags each cart item with a type-name string. FromDto resolves the supplier, the
 * location and the items through the cached repositories passed to the constructor. Both
 * directions map null to null. The caches are only read, so they must hold every ID a DTO can
 * reference.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using System;
using entity = ZaldeTro.Dranerel.InventoryTransactions;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
    using dto = ZaldeTro.Dranerel.dto.Transactions.Inventory;
    public class PurchaseDtoMapper
    {
        readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
        readonly CachedSupplierRepository cachedSupplierRepository;
        readonly CachedInventoryRepository cachedInventoryRepository;
        readonly CachedServiceRepository cachedServiceRepository;

        public PurchaseDtoMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository, CachedSupplierRepository cachedSupplierRepository, CachedInventoryRepository cachedInventoryRepository, CachedServiceRepository cachedServiceRepository)
        {
            this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
            this.cachedSupplierRepository = cachedSupplierRepository;
            this.cachedInventoryRepository = cachedInventoryRepository;
            this.cachedServiceRepository = cachedServiceRepository;
        }

        /// <summary>
        /// A null purchase gives null instead of failing on the member reads below.
        /// </summary>
        public dto.PurchaseDto ToDto(entity.Purchase entity)
        {
            if(entity == null)
            {
                return null;
            }

            // Supplier and Location are dereferenced without checks. Status becomes an integer,
            // which FromDto casts back to InvoiceStatus.
            var result = new dto.PurchaseDto
            {
                ID = entity.ID,
                SupplierId = entity.Supplier.ID,
                SupplierName = entity.Supplier.Name,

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
            };

            // Items that are Inventory instances get the InventoryDTO type name and all others get
            // the ServiceDTO name, alongside the item ID. DiscountType is stored as its integer
            // value.
            foreach (var item in entity.CartItems)
            {
                result.CartItems.Add(new CartItemDTO
                {
                    Item = new SaleableDTO { Type = item.Item is Dranerel.Inventory.Inventory ? typeof(InventoryDTO).ToString() : typeof(ServiceDTO).ToString(), ID = item.Item.ID },
                    DiscountAmount = item.DiscountAmount,
                    DiscountType = (int)item.DiscountType,
                    Quantity = item.Quantity,
                    UnitCost = item.UnitCost,
                    UnitPrice = item.UnitPrice,
                });
            }

            return result;
        }

        public entity.Purchase FromDto(dto.PurchaseDto purchaseDto)
        {
            // The rebuild runs only for a non-null DTO; a null one falls through to the final
            // return null.
            if (purchaseDto != null)
            {
                // The supplier and location are looked up by ID before construction because the
                // constructor requires them. The integer Status is cast to InvoiceStatus without
                // validation, and Saved is set to true on the rebuilt purchase.
                var purchase = new entity.Purchase(cachedSupplierRepository.AllById[purchaseDto.SupplierId], purchaseDto.AssociatedUser, cachedBusinessLocationRepository.AllById[purchaseDto.LocationId])
                {
                    ID = purchaseDto.ID,
                    Created = purchaseDto.Created,
                    sessionID = purchaseDto.SessionId,
                    TransactionDate = purchaseDto.TransactionDate,
                    DueDate = purchaseDto.DueDate,
                    Note = purchaseDto.Note,
                    AmountPaid = purchaseDto.AmountPaid,
                    OtherCharges = purchaseDto.OtherCharges,
                    Discount = purchaseDto.Discount,

                    Status = (entity.InvoiceStatus)purchaseDto.Status,
                    Saved = true,
                };

                foreach (var item in purchaseDto.CartItems)
                {
                    // For example, an item whose Type equals typeof(InventoryDTO).ToString() with
                    // ID 12 is taken from the inventory cache at key 12. The ServiceDTO name, or
                    // any other string, goes to the service cache. Unit cost and unit price are
                    // applied after construction.
                    purchase.CartItems.Add(new entity.CartItem(item.Item.Type == typeof(InventoryDTO).ToString()? cachedInventoryRepository.AllById[item.Item.ID] : cachedServiceRepository.AllById[item.Item.ID], item.Quantity, (entity.DiscountType)item.DiscountType, item.DiscountAmount)
                    {
                        UnitCost = item.UnitCost,
                        UnitPrice = item.UnitPrice,
                    });
                }

                return purchase;
            }
            return null;
        }
    }
}
