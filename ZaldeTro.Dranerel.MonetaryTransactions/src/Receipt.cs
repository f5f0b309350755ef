using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.InventoryTransactions;
using System;
using ZaldeTro.Dranerel.Base;
using System.Linq;

namespace ZaldeTro.Dranerel.MonetaryTransactions
{

    /// <summary>
    /// A receipt is a cash receipt in return for something provided to the customer.
    /// </summary>
    public class Receipt : MonetaryTransaction
    {
        #region Attributes

        private IClient _customer;
        private ISale _associatedsale;

        /// <summary>
        /// In a receipt txn the party is the customer who pays
        /// </summary>
        public override INamedBusinessObject Party
        {
            get { return _customer; }

        }
        #endregion

        #region Properties

        /// <summary>
        /// The customer who pays
        /// </summary>
        public IClient Customer
        {
            get { return _customer; }
            set { SetProperty<IClient>(value, ref _customer); }
        }
        /// <summary>
        /// The sale this receipt is for
        /// </summary>
        public ISale AssociatedSale
        {
            get { return _associatedsale; }
            set { SetProperty<ISale>(value, ref _associatedsale); }
        }
        public override decimal TotalAmount
        {
            get => _total;
            set
            {
                if (_total != value)
                {
                    decimal difference = value - _total;
                    _total = value;
                    if (AssociatedSale != null)
                    {
                        // The difference from the old total is added to the sale's AmountPaid,
                        // so setting 40 and then 60 adds 60 in all.
                        AssociatedSale.AmountPaid += difference;
                        // The sale is marked Paid only when its balance is exactly zero; an
                        // overpayment leaves the status unchanged.
                        if (AssociatedSale.Balance == decimal.Zero) AssociatedSale.Status = InvoiceStatus.Paid;
                    }
                    NotifyPropertyChanged("TotalAmount");
                }
            }
        }
        public override bool IsPending
        {
            get { return false; }
        }
        public override string TypeName
        {
            get { return this.typeInfo.ShortName; }
        }

        public override string TransactionStatus{get;}

        public decimal Profit
        {
            get {
                if (AssociatedSale == null)
                    return decimal.Zero;
                // Profit is this receipt's amount less the total cost of every cart item on the
                // sale, e.g. 100 received against items costing 70 gives 30. A part payment is
                // compared with the full cost.
                return TotalAmount - AssociatedSale.CartItems.Sum(x => x.TotalCost);
            }
        }
        #endregion

        #region Constructor
        public Receipt(int createdBy, IClient payer, CashAccount account, IBusinessLocation location, ISale sale = null, decimal amount = 0)
        {
            typeInfo = new TransactionTypeInfo("Customer Receipt", "Receipt", "RCP");
            _account = account;
            this.TransactionDate = System.DateTime.Now;
            associatedUser = createdBy;
            // The sale is assigned before TotalAmount so the initial amount is credited to it; a
            // default amount of zero skips the setter body entirely.
            AssociatedSale = sale;
            sessionID = ActivitySession.CurrentSession.ID;
            _customer = payer;
            this.TotalAmount = amount;
            this.location = location;
            // Receipts always start as "Original"; the constructor takes no status argument,
            // unlike the other types.
            this.TransactionStatus = "Original";
        }
        #endregion
    }
}
