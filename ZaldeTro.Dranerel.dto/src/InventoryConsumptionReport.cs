/*
 * Shapes an inventory consumption report as a header of period length, item count, value and
 * profit figures, plus one row per item giving quantity, average price, total and unit of sale. No
 * field is computed from another here.
 */
using System;
using System.Collections.Generic;

namespace ZaldeTro.Dranerel.dto
{
    public class InventoryConsumptionReport
    {
        public TimeSpan ReportPeriod { get; set; }
        public int TotalNumberOfItems { get; set; }
        public decimal TotalConsumptionValue { get; set; }
        /// <summary>
        /// Starts as an empty array, so callers can enumerate it without a null check.
        /// </summary>
        public IEnumerable<InventoryConsumptionDataItem> ReportItems { get; set; } = Array.Empty<InventoryConsumptionDataItem>();
        public string BestPerformingItem { get; set; } = string.Empty;
        public string LeastPerformingItem { get; set; } = string.Empty;
        public decimal ProfitIfAny { get; set; }
        public decimal LossIfAny { get; set; }
        public decimal AverageMarkupIfAny { get; set; }
    }

    public class InventoryConsumptionDataItem
    {
        public string Name { get; set; } = string.Empty;
        public decimal Quantity { get; set; }
        public decimal AveragePrice { get; set; }
        public decimal Total { get; set; }
        public string UnitOfSale { get; set; } = string.Empty;
    }
}
