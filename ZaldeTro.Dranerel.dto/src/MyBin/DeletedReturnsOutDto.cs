using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.dto.MyBin;

/// <summary>
/// A returns-out document as held in the bin, plus the deleter and time. The Recycle Bin sets
/// Party.
/// </summary>
public class DeletedReturnsOutDto : ReturnsOutDto
{
    public string DeletedByName { get; set; } = string.Empty;
    public int DeletedByID { get; set; }
    public DateTime DeletedOn { get; set; }
    public string Party { get; set; } = string.Empty;
    public string TypeName => TypeInfo.ShortName;

    public DeletedReturnsOutDto()
    {
    }
    /// <summary>
    /// The base constructor runs first, and the deletion fields are assigned afterwards.
    /// </summary>
    public DeletedReturnsOutDto(int supplierId, int createdBy, int location, string deletedByName, int deletedByID, DateTime deletedOn, int sessionId)
        : base(supplierId, createdBy, location, sessionId)
    {
        DeletedByName = deletedByName;
        DeletedByID = deletedByID;
        DeletedOn = deletedOn;
    }
}
