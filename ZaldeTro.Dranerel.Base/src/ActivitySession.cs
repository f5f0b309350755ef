using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace ZaldeTro.Dranerel.Base
{
    /// <summary>
    /// Represents an activity session for a specific user and business location.
    /// Tracks the session's start and end time, user, location, and provides methods
    /// to manage transactions and payments associated with the session.
    /// </summary>
    public class ActivitySession : IActivityCollection, IActivitySessionEvents, IEquatable<ActivitySession>, INotifyPropertyChanged
    {
        public virtual ObservableCollection<MinimalBusinessTransaction> PendingTransactionss { get; set; } = new ObservableCollection<MinimalBusinessTransaction>();

        /// <summary>
        /// Helper method to simplify property change notification
        /// </summary>
        protected bool SetProperty<T>(T value, ref T storage, [CallerMemberName] string propertyName = "")
        {
            // Returning early on an equal value means no PropertyChanged event fires when a setter
            // is given the value it already holds, so bindings only refresh on a real change.
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        protected decimal totalSales;
        public decimal TotalSales
        {
            get => totalSales;
        }

        protected decimal totalReturns;
        public decimal TotalReturns { get => totalReturns; }

        protected decimal totalPurchases;
        public decimal TotalPurchases
        { get => totalPurchases; }

        protected decimal totalWalletSales;
        /// <summary>
        /// Gets the total amount of wallet sales made during the session.
        /// Wallet sales are those made using the customer's stored balance.
        /// </summary>
        public decimal TotalWalletSales { get => totalWalletSales; }


        protected decimal cashBalance;
        /// <summary>
        /// Derived on every read from the cash and bank totals, so it always reflects the current
        /// figures. For example, receipts of 500 and payments of 180 give 320.
        /// </summary>
        public decimal CashBalance { get => TotalReceipts - TotalPayments; }

        protected decimal cashAtHandBalance;
        /// <summary>
        /// Transfers are subtracted here as well as payments. AddTransaction accumulates a transfer
        /// as a negative number, so a transfer of 100 leaves totalCashTransfers at -100, and this
        /// property then adds 100 back.
        /// </summary>
        public decimal CashAtHandBalance { get => totalCashReceipts - TotalCashPayments - totalCashTransfers; }

        protected decimal cashAtBankBalance;
        /// <summary>
        /// Works the same way as CashAtHandBalance but for the bank account. A negative transfer
        /// total therefore raises this balance.
        /// </summary>
        public decimal CashAtBankBalance { get => totalBankReceipts - TotalBankPayments - totalBankTransfers; }

        protected decimal totalCashReceipts;
        /// <summary>
        /// Cash Paid to us directly for sales.
        /// This includes cash sales, debt payments and advances received from customers.
        /// It excludes bank transfers and other non-cash payments such as sales deleiveries.
        /// </summary>
        public decimal TotalCashReceipts { get => totalCashReceipts; }

        protected decimal totalBankReceipts;
        public decimal TotalBankReceipts { get => totalBankReceipts; }

        protected decimal cashExpenses;
        public decimal CashExpenses { get => cashExpenses; }

        protected decimal bankExpenses;
        public decimal BankExpenses { get => bankExpenses; }
        protected decimal cashRefunds;
        public decimal CashRefunds { get => cashRefunds; }

        protected decimal bankRefunds;
        public decimal BankRefunds { get => bankRefunds; }

        protected decimal cashPurchases;
        /// <summary>
        /// Cash Paid directly for purchases and/or expenses
        /// This adds value to the Stock received (Purchase Transaction)
        /// </summary>
        public decimal CashPurchase { get => cashPurchases; }

        protected decimal bankPurchases;
        /// <summary>
        /// Bank Payments for purchases and/or expenses
        /// This adds value to the Stock received (Purchase Transaction)
        /// </summary>
        public decimal BankPurchase { get => bankPurchases; }

        protected decimal totalReceipts;
        /// <summary>
        /// Total Cash Received
        /// </summary>
        public decimal TotalReceipts => totalCashReceipts + totalBankReceipts;

        protected decimal totalPayments;
        /// <summary>
        /// Total Payments Made
        /// </summary>
        public decimal TotalPayments => TotalCashPayments + TotalBankPayments;

        protected decimal totalCashPayments;
        /// <summary>
        /// Cash Paid for refunds and returns, purchases and expenses
        /// This includes cash refunds, customer payments, purchases and expenses.
        /// It excludes bank transfers and other non-cash payments such as supplier credit debtor payments.
        /// </summary>
        public decimal TotalCashPayments => cashRefunds + cashPurchases + cashExpenses;

        protected decimal totalBankPayments;
        /// <summary>
        /// Bank Payments for refunds and returns, purchases and expenses
        /// This includes cash refunds, customer payments, purchases and expenses.
        /// It excludes bank transfers and other non-cash payments such as supplier credit debtor payments.
        /// </summary>
        public decimal TotalBankPayments => bankRefunds + bankPurchases + bankExpenses;

        protected decimal totalCashTransfers;
        public decimal TotalCashTransfer { get => totalCashTransfers; }

        protected decimal totalBankTransfers;
        public decimal TotalBankTransfer { get => totalBankTransfers; }

        protected decimal totalCredits;
        public decimal TotalCredits { get => totalCredits; }

        protected decimal totalDiscounts;
        public decimal TotalDiscounts { get => totalDiscounts; }

        /// <summary>
        /// Represents the unique identifier for the activity session. The ID is used to distinguish this session from others in the database.
        /// </summary>
        private int id;
        public int ID
        {
            get => id;
            set => SetProperty(value, ref id);
        }

        /// <summary>
        /// Gets or sets the hostDevice of the device used for the session.
        /// </summary>
        private string hostDevice = Environment.MachineName;
        public string HostDevice
        {
            get { return hostDevice; }
            set => SetProperty(value, ref hostDevice);
        }
        /// <summary>
        /// Gets or sets the business location associated with the session.
        /// </summary>
        private IBusinessLocation location;
        public IBusinessLocation Location
        {
            get => location;
            set => SetProperty(value, ref location);
        }

        /// <summary>
        /// Gets or sets the user who hosted the session.
        /// The host is responsible for managing the session and its associated transactions.
        /// </summary>
        private IApplicationUser host;
        public IApplicationUser HostUser
        {
            get => host;
            set => SetProperty(value, ref host);
        }

        /// <summary>
        /// Starting time of the session.
        /// </summary>
        private DateTime startTime;
        public DateTime StartTime
        {
            get => startTime;
            set => SetProperty(value, ref startTime);
        }

        /// <summary>
        /// Gets or sets the end time of the activity session.
        /// </summary>
        private DateTime endTime;
        public DateTime EndTime
        {
            get => endTime;
            set
            {
                if (SetProperty(value, ref endTime))
                    Duration = endTime - startTime;
            }
        }
        /// <summary>
        /// endTime - startTime
        /// </summary>
        private TimeSpan duration;
        public TimeSpan Duration
        {
            get => duration;
            // The setter is private; the EndTime setter works this value out from StartTime and
            // EndTime.
            private set => SetProperty(value, ref duration);
        }

        /// <summary>
        /// Represents The current status of the sessions - active or closed
        /// </summary>
        private SessionStatus status;
        public SessionStatus Status
        {
            get => status;
            set => SetProperty(value, ref status);
        }


        /// <summary>
        /// List of transactions performed during the session.
        /// Includes all transactions whether success or failed. Pending transactions are also included.
        /// </summary>
        public virtual BindingList<MinimalBusinessTransaction> TransactionHistory
        {
            get => transactionHistory;
            set => SetProperty(value, ref transactionHistory);
        }
        /// <summary>
        /// Backing field for TransactionHistory.
        /// </summary>
        private BindingList<MinimalBusinessTransaction> transactionHistory = new();

        /// <summary>
        /// List of transactions that are not yet completed.
        /// This includes transactions that are pending payment or other actions.
        /// </summary>
        public virtual BindingList<MinimalBusinessTransaction> PendingTransactions
        {
            get => pendingTransactions;
            set => SetProperty(value, ref pendingTransactions);
        }
        /// <summary>
        /// Backing field for PendingTransactions.
        /// </summary>
        private BindingList<MinimalBusinessTransaction> pendingTransactions = new();

        /// <summary>
        /// List of transactions waiting to be executed by the <see cref="TransactionChargeService"/>, at which
        /// time it will be moved to the <see cref="TransactionHistory"/> list. This acts as a buffer for transactions to be processed.
        /// </summary>
        public BindingList<MinimalBusinessTransaction> Queue
        {
            get => queue;
            set => SetProperty(value, ref queue);
        }
        /// <summary>
        /// Backing field for Queue.
        /// </summary>
        private BindingList<MinimalBusinessTransaction> queue = new();

        /// <summary>
        /// Gets or sets the internal ID of the session.
        /// </summary>
        public LocalId LocalId
        {
            get => localId;
            set => SetProperty(value, ref localId);
        }
        private LocalId localId;

        private readonly List<int> clientWalletSales = [];

        public List<int> ClientWalletSales => clientWalletSales;

        private static ActivitySession currentSession;

        /// <summary>
        /// Gets the current active session.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if no session is currently active. Use <see cref="SetCurrentSession"/> to set the current session.</exception>
        public static ActivitySession CurrentSession
        {
            get
            {
                // Reading this before SetCurrentSession has been called throws rather than
                // returning null.
                if (currentSession is null)
                    throw new InvalidOperationException("Session is not Created yet, call ActivitySession.Initialize first");

                return currentSession;
            }
        }

        /// <summary>
        /// Resets the transaction totals to zero.
        /// </summary>
        public void ResetTransactions()
        {
            // The plain fields are cleared so that the computed properties built from them read
            // zero as well. The Queue list and ClientWalletSales are not cleared here.
            totalSales = 0;
            totalReturns = 0;
            totalPurchases = 0;
            totalWalletSales = 0;
            cashBalance = 0;
            cashAtHandBalance = 0;
            cashAtBankBalance = 0;
            totalCashReceipts = 0;
            totalBankReceipts = 0;
            cashExpenses = 0;
            bankExpenses = 0;
            cashRefunds = 0;
            bankRefunds = 0;
            cashPurchases = 0;
            bankPurchases = 0;
            totalReceipts = 0;
            totalPayments = 0;
            totalCashPayments = 0;
            totalBankPayments = 0;
            totalCashTransfers = 0;
            totalBankTransfers = 0;
            totalDiscounts = 0;
            totalCredits = 0;

            // Clearing these lists raises a reset notification on each BindingList, which redraws
            // any bound views.
            pendingTransactions.Clear();
            transactionHistory.Clear();
            NotifyPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Initializes a new instance of the ActivitySession class.
        /// Sets the host user and business location for the session.
        /// Start time is set to the current date and time. 
        /// </summary>
        /// <param name="user">The user who hosted the session.</param>
        /// <param name="loc">The business location associated with the session.</param>
        public ActivitySession(IApplicationUser user, IBusinessLocation loc)
        {
            host = user;
            location = loc;
            startTime = DateTime.Now;
            localId = new LocalId();
        }

        /// <summary>
        /// Adds a new transaction to the session asynchronously to ensure proper processing and persistence.
        /// Useful for applications with database or API at backend.
        /// </summary>
        /// <param name="transaction">The transaction to add.</param>
        /// <returns>A task that represents the asynchronous operation. The task result indicates the success of the transaction.</returns>
        public virtual Task<FensatixResponse> AddTransactionAsync(BusinessTransaction transaction)
        {
            return Task.FromResult(FensatixResponse.Failure);
        }

        /// <summary>
        /// This method adds transaction detail/history without triggering payment procesing.
        /// It is used for configurations with server as the primary source of transaction history.
        /// No need to resubmit to th server and no need for transaction payment processing.
        /// </summary>
        /// <param name="tx"></param>

        public virtual void AddTransaction(MinimalBusinessTransaction tx)
        {

            // Every transaction is recorded in the history, whatever its type or status.
            transactionHistory.Add(tx);

            if (tx.Pending)
            {
                pendingTransactions.Add(tx);
            }

            // Matching is by exact, case-sensitive TypeName string. Unknown types, and monetary
            // types whose AccountType is neither "Cash" nor "Bank", go into the history without
            // changing any total.
            if (tx.TypeName == "Sale")
            {
                totalSales += tx.TotalAmount;
            }
            else if (tx.TypeName == "Returns In")
            {
                totalReturns += tx.TotalAmount;
            }
            else if (tx.TypeName == "Purchase")
            {
                totalPurchases += tx.TotalAmount;
            }
            else if (tx.TypeName == "Receipt")
            {
                if (tx.AccountType == "Cash")
                    totalCashReceipts += tx.TotalAmount;
                else if (tx.AccountType == "Bank")
                    totalBankReceipts += tx.TotalAmount;
            }
            else if (tx.TypeName == "Customer Payment") // Returns Out Payments + Customer Payments Advance!!
            {
                if (tx.AccountType == "Cash")
                    cashRefunds += tx.TotalAmount;
                else if (tx.AccountType == "Bank")
                    bankRefunds += tx.TotalAmount;
            }
            else if (tx.TypeName == "Supplier Payment") // Purchase Payment + Supplier Payments Advance!!
            {
                if (tx.AccountType == "Cash")
                    cashPurchases += tx.TotalAmount;
                else if (tx.AccountType == "Bank")
                    bankPurchases += tx.TotalAmount;
            }
            else if (tx.TypeName == "Expense Payment")
            {
                if (tx.AccountType == "Cash")
                    cashExpenses += tx.TotalAmount;
                else if (tx.AccountType == "Bank")
                    bankExpenses += tx.TotalAmount;
            }
            else if (tx.TypeName == "Cash Transfer")
            {
                // A transfer is subtracted rather than added, which makes these totals zero or
                // negative. The balance properties then subtract these totals again.
                if (tx.AccountType == "Cash")
                    totalCashTransfers -= tx.TotalAmount;
                else if (tx.AccountType == "Bank")
                    totalBankTransfers -= tx.TotalAmount;

            }

            NotifyPropertyChanged(string.Empty);

        }

        /// <summary>
        /// This method adds only the amount that has been fully paid to "TotalSales" and adds transaction detail/history.
        /// It does not add the balance to "TotalCredits" as that is supposed to have been done by another transaction.
        /// This method is used for configurations with server as the primary source of transaction history.
        /// No need to resubmit to th server and no need for transaction payment procesing
        /// </summary>
        /// <param name="tx"></param>
        public virtual void AddCreditSale(MinimalBusinessTransaction tx)
        {
            // Only "Sale" transactions are recorded here; any other type is silently ignored and
            // does not appear in the history.
            if (tx.TypeName == "Sale")
            {
                transactionHistory.Add(tx);

                // The unpaid Balance goes to credits and only the paid part counts as sales. For
                // example, a total of 1000 with a balance of 400 adds 400 to credits and 600 to
                // sales.
                totalCredits += tx.Balance;
                totalSales += tx.TotalAmount - tx.Balance;

            }
        }

        /// <summary>
        /// This records sales transactions on credit.
        /// We are not charging payment here as we are selling on credit.
        /// This also records purchases done for credit.
        /// </summary>
        /// <param name="saleOrPurchase"></param>
        /// <returns></returns>
        public virtual Task<FensatixResponse> AddCreditTransactionAsync(BusinessTransaction saleOrPurchase)
        {
            return Task.FromResult(FensatixResponse.Failure);
        }

        /// <summary>
        /// Part of the sale is paid in cash and the rest on credit.
        /// This method records the sale transaction and the cash payment and finally the credit amount.
        /// </summary>
        /// <param name="sale"></param>
        /// <param name="receipt"></param>
        /// <returns></returns>
        public virtual Task<FensatixResponse> AddPartPaidPartCreditTransactionAsync(BusinessTransaction sale, BusinessTransaction receipt)
        {
            return Task.FromResult(FensatixResponse.Failure);
        }

        /// <summary>
        /// Removes an existing transaction from the session. This does not delete the transaction from the database
        /// And does not revert the stock level in the inventory. It only removes the transaction from the session and updates the totals.
        /// For that you should use deletion/void method.
        /// </summary>
        /// <param name="transaction">The transaction to remove.</param>
        /// <returns>A task that represents the asynchronous operation. The task result indicates the success of the transaction.</returns>
        public virtual Task<FensatixResponse> RemoveTransactionAsync(BusinessTransaction transaction)
        {
            return Task.FromResult(FensatixResponse.Failure);
        }

        /// <summary>
        /// Charge a customer wallet with the specified amount. This will add the amount to the customer's wallet balance.
        /// </summary>
        /// <param name="sale"></param>
        /// <returns></returns>
        public virtual Task<FensatixResponse> ChargeClientWallet(BusinessTransaction sale)
        {
            return Task.FromResult(FensatixResponse.Failure);
        }

        /// <summary>
        /// Updates an existing transaction with new details. This involves performing all necessary actions such as reverting the original transaction totals and associated entities such as updating stock levels.
        /// Recalculates the transaction totals with updated entities and updates the database.This does not update the stock level in the inventory.
        /// To update the stock level you have to use sale/purchase update method.
        /// </summary>
        /// <param name="originalTransaction">The original transaction to be updated.</param>
        /// <param name="newTransaction">The new transaction details.</param>
        /// <returns>A task that represents the asynchronous operation. The task result indicates the success of the update.</returns>
        public virtual Task<FensatixResponse> AlterTransactionAsync(BusinessTransaction originalTransaction, BusinessTransaction newTransaction)
        {
            return Task.FromResult(FensatixResponse.Failure);
        }

        /// <summary>
        /// Sets the current session to the specified session.
        /// </summary>
        /// <param name="session">The session to set as the current session.</param>
        /// <remarks>
        /// This method is used to change the current session context.
        /// </remarks>
        public static void SetCurrentSession(ActivitySession session)
        {
            // Passing null puts the session back into the unset state, so the next CurrentSession
            // read throws.
            currentSession = session;
        }

        /// <summary>
        /// Determines equality using the object's ID.
        /// Two ActivitySession instances are considered equal if they have the same ID.
        /// This method allows for comparison of sessions based on their ID, which is useful
        /// for identifying duplicate sessions or checking if a session exists in a collection.
        /// </summary>
        public override bool Equals(object? obj) => obj is ActivitySession session && ID == session.ID;

        /// <summary>
        /// Returns the hash code for this instance, based on the ID.
        /// This method is essential when using the object in hash-based collections like HashSet or Dictionary.
        /// </summary>
        public override int GetHashCode() => ID.GetHashCode();

        /// <summary>
        /// Returns a string representation of this instance, including the ID, user name, and start time.
        /// This method provides a human-readable format for debugging and logging purposes.
        /// It can be useful for displaying session information in the UI or for diagnostic logs.
        /// </summary>
        public override string ToString() => $"Session: {id} - {host.Name} - {startTime}";


        public bool Equals(ActivitySession other) => other != null && ID.Equals(other.ID);
        /// <summary>
        /// The static object.Equals(a, b) treats two nulls as equal and one null as unequal before
        /// calling the override.
        /// </summary>
        public static bool operator ==(ActivitySession left, ActivitySession right) => Equals(left, right);
        public static bool operator !=(ActivitySession left, ActivitySession right) => !Equals(left, right);

        public event EventHandler<BusinessTransaction> TransactionAdded;
        public event EventHandler<BusinessTransaction> TransactionRemoved;
        public event EventHandler<TransactionChangedEventArgs> TransactionAltered;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// These are necessary for binding collections to the UI and notifying changes in the session.
        /// They allow the UI to update when transactions are added, removed, or altered.
        /// </summary>
        /// <param name="tx"></param>

        public void NotifyTransactionAdded(BusinessTransaction tx)
        {
            TransactionAdded?.Invoke(this, tx);
        }
        public void NotifyTransactionRemoved(BusinessTransaction tx)
        {
            TransactionRemoved?.Invoke(this, tx);
        }
        public void NotifyTransactionAltered(BusinessTransaction oldTx, BusinessTransaction newTx)
        {
            TransactionAltered?.Invoke(this, new TransactionChangedEventArgs(oldTx, newTx));
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
