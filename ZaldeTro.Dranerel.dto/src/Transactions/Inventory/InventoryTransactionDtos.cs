/*
 * Defines the stock-moving documents that share one abstract base: adjustments, transfers,
 * purchases, purchase orders, requisitions and returns in. Alongside them sit standalone report
 * and summary shapes and a recurring-sale schedule. The base holds the shared header (creator,
 * session, location, dates, total, type info, note, charges, discount) and the CartItems lines.
 * Each subclass constructor stamps its own TypeInfo with display names and a document prefix, and
 * all but the parameterless RequisitionDto one also set TransactionDate. The convenience
 * constructors copy the creator, location and session ids plus the subclass's own party, account
 * or location fields, and leave everything else to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.dto.Transactions.Inventory
{
    /// <summary>
    /// The class is abstract, so only the document subclasses below can be created. Created
    /// defaults to construction time, while TransactionDate has no initializer and relies on the
    /// subclass constructor to set it.
    /// </summary>
    public abstract class InventoryTransactionDto
    {
        public int ID { get; set; }
        public int AssociatedUser { get; set; }
        public string AssociatedUserName { get; set; } = "";
        public int SessionId { get; set; }
        public DateTime Created { get; set; } = DateTime.Now;
        public DateTime TransactionDate { get; set; }
        public int LocationId { get; set; }
        public string LocationName { get; set; } = "";
        /// <summary>
        /// Stored as set rather than derived from CartItems, OtherCharges or Discount. It is
        /// virtual so a subclass may replace it. PurchaseDto's AmountCharged and ReturnsInDto's
        /// Balance both read it.
        /// </summary>
        public virtual decimal TotalAmount { get; set; }
        public TransactionTypeInfoDto TypeInfo { get; set; }
        public string Note { get; set; }
        public decimal OtherCharges { get; set; }
        public decimal Discount { get; set; }

        /// <summary>
        /// Initialized to an empty list, so every document starts with no lines and callers can add
        /// lines without a null check.
        /// </summary>
        public List<CartItemDTO> CartItems { get; set; } = new List<CartItemDTO>();
    }

    public class AdjustmentDto : InventoryTransactionDto
    {

        public int Status { get; set; }
        public string Explanation { get; set; }
        public int ExpenseAccountId { get; set; }

        public AdjustmentDto()
        {
            // Builds the type info through an object initializer with the ADJ prefix. The second
            // constructor repeats the same values, so a change here must be made in both places.
            TypeInfo = new TransactionTypeInfoDto(){FullyQualifiedName="Inventory Adjustment",ShortName="Adjustment",Prefix="ADJ"};
            TransactionDate = DateTime.Today;
        }
        public AdjustmentDto(int expenseId, int createdBy, int location, int sessionId)
        {
            TypeInfo = new TransactionTypeInfoDto(){FullyQualifiedName="Inventory Adjustment",ShortName="Adjustment",Prefix="ADJ"};
            ExpenseAccountId = expenseId;
            AssociatedUser = createdBy;
            LocationId = location;
            SessionId = sessionId;
            // Replaces the construction-time default with DateTime.Today, so Created holds
            // midnight of the current day rather than the moment of creation.
            Created = DateTime.Today;
            TransactionDate = DateTime.Today;
        }
    }

    public class InventoryHistoryReportDto
    {
        public int NumberOfTransactions { get; set; }
        public DataTable Transactions { get; set; }

        /// <summary>
        /// NumberOfTransactions is taken as given and is not checked against the row count of
        /// transactions, which may also be null here.
        /// </summary>
        public InventoryHistoryReportDto(int numberOfTransactions, DataTable transactions)
        {
            NumberOfTransactions = numberOfTransactions;
            Transactions = transactions;
        }

        /// <summary>
        /// Gives an empty DataTable and a zero count, so code using a default report can read
        /// Transactions without a null check.
        /// </summary>
        public InventoryHistoryReportDto()
        {
            NumberOfTransactions = 0;
            Transactions = new DataTable();
        }
    }

    public class InventorySummaryDto
    {
        public int ProductCount { get; set; }
        public int BestPerformingProductId { get; set; }
        /// <summary>
        /// Both id lists default to empty arrays rather than null.
        /// </summary>
        public IEnumerable<int> ConsumedProductsIds { get; set; } = Array.Empty<int>();
        public IEnumerable<int> FeaturedProductsIds { get; set; } = Array.Empty<int>();
        public InventorySummaryDto() { }
        public int FinishedProducts { get; set; }
        public int FinishingProducts { get; set; }
        public int InventoryCount { get; set; }
        public decimal TotalValueAtCost { get; set; }
        public decimal TotalValueAtSale { get; set; }
        public int ProductGroupsCount { get; set; }
        public int ExpiredItemsCount { get; set; }
        public decimal ExpiringItemsValue { get; set; }
        public int InventoryShelfCount { get; set; }
        public decimal TotalConsumption { get; set; }
    }

    public class InventoryTransferDto : InventoryTransactionDto
    {
        public int FromLocationId { get; set; }
        public int ToLocationId { get; set; }

        public int Status { get; set; }
        public InventoryTransferDto()
        {
            TypeInfo = new TransactionTypeInfoDto(){FullyQualifiedName="Inventory Transfer",ShortName="Transfer",Prefix="INT"};
            // Transfers and purchases stamp DateTime.Now and keep the time of day, whereas
            // adjustments use DateTime.Today.
            TransactionDate = DateTime.Now;
        }
        /// <summary>
        /// LocationId is the inherited header location and is set independently of FromLocationId
        /// and ToLocationId. Nothing here requires it to match either end, or requires the two ends
        /// to differ.
        /// </summary>
        public InventoryTransferDto(int fromLocId, int toLocId, int createdBy, int location, int sessionId)
        {
            TypeInfo = new TransactionTypeInfoDto(){FullyQualifiedName="Inventory Transfer",ShortName="Transfer",Prefix="INT"};
            FromLocationId = fromLocId;
            ToLocationId = toLocId;
            AssociatedUser = createdBy;
            LocationId = location;
            SessionId = sessionId;
            TransactionDate = DateTime.Now;
        }
    }

    public class PurchaseDto : InventoryTransactionDto
    {
        public int Status { get; set; }

        public int SupplierId { get; set; }

        public DateTime DueDate { get; set; }

        public decimal AmountPaid { get; set; }

        public string ExternalReference { get; set; }

        /// <summary>
        /// TotalAmount already has the discount taken off, e.g. total 90 (after a discount of 10)
        /// and 50 paid give balance 40.
        /// </summary>
        public decimal Balance => AmountCharged - AmountPaid;

        /// <summary>
        /// Reads TotalAmount on each access, so Balance follows any later change to the total.
        /// </summary>
        public decimal AmountCharged => TotalAmount;
        public string SupplierName { get; set; } = "";

        public PurchaseDto()
        {
            TypeInfo = new TransactionTypeInfoDto(){FullyQualifiedName="Purchase Invoice",ShortName="Purchase",Prefix="PUR"};
            TransactionDate = DateTime.Now;
        }

        public PurchaseDto(int supplierId, string supplierName, int createdBy, int location, int sessionId)
        {
            TypeInfo = new TransactionTypeInfoDto(){FullyQualifiedName="Purchase Invoice",ShortName="Purchase",Prefix="PUR"};
            SupplierId = supplierId;
            SupplierName = supplierName;
            AssociatedUser = createdBy;
            LocationId = location;
            SessionId = sessionId;
            TransactionDate = DateTime.Now;
        }
    }
    public class PurchaseOrderDto : InventoryTransactionDto
    {
        public int SupplierId { get; set; }

        public int Status { get; set; }
        public DateTime DueDate { get; set; }

        public PurchaseOrderDto()
        {
            // Uses the three-string TransactionTypeInfoDto constructor with the LPO prefix,
            // instead of the object initializer used by the classes above.
            TypeInfo = new TransactionTypeInfoDto("Purchase Order", "Order", "LPO");
            TransactionDate = DateTime.Now;
        }
        public PurchaseOrderDto(int supplierId, int createdBy, int location, int sessionId)
        {
            TypeInfo = new TransactionTypeInfoDto("Purchase Order", "Order", "LPO");
            SupplierId = supplierId;
            AssociatedUser = createdBy;
            LocationId = location;
            SessionId = sessionId;
            TransactionDate = DateTime.Now;
        }
    }

    public class RecurringSaleDto
    {

        public int ID { get; set; }
        public int AssociatedUser { get; set; }
        public string AssociatedUserName { get; set; } = "";
        public DateTime Created { get; set; } = DateTime.Now;
        public int SaleId { get; set; }
        public int Frequency { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// TotalNumber starts at -1 and the two counters start at 0. This class only stores them
        /// and never advances them.
        /// </summary>
        public int TotalNumber { get; set; } = -1;
        public int CurrentNumber { get; set; } = 0;
        public int CycleTrackCount { get; set; } = 0;


        public RecurringSaleDto()
        {

        }
        /// <summary>
        /// Only this constructor marks the schedule active; the parameterless one leaves IsActive
        /// false.
        /// </summary>
        public RecurringSaleDto(int saleId, int createdBy)
        {
            SaleId = saleId;
            AssociatedUser = createdBy;
            IsActive = true;
        }
    }

    public class RequisitionDto : InventoryTransactionDto
    {
        public int Status { get; set; }
        public string Destination { get; set; } = string.Empty;
        /// <summary>
        /// Unlike the other parameterless constructors here, this one leaves TransactionDate at
        /// default(DateTime), which is DateTime.MinValue, until the caller sets it.
        /// </summary>
        public RequisitionDto()
        {
            TypeInfo = new TransactionTypeInfoDto("Requisition", "Requisition", "RQS");
        }

        public RequisitionDto(string destination, int createdBy, int location, int sessionId)
        {
            TypeInfo = new TransactionTypeInfoDto("Requisition", "Requisition", "RQS");
            Destination = destination;
            AssociatedUser = createdBy;
            LocationId = location;
            SessionId = sessionId;
            TransactionDate = DateTime.Now;
        }
    }

    public class ReturnsInDto : InventoryTransactionDto
    {
        public int Status { get; set; }
        public int CustomerId { get; set; }
        public decimal AmountPaid { get; set; }
        public int ReferenceSale { get; set; }
        /// <summary>
        /// Computed on each read. For example, TotalAmount 120 with AmountPaid 30 gives 90, and
        /// paying more than the total gives a negative balance.
        /// </summary>
        public decimal Balance => TotalAmount - AmountPaid;
        public string CustomerName { get; set; } = string.Empty;

        public ReturnsInDto()
        {
            TypeInfo = new TransactionTypeInfoDto("Returns In", "Returns In", "RTI");
            TransactionDate = DateTime.Now;
        }

        public ReturnsInDto(int clientId, string customerName, int createdBy, int location, int sessionId)
        {
            TypeInfo = new TransactionTypeInfoDto("Returns In", "Returns In", "RTI");
            CustomerId = clientId;
            CustomerName = customerName;
            AssociatedUser = createdBy;
            LocationId = location;
            SessionId = sessionId;
            TransactionDate = DateTime.Now;
        }
    }

    /// <summary>
    /// A flat list row that does not derive from InventoryTransactionDto. IsMonetary defaults to
    /// false and AccountName to "N/A".
    /// </summary>
    public class MinimalBusinessTransactionDto
    {
        public int ID { get; set; }
        public string TypeName { get; set; } = string.Empty;
        public string PartyName { get; set; } = string.Empty;
        public decimal TotalAmount { get; set; }
        public bool IsMonetary { get; set; } = false;
        public decimal Balance { get; set; }
        public DateTime Created { get; set; }
        public string AccountName { get; set; } = "N/A";
        public int Status { get; set; }
        public int AccountType { get; set; }

        /// <summary>
        /// Sets only the five identifying values; Balance, Status, AccountType, IsMonetary and
        /// AccountName keep their defaults.
        /// </summary>
        public MinimalBusinessTransactionDto(int id, string typeName, string partyName, decimal totalAmount, DateTime created)
        {
            this.ID = id;
            this.TypeName = typeName;
            this.PartyName = partyName;
            this.TotalAmount = totalAmount;
            this.Created = created;
        }

        public MinimalBusinessTransactionDto()
        {
        }
    }
}
