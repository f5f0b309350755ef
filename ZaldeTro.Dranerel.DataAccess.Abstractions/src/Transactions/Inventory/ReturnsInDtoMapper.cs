/*
 * Converts a customer return into a flat transfer record and back. ToDto keeps the customer,
 * location and each cart item as IDs, with customer and location names and a per-item type tag
 * alongside. FromDto rebuilds the objects by indexing the cached client, location, inventory and
 * service lists held in the fields. The type tag ToDto writes decides which cached list FromDto
 * searches for each item, so both sides must use the same strings. Every referenced ID must
 * already be in the matching cache when FromDto runs.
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
    /// <summary>
    /// Maps a customer return to and from its transfer record, resolving the customer through the
    /// cached client list.
    /// </summary>
    public class ReturnsInDtoMapper : DtoMapperBase
    {
        private readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
        /// <summary>
        /// Used only by FromDto, to turn CustomerId back into a customer object.
        /// </summary>
        private readonly CachedClientRepository cachedClientRepository;
        private readonly CachedInventoryRepository cachedInventoryRepository;
        private readonly CachedServiceRepository cachedServiceRepository;

        public ReturnsInDtoMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository, CachedInventoryRepository cachedInventoryRepository, CachedServiceRepository cachedServiceRepository, CachedClientRepository cachedClientRepository)
        {
            this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
            this.cachedClientRepository = cachedClientRepository;
            this.cachedInventoryRepository = cachedInventoryRepository;
            this.cachedServiceRepository = cachedServiceRepository;
        }

        /// <summary>
        /// Customer and Location are read without checks, so both must be set. ReferenceSale and
        /// AmountPaid are copied as they stand, with no lookup in either direction.
        /// </summary>
        public ReturnsInDto ToDto(ReturnsIn entity)
        {

            // The customer name is copied for display only; FromDto rebuilds the customer from
            // CustomerId alone.
            ReturnsInDto dto = new ReturnsInDto
            {
                ID = entity.ID,
                CustomerId = entity.Customer.ID,
                CustomerName = entity.Customer.Name,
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
                ReferenceSale = entity.ReferenceSale
            };

            // For example, a line holding an Inventory item with ID 7 becomes Item { Type = the
            // namespace-qualified name of InventoryDTO, ID = 7 }, while a service line gets the
            // ServiceDTO name instead. The discount type is stored as its enum number.
            foreach (var item in entity.CartItems)
            {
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

        /// <summary>
        /// Created is read from the record although ToDto never writes it, and Saved is always set
        /// to true. Status is cast back to RefundStatus, so the integer round-trips only when ToDto
        /// took it from that same enum.
        /// </summary>
        public ReturnsIn FromDto(ReturnsInDto returnsInDto)
        {
            // A null record gives null back rather than an exception; ToDto has no matching check
            // for a null entity.
            if (returnsInDto == null) return null;
            // An unknown customer or location ID throws from the AllById indexer rather than
            // giving null.
            ReturnsIn returnsIn = new ReturnsIn(cachedClientRepository.AllById[returnsInDto.CustomerId], returnsInDto.AssociatedUser, cachedBusinessLocationRepository.AllById[returnsInDto.LocationId])
            {
                ID = returnsInDto.ID,
                Created = returnsInDto.Created,
                sessionID = returnsInDto.SessionId,
                TransactionDate = returnsInDto.TransactionDate,
                ReferenceSale = returnsInDto.ReferenceSale,
                Note = returnsInDto.Note,
                AmountPaid = returnsInDto.AmountPaid,
                OtherCharges = returnsInDto.OtherCharges,
                Discount = returnsInDto.Discount,
                TotalAmount = returnsInDto.TotalAmount,
                Status = (RefundStatus)returnsInDto.Status,
                Saved = true,
            };

            // Unit cost and unit price are assigned after each CartItem is built from the resolved
            // item, the quantity and the discount.
            foreach (var item in returnsInDto.CartItems)
            {
                // The type tag must match the string ToDto wrote, or the ID is looked up among
                // services; a missing ID throws.
                returnsIn.CartItems.Add(new CartItem(item.Item.Type == typeof(InventoryDTO).ToString() ? (ISaleable)cachedInventoryRepository.AllById[item.Item.ID] : cachedServiceRepository.AllById[item.Item.ID], item.Quantity, (DiscountType)item.DiscountType, item.DiscountAmount)
                {
                    UnitCost = item.UnitCost,
                    UnitPrice = item.UnitPrice
                });
            }

            return returnsIn;
        }
    }
}
