/*
 * Records a payment of cash from an account against an expense, which this class reports as the
 * transaction's party. It keeps the base TotalAmount behaviour, so unlike the sale and purchase
 * payments, a new amount updates nothing on the linked expense.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Transactions;

namespace ZaldeTro.Dranerel.MonetaryTransactions
{
    /// <summary>
    /// Paying an expense.
    /// </summary>
    public class ExpensePayment : MonetaryTransaction
    {
        #region Attributes
        /// <summary>
        /// Backs both Party and Expense, so setting Expense also changes what Party returns.
        /// </summary>
        private Expense _expense; 
        /// <summary>
        /// In an expense payment txn the party is the expense being paid
        /// </summary>
        public override INamedBusinessObject Party
        {
            get { return _expense; }

        }
        /// <summary>
        /// The expense to be paid
        /// </summary>
        public Expense Expense
        {
            get { return _expense; }
            set { SetProperty<Expense>(value, ref _expense); }
        }
        #endregion


        #region Properties
        public override string TypeName
        {
            get { return this.TypeInfo.ShortName; }
        }
        public override bool IsPending
        {
            get { return false; }
        }

        /// <summary>
        /// A get-only auto property, so it can be assigned only in the constructor.
        /// </summary>
        public override string TransactionStatus {get;}
        #endregion

        #region Constructor
        public ExpensePayment(int createdBy, CashAccount account, Expense expense, IBusinessLocation location, decimal amount = 0,string transactionStatus = "Original")
        {
            // The short name "Payment" and code "PAY" match the supplier and customer payments, so
            // TypeName cannot tell them apart.
            typeInfo = new TransactionTypeInfo("Expense Payment", "Payment", "PAY");
            transactionDate = System.DateTime.Now;
            _account = account;
            _expense = expense;
            associatedUser = createdBy;
            this.location = location;
            this.TotalAmount = amount;
            // The session ID is taken from the session current at construction time.
            sessionID = ActivitySession.CurrentSession.ID;
            TransactionStatus = transactionStatus;
    }
        #endregion
    }
}
