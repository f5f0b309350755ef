/*
 * Builds a returns-out transaction against a supplier on top of InventoryTransactionDto, with type
 * code RTO. Both constructors set the same TypeInfo and stamp TransactionDate with the local time.
 * Balance is TotalAmount minus AmountPaid: 500 minus 200 gives 300, and the result goes negative
 * if more than the total is paid.
 */
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.dto.Transactions.Inventory;

public class ReturnsOutDto : InventoryTransactionDto
{
    public int Status { get; set; } = 0;
    public int SupplierId { get; set; } = 0;
    public decimal AmountPaid { get; set; }
    public decimal Balance => TotalAmount - AmountPaid;
    public int ReferencePurchase { get; set; } = 0;

    public ReturnsOutDto()
    {
        TypeInfo = new TransactionTypeInfoDto(name: "Returns Out", description: "Returns Out", typeCode: "RTO");
        TransactionDate = DateTime.Now;
    }
    /// <summary>
    /// Builds TypeInfo again instead of chaining to the parameterless constructor, so a change to
    /// the name or code must be made in both places.
    /// </summary>
    public ReturnsOutDto(int supplierId, int createdBy, int location, int sessionId)
    {
        TypeInfo = new TransactionTypeInfoDto(name: "Returns Out", description: "Returns Out", typeCode: "RTO");
        SupplierId = supplierId;
        AssociatedUser = createdBy;
        LocationId = location;
        SessionId = sessionId;
        TransactionDate = DateTime.Now;
    }
}
