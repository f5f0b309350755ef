using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;

namespace ZaldeTro.Dranerel.MonetaryTransactions
{

    /// <summary>
    /// A payment of cash to a supplier in return for something the supplier provided.
    /// </summary>
    public class SupplierPayment : MonetaryTransaction
    {
        #region Attributes
        private ISupplier _supplier;
        private Purchase _purchase;
        /// <summary>
        /// In a supplier payment txn the party is the supplier who is paid
        /// </summary>
        public override INamedBusinessObject Party
        {
            get { return _supplier; }

        }
        /// <summary>
        /// The supplier whom cash is paid to
        /// </summary>
        public ISupplier Supplier
        {
            get { return _supplier; }
            set { SetProperty<ISupplier>(value, ref _supplier); }
        }
        /// <summary>
        /// The Purchase this payment is for
        /// </summary>
        public Purchase Purchase
        {
            get { return _purchase; }
            set { SetProperty<Purchase>(value, ref _purchase); }
        }
        public override decimal TotalAmount
        {
            get => _total;
            set
            {
                // An unchanged value neither adds to the purchase again nor raises a change
                // notification.
                if (_total != value)
                {
                    decimal difference = value - _total;
                    _total = value;
                    // Without a purchase, the amount is recorded on this transaction only.
                    if (Purchase != null)
                    {
                        // The difference from the old total is added to the purchase's AmountPaid.
                        Purchase.AmountPaid += difference;
                        // The purchase is marked Paid only when its balance is exactly zero; a
                        // partial or excess payment leaves the status unchanged.
                        if (Purchase.Balance == decimal.Zero) Purchase.Status = InvoiceStatus.Paid;
                    }
                    NotifyPropertyChanged("TotalAmount");
                }
            }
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

        public override string TransactionStatus{get;}
        #endregion

        #region Constructor
        public SupplierPayment(int createdBy, ISupplier payee, CashAccount account, IBusinessLocation location, Purchase purchase = null, decimal amount = 0,string transactionStatus = "Original")
        {
            typeInfo = new TransactionTypeInfo("Supplier Payment", "Payment", "PAY");
            transactionDate = System.DateTime.Now;
            _supplier = payee;
            _account = account;
            associatedUser = createdBy;
            // The purchase is assigned before TotalAmount so the initial amount reaches the
            // purchase; with the default amount of zero nothing is added.
            _purchase = purchase;
            sessionID = ActivitySession.CurrentSession.ID;
            this.TotalAmount = amount;
            this.location = location;
            TransactionStatus = transactionStatus;
        }
        #endregion
    }
}
