/*
 * Represents goods returned by a customer, tied to an earlier sale by its integer ID, with refund
 * status and amount paid kept for the payable interface. When Discount or OtherCharges is named in
 * a PropertyChanged event, its total is recomputed as the items' LineTotal plus OtherCharges minus
 * Discount. Collection changes go to the inherited cart handler, which this class does not
 * override. DeepCopy rebinds the property handler and rebuilds the cart.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Transactions;
using System;
using System.Linq;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class ReturnsIn : InventoryTransaction, IPayableTransaction
    {
        protected RefundStatus refundStatus;
        protected IClient customer;
        protected decimal amountpaid;
        protected int referenceSaleID;

        public RefundStatus Status
        {
            get
            {
                return refundStatus;
            }
            set
            {
                SetProperty(value ,ref refundStatus, "Status");
            }
        }

        public IClient Customer
        {
            get
            {
                return customer;
            }
            set
            {
                SetProperty(value, ref customer,"Customer");
            }
        }

        public decimal AmountPaid
        {
            get
            {
                return amountpaid;
            }
            set
            {
                SetProperty(value, ref amountpaid, "AmountPaid");
            }
        }
        public int ReferenceSale
        {
            get
            {
                return referenceSaleID;
            }
            set
            {
                SetProperty(value, ref referenceSaleID, "ReferenceSale");
            }
        }
        public decimal Balance
        {
            get
            {
                // Example: TotalAmount 125 with 100 paid leaves a Balance of 25; paying more than
                // the total gives a negative value.
                return TotalAmount - amountpaid;
            }
        }

        public override string TypeName => typeInfo.ShortName;

        public override INamedBusinessObject Party => customer;

        /// <summary>
        /// Pending for every status except Completed.
        /// </summary>
        public override bool IsPending => !(refundStatus == RefundStatus.Completed);

        public override string TransactionStatus => Status.ToString();

        public ReturnsIn(IClient client, int createdBy, IBusinessLocation location)
        {
            typeInfo = new TransactionTypeInfo("Returns In", "Returns In","RTI");
            customer = client;
            associatedUser = createdBy;
            this.location = location;
            sessionID = ActivitySession.CurrentSession.ID;
            TransactionDate = DateTime.Now;
            CartItems.CollectionChanged += Cartitems_CollectionChanged;
            PropertyChanged += ReturnsIn_PropertyChanged;
        }

        private void ReturnsIn_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Uses LineTotal, not TotalCost. Example: LineTotal 50 and 70, OtherCharges 10 and
            // Discount 5 give 125.
            if (e.PropertyName == "Discount" || e.PropertyName == "OtherCharges") { TotalAmount = cartitems.Select(x => x.LineTotal).Sum() + OtherCharges - Discount; }
        }

        public ReturnsIn ShallowCopy()
        {
            // The customer and the cart collection stay shared with the original.
            return (ReturnsIn)MemberwiseClone();
        }
        public ReturnsIn DeepCopy()
        {
            ReturnsIn other = (ReturnsIn)MemberwiseClone();
            other.PropertyChanged -= ReturnsIn_PropertyChanged;
            other.PropertyChanged += other.ReturnsIn_PropertyChanged;
            // Throws NullReferenceException if Customer is null.
            other.Customer = Customer.ShallowCopy();
            other.CartItems = new System.Collections.ObjectModel.ObservableCollection<ICartItem>(CartItems.Select(x => new CartItem(x.Item, x.Quantity, x.DiscountType, x.DiscountAmount)).ToList());
            return other;
        }
    }
}
