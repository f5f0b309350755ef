namespace ZaldeTro.Dranerel.dto.Stocktaking;

/// <summary>
/// The two totals are stored values, not computed from Items, so they must be set alongside the
/// list to stay consistent. Participants are held as IDs only, and both lists start empty.
/// </summary>
public class StockTakeDocumentDTO
{

    // The unique identifier of the stock take document.
    public int ID { get; set; }

    // The name or code of the stock supervisor responsible for the stock take.
    public string Supervisor { get; set; } = string.Empty;

    // The date when the stock take was performed.
    public DateTime StockDate { get; set; }

    // The date when this document was created or recorded.
    public DateTime DocumentDate { get; set; }

    // The user ID of the person who created this stock take document.
    public int CreatedBy { get; set; }

    // The list of participant IDs for the stock take.
    public List<int> ParticipantIds { get; set; } = new List<int>();

    // The list of items that are part of this stock take.
    public List<StockItemDto> Items { get; set; } = new List<StockItemDto>();

    // The total value of all inventory at cost price.
    public decimal TotalValueAtCost { get; set; }

    // The total value of all inventory at sale/selling price.
    public decimal TotalValueAtSale { get; set; }
}
