/*
 * Converts inventory transfers between entities and transfer objects. The source, destination and
 * recording locations are kept as three separate IDs. ToDto reduces every reference to an ID and
 * tags each cart item with a type-name string. FromDto resolves all three location IDs from the
 * same cached location repository, and each cart item from the inventory or service cache chosen
 * by that string. The caches are fixed at construction and only read, so they must contain every
 * ID a DTO can hold.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using System;
using entity = ZaldeTro.Dranerel.InventoryTransactions;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
    using dto = ZaldeTro.Dranerel.dto.Transactions.Inventory;
    public class InventoryTransferDtoMapper : DtoMapperBase
    {
        readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
        readonly CachedInventoryRepository cachedInventoryRepository;
        readonly CachedServiceRepository cachedServiceRepository;

        public InventoryTransferDtoMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository, CachedInventoryRepository cachedInventoryRepository, CachedServiceRepository cachedServiceRepository)
        {
            this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
            this.cachedInventoryRepository = cachedInventoryRepository;
            this.cachedServiceRepository = cachedServiceRepository;
        }

        /// <summary>
        /// FromLocation, ToLocation and Location are each dereferenced directly, so a transfer
        /// missing any of them cannot be converted. Only Location contributes a name.
        /// </summary>
        public dto.InventoryTransferDto ToDto(entity.InventoryTransfer entity)
        {
            var result = new dto.InventoryTransferDto
            {
                ID = entity.ID,
                FromLocationId = entity.FromLocation.ID,
                ToLocationId = entity.ToLocation.ID,
                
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
            };

            // An Inventory item yields the InventoryDTO type name with its ID; any other item
            // yields the ServiceDTO name. DiscountType is stored as its integer value.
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

        /// <summary>
        /// The DTO is read without a null check, so it must not be null.
        /// </summary>
        public entity.InventoryTransfer FromDto(dto.InventoryTransferDto inventoryTransferDto)
        {
            // FromLocationId, ToLocationId and LocationId are each resolved separately from one
            // cache and may be equal or different. The integer Status is cast to RefundStatus
            // without validation, and Saved is set to true on every rebuilt transfer.
            var purchase = new entity.InventoryTransfer(
                cachedBusinessLocationRepository.AllById[inventoryTransferDto.FromLocationId], cachedBusinessLocationRepository.AllById[inventoryTransferDto.ToLocationId],
                inventoryTransferDto.AssociatedUser, cachedBusinessLocationRepository.AllById[inventoryTransferDto.LocationId])

            {
                ID = inventoryTransferDto.ID,
                Created = inventoryTransferDto.Created,
                sessionID = inventoryTransferDto.SessionId,
                TransactionDate = inventoryTransferDto.TransactionDate,
                Note = inventoryTransferDto.Note,
                TotalAmount = inventoryTransferDto.TotalAmount,
                OtherCharges = inventoryTransferDto.OtherCharges,
                Discount = inventoryTransferDto.Discount,

                Status = (entity.RefundStatus)inventoryTransferDto.Status,
                Saved = true,
            };

            foreach (var item in inventoryTransferDto.CartItems)
            {
                // A Type string equal to the InventoryDTO name selects the inventory cache; any
                // other string selects the service cache. Quantity, discount type and discount
                // amount go through the constructor, and unit cost and unit price are set
                // afterwards.
                purchase.CartItems.Add(new entity.CartItem(item.Item.Type == typeof(InventoryDTO).ToString()? cachedInventoryRepository.AllById[item.Item.ID] : cachedServiceRepository.AllById[item.Item.ID], item.Quantity, (entity.DiscountType)item.DiscountType, item.DiscountAmount)
                {
                    UnitCost = item.UnitCost,
                    UnitPrice = item.UnitPrice,
                });
            }

            return purchase;
        }
    }
}
