/*
 * Converts a requisition entity into a flat transfer record and back. ToDto reduces the location
 * and each cart item to IDs, plus a few display fields and a per-item type tag. FromDto turns
 * those IDs back into objects by indexing the cached location, inventory and service lists held in
 * the fields. The type tag written by ToDto is the only thing FromDto uses to choose between the
 * inventory and service lists, so both methods must agree on its strings. The caches must already
 * hold every ID a record refers to before FromDto is called.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using InventoryService = ZaldeTro.Dranerel.Inventory.Inventory;
using ZaldeTro.Dranerel.DtoMapper;
using System;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
    /// <summary>
    /// Maps a stock requisition to and from its transfer record; unlike the other mappers it has no
    /// supplier or customer, only a destination passed as given.
    /// </summary>
    public class RequisitionDtoMapper : DtoMapperBase
    {
        /// <summary>
        /// Turns LocationId back into a location object in FromDto; ToDto does not use it.
        /// </summary>
        private readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
        /// <summary>
        /// Only FromDto uses the inventory and service caches, choosing one per cart item by the
        /// type tag.
        /// </summary>
        private readonly CachedInventoryRepository cachedInventoryRepository;
        private readonly CachedServiceRepository cachedServiceRepository;

        public RequisitionDtoMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository, CachedInventoryRepository cachedInventoryRepository, CachedServiceRepository cachedServiceRepository)
        {
            this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
            this.cachedInventoryRepository = cachedInventoryRepository;
            this.cachedServiceRepository = cachedServiceRepository;
        }

        /// <summary>
        /// Location must be set, since its ID and Name are read without any check.
        /// </summary>
        public RequisitionDto ToDto(Requisition requisition)
        {
            // Unlike a purchase order, a requisition carries no due date, so none is written here.
            RequisitionDto dto = new RequisitionDto
            {
                ID = requisition.ID,
                Destination = requisition.Destination,
                
                AssociatedUser = requisition.AssociatedUser,
                LocationId = requisition.Location.ID,
                LocationName = requisition.Location.Name,
                SessionId = requisition.sessionID,
                TransactionDate = requisition.TransactionDate,
                Note = requisition.Note,
                OtherCharges = requisition.OtherCharges,
                Discount = requisition.Discount,
                Status = (int)requisition.Status,
                TotalAmount = requisition.TotalAmount
            };

            // Each line becomes an ID plus a type tag: an item that is an Inventory gets the
            // namespace-qualified name of InventoryDTO, and any other item gets that of
            // ServiceDTO. Quantity, unit cost, unit price and discount amount are copied as they
            // stand, and the discount type is stored as its enum number.
            foreach (var item in requisition.CartItems)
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
        /// to true. Status is the integer ToDto wrote, cast back to InvoiceStatus, so it
        /// round-trips only when it came from that enum.
        /// </summary>
        public Requisition FromDto(RequisitionDto requisitionDto)
        {
            // An unknown location ID throws from the AllById indexer; the destination is passed
            // through without any lookup.
            Requisition requisition = new Requisition(requisitionDto.Destination, requisitionDto.AssociatedUser, cachedBusinessLocationRepository.AllById[requisitionDto.LocationId])
            {
                ID = requisitionDto.ID,
                Created = requisitionDto.Created,
                sessionID = requisitionDto.SessionId,
                TransactionDate = requisitionDto.TransactionDate,
                Note = requisitionDto.Note,
                OtherCharges = requisitionDto.OtherCharges,
                Discount = requisitionDto.Discount,
                Status = (InvoiceStatus)requisitionDto.Status,
                Saved = true,
                TotalAmount = requisitionDto.TotalAmount
            };

            foreach (var item in requisitionDto.CartItems)
            {
                // The type tag must match the string ToDto wrote, or the ID is looked up among
                // services; a missing ID throws.
                requisition.CartItems.Add(new CartItem(item.Item.Type == typeof(InventoryDTO).ToString() ? (ISaleable)cachedInventoryRepository.AllById[item.Item.ID] : cachedServiceRepository.AllById[item.Item.ID], item.Quantity, (DiscountType)item.DiscountType, item.DiscountAmount)
                {
                    UnitCost = item.UnitCost,
                    UnitPrice = item.UnitPrice
                });
            }

            return requisition;
        }
    }
}
