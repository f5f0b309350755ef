namespace ZaldeTro.Dranerel.dto.Stocktaking;

/// <summary>
/// One counted line of a stock take.
/// </summary>
public class StockItemDto
{
    public int InventoryItemId { get; set; }
    public decimal Quantity { get; set; }
    public int CountedById { get; set; }
    public DateTime ExpiryDate { get; set; }
    public decimal CostPrice { get; set; }
    public decimal SellingPrice { get; set; }
}
