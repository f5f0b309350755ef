/*
 * Converts a stock take document to and from StockTakeDocumentDTO. ToDto turns the creator, each
 * item's inventory entry and counter, and each participant into IDs. FromDto turns those IDs back
 * into objects through the application-user and inventory caches supplied to the constructor.
 * Per-item cost and selling prices are not carried in the DTO and are refilled from the cached
 * inventory items when reading back.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Stocktaking;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.Stocktaking;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
    public class StockTakeDocumentDtoMapper : DtoMapperBase
    {
        private readonly CachedApplicationUserRepository cachedApplicationUserRepository;
        private readonly CachedInventoryRepository cachedInventoryRepository;

        public StockTakeDocumentDtoMapper(CachedInventoryRepository cachedInventoryRepository, CachedApplicationUserRepository cachedApplicationUserRepository)
        {
            this.cachedApplicationUserRepository = cachedApplicationUserRepository;
            this.cachedInventoryRepository = cachedInventoryRepository;
        }

        /// <summary>
        /// Participants are stored by their IDs in ParticipantIds.
        /// </summary>
        public StockTakeDocumentDTO ToDto(StockTakeDocument entity)
        {
            StockTakeDocumentDTO stockTakeDocument = new()
            {
                ID = entity.ID,
                StockDate = entity.StockDate,
                TotalValueAtCost = entity.TotalValueAtCost,
                TotalValueAtSale = entity.TotalValueAtSale,
                DocumentDate = entity.DocumentDate,
                CreatedBy = entity.CreatedBy.ID
            };
            foreach (var stockItem in entity.Items)
            {
                // Only Quantity, ExpiryDate and the IDs are kept; the stock item's CostPrice and
                // SellingPrice are not written.
                stockTakeDocument.Items.Add(new StockItemDto
                {
                    InventoryItemId = stockItem.InventoryItem.ID,
                    Quantity = stockItem.Quantity,
                    CountedById = stockItem.CountedBy.ID,
                    ExpiryDate = stockItem.ExpiryDate,
                });
            }
            foreach (var participant in entity.Participants)
            {
                stockTakeDocument.ParticipantIds.Add(participant.ID);
            }
            return stockTakeDocument;
        }
        public StockTakeDocument FromDto(StockTakeDocumentDTO stockTakeDocumentDTO)
        {
            StockTakeDocument stockTakeDocument = new()
            {
                ID = stockTakeDocumentDTO.ID,
                StockDate = stockTakeDocumentDTO.StockDate,
                TotalValueAtCost = stockTakeDocumentDTO.TotalValueAtCost,
                TotalValueAtSale = stockTakeDocumentDTO.TotalValueAtSale,
                DocumentDate = stockTakeDocumentDTO.DocumentDate,
                CreatedBy = cachedApplicationUserRepository.AllById[stockTakeDocumentDTO.CreatedBy]
            };
            foreach (var stockItemDto in stockTakeDocumentDTO.Items)
            {
                var item = cachedInventoryRepository.AllById[stockItemDto.InventoryItemId];

                // CostPrice and SellingPrice are taken from the inventory item as it currently is
                // in the cache. A price change since the count therefore shows in the rebuilt
                // item, while TotalValueAtCost and TotalValueAtSale keep their stored values.
                var stockItem = new Stocktaking.StockItem(item, stockItemDto.Quantity, cachedApplicationUserRepository.AllById[stockItemDto.CountedById])
                {
                    CostPrice = item.UnitCost,
                    SellingPrice = item.UnitPrice,
                    ExpiryDate = stockItemDto.ExpiryDate
                };
                stockTakeDocument.Items.Add(stockItem);
            }
            // Participants come back in ParticipantIds order, each looked up in the user cache; a
            // repeated ID adds that user again.
            foreach (var particidId in stockTakeDocumentDTO.ParticipantIds)
            {
                stockTakeDocument.Participants.Add(cachedApplicationUserRepository.AllById[particidId]);
            }
            return stockTakeDocument;
        }
    }
}
