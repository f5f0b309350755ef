/*
 * Converts a stock discrepancy report, together with the stock take it is based on, to and from
 * StockDiscrepancyReportDTO. ToDto writes each report line and the embedded stock take, turning
 * inventory items and users into IDs. FromDto first rebuilds the stock take, looking up items in
 * the inventory cache and users in the application-user cache. It then rebuilds the report lines
 * and wraps both in a new report. The embedded stock take is mapped here field for field, just as
 * StockTakeDocumentDtoMapper does, so the two must be changed together for a stored DTO to read
 * back the same way either path.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.dto.Stocktaking;
using ZaldeTro.Dranerel.Stocktaking;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
    public class StockDiscrepancyReportDtoMapper : DtoMapperBase
    {
        /// <summary>
        /// Used in FromDto to look up CreatedBy, each item's CountedById and each participant ID.
        /// </summary>
        private readonly CachedApplicationUserRepository cachedApplicationUserRepository;
        private readonly CachedInventoryRepository cachedInventoryRepository;

        public StockDiscrepancyReportDtoMapper(CachedInventoryRepository cachedInventoryRepository, CachedApplicationUserRepository cachedApplicationUserRepository)
        {
            this.cachedApplicationUserRepository = cachedApplicationUserRepository;
            this.cachedInventoryRepository = cachedInventoryRepository;
        }
        public StockDiscrepancyReportDTO ToDto(StockDiscrepancyReport entity)
        {
            StockDiscrepancyReportDTO dto = new()
            {
                ID = entity.ID,
                ReportDate = entity.ReportDate,
                StockDate = entity.StockDate,
                StockSupervisor = entity.StockSupervisor,
            };
            foreach( var reportItem in entity.ReportItems)
            {
                dto.ReportItems.Add(new dto.Stocktaking.DiscrepancyReportItemDto()
                {
                    InventoryItemId = reportItem.InventoryItem.ID,
                    ActualStockBalance = (int)reportItem.ActualStockBalance,
                    DifferenceInQuantity = reportItem.DifferenceInQuantity,
                    DifferenceInTotalCost = reportItem.DifferenceInTotalCost,
                    DifferenceInTotalPrice = reportItem.DifferenceInTotalPrice,
                });
            }
            // Participants are written to the embedded stock take as ParticipantIds, which
            // FromDto reads.
            StockTakeDocumentDTO stockTakeDocument = new()
            {
                ID = entity.StockTake.ID,
                StockDate = entity.StockTake.StockDate,
                TotalValueAtCost = entity.StockTake.TotalValueAtCost,
                TotalValueAtSale = entity.StockTake.TotalValueAtSale,
                DocumentDate = entity.StockTake.DocumentDate,
                CreatedBy = entity.StockTake.CreatedBy.ID
            };
            foreach (var stockItem in entity.StockTake.Items)
            {
                stockTakeDocument.Items.Add(new dto.Stocktaking.StockItemDto
                {
                    InventoryItemId = stockItem.InventoryItem.ID,
                    Quantity = stockItem.Quantity,
                    CountedById = stockItem.CountedBy.ID,
                    ExpiryDate = stockItem.ExpiryDate,
                });
            }
            foreach (var participant in entity.StockTake.Participants)
            {
                stockTakeDocument.ParticipantIds.Add(participant.ID);
            }
            dto.StockTake = stockTakeDocument;
            return dto;
        }



        public StockDiscrepancyReport? FromDto(StockDiscrepancyReportDTO stockDiscrepancyReportDTO)
        {
            // Stays null when the DTO has no stock take, which makes the method return null
            // further down.
            StockTakeDocument? stockTakeDocument = null;
            if (stockDiscrepancyReportDTO.StockTake != null)
            {
                stockTakeDocument = new()
                {
                    ID = stockDiscrepancyReportDTO.StockTake.ID,
                    StockDate = stockDiscrepancyReportDTO.StockTake.StockDate,
                    TotalValueAtCost = stockDiscrepancyReportDTO.StockTake.TotalValueAtCost,
                    TotalValueAtSale = stockDiscrepancyReportDTO.StockTake.TotalValueAtSale,
                    DocumentDate = stockDiscrepancyReportDTO.StockTake.DocumentDate,
                    CreatedBy = cachedApplicationUserRepository.AllById[stockDiscrepancyReportDTO.StockTake.CreatedBy]
                };
                foreach (var stockItemDto in stockDiscrepancyReportDTO.StockTake.Items)
                {
                    var item = cachedInventoryRepository.AllById[stockItemDto.InventoryItemId];

                    // CostPrice and SellingPrice come from the inventory item's current UnitCost
                    // and UnitPrice, because the DTO stores no per-item prices. TotalValueAtCost
                    // and TotalValueAtSale, by contrast, keep their stored values. For example, if
                    // an item cost 4 when counted and costs 5 now, the rebuilt stock item shows 5
                    // while the totals still reflect 4.
                    var stockItem = new Stocktaking.StockItem(item, stockItemDto.Quantity, cachedApplicationUserRepository.AllById[stockItemDto.CountedById])
                    {
                        CostPrice = item.UnitCost,
                        SellingPrice = item.UnitPrice,
                        ExpiryDate = stockItemDto.ExpiryDate

                    };
                    stockTakeDocument.Items.Add(stockItem);
                }
                // Participants are looked up one by one in the user cache, in the order of
                // ParticipantIds.
                foreach (var particidId in stockDiscrepancyReportDTO.StockTake.ParticipantIds)
                {
                    stockTakeDocument.Participants.Add(cachedApplicationUserRepository.AllById[particidId]);
                }
            }
            var reportItems = new List<IDiscrepancyReportItem>();
            // Report lines are looked up in the inventory cache before the null check below, so
            // these lookups run even when the method ends up returning null.
            foreach (var itemDto in stockDiscrepancyReportDTO.ReportItems)
            {
                var item = cachedInventoryRepository.AllById[itemDto.InventoryItemId];
                reportItems.Add(new Stocktaking.DiscrepancyReportItem(item, itemDto.ActualStockBalance, itemDto.DifferenceInQuantity, itemDto.DifferenceInTotalCost, itemDto.DifferenceInTotalPrice));
            }
            // A report is only built around a stock take; without one the caller gets null, not a
            // report that lacks its stock take.
            if (stockTakeDocument == null) return null;
            return new Stocktaking.StockDiscrepancyReport(stockTakeDocument, reportItems)
            {
                ID = stockDiscrepancyReportDTO.ID,
                StockDate = stockDiscrepancyReportDTO.StockDate,
                ReportDate = stockDiscrepancyReportDTO.ReportDate,
                StockSupervisor = stockDiscrepancyReportDTO.StockSupervisor,
            };
        }
    }
}
