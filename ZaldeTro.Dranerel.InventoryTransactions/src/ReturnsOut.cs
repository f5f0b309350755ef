/*
 * Represents goods sent back to a supplier, tied to an earlier purchase by its integer ID. Its
 * total is item TotalCost plus OtherCharges minus Discount. It is recomputed on cart collection
 * changes and when Discount or OtherCharges is named in a PropertyChanged event. Each added item
 * is also subscribed to the inherited CartItem_PropertyChanged handler. Balance is what remains
 * after AmountPaid. DeepCopy rebinds the property handler to the copy and rebuilds the cart with a
 * copied supplier.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Transactions;
using System;
using System.Linq;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class ReturnsOut : InventoryTransaction 
    {
        protected ISupplier supplier;
        protected decimal amountpaid;
        protected int referencePurchaseID;

        /// <summary>
        /// An auto-property without SetProperty; IsPending and TransactionStatus read it directly.
        /// </summary>
        public RefundStatus Status { get; set; }

        public ISupplier Supplier
        {
            get
            {
                return supplier;
            }
            set
            {
                SetProperty(value, ref supplier,"Supplier");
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
                SetProperty(value, ref amountpaid,"AmountPaid");
            }
        }
        public decimal Balance
        {
            get
            {
                // Reads the inherited totalAmount field rather than the TotalAmount property.
                // Example: a total of 200 with 150 paid leaves 50.
                return totalAmount - amountpaid;
            }
        }
        public int ReferencePurchase
        {
            get
            {
                return referencePurchaseID;
            }
            set
            {
                SetProperty(value, ref referencePurchaseID, "ReferencePurchase");
            }
        }
        public override string TypeName => typeInfo.ShortName;

        public override INamedBusinessObject Party => supplier;

        /// <summary>
        /// Only AwaitingApproval counts as pending; every other refund status does not.
        /// </summary>
        public override bool IsPending => Status == RefundStatus.AwaitingApproval;

        public override string TransactionStatus => Status.ToString();

        public ReturnsOut(ISupplier supplier, int createdBy, IBusinessLocation location)
        {
            typeInfo = new TransactionTypeInfo("Returns Out", "Returns Out","RTO");
            this.supplier = supplier;
            associatedUser = createdBy;
            this.location = location;
            sessionID = ActivitySession.CurrentSession.ID;
            TransactionDate = DateTime.Now;
            CartItems.CollectionChanged += Cartitems_CollectionChanged;
            PropertyChanged += ReturnsOut_PropertyChanged; 
        }

        private void ReturnsOut_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Discount" || e.PropertyName == "OtherCharges") { TotalAmount = cartitems.Select(x => x.TotalCost).Sum() + OtherCharges - Discount; }
        }

        public override void Cartitems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions hook item handlers, and each added object must be a CartItem or the
            // cast throws; other actions only recompute the total.
            if (e.NewItems != null && e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (CartItem item in e.NewItems)
                {
                    item.PropertyChanged += CartItem_PropertyChanged;
                }
            }
            TotalAmount = cartitems.Select(x => x.TotalCost).Sum() + OtherCharges - Discount;
        }
        public ReturnsOut ShallowCopy()
        {
            // The supplier and the cart collection stay shared with the original.
            return (ReturnsOut)MemberwiseClone();
        }
        public ReturnsOut DeepCopy()
        {
            ReturnsOut other = (ReturnsOut)MemberwiseClone();
            other.PropertyChanged -= ReturnsOut_PropertyChanged;
            other.PropertyChanged += other.ReturnsOut_PropertyChanged;
            // Throws NullReferenceException if Supplier is null.
            other.Supplier = Supplier.ShallowCopy();
            // The copy's items keep quantity and discount but not unit price.
            other.CartItems = new System.Collections.ObjectModel.ObservableCollection<ICartItem>(CartItems.Select(x => new CartItem(x.Item, x.Quantity, x.DiscountType, x.DiscountAmount)).ToList());
            return other;
        }


    }
}
