using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.dto.MyBin;

/// <summary>
/// A write-off as held in the bin, built on AdjustmentDto. The Recycle Bin sets Party.
/// </summary>
public class DeletedWriteOffDto : AdjustmentDto
{
    public string DeletedByName { get; set; } = string.Empty;
    public int DeletedByID { get; set; }
    public DateTime DeletedOn { get; set; }
    public string Party { get; set; } = string.Empty;
    public string TypeName => TypeInfo.ShortName;

    public DeletedWriteOffDto()
    {
    }
    /// <summary>
    /// The expense ID goes to the base constructor, and the deletion fields are assigned
    /// afterwards.
    /// </summary>
    public DeletedWriteOffDto(int expenseId, int createdBy, int location, string deletedByName, int deletedByID, DateTime deletedOn, int sessionId)
        : base(expenseId, createdBy, location, sessionId)
    {
        DeletedByName = deletedByName;
        DeletedByID = deletedByID;
        DeletedOn = deletedOn;
    }
}
