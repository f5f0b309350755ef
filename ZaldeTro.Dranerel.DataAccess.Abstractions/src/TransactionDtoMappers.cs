/*
 * Bundles the fifteen transaction DTO mappers, inventory and monetary alike, into one object, so a
 * caller can take a single argument instead of fifteen. The constructor only stores each argument
 * in the matching get-only property. There are no checks, so a null passed in comes back out of
 * that property. Once the object is built, its set of mappers cannot be swapped.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions;

public class TransactionDtoMappers
{
    /// <summary>
    /// Every parameter has its own mapper type, so passing two of them in the wrong order does not
    /// compile.
    /// </summary>
    public TransactionDtoMappers(
        SaleDtoMapper sale,
        PurchaseDtoMapper purchase,
        ReturnsInDtoMapper returnsIn,
        ReturnsOutDtoMapper returnsOut,
        AdjustmentDtoMapper adjustment,
        InventoryTransferDtoMapper inventoryTransfer,
        PurchaseOrderDtoMapper purchaseOrder,
        SivDtoMapper siv,
        SrvDtoMapper srv,
        RequisitionDtoMapper requisition,
        ReceiptDtoMapper receipt,
        CashTransferDtoMapper cashTransfer,
        CustomerPaymentDtoMapper customerPayment,
        SupplierPaymentDtoMapper supplierPayment,
        ExpensePaymentDtoMapper expensePayment)
    {
        Sale = sale;
        Purchase = purchase;
        ReturnsIn = returnsIn;
        ReturnsOut = returnsOut;
        Adjustment = adjustment;
        InventoryTransfer = inventoryTransfer;
        PurchaseOrder = purchaseOrder;
        Siv = siv;
        Srv = srv;
        Requisition = requisition;
        Receipt = receipt;
        CashTransfer = cashTransfer;
        CustomerPayment = customerPayment;
        SupplierPayment = supplierPayment;
        ExpensePayment = expensePayment;
    }

    /// <summary>
    /// None of these properties has a setter, so every reader shares the exact instances given to
    /// the constructor.
    /// </summary>
    public SaleDtoMapper Sale { get; }
    public PurchaseDtoMapper Purchase { get; }
    public ReturnsInDtoMapper ReturnsIn { get; }
    public ReturnsOutDtoMapper ReturnsOut { get; }
    public AdjustmentDtoMapper Adjustment { get; }
    public InventoryTransferDtoMapper InventoryTransfer { get; }
    public PurchaseOrderDtoMapper PurchaseOrder { get; }
    public SivDtoMapper Siv { get; }
    public SrvDtoMapper Srv { get; }
    public RequisitionDtoMapper Requisition { get; }
    public ReceiptDtoMapper Receipt { get; }
    public CashTransferDtoMapper CashTransfer { get; }
    public CustomerPaymentDtoMapper CustomerPayment { get; }
    public SupplierPaymentDtoMapper SupplierPayment { get; }
    public ExpensePaymentDtoMapper ExpensePayment { get; }
}
