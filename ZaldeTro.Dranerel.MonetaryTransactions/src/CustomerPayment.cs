using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using System;

namespace ZaldeTro.Dranerel.MonetaryTransactions
{

    /// <summary>
    /// A payment of cash to a customer, such as a refund for returned goods.
    /// </summary>
    public class CustomerPayment : MonetaryTransaction
    {
        #region Attributes
        private IClient client;
        private ReturnsIn _associatedreturnsin;

        /// <summary>
        /// In a customer payment txn the party is the customer who is paid
        /// </summary>
        public override INamedBusinessObject Party
        {
            get { return client; }

        }
        #endregion

        #region Properties

        /// <summary>
        /// The customer who is paid
        /// </summary>
        public IClient Customer
        {
            get { return client; }
            set { SetProperty<IClient>(value, ref client); }
        }
        /// <summary>
        /// The return this payment is for
        /// </summary>
        public ReturnsIn AssociatedReturnsIn
        {
            get { return _associatedreturnsin; }
            set { SetProperty<ReturnsIn>(value, ref _associatedreturnsin); }
        }
        public override decimal TotalAmount
        {
            get => _total;
            set
            {
                // The guard skips the return update and the change notification when the value is
                // unchanged.
                if (_total != value)
                {
                    _total = value;
                    if (AssociatedReturnsIn != null)
                    {
                        // AmountPaid is overwritten with the new total rather than added to, so
                        // the return reflects only this payment's latest amount, e.g. changing 30
                        // to 50 leaves AmountPaid at 50.
                        AssociatedReturnsIn.AmountPaid = value;
                        // The status is set to Completed only on an exact match with the return
                        // total; an overpayment or a later reduction leaves the status unchanged.
                        if (value == AssociatedReturnsIn.TotalAmount) AssociatedReturnsIn.Status = RefundStatus.Completed;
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
            get { return this.TypeInfo.ShortName; }
        }

        public override string TransactionStatus{get;}
        #endregion

        #region Constructor
        public CustomerPayment(int createdBy, IClient payee, CashAccount account, IBusinessLocation location, ReturnsIn returns = null, decimal amount = 0,string transactionStatus = "Original")
        {
            typeInfo = new TransactionTypeInfo("Customer Payment", "Payment", "PAY");
            base.transactionDate = System.DateTime.Now;
            client = payee;
            _account = account;
            this.TransactionDate = System.DateTime.Now;
            associatedUser = createdBy;
            // The return is assigned to the field before TotalAmount is set, so the initial amount
            // is pushed to the return; reversing the order would skip that update.
            _associatedreturnsin = returns;
            sessionID = ActivitySession.CurrentSession.ID;
            // With the default amount of zero the setter sees no change and leaves the return
            // untouched.
            this.TotalAmount = amount;
            this.location = location;
            TransactionStatus = transactionStatus;
        }
        #endregion
    }
}
