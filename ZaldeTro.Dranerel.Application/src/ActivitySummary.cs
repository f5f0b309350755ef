/*
 * Accumulates money and sales totals for a period from a stream of business transactions. Callers
 * feed transactions one at a time through AddTransaction or AddCreditSale. Each call appends the
 * transaction to the shared history list and bumps the running field chosen by its TypeName and
 * AccountType strings. The read-only properties expose those fields directly or combine them into
 * payment and balance figures on every read, while TotalDiscounts is recomputed from the history
 * list instead. ResetTransactions zeroes the running fields and empties the history so the same
 * instance can be reused.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZaldeTro.Dranerel.Application
{
    public class ActivitySummary : IActivityCollection
    {

        /// <summary>
        /// Holds every transaction passed in or added. TotalDiscounts reads this list, but the
        /// decimal totals are kept separately and are not rebuilt from it.
        /// </summary>
        List<MinimalBusinessTransaction> transactionHistory = new List<MinimalBusinessTransaction>();
        /// <summary>
        /// The supplied sequence is copied into a new list, so later changes to the caller's
        /// collection are not seen, and a null argument keeps the empty list. The running totals
        /// still start at zero and are not derived from these transactions. Until AddTransaction or
        /// AddCreditSale is called, only TotalDiscounts reflects them.
        /// </summary>
        public ActivitySummary(DateTime startTime, DateTime endTime, IEnumerable<MinimalBusinessTransaction> transactions = null)
        {
            this.startTime = startTime;
            this.endTime = endTime;
            if(transactions!=null)
                this.transactionHistory = [.. transactions];
        }
        /// <summary>
        /// Zeroes the running totals and empties the history, while StartTime, EndTime and ID are
        /// left as they are.
        /// </summary>
        public void ResetTransactions()
        {
            this.totalSales = 0;
            this.totalReturns = 0;
            this.totalPurchases = 0;
            this.totalWalletSales = 0;
            this.cashBalance = 0;
            this.cashAtHandBalance = 0;
            this.cashAtBankBalance = 0;
            this.totalCashReceipts = 0;
            this.totalBankReceipts = 0;
            this.cashExpenses = 0;
            this.bankExpenses = 0;
            this.cashRefunds = 0;
            this.bankRefunds = 0;
            this.cashPurchases = 0;
            this.bankPurchases = 0;
            this.totalReceipts = 0;
            this.totalPayments = 0;
            this.totalCashPayments = 0;
            this.totalBankPayments = 0;
            this.totalCashTransfers = 0;
            this.totalBankTransfers = 0;
            this.totalDiscounts = 0;
            this.totalCredits = 0;
            // Clear empties the current list instance in place, so a caller still holding it from
            // TransactionHistory sees it emptied too.
            this.transactionHistory.Clear(); 
        }
        private DateTime startTime;
        private DateTime endTime;
        protected decimal totalSales;
        protected decimal totalReturns;
        protected decimal totalPurchases;
        protected decimal totalWalletSales;
        protected decimal cashBalance;
        protected decimal cashAtHandBalance;
        protected decimal cashAtBankBalance;
        protected decimal totalCashReceipts;
        protected decimal totalBankReceipts;
        protected decimal cashExpenses;
        protected decimal bankExpenses;
        protected decimal cashRefunds;
        protected decimal bankRefunds;
        protected decimal cashPurchases;
        protected decimal bankPurchases;
        protected decimal totalReceipts;
        protected decimal totalPayments;
        protected decimal totalCashPayments;
        protected decimal totalBankPayments;
        protected decimal totalCashTransfers;
        protected decimal totalBankTransfers;
        protected decimal totalDiscounts;
        protected decimal totalCredits;


        public decimal TotalSales => totalSales;
        public decimal TotalReturns => totalReturns;
        public decimal TotalPurchases => totalPurchases;
        public decimal TotalWalletSales => totalWalletSales;
        public decimal TotalCashReceipts => totalCashReceipts;
        public decimal TotalBankReceipts => totalBankReceipts;
        public decimal CashRefunds => cashRefunds;
        public decimal BankRefunds => bankRefunds;
        public decimal CashPurchase => cashPurchases;
        public decimal BankPurchase => bankPurchases;
        public decimal CashExpenses => cashExpenses;
        public decimal BankExpenses => bankExpenses;
        public decimal TotalCashTransfer => totalCashTransfers;
        public decimal TotalBankTransfer => totalBankTransfers;
        public decimal TotalCredits => totalCredits;
        /// <summary>
        /// Summed from the history rather than from a running field. Only Receipt entries with an
        /// AssociatedSale count, each adding that sale's CumulativeDiscountAllowed. Any other entry
        /// adds nothing, and an empty history yields 0.
        /// </summary>
        public decimal TotalDiscounts => transactionHistory.OfType<ZaldeTro.Dranerel.MonetaryTransactions.Receipt>().Where(x => x.AssociatedSale != null).Sum(x => x.AssociatedSale.CumulativeDiscountAllowed);
        /// <summary>
        /// Spans both accounts but leaves transfers out: cash receipts 500 and bank receipts 300
        /// against total payments 200 give 600.
        /// </summary>
        public decimal CashBalance => (TotalReceipts) - (TotalPayments);
        /// <summary>
        /// Transfers are stored negated by AddTransaction, so subtracting them here adds their
        /// amounts back. Cash receipts 500, cash payments 100 and one cash transfer of 50 (stored
        /// as -50) give 500 - 100 - (-50) = 450.
        /// </summary>
        public decimal CashAtHandBalance => totalCashReceipts -(TotalCashPayments)-(totalCashTransfers);
        public decimal CashAtBankBalance => totalBankReceipts -(TotalBankPayments)-(totalBankTransfers);
        public decimal TotalReceipts => totalCashReceipts + totalBankReceipts;
        public decimal TotalPayments => TotalCashPayments + TotalBankPayments;
        /// <summary>
        /// Cash refunds 20, supplier payments 100 and expense payments 30 give 150.
        /// </summary>
        public decimal TotalCashPayments => cashRefunds + cashPurchases + cashExpenses;
        public decimal TotalBankPayments => bankRefunds + bankPurchases + bankExpenses;
        public DateTime StartTime {
            get => startTime;
            set
            {
                startTime = value;
            }
        }
        public DateTime EndTime { 
            get => endTime;
            set
            {
                endTime = value;             
            }
        }
        /// <summary>
        /// Setting swaps in another list without recalculating any running total, so only
        /// TotalDiscounts follows the new list.
        /// </summary>
        public List<MinimalBusinessTransaction> TransactionHistory { 
            get => transactionHistory;
            set {
                transactionHistory = value;
                
            } 
        }
        /// <summary>
        /// Always appends to the history first, then matches TypeName against fixed strings by
        /// exact, case-sensitive comparison. A type not listed here is kept in the history but
        /// moves no total. Sales, returns and purchases add TotalAmount whatever the account. The
        /// payment-like types split by AccountType "Cash" or "Bank", and any other account type
        /// leaves both sides unchanged.
        /// </summary>
        public virtual void AddTransaction(MinimalBusinessTransaction tx)
        {
            transactionHistory.Add(tx);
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
                else if(tx.AccountType=="Bank")
                    totalBankReceipts += tx.TotalAmount;
            }
            else if (tx.TypeName == "Customer Payment")
            {
                // Customer payments are counted as refunds, which feed TotalCashPayments or
                // TotalBankPayments.
                if (tx.AccountType == "Cash")
                    cashRefunds += tx.TotalAmount;
                else if (tx.AccountType == "Bank")
                    bankRefunds += tx.TotalAmount;
            }
            else if (tx.TypeName == "Supplier Payment")
            {
                // Supplier payments feed the fields exposed as CashPurchase and BankPurchase, not
                // totalPurchases, which only "Purchase" documents raise.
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
                // Transfers are subtracted, so one transfer of 50 leaves the field at -50.
                if (tx.AccountType == "Cash")
                    totalCashTransfers -= tx.TotalAmount;
                else if (tx.AccountType == "Bank")
                    totalBankTransfers -= tx.TotalAmount;
            }
        }
        
        /// <summary>
        /// Handles only "Sale" documents; any other type is ignored and not recorded. The unpaid
        /// Balance goes to totalCredits and only the settled part to totalSales: a sale of 1000
        /// with a balance of 300 adds 300 to credits and 700 to sales.
        /// </summary>
        public virtual void AddCreditSale(MinimalBusinessTransaction tx)
        {
            if (tx.TypeName == "Sale")
            {
                transactionHistory.Add(tx);
                totalCredits += tx.Balance;
                totalSales += tx.TotalAmount-tx.Balance;
            }
        }

        public int ID { get; set; }
    }
}
