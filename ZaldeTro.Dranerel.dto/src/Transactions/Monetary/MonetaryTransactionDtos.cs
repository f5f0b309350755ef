/*
 * Defines the money-moving documents, all deriving from MonetaryTransactionDto: cash transfers,
 * customer payments, expense payments, customer receipts and supplier payments. Every constructor
 * stamps a TypeInfo with display names and a prefix and sets TransactionDate to DateTime.Now. The
 * convenience constructors also copy the creator, location, session, account, amount and each
 * document's own counterpart id into the inherited and local fields. The amount parameter defaults
 * to 0, so a document built without it starts with a zero TotalAmount.
 */
using System;
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.dto.Transactions.Monetary
{
    public class CashTransferDto : MonetaryTransactionDto
    {
        /// <summary>
        /// The source account travels in the inherited AccountId; this field holds only the
        /// destination.
        /// </summary>
        public int ToAccountId { get; set; }

        public CashTransferDto()
        {
            TypeInfo = new TransactionTypeInfoDto("Cash Transfer", "Transfer", "TRF");
            TransactionDate = DateTime.Now;
        }
        public CashTransferDto(int createdBy, int fromAccountId, int toAccountId, int location, int sessionId, decimal amount = 0, string transactionStatus = "Original")
        {
            TypeInfo = new TransactionTypeInfoDto("Cash Transfer", "Transfer", "TRF");
            TransactionDate = DateTime.Now;
            this.AccountId = fromAccountId;
            this.ToAccountId = toAccountId;
            this.AssociatedUser = createdBy;
            this.LocationId = location;
            this.TotalAmount = amount;
            this.SessionId = sessionId;
        }
    }

    public class CustomerPaymentDto : MonetaryTransactionDto
    {
        public int CustomerId { get; set; }

        /// <summary>
        /// Links the payment to a returns-in document. The constructor requires this id with no
        /// default, unlike the optional sale and purchase ids of receipts and supplier payments.
        /// </summary>
        public int AssociatedReturnsInId { get; set; }
        public CustomerPaymentDto()
        {
            TypeInfo = new TransactionTypeInfoDto("Customer Payment", "Payment", "PAY");
            TransactionDate = DateTime.Now;
        }
        public CustomerPaymentDto(int createdBy, int payeeId, int accountId, int location, int sessionId, int associatedReturnsInId, decimal amount = 0, string transactionStatus = "Original")
        {
            TypeInfo = new TransactionTypeInfoDto("Customer Payment", "Payment", "PAY");
            TransactionDate = DateTime.Now;
            this.CustomerId = payeeId;
            this.AccountId = accountId;
            this.TransactionDate = DateTime.Now;
            this.AssociatedUser = createdBy;
            this.AssociatedReturnsInId = associatedReturnsInId;
            this.SessionId = sessionId;
            this.TotalAmount = amount;
            this.LocationId = location;
        }
    }

    public class ExpensePaymentDto : MonetaryTransactionDto
    {
        public int ExpenseId { get; set; }

        /// <summary>
        /// Expense, customer and supplier payments all use the PAY prefix, so the prefix alone does
        /// not tell these documents apart; the full and short names or the class do.
        /// </summary>
        public ExpensePaymentDto() { TypeInfo = new TransactionTypeInfoDto("Expense Payment", "Payment", "PAY"); TransactionDate = DateTime.Now; }
        public ExpensePaymentDto(int createdBy, int accountId, int expenseId, int location, int sessionId, decimal amount = 0, string transactionStatus = "Original")
        {
            TypeInfo = new TransactionTypeInfoDto("Expense Payment", "Payment", "PAY");
            TransactionDate = DateTime.Now;
            this.AccountId = accountId;
            this.ExpenseId = expenseId;
            this.AssociatedUser = createdBy;
            this.LocationId = location;
            this.TotalAmount = amount;
            this.SessionId = sessionId;
        }
    }

    public class ReceiptDto : MonetaryTransactionDto
    {
        public int CustomerId { get; set; }

        /// <summary>
        /// Defaults to 0 through the saleId parameter when the receipt is created without a sale.
        /// </summary>
        public int AssociatedSaleId { get; set; }

        public ReceiptDto() { TypeInfo = new TransactionTypeInfoDto("Customer Receipt", "Receipt", "RCP"); TransactionDate = DateTime.Now; }
        /// <summary>
        /// The parameter order differs from the payment constructors, with the payer before the
        /// account and no transactionStatus, so positional calls must be checked against each
        /// signature.
        /// </summary>
        public ReceiptDto(int createdBy, int payerId, int accountId, int location, int sessionId, int saleId = 0, decimal amount = 0)
        {
            TypeInfo = new TransactionTypeInfoDto("Customer Receipt", "Receipt", "RCP");
            this.AccountId = accountId;
            this.TransactionDate = DateTime.Now;
            this.AssociatedUser = createdBy;
            this.AssociatedSaleId = saleId;
            this.SessionId = sessionId;
            this.CustomerId = payerId;
            this.TotalAmount = amount;
            this.LocationId = location;
        }
    }

    public class SupplierPaymentDto : MonetaryTransactionDto
    {
        public int SupplierId { get; set; }

        /// <summary>
        /// Defaults to 0 through purchaseId when the payment is not tied to a purchase; in the full
        /// constructor, SupplierId comes from payeeId.
        /// </summary>
        public int PurchaseId { get; set; }

        public SupplierPaymentDto() { TypeInfo = new TransactionTypeInfoDto("Supplier Payment", "Payment", "PAY"); TransactionDate = DateTime.Now; }
        public SupplierPaymentDto(int createdBy, int payeeId, int accountId, int location, int sessionId, int purchaseId = 0, decimal amount = 0, string transactionStatus = "Original")
        {
            TypeInfo = new TransactionTypeInfoDto("Supplier Payment", "Payment", "PAY");
            TransactionDate = DateTime.Now;
            this.SupplierId = payeeId;
            this.AccountId = accountId;
            this.AssociatedUser = createdBy;
            this.PurchaseId = purchaseId;
            this.SessionId = sessionId;
            this.TotalAmount = amount;
            this.LocationId = location;
        }
    }   
}
