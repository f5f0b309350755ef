/*
 * Represents a purchase order to a supplier, built like the purchase invoice but with an
 * OrderStatus and no payment fields. Its total is the sum of item TotalCost plus OtherCharges
 * minus Discount. Three handlers recompute it: one on the cart collection, one on each added item,
 * and one on the order's own PropertyChanged that fires for any property name. DeepCopy rebinds
 * that handler to the copy and rebuilds the cart.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Transactions;
using System;
using System.Linq;
namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class PurchaseOrder : InventoryTransaction
    {
        private ISupplier _supplier;
        private DateTime duedate = DateTime.Today;
        public OrderStatus Status { get; set; } = OrderStatus.Default;
        public ISupplier Supplier
        {
            get
            {
                return _supplier;
            }

            set
            {
                SetProperty(value, ref _supplier, "Supplier");
            }
        }

        public DateTime DueDate
        {
            get { return duedate; }
            set { SetProperty(value, ref duedate,"DueDate"); }
        }

        /// <summary>
        /// Pending only while the status is still the Default it starts with.
        /// </summary>
        public override bool IsPending => Status == OrderStatus.Default;

        public override string TypeName => typeInfo.ShortName;

        public override INamedBusinessObject Party => _supplier;

        public override string TransactionStatus => Status.ToString();

        public PurchaseOrder( ISupplier supplier, int createdBy, IBusinessLocation location)
        {
            typeInfo = new TransactionTypeInfo("Purchase Order", "Order","LPO");
            _supplier = supplier;
            associatedUser = createdBy;
            this.location = location;
            sessionID = ActivitySession.CurrentSession.ID;
            TransactionDate = DateTime.Now;
            CartItems.CollectionChanged += Cartitems_CollectionChanged;
            PropertyChanged += PurchaseOrder_PropertyChanged;
        }

        private void PurchaseOrder_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // No name filter here, so any property change on the order, not only Discount or
            // OtherCharges, recomputes the total.
            TotalAmount = cartitems.Select(x => x.TotalCost).Sum()+OtherCharges-Discount;
        }

        public override void Cartitems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions hook item handlers, and each added object must be a CartItem or the
            // cast throws; other actions only recompute.
            if (e.NewItems != null && e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (CartItem item in e.NewItems)
                    item.PropertyChanged += CartItem_PropertyChanged; 
            }
            TotalAmount = cartitems.Select(x => x.TotalCost).Sum()+OtherCharges-Discount;
        }
        public override void CartItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Overrides the base item handler so a change to any property of any cart item
            // recomputes the whole total, for example a line's quantity going from 2 to 3.
            TotalAmount = cartitems.Select(x => x.TotalCost).Sum()+OtherCharges-Discount;
        }
        public PurchaseOrder ShallowCopy()
        {
            return (PurchaseOrder)this.MemberwiseClone();
        }
        public PurchaseOrder DeepCopy()
        {
            PurchaseOrder other = (PurchaseOrder)MemberwiseClone();
            other.PropertyChanged -= PurchaseOrder_PropertyChanged;
            other.PropertyChanged += other.PurchaseOrder_PropertyChanged;
            // Throws NullReferenceException if Supplier is null; the copy gets a shallow copy of
            // the supplier.
            other.Supplier = Supplier.ShallowCopy();
            // New items carry the item, quantity and discount type and amount, but not the unit
            // price.
            other.CartItems = new System.Collections.ObjectModel.ObservableCollection<ICartItem>(CartItems.Select(x => new CartItem(x.Item, x.Quantity, x.DiscountType, x.DiscountAmount)).ToList());
            return other;
        }
    }
}
