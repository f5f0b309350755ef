/*
 * Models a sales invoice with type code INV for a customer, using the CartItems it inherits from
 * InventoryTransactionDto. Balance, Profit and CopayerCharges are recomputed on every read.
 * CopayerCharges uses the per-line copayer amounts and falls back to a stored value only when no
 * line has a copayer applied.
 */
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.dto.Transactions.Inventory;

public class SaleDto : InventoryTransactionDto
{
    public int Status { get; set; } = 0;
    public int CustomerId { get; set; } = 0;
    public string CustomerName { get; set; } = string.Empty;
    public DateTime DueDate { get; set; }
    public decimal AmountPaid { get; set; }
    public decimal VatAmount { get; set; }
    public decimal VatInclusiveTotal { get; set; }
    public decimal Balance => TotalAmount - AmountPaid;
    /// <summary>
    /// Subtracts the summed line costs from the total: a TotalAmount of 1000 with line costs of 400
    /// and 250 gives 350.
    /// </summary>
    public decimal Profit => TotalAmount - CartItems.Sum(x => x.TotalCost);
    public decimal CopayerCharges
    {
        // Once any line has an AppliedCopayerId, the sum runs over every line. For example, 3
        // units at 20 plus 2 units at 0 gives 60, and the stored fallback value is then ignored.
        get => CartItems.Any(line => line.AppliedCopayerId.HasValue)
            ? CartItems.Sum(line => line.CopayerUnitAmount * line.Quantity)
            : legacyCopayerCharges;
        // The setter only stores the fallback, so after a set, a read can return a different
        // number if any line has a copayer.
        set => legacyCopayerCharges = value;
    }
    private decimal legacyCopayerCharges;

    public SaleDto()
    {
        TypeInfo = new TransactionTypeInfoDto(name: "Sales Invoice", description: "Sale", typeCode: "INV");
        TransactionDate = DateTime.Now;
    }
    public SaleDto(int clientId, string clientName, int createdBy, int location, int sessionId)
    {
        TypeInfo = new TransactionTypeInfoDto(name: "Sales Invoice", description: "Sale", typeCode: "INV");
        CustomerId = clientId;
        CustomerName = clientName;
        AssociatedUser = createdBy;
        LocationId = location;
        SessionId = sessionId;
        TransactionDate = DateTime.Now;
    }
}
