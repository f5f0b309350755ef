/*
 * Turns a lightweight transaction reference (a type name plus an ID) into the full domain entity.
 * Each method compares TypeName by exact, case-sensitive string equality, loads the record by ID
 * from the matching repository and converts it with ToEntity. The repositories are injected once
 * and reused by every method. The inventory and monetary methods each accept a fixed group of
 * names, while each type-specific method accepts one name. Any other name returns null before any
 * repository is called.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using MelveRo.DataAccess;

namespace MelveRo
{
    public class MinimalBusinessTransactionExtension
    {
        private readonly ISaleRepository saleRepository;
        private readonly IReturnsInRepository returnsInRepository;
        private readonly IPurchaseRepository purchaseRepository;
        private readonly IPurchaseOrderRepository purchaseOrderRepository;
        private readonly IReceiptRepository receiptRepository;
        private readonly ICustomerPaymentRepository customerPaymentRepository;
        private readonly ISupplierPaymentRepository supplierPaymentRepository;
        private readonly IExpensePaymentRepository expensePaymentRepository;
        private readonly ICashTransferRepository cashTransferRepository;

        /// <summary>
        /// Each repository is stored as given, so one passed as null only fails when a method
        /// dispatches to it.
        /// </summary>
        public MinimalBusinessTransactionExtension(ISaleRepository saleRepository, IReturnsInRepository returnsInRepository, IPurchaseRepository purchaseRepository, IPurchaseOrderRepository purchaseOrderRepository, IReceiptRepository receiptRepository, ICustomerPaymentRepository customerPaymentRepository, ISupplierPaymentRepository supplierPaymentRepository, IExpensePaymentRepository expensePaymentRepository, ICashTransferRepository cashTransferRepository)
        {
            this.saleRepository = saleRepository;
            this.returnsInRepository = returnsInRepository;
            this.purchaseRepository = purchaseRepository;
            this.purchaseOrderRepository = purchaseOrderRepository;
            this.receiptRepository = receiptRepository;
            this.customerPaymentRepository = customerPaymentRepository;
            this.supplierPaymentRepository = supplierPaymentRepository;
            this.expensePaymentRepository = expensePaymentRepository;
            this.cashTransferRepository = cashTransferRepository;
        }

        /// <summary>
        /// Covers only "Sale", "Returns In" and "Purchase". For example, "sale", "Sale " or
        /// "Purchase Order" all fall through to null here.
        /// </summary>
        public async Task<InventoryTransaction?> ToInventoryTransactionAsync(MinimalBusinessTransaction transaction)
        {
            if (transaction.TypeName == "Sale")
                return (await saleRepository.RetrieveAsync(transaction.ID)).ToEntity();
            if (transaction.TypeName == "Returns In")
                return (await returnsInRepository.RetrieveAsync(transaction.ID)).ToEntity();
            if (transaction.TypeName == "Purchase")
                return (await purchaseRepository.RetrieveAsync(transaction.ID)).ToEntity();
            return null;
        }

        /// <summary>
        /// Covers five names, and none of them overlaps the inventory names. A given reference
        /// therefore resolves through at most one of the two grouping methods.
        /// </summary>
        public async Task<MonetaryTransaction?> ToMonetaryTransactionAsync(MinimalBusinessTransaction transaction)
        {
            if (transaction.TypeName == "Receipt")
                return (await receiptRepository.RetrieveAsync(transaction.ID)).ToEntity();
            if (transaction.TypeName == "Customer Payment")
                return (await customerPaymentRepository.RetrieveAsync(transaction.ID)).ToEntity();
            if (transaction.TypeName == "Supplier Payment")
                return (await supplierPaymentRepository.RetrieveAsync(transaction.ID)).ToEntity();
            if (transaction.TypeName == "Expense Payment")
                return (await expensePaymentRepository.RetrieveAsync(transaction.ID)).ToEntity();
            if (transaction.TypeName == "Cash Transfer")
                return (await cashTransferRepository.RetrieveAsync(transaction.ID)).ToEntity();
            return null;
        }

        /// <summary>
        /// A reference of any other type yields null rather than an error, so callers can use the
        /// null result as a type test.
        /// </summary>
        public async Task<Sale?> ToSaleTransactionAsync(MinimalBusinessTransaction transaction)
        {
            if (transaction.TypeName == "Sale")
                return (await saleRepository.RetrieveAsync(transaction.ID)).ToEntity();
            return null;
        }

        public async Task<ReturnsIn?> ToReturnsInTransactionAsync(MinimalBusinessTransaction transaction)
        {
            if (transaction.TypeName == "Returns In")
                return (await returnsInRepository.RetrieveAsync(transaction.ID)).ToEntity();
            return null;
        }

        public async Task<Purchase?> ToPurchaseTransactionAsync(MinimalBusinessTransaction transaction)
        {
            if (transaction.TypeName == "Purchase")
                return (await purchaseRepository.RetrieveAsync(transaction.ID)).ToEntity();
            return null;
        }

        /// <summary>
        /// "Purchase Order" is accepted only here, because neither grouping method lists it.
        /// </summary>
        public async Task<PurchaseOrder?> ToPurchaseOrderTransactionAsync(MinimalBusinessTransaction transaction)
        {
            if (transaction.TypeName == "Purchase Order")
                return (await purchaseOrderRepository.RetrieveAsync(transaction.ID)).ToEntity();
            return null;
        }
    }
}
