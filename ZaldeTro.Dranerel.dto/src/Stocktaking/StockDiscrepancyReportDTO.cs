namespace ZaldeTro.Dranerel.dto.Stocktaking;

/// <summary>
/// StockTake has no initializer and is null until assigned. ReportItems starts as an empty list.
/// </summary>
public class StockDiscrepancyReportDTO
{
    // The unique identifier for this discrepancy report.
    public int ID { get; set; }


    // The name or identifier of the stock supervisor.
    public string StockSupervisor { get; set; } = string.Empty;

    // The date when the stock record was performed.
    public DateTime StockDate { get; set; }

    // The date when this report was generated.
    public DateTime ReportDate { get; set; }

    // Reference to the stock take document.
    public StockTakeDocumentDTO StockTake { get; set; }
    
    // List of items that have discrepancies.
    public List<DiscrepancyReportItemDto> ReportItems { get; set; } = new List<DiscrepancyReportItemDto>();
}
