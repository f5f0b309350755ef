/*
 * Flattens domain objects into plain settable properties for data binding, with each class reading
 * selected values from a user, a stock item or a discrepancy report item once, in its constructor.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.Stocktaking;
using ZaldeTro.Dranerel.Transactions;

namespace MelveRo.Controls
{
    public class BindableParticipant
    {
        public string Name { get; set; }

        public BindableParticipant(ApplicationUser usr)
        {
            Name = usr.Name;
        }
    }

    public class BindableStockItem
    {
        public string Name { get; set; }
        public DateTime Expiry { get; set; }
        public decimal Quantity { get; set; }
        public decimal Value { get; set; }

        /// <summary>
        /// The values are read only here, so later changes to the source item do not reach these
        /// properties.
        /// </summary>
        public BindableStockItem(StockItem itm)
        {
            Name = itm.InventoryItem.Name;
            Expiry = itm.ExpiryDate;
            Quantity = itm.Quantity;
            Value = itm.TotalPrice;
        }
    }

    public class BindableStockReportItem
    {
        public string Name { get; set; }
        public decimal Expected { get; set; }
        public decimal Actual { get; set; }
        public decimal Discrepancy { get; set; }
        public decimal ValueAtCost { get; set; }
        public decimal ValueAtPrice { get; set; }

        public BindableStockReportItem(IDiscrepancyReportItem itm)
        {
            Name = itm.InventoryItem.Name;
            // Expected is taken from the linked inventory item's quantity on hand, while Actual
            // and the three difference figures come from the report item itself.
            Expected = itm.InventoryItem.QuantityOnHand;
            Actual = itm.ActualStockBalance;
            Discrepancy = itm.DifferenceInQuantity;
            ValueAtCost = itm.DifferenceInTotalCost;
            ValueAtPrice = itm.DifferenceInTotalPrice;
        }
    }
}
