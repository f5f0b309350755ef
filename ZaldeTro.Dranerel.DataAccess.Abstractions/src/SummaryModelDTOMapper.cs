/*
 * Converts a dashboard summary between its application model and its transfer object, in both
 * directions. ToDto copies every scalar total straight across and rebuilds each header/value list
 * as new SummaryItemDto entries, and receipts go through the injected receipt mapper. FromDto does
 * the reverse, rebuilding lists as SummaryItem entries. Stock value by location is the one list
 * whose headers are turned from location keys into names through the cached location repository.
 * Neither method keeps state between calls; both read only the two injected dependencies.
 */
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.DtoMapper;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions
{
    /// <summary>
    /// Each list in the result is freshly built, so changing a list on the output never alters the
    /// list on the input.
    /// </summary>
    public class SummaryModelDTOMapper : DtoMapperBase
    {
        /// <summary>
        /// Only FromDto reads this, to turn location keys in StockValueByLocation into readable
        /// names.
        /// </summary>
        private readonly CachedBusinessLocationRepository cachedBusinessLocationRepository;
        /// <summary>
        /// Used by both directions so that recent receipts are converted with the same rules as
        /// receipts elsewhere.
        /// </summary>
        private readonly ReceiptDtoMapper receiptDtoMapper;

        /// <summary>
        /// The dependencies are stored as given, with no null check; a null receipt mapper only
        /// fails once a summary with recent transactions is mapped.
        /// </summary>
        public SummaryModelDTOMapper(CachedBusinessLocationRepository cachedBusinessLocationRepository, ReceiptDtoMapper receiptDtoMapper)
        {
            this.cachedBusinessLocationRepository = cachedBusinessLocationRepository;
            this.receiptDtoMapper = receiptDtoMapper;
        }

        /// <summary>
        /// The summaryModel argument and every collection on it must be non-null, since
        /// Enumerable.Select throws on a null source. Every list comes back as a List, whatever
        /// collection type the model held. For example, a sales-by-day entry ("Mon", 200) becomes a
        /// SummaryItemDto with header "Mon" and value 200. Each receipt in RecentTransactions is
        /// handed to receiptDtoMapper.ToDto in its original order.
        /// </summary>
        public SummaryModelDTO ToDto(SummaryModel summaryModel)
        {
            return new SummaryModelDTO
            {
                CashAtBank = summaryModel.CashAtBank,
                CashAtHand = summaryModel.CashAtHand,
                StockValueAtCost = summaryModel.StockValueAtCost,
                StockValueAtSale = summaryModel.StockValueAtSale,
                CreditorCount = summaryModel.CreditorCount,
                CustomerCount = summaryModel.CustomerCount,
                CustomerDeposits = summaryModel.CustomerDeposits,
                ItemsCount = summaryModel.ItemsCount,
                PendingSales = summaryModel.PendingSales,
                ThisMonthSales = summaryModel.ThisMonthSales,
                ThisWeekSales = summaryModel.ThisWeekSales,
                ThisYearSales = summaryModel.ThisYearSales,
                TodayCollections = summaryModel.TodayCollections,
                TodayCredits = summaryModel.TodayCredits,
                TodayMargin = summaryModel.TodayMargin,
                TotalCash = summaryModel.TotalCash,
                TotalCredits = summaryModel.TotalCredits,
                UnpaidPurchases = summaryModel.UnpaidPurchases,
                TopPerformingProductByAmount = summaryModel.TopPerformingProductByAmount.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                RecentTransactions = summaryModel.RecentTransactions.Select(x => receiptDtoMapper.ToDto(x)).ToList(),
                StockValueByLocation = new List<IntBasedSummaryItemDto>(),
                ThisMonthSalesByDate = summaryModel.ThisMonthSalesByDate.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                ThisWeekSalesByDay = summaryModel.ThisWeekSalesByDay.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                ThisYearSalesByMonth = summaryModel.ThisYearSalesByMonth.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                TodaySalesByLocation = summaryModel.TodaySalesByLocation.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                TopPerformingCustomer = summaryModel.TopPerformingCustomer.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                TopPerformingday = summaryModel.TopPerformingday.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                TopPerformingExpense = summaryModel.TopPerformingExpense.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                TopPerformingHour = summaryModel.TopPerformingHour.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                TopPerformingMonth = summaryModel.TopPerformingMonth.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                TopPerformingProductByQuantity = summaryModel.TopPerformingProductByQuantity.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                TopPerformingProductGroup = summaryModel.TopPerformingProductGroup.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList(),
                TopPerformingSalesperson = summaryModel.TopPerformingSalesperson.Select(x => new SummaryItemDto(x.Header, x.Value)).ToList()
            };
        }

        /// <summary>
        /// The argument and every collection on it must be non-null, for the same Select reason as
        /// in ToDto. The first eight list properties set below are wrapped in ObservableCollection
        /// and the rest are plain lists, so code that subscribes to change notifications can rely
        /// on it only for those eight. For StockValueByLocation, each entry's Header is used as a
        /// key into cachedBusinessLocationRepository.AllById, and the Name found there becomes the
        /// header. For example, an entry with header 3 and value 1500 becomes a SummaryItem with
        /// the name stored under key 3 and value 1500. The lookup therefore depends on that
        /// location being present in the cache when this runs. Receipts are converted one by one
        /// through receiptDtoMapper.FromDto, keeping their order.
        /// </summary>
        public SummaryModel FromDto(SummaryModelDTO summaryModelDto)
        {
            return new SummaryModel
            {
                CashAtBank = summaryModelDto.CashAtBank,
                CashAtHand = summaryModelDto.CashAtHand,
                StockValueAtCost = summaryModelDto.StockValueAtCost,
                StockValueAtSale = summaryModelDto.StockValueAtSale,
                CreditorCount = summaryModelDto.CreditorCount,
                CustomerCount = summaryModelDto.CustomerCount,
                CustomerDeposits = summaryModelDto.CustomerDeposits,
                ItemsCount = summaryModelDto.ItemsCount,
                PendingSales = summaryModelDto.PendingSales,
                ThisMonthSales = summaryModelDto.ThisMonthSales,
                ThisWeekSales = summaryModelDto.ThisWeekSales,
                ThisYearSales = summaryModelDto.ThisYearSales,
                TodayCollections = summaryModelDto.TodayCollections,
                TodayCredits = summaryModelDto.TodayCredits,
                TodayMargin = summaryModelDto.TodayMargin,
                TotalCash = summaryModelDto.TotalCash,
                TotalCredits = summaryModelDto.TotalCredits,
                UnpaidPurchases = summaryModelDto.UnpaidPurchases,
                TopPerformingProductByAmount = new ObservableCollection<SummaryItem>(summaryModelDto.TopPerformingProductByAmount.Select(x => new SummaryItem(x.Header, x.Value))),
                RecentTransactions = new ObservableCollection<MonetaryTransactions.Receipt>(summaryModelDto.RecentTransactions.Select(x => receiptDtoMapper.FromDto(x))),
                StockValueByLocation = new ObservableCollection<SummaryItem>(summaryModelDto.StockValueByLocation.Select(x => new SummaryItem(cachedBusinessLocationRepository.AllById[x.Header].Name, x.Value))),
                ThisMonthSalesByDate = new ObservableCollection<SummaryItem>(summaryModelDto.ThisMonthSalesByDate.Select(x => new SummaryItem(x.Header, x.Value))),
                ThisWeekSalesByDay = new ObservableCollection<SummaryItem>(summaryModelDto.ThisWeekSalesByDay.Select(x => new SummaryItem(x.Header, x.Value))),
                ThisYearSalesByMonth = new ObservableCollection<SummaryItem>(summaryModelDto.ThisYearSalesByMonth.Select(x => new SummaryItem(x.Header, x.Value))),
                TodaySalesByLocation = new ObservableCollection<SummaryItem>(summaryModelDto.TodaySalesByLocation.Select(x => new SummaryItem(x.Header, x.Value))),
                TopPerformingCustomer = summaryModelDto.TopPerformingCustomer.Select(x => new SummaryItem(x.Header, x.Value)).ToList(),
                TopPerformingday = summaryModelDto.TopPerformingday.Select(x => new SummaryItem(x.Header, x.Value)).ToList(),
                TopPerformingExpense = summaryModelDto.TopPerformingExpense.Select(x => new SummaryItem(x.Header, x.Value)).ToList(),
                TopPerformingHour = summaryModelDto.TopPerformingHour.Select(x => new SummaryItem(x.Header, x.Value)).ToList(),
                TopPerformingMonth = summaryModelDto.TopPerformingMonth.Select(x => new SummaryItem(x.Header, x.Value)).ToList(),
                TopPerformingProductByQuantity = summaryModelDto.TopPerformingProductByQuantity.Select(x => new SummaryItem(x.Header, x.Value)).ToList(),
                TopPerformingProductGroup = summaryModelDto.TopPerformingProductGroup.Select(x => new SummaryItem(x.Header, x.Value)).ToList(),
                TopPerformingSalesperson = summaryModelDto.TopPerformingSalesperson.Select(x => new SummaryItem(x.Header, x.Value)).ToList()
            };
        }
    }
}
