using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.dto.MyBin;

/// <summary>
/// A purchase order as held in the bin, plus who deleted it and when. The Recycle Bin sets
/// Party.
/// </summary>
public class DeletedPurchaseOrderDto : PurchaseOrderDto
{
    public string DeletedByName { get; set; } = string.Empty;
    public string Party { get; set; } = string.Empty;
    public string TypeName => TypeInfo.ShortName;
    public int DeletedByID { get; set; }
    public DateTime DeletedOn { get; set; }

    public DeletedPurchaseOrderDto()
    {
    }
    /// <summary>
    /// The base constructor runs first, and the deletion fields are assigned after it.
    /// </summary>
    public DeletedPurchaseOrderDto(int supplierId, int createdBy, int location, string deletedByName, int deletedByID, DateTime deletedOn, int sessionId)
        : base(supplierId, createdBy, location, sessionId)
    {
        DeletedByName = deletedByName;
        DeletedByID = deletedByID;
        DeletedOn = deletedOn;
    }
}
