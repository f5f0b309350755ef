/*
 * Holds one line of a stock discrepancy report: an inventory item, the quantity actually counted,
 * and the quantity, cost and price gaps against the recorded stock.
 */
using System;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.Stocktaking;
public class DiscrepancyReportItem : IDiscrepancyReportItem

{

    public Inventory.Inventory InventoryItem { get; }
    public decimal ActualStockBalance { get; }
    public decimal DifferenceInQuantity { get; }
    public decimal DifferenceInTotalCost { get; }
    public decimal DifferenceInTotalPrice { get; }

    /// <summary>
    /// Derives each gap as counted minus recorded, so a negative value means a shortfall; e.g.
    /// QuantityOnHand 10, counted 7 and UnitCost 2.50 give -3 and -7.50.
    /// </summary>
    public DiscrepancyReportItem(Inventory.Inventory item, decimal actualQuantity)
    {
        InventoryItem = item ?? throw new ArgumentNullException(nameof(item));
        ActualStockBalance = actualQuantity;
        DifferenceInQuantity = actualQuantity - item.QuantityOnHand;
        DifferenceInTotalCost = DifferenceInQuantity * item.UnitCost;
        DifferenceInTotalPrice = DifferenceInQuantity * item.UnitPrice;
    }

    /// <summary>
    /// Takes the differences as given, without checking them against the item.
    /// </summary>
    public DiscrepancyReportItem(Inventory.Inventory item, decimal actualQuantity, decimal differenceInQuantity, decimal differenceInTotalCost, decimal differenceInTotalPrice)
    {
        InventoryItem = item ?? throw new ArgumentNullException(nameof(item));
        ActualStockBalance = actualQuantity;
        DifferenceInQuantity = differenceInQuantity;
        DifferenceInTotalCost = differenceInTotalCost;
        DifferenceInTotalPrice = differenceInTotalPrice;
    }
}
