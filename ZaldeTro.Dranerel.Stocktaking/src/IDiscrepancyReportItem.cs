/*
 * Read-only view of one discrepancy line, which StockDiscrepancyReport sums to get its net cost
 * and sale differences.
 */
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.Stocktaking;
public interface IDiscrepancyReportItem
{
    Inventory.Inventory InventoryItem { get; }
    decimal ActualStockBalance { get; }
    decimal DifferenceInQuantity { get; }
    decimal DifferenceInTotalCost { get; }
    decimal DifferenceInTotalPrice { get; }
}
