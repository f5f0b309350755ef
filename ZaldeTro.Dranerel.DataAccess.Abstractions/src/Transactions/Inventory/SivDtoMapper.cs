/*
 * Converts SIV entities to and from SivDto. ToDto turns referenced objects into IDs, enums into
 * ints, and each cart item's saleable into a type-name string plus ID. FromDto reverses this by
 * looking up every ID in the three cached repositories passed to the constructor. Each
 * destination, location, inventory item and service named in a DTO must therefore already be in
 * those caches.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
    public class SivDtoMapper : DtoMapperBase
    {
        private readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
        private readonly CachedInventoryRepository cachedInventoryRepository;
        private readonly CachedServiceRepository cachedServiceRepository;

        public SivDtoMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository, CachedInventoryRepository cachedInventoryRepository, CachedServiceRepository cachedServiceRepository)
        {
            this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
            this.cachedInventoryRepository = cachedInventoryRepository;
            this.cachedServiceRepository = cachedServiceRepository;
        }

        /// <summary>
        /// ID and Created are copied both ways, so a voucher keeps its identity and creation time.
        /// </summary>
        public SivDto ToDto(SIV siv)
        {
            SivDto sivDto = new()
            {
                ID = siv.ID,
                Created = siv.Created,
                DestinationID = siv.Destination.ID,
                AssociatedUser = siv.AssociatedUser,
                LocationId = siv.Location.ID,
                LocationName = siv.Location.Name,
                SessionId = siv.sessionID,
                TransactionDate = siv.TransactionDate,
                Note = siv.Note,
                OtherCharges = siv.OtherCharges,
                Discount = siv.Discount,
                Status = (int)siv.Status,
                TotalAmount = siv.TotalAmount
            };

            foreach (ICartItem cartItem in siv.CartItems)
            {
                sivDto.CartItems.Add(new CartItemDTO
                {
                    Item = new SaleableDTO 
                    {
                        Type = cartItem.Item is Dranerel.Inventory.Inventory ? typeof(InventoryDTO).ToString(): typeof(ServiceDTO).ToString(),
                        ID = cartItem.Item.ID,
                    },
                    DiscountAmount = cartItem.DiscountAmount,
                    DiscountType = (int)cartItem.DiscountType,
                    Quantity = cartItem.Quantity,
                    UnitCost = cartItem.UnitCost,
                    UnitPrice = cartItem.UnitPrice
                });
            }

            return sivDto;
        }

        public SIV FromDto(SivDto sivDto)
        {
            // Both destination and location are looked up in the business-location cache, so a
            // destination ID has to belong to a business location.
            SIV siv = new(cachedBusinessLocationRepository.AllById[sivDto.DestinationID], sivDto.AssociatedUser, cachedBusinessLocationRepository.AllById[sivDto.LocationId])
            {
                ID = sivDto.ID,
                Created = sivDto.Created,
                sessionID = sivDto.SessionId,
                TransactionDate = sivDto.TransactionDate,
                TotalAmount = sivDto.TotalAmount,
                Note = sivDto.Note,
                OtherCharges = sivDto.OtherCharges,
                Discount = sivDto.Discount,
                Status = (InvoiceStatus)sivDto.Status,
                Saved = true
            };

            foreach (CartItemDTO cartItem in sivDto.CartItems)
            {
                // Only an exact match with InventoryDTO's full type name selects the inventory
                // cache. Every other Type value is looked up as a service.
                ISaleable saleable = cartItem.Item.Type == typeof(InventoryDTO).ToString()
                 ? cachedInventoryRepository.AllById[cartItem.Item.ID] : cachedServiceRepository.AllById[cartItem.Item.ID];

                // UnitCost and UnitPrice are set from the DTO after construction, so the line
                // keeps the prices stored with the voucher. TotalAmount above is also copied, not
                // recomputed from the lines.
                siv.CartItems.Add(new CartItem(saleable, cartItem.Quantity, (DiscountType)cartItem.DiscountType, cartItem.DiscountAmount)
                {
                    UnitCost = cartItem.UnitCost,
                    UnitPrice = cartItem.UnitPrice
                });
            }

            return siv;
        }
    }
}
