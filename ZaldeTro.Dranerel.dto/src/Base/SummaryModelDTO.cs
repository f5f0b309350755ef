/*
 * Aggregates summary figures: sales totals for year, month and week, pending sales, cash
 * positions, counts, stock valuations, unpaid purchases, credits, deposits and margin. It also
 * holds label-value lists of SummaryItemDto and IntBasedSummaryItemDto and a list of recent
 * ReceiptDto records. Every numeric member starts at zero and every list starts empty, so a
 * consumer can read any member without null checks even if it was never filled. The class only
 * stores values; the order and length of each list are set by whoever fills it.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using System.Collections.Generic;

namespace ZaldeTro.Dranerel.dto.Base
{
    public class SummaryModelDTO
    {

        public decimal ThisYearSales { get; set; } = 0;
        public decimal TotalCash { get; set; } = 0;
        public decimal CashAtHand { get; set; } = 0;
        public decimal CashAtBank { get; set; } = 0;

        public decimal ThisMonthSales { get; set; } = 0;

        public decimal ThisWeekSales { get; set; } = 0;
        public decimal PendingSales { get; set; } = 0;
        //Count
        public int ItemsCount { get; set; } = 0;
        /// <summary>
        /// Counts are ints, while all money and stock figures are decimals.
        /// </summary>
        public int CustomerCount { get; set; } = 0;
        public int CreditorCount { get; set; } = 0;
        public decimal StockValueAtCost { get; set; } = 0;
        public decimal StockValueAtSale { get; set; } = 0;
        public decimal UnpaidPurchases { get; set; } = 0;
        public decimal TodayCollections { get; set; } = 0;
        public decimal TodayCredits { get; set; } = 0;
        public decimal TotalCredits { get; set; } = 0;
        public decimal CustomerDeposits { get; set; } = 0;
      
        public decimal TodayMargin { get; set; } = 0;

        /// <summary>
        /// StockValueByLocation uses the integer-keyed pair, so its headers are numbers.
        /// TodaySalesByLocation uses string headers instead, and code reading both must handle the
        /// two key types separately.
        /// </summary>
        public List<IntBasedSummaryItemDto> StockValueByLocation { get; set; } = new List<IntBasedSummaryItemDto>();
        public List<SummaryItemDto> TodaySalesByLocation { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> ThisWeekSalesByDay { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> ThisMonthSalesByDate { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> ThisYearSalesByMonth { get; set; } = new List<SummaryItemDto>();
        /// <summary>
        /// Each TopPerforming list holds label-value pairs. Nothing here limits how many entries it
        /// has or sorts them.
        /// </summary>
        public List<SummaryItemDto> TopPerformingHour { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> TopPerformingday { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> TopPerformingMonth { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> TopPerformingProductByQuantity { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> TopPerformingProductByAmount { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> TopPerformingProductGroup { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> TopPerformingSalesperson { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> TopPerformingExpense { get; set; } = new List<SummaryItemDto>();
        public List<SummaryItemDto> TopPerformingCustomer { get; set; } = new List<SummaryItemDto>();

        /// <summary>
        /// Recent transactions are ReceiptDto objects from the monetary transactions namespace
        /// rather than summary pairs.
        /// </summary>
        public List<ReceiptDto> RecentTransactions {get;set;} = new List<ReceiptDto>();
        
        
    }
}
