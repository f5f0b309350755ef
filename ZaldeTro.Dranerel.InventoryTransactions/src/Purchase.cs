/*
 * Represents a supplier purchase invoice whose TotalAmount is recomputed from its cart lines plus
 * other charges minus discount. The constructor wires two handlers. One is on the cart collection:
 * it hooks each added item and recomputes the total. The other is on the object's own
 * PropertyChanged and recomputes only when Discount or OtherCharges is named. Payment state sits
 * in AmountPaid and Status, and Balance derives what is left from AmountCharged. DeepCopy rebinds
 * the property handler to the copy and gives it fresh cart items, while ShallowCopy shares the
 * reference members with the original.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Transactions;
using System;
using System.Linq;
namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class Purchase : InventoryTransaction,IPayableTransaction
    {
        protected ISupplier supplier;
        /// <summary>
        /// Defaults to midnight of the creation day, whereas TransactionDate takes the full current
        /// time in the constructor.
        /// </summary>
        protected DateTime dueDate = DateTime.Today;
        protected decimal amountPaid;
        protected string externalReference;

        /// <summary>
        /// A plain auto-property, so unlike the other settable members it does not go through
        /// SetProperty; IsPending and TransactionStatus both read it.
        /// </summary>
        public InvoiceStatus Status { get; set; }

        public ISupplier Supplier
        {
            get { return supplier; }
            set { SetProperty(value, ref supplier,"Supplier"); }
        }

        public DateTime DueDate
        {
            get { return dueDate; }
            set { SetProperty(value, ref dueDate,"DueDate"); }
        }

        public decimal AmountPaid
        {
            get
            {
                return amountPaid;
            }

            set
            {
                SetProperty(value,ref amountPaid,"AmountPaid");
            }
        }

        public decimal Balance
        {
            // Balance is what is still owed after payments. Example: TotalAmount 480 (after a
            // discount of 20) and 300 paid give Balance 180.
            get { return AmountCharged - amountPaid; }
        }
        /// <summary>
        /// TotalAmount already has the discount taken off.
        /// </summary>
        public decimal AmountCharged { get { return TotalAmount; } }

        public override string TransactionStatus
        {
            get { return Status.ToString(); }
        }

        public string ExternalReference
        {
            get { return externalReference; }
            set
            {
                SetProperty(value,ref externalReference, "ExternalReference");
            }
        }

        public override string TypeName => typeInfo.ShortName;

        /// <summary>
        /// Only an Unpaid status counts as pending.
        /// </summary>
        public override bool IsPending => Status == InvoiceStatus.Unpaid;

        public override INamedBusinessObject Party => supplier;

        public Purchase(ISupplier supplier, int createdBy, IBusinessLocation location)
        {
            typeInfo = new TransactionTypeInfo("Purchase Invoice", "Purchase","PUR");
            this.supplier = supplier;
            associatedUser = createdBy;
            this.location = location;
            sessionID=ActivitySession.CurrentSession.ID;
            TransactionDate = DateTime.Now;
            // Subscribed in the constructor; DeepCopy binds the copy's handler to the copy.
            CartItems.CollectionChanged += Cartitems_CollectionChanged;
            PropertyChanged += Purchase_PropertyChanged;
            
        }

        /// <summary>
        /// MemberwiseClone leaves the supplier and the cart collection shared with the original, so
        /// edits to either show in both.
        /// </summary>
        public Purchase ShallowCopy()
        {
            return (Purchase)MemberwiseClone();
        }
        public Purchase DeepCopy()
        {
            Purchase other = (Purchase)MemberwiseClone();
            // After MemberwiseClone the copy's PropertyChanged can still hold the handler bound to
            // the original; swapping it makes Discount or OtherCharges changes on the copy
            // recompute the copy's total rather than the original's.
            other.PropertyChanged -= Purchase_PropertyChanged;
            other.PropertyChanged += other.Purchase_PropertyChanged;
            // Throws NullReferenceException if Supplier is null.
            other.Supplier = Supplier.ShallowCopy();
            // New CartItem objects take item, quantity and discount only; unit price is not
            // carried across.
            other.CartItems = new System.Collections.ObjectModel.ObservableCollection<ICartItem>(CartItems.Select(x => new CartItem(x.Item, x.Quantity, x.DiscountType, x.DiscountAmount)).ToList());
            return other;
        }
        private void Purchase_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property names are ignored here. Example: item TotalCost 300 and 200,
            // OtherCharges 0 and Discount 20 give TotalAmount 480.
            if (e.PropertyName == "Discount" || e.PropertyName == "OtherCharges") { TotalAmount = cartitems.Select(x => x.TotalCost).Sum() + OtherCharges - Discount; }
        }
        public override void Cartitems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions hook item handlers, and every new item must be a CartItem or the
            // foreach cast throws InvalidCastException; Remove, Replace and Reset still reach the
            // recomputation below.
            if (e.NewItems != null && e.Action==System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (CartItem item in e.NewItems)
                {
                    item.PropertyChanged += CartItem_PropertyChanged;
                }
            }
            TotalAmount = cartitems.Select(x => x.TotalCost).Sum()+OtherCharges-Discount;
        }
    }
}
