/*
 * Builds a store issue voucher with type code SIV that sends stock to a destination ID. Both
 * constructors set the same TypeInfo and stamp TransactionDate with the local time, and the second
 * also records the user, location and session.
 */
namespace ZaldeTro.Dranerel.dto.Transactions.Inventory;

public class SivDto : InventoryTransactionDto
{
    public int DestinationID { get; set; } = 0;
    public int Status { get; set; } = 0;

    public SivDto()
    {
        TypeInfo = new Base.TransactionTypeInfoDto(name: "Store Issue Voucher", description: "Store Issue Voucher", typeCode: "SIV");
        TransactionDate = DateTime.Now;
    }

    /// <summary>
    /// Sets TypeInfo itself instead of chaining to the parameterless constructor, so the two must
    /// be kept alike.
    /// </summary>
    public SivDto(int destination, int createdBy, int location, int sessionId)
    {
        TypeInfo = new Base.TransactionTypeInfoDto(name: "Store Issue Voucher", description: "Store Issue Voucher", typeCode: "SIV");
        DestinationID = destination;
        AssociatedUser = createdBy;
        LocationId = location;
        SessionId = sessionId;
        TransactionDate = DateTime.Now;
    }
}
