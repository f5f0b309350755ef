/*
 * Builds a store receipt voucher with type code SRV whose source is free text. Both constructors
 * set the same TypeInfo and stamp TransactionDate with the local time, and the second also records
 * the user, location and session.
 */
namespace ZaldeTro.Dranerel.dto.Transactions.Inventory;

public class SrvDto : InventoryTransactionDto
{
    public string Source { get; set; } = string.Empty;
    public int Status { get; set; } = 0;

    public SrvDto()
    {
        TypeInfo = new Base.TransactionTypeInfoDto(name: "Store Receipt Voucher", description: "Store Receipt Voucher", typeCode: "SRV");
        TransactionDate = DateTime.Now;
    }
    /// <summary>
    /// Sets TypeInfo itself instead of chaining to the parameterless constructor, so the two must
    /// be kept alike.
    /// </summary>
    public SrvDto(string source, int createdBy, int location, int sessionId)
    {
        TypeInfo = new Base.TransactionTypeInfoDto(name: "Store Receipt Voucher", description: "Store Receipt Voucher", typeCode: "SRV");
        Source = source;
        AssociatedUser = createdBy;
        LocationId = location;
        SessionId = sessionId;
        TransactionDate = DateTime.Now;
    }
}
