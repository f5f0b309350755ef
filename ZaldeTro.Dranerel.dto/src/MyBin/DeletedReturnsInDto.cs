using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.dto.MyBin;

/// <summary>
/// A returns-in document as held in the bin, plus who deleted it and when. The full constructor sets
/// Party to the customer's name.
/// </summary>
public class DeletedReturnsInDto : ReturnsInDto
{
    public string DeletedByName { get; set; } = string.Empty;
    public int DeletedByID { get; set; }
    public DateTime DeletedOn { get; set; }
    public string Party { get; set; } = string.Empty;
    public string TypeName => TypeInfo.ShortName;

    public DeletedReturnsInDto() : base()
    {
    }

    /// <summary>
    /// The client fields go to the base constructor, and the deletion fields are assigned
    /// afterwards.
    /// </summary>
    public DeletedReturnsInDto(int clientId, string clientName, int createdBy, int location, string deletedByName, int deletedByID, DateTime deletedOn, int sessionId)
        : base(clientId, clientName, createdBy, location, sessionId)
    {
        DeletedByName = deletedByName;
        DeletedByID = deletedByID;
        DeletedOn = deletedOn;
        Party = clientName;
    }
}
