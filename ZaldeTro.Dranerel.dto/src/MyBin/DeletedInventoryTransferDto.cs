using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.dto.MyBin;

/// <summary>
/// A transfer as held in the bin, plus who deleted it and when. The Recycle Bin sets Party.
/// </summary>
public class DeletedInventoryTransferDto : InventoryTransferDto
{
    public string DeletedByName { get; set; } = string.Empty;
    public int DeletedByID { get; set; }
    public DateTime DeletedOn { get; set; }
    public string Party { get; set; } = string.Empty;
    public string TypeName => TypeInfo.ShortName;

    public DeletedInventoryTransferDto()
    {
    }
    /// <summary>
    /// The transfer fields go to the base constructor, and the deletion fields are assigned after
    /// it runs.
    /// </summary>
    public DeletedInventoryTransferDto(int fromlocationId, int toLocationId, int createdBy, int location, string deletedByName, int deletedByID, DateTime deletedOn, int sessionId)
        : base(fromlocationId, toLocationId, createdBy, location, sessionId)
    {
        DeletedByName = deletedByName;
        DeletedByID = deletedByID;
        DeletedOn = deletedOn;
    }
}
