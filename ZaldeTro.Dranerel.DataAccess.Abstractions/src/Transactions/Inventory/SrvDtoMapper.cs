/*
 * Converts SRV entities to and from SrvDto, using the same scheme as the SIV mapper but with a
 * Source value instead of a looked-up destination. ToDto turns the location into its ID and name,
 * enums into ints, and each cart item's saleable into a type-name string plus ID. FromDto looks up
 * the location, inventory items and services in the cached repositories given to the constructor.
 * It returns a voucher flagged as saved.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
    public class SrvDtoMapper : DtoMapperBase
    {
        private readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
        private readonly CachedInventoryRepository cachedInventoryRepository;
        private readonly CachedServiceRepository cachedServiceRepository;

        public SrvDtoMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository, CachedInventoryRepository cachedInventoryRepository, CachedServiceRepository cachedServiceRepository)
        {
            this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
            this.cachedInventoryRepository = cachedInventoryRepository;
            this.cachedServiceRepository = cachedServiceRepository;
        }

        public SrvDto ToDto(SRV srv)
        {
            SrvDto srvDto = new()
            {
                ID = srv.ID,
                Source = srv.Source,
                AssociatedUser = srv.AssociatedUser,
                LocationId = srv.Location.ID,
                LocationName = srv.Location.Name,
                SessionId = srv.sessionID,
                TransactionDate = srv.TransactionDate,
                Note = srv.Note,
                OtherCharges = srv.OtherCharges,
                Discount = srv.Discount,
                Status = (int)srv.Status,
                TotalAmount = srv.TotalAmount
            };

            foreach (ICartItem cartItem in srv.CartItems)
            {
                srvDto.CartItems.Add(new CartItemDTO
                {
                    Item = new SaleableDTO{ 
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

            return srvDto;
        }

        public SRV FromDto(SrvDto srvDto)
        {
            // Only the location comes from a cache; Source and AssociatedUser go straight into the
            // constructor.
            SRV srv = new(srvDto.Source, srvDto.AssociatedUser, cachedBusinessLocationRepository.AllById[srvDto.LocationId])
            {
                ID = srvDto.ID,
                Created = srvDto.Created,
                sessionID = srvDto.SessionId,
                TransactionDate = srvDto.TransactionDate,
                TotalAmount = srvDto.TotalAmount,
                Note = srvDto.Note,
                OtherCharges = srvDto.OtherCharges,
                Discount = srvDto.Discount,
                Status = (InvoiceStatus)srvDto.Status,
                Saved = true
            };

            foreach (CartItemDTO cartItem in srvDto.CartItems)
            {
                // Anything other than InventoryDTO's exact full type name is looked up in the
                // service cache.
                ISaleable saleable = cartItem.Item.Type == typeof(InventoryDTO).ToString()
                 ? cachedInventoryRepository.AllById[cartItem.Item.ID] : cachedServiceRepository.AllById[cartItem.Item.ID];

                // The stored UnitCost and UnitPrice are applied after construction, so the line
                // keeps the voucher's prices, and TotalAmount is taken as stored.
                srv.CartItems.Add(new CartItem(saleable, cartItem.Quantity, (DiscountType)cartItem.DiscountType, cartItem.DiscountAmount)
                {
                    UnitCost = cartItem.UnitCost,
                    UnitPrice = cartItem.UnitPrice
                });
            }

            return srv;
        }
    }
}
