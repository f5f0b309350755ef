using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.dto.MyBin;

/// <summary>
/// A purchase as held in the bin, plus who deleted it and when. The full constructor sets Party to the supplier's name.
/// </summary>
public class DeletedPurchaseDto : PurchaseDto
{
    public string DeletedByName { get; set; } = string.Empty;
    public int DeletedByID { get; set; }
    public DateTime DeletedOn { get; set; }
    public string Party { get; set; } = string.Empty;
    public string TypeName => TypeInfo.ShortName;

    public DeletedPurchaseDto() : base()
    {
    }

    /// <summary>
    /// The supplier and session go to the base constructor, and the deletion fields are assigned
    /// after it runs.
    /// </summary>
    public DeletedPurchaseDto(int supplierId, string supplierName, int createdBy, int location, string deletedByName, int deletedByID, DateTime deletedOn, int sessionid)
        : base(supplierId, supplierName, createdBy, location, sessionid)
    {
        DeletedByName = deletedByName;
        DeletedByID = deletedByID;
        DeletedOn = deletedOn;
        Party = supplierName;
    }
}
