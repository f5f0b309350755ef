/*
 * Plain data holders for an inventory consumption report. A header object carries period-wide
 * figures: the best and least performing item names, item count, consumption value, profit, loss
 * and markup. A sequence of per-item rows carries the unit, quantity, average price and total for
 * each item. Neither type computes anything, and string properties start empty and ReportItems
 * starts as an empty collection, so readers need no null checks.
 */
using System;
using System.Collections.Generic;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.Application
{
    public class InventoryConsumptionReport
    {
        public TimeSpan ReportPeriod { get; set; }
        public string BestPerformingItem { get; set; } = string.Empty;
        public string LeastPerformingItem { get; set; } = string.Empty;
        public int TotalNumberOfItems { get; set; }
        public decimal TotalConsumptionValue { get; set; }
        public decimal ProfitIfAny { get; set; }
        public decimal LossIfAny { get; set; }
        public decimal AverageMarkupIfAny { get; set; }
        public IEnumerable<InventoryConsumptionDataItem> ReportItems { get; set; } = [];
    }

    public class InventoryConsumptionDataItem
    {
        public string Name { get; set; } = string.Empty;
        public string UnitOfSale { get; set; } = string.Empty;
        public decimal Quantity { get; set; }
        public decimal AveragePrice { get; set; }
        public decimal Total { get; set; }
    }
}
