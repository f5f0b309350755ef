/*
 * Converts purchase orders in both directions between the domain PurchaseOrder and the flat
 * PurchaseOrderDto. ToDto copies the scalar fields and reduces the supplier, the location and each
 * cart item's product to IDs, adding a type tag for each product. FromDto reverses this by looking
 * those IDs up in the cached repositories passed to the constructor. The type tag that ToDto
 * writes is the same string FromDto compares against, so both methods must keep using the same DTO
 * type names for items to round-trip.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using InventoryService = ZaldeTro.Dranerel.Inventory.Inventory;
using ZaldeTro.Dranerel.DtoMapper;
using System;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
    public class PurchaseOrderDtoMapper : DtoMapperBase
    {
        /// <summary>
        /// Lookup caches used only by FromDto to turn the IDs stored in a DTO back into domain
        /// objects.
        /// </summary>
        private readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
        private readonly CachedSupplierRepository cachedSupplierRepository;
        private readonly CachedInventoryRepository cachedInventoryRepository;
        private readonly CachedServiceRepository cachedServiceRepository;

        public PurchaseOrderDtoMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository, CachedInventoryRepository cachedInventoryRepository, CachedServiceRepository cachedServiceRepository, CachedSupplierRepository cachedSupplierRepository)
        {
            this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
            this.cachedSupplierRepository = cachedSupplierRepository;
            this.cachedInventoryRepository = cachedInventoryRepository;
            this.cachedServiceRepository = cachedServiceRepository;
        }

        public PurchaseOrderDto ToDto(PurchaseOrder entity)
        {
            Supplier supplier = (Supplier)entity.Supplier;
            
            // The status enum is stored as its int value. The location name is copied for display,
            // but FromDto rebuilds the location from LocationId alone.
            PurchaseOrderDto dto = new PurchaseOrderDto
            {
                ID = entity.ID,
                SupplierId = entity.Supplier.ID,
                
                AssociatedUser = entity.AssociatedUser,
                LocationId = entity.Location.ID,
                LocationName = entity.Location.Name,
                SessionId = entity.sessionID,
                TransactionDate = entity.TransactionDate,
                Note = entity.Note,
                OtherCharges = entity.OtherCharges,
                Discount = entity.Discount,
                Status = (int)entity.Status,
                TotalAmount = entity.TotalAmount,
                DueDate = entity.DueDate
            };

            foreach (var item in entity.CartItems)
            {
                // Each item is tagged with InventoryDTO's full type name when it is an Inventory
                // instance and with ServiceDTO's name otherwise, so any saleable that is not
                // inventory is recorded as a service.
                dto.CartItems.Add(new CartItemDTO()
                {
                    Item = new SaleableDTO() {Type = item.Item is InventoryService ? typeof(InventoryDTO).ToString() : typeof(ServiceDTO).ToString(), ID = item.Item.ID},
                    DiscountAmount = item.DiscountAmount,
                    DiscountType = (int)item.DiscountType,
                    Quantity = item.Quantity,
                    UnitCost = item.UnitCost,
                    UnitPrice = item.UnitPrice,
                });
            }

            return dto;
        }

        public PurchaseOrder FromDto(PurchaseOrderDto purchaseOrderDto)
        {
            // Supplier and location are fetched by ID from the caches' AllById lookups, so both
            // IDs must already be present there. Every order rebuilt here is marked Saved.
            PurchaseOrder purchaseOrder = new PurchaseOrder(cachedSupplierRepository.AllById[purchaseOrderDto.SupplierId], purchaseOrderDto.AssociatedUser, cachedBusinessLocationRepository.AllById[purchaseOrderDto.LocationId])
            {
                ID = purchaseOrderDto.ID,
                Created = purchaseOrderDto.Created,
                sessionID = purchaseOrderDto.SessionId,
                TransactionDate = purchaseOrderDto.TransactionDate,
                DueDate = purchaseOrderDto.DueDate,
                Note = purchaseOrderDto.Note,
                OtherCharges = purchaseOrderDto.OtherCharges,
                Discount = purchaseOrderDto.Discount,
                Status = (OrderStatus)purchaseOrderDto.Status,
                Saved = true,
                TotalAmount = purchaseOrderDto.TotalAmount
            };

            foreach (var item in purchaseOrderDto.CartItems)
            {
                // Items whose tag equals InventoryDTO's type name are resolved from the inventory
                // cache, and every other tag is resolved from the service cache. Unit cost and
                // unit price are copied from the DTO after the CartItem is constructed.
                purchaseOrder.CartItems.Add(new CartItem(item.Item.Type == typeof(InventoryDTO).ToString() ? (ISaleable)cachedInventoryRepository.AllById[item.Item.ID] : cachedServiceRepository.AllById[item.Item.ID], item.Quantity, (DiscountType)item.DiscountType, item.DiscountAmount)
                {
                    UnitCost = item.UnitCost,
                    UnitPrice = item.UnitPrice
                });
            }

            // The cart is rebuilt in the DTO's item order, the same order ToDto wrote it in.
            return purchaseOrder;
        }
    }
}
