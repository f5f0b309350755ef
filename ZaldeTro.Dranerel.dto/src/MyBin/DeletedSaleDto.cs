using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.dto.MyBin;

/// <summary>
/// A sale as held in the bin, plus the deleter and time. The full constructor sets Party to the customer's name.
/// </summary>
public class DeletedSaleDto : SaleDto
{
    public string DeletedByName { get; set; } = string.Empty;
    public int DeletedByID { get; set; }
    public DateTime DeletedOn { get; set; }
    public string Party { get; set; } = string.Empty;
    public string TypeName => TypeInfo.ShortName;


    public DeletedSaleDto()
    {
    }

    /// <summary>
    /// Unlike the other bin types, the session ID comes before the deletion arguments here.
    /// </summary>
    public DeletedSaleDto(int clientId, string clientName, int createdBy, int location, int sessionId, string deletedByName, int deletedByID, DateTime deletedOn) : base(clientId, clientName, createdBy, location, sessionId)
    {
        DeletedByName = deletedByName;
        DeletedByID = deletedByID;
        DeletedOn = deletedOn;
        Party = clientName;
    }
}
