namespace ZaldeTro.Dranerel.dto.Stocktaking;

/// <summary>
/// One line of a discrepancy report. Quantities and values are decimals, so fractional stock
/// differences can be expressed.
/// </summary>
public class DiscrepancyReportItemDto
{
    // The ID of the inventory item.
    public int InventoryItemId { get; set; }

    // The actual stock balance recorded during the stock take.
    public decimal ActualStockBalance { get; set; }

    // The difference in quantity between the stock take and current stock levels.
    public decimal DifferenceInQuantity { get; set; }

    // The difference in total cost value (in currency units).
    public decimal DifferenceInTotalCost { get; set; }

    // The difference in total selling price value.
    public decimal DifferenceInTotalPrice { get; set; }
}
