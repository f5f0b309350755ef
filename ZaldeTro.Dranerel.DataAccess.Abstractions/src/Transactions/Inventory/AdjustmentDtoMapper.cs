/*
 * Converts inventory adjustments between the entity model and their transfer objects, in both
 * directions. ToDto reduces each reference to an ID (plus the location's name) and tags each cart
 * item with a type-name string. FromDto reads those IDs and that string back and looks the objects
 * up in the cached repositories given at construction. The caches are only read through their
 * AllById indexers, so they must already hold every ID a DTO can carry.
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
    public class AdjustmentDtoMapper : DtoMapperBase
    {
        /// <summary>
        /// Only FromDto reads these four caches; ToDto takes everything from the entity itself.
        /// </summary>
        readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
        readonly CachedExpenseRepository cachedExpenseRepository;
        readonly CachedInventoryRepository cachedInventoryRepository;
        readonly CachedServiceRepository cachedServiceRepository;

        public AdjustmentDtoMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository, CachedInventoryRepository cachedInventoryRepository, CachedServiceRepository cachedServiceRepository, CachedExpenseRepository cachedExpenseRepository)
        {
            this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
            this.cachedExpenseRepository = cachedExpenseRepository;
            this.cachedInventoryRepository = cachedInventoryRepository;
            this.cachedServiceRepository = cachedServiceRepository;
        }

        /// <summary>
        /// Location and ExpenseAccount are dereferenced without checks, so neither may be null.
        /// Status becomes its enum's integer value.
        /// </summary>
        public dto.AdjustmentDto ToDto(entity.Adjustment entity)
        {
            var result = new dto.AdjustmentDto
            {
                ID = entity.ID,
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

                ExpenseAccountId = entity.ExpenseAccount.ID,
                Explanation = entity.Explanation,
            };

            // Each cart item is tagged by its runtime type. An Inventory item with ID 7 gives Type
            // = typeof(InventoryDTO).ToString() and ID 7; any other item gets the ServiceDTO name.
            // FromDto reverses this by matching the same string.
            foreach (var item in entity.CartItems)
            {
                result.CartItems.Add(new CartItemDTO
                {
                    Item = new SaleableDTO { Type = item.Item is Dranerel.Inventory.Inventory? typeof(InventoryDTO).ToString() : typeof(ServiceDTO).ToString(), ID = item.Item.ID},
                    DiscountAmount = item.DiscountAmount,
                    DiscountType = (int)item.DiscountType,
                    Quantity = item.Quantity,
                    UnitCost = item.UnitCost,
                    UnitPrice = item.UnitPrice,
                });
            }

            return result;
        }

        public entity.Adjustment FromDto(dto.AdjustmentDto adjustmentDto)
        {
            // A null DTO gives a null entity rather than failing in the lookups below.
            if (adjustmentDto == null) return null;

            // The expense account and location are looked up by ID first because the constructor
            // needs them. The integer Status is cast to RefundStatus without a range check, so a
            // value with no named member passes through as is. Saved is set to true on every
            // rebuilt adjustment.
            var adjustment = new entity.Adjustment(cachedExpenseRepository.AllById[adjustmentDto.ExpenseAccountId], adjustmentDto.AssociatedUser, cachedBusinessLocationRepository.AllById[adjustmentDto.LocationId])
            {
                ID = adjustmentDto.ID,
                Created = adjustmentDto.Created,
                sessionID = adjustmentDto.SessionId,
                TransactionDate = adjustmentDto.TransactionDate,
                Note = adjustmentDto.Note,
                OtherCharges = adjustmentDto.OtherCharges,
                Discount = adjustmentDto.Discount,

                Status = (entity.RefundStatus)adjustmentDto.Status,
                Saved = true,

                TotalAmount = adjustmentDto.TotalAmount,

                Explanation = adjustmentDto.Explanation,
            };

            foreach (var item in adjustmentDto.CartItems)
            {
                // Any Type string other than the InventoryDTO name, including an unexpected one,
                // is looked up in the service cache. Unit cost and unit price are set after
                // construction.
                adjustment.CartItems.Add(new entity.CartItem(item.Item.Type == typeof(InventoryDTO).ToString()? cachedInventoryRepository.AllById[item.Item.ID]: cachedServiceRepository.AllById[item.Item.ID], item.Quantity, (entity.DiscountType)item.DiscountType, item.DiscountAmount)
                {
                    UnitCost = item.UnitCost,
                    UnitPrice = item.UnitPrice,
                });
            }

            return adjustment;
        }
    }
}
