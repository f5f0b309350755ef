/*
 * Models stock moving between two locations, with the destination as the transaction's party.
 * TotalAmount is kept as the sum of line TotalCost values plus OtherCharges minus Discount. The
 * overridden collection handler, the constructor's hook for Discount and OtherCharges, and
 * DeepCopy's handler swap keep each instance recounting its own total.
 */
using ZaldeTro.Dranerel.Base;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class InventoryTransfer : InventoryTransaction
    {
        private IBusinessLocation toLocation;
        private IBusinessLocation fromLocation;

        public IBusinessLocation FromLocation
        {
            get => fromLocation;
            set => SetProperty (value, ref fromLocation, nameof (FromLocation));
        }

        public IBusinessLocation ToLocation
        {
            get => toLocation;
            set => SetProperty (value, ref toLocation, nameof (ToLocation));
        }
        public RefundStatus Status { get; set; }
        public override string TypeName { get { return typeInfo.ShortName; } }

        public override INamedBusinessObject Party
        {
            get { return toLocation; }
        }

        /// <summary>
        /// Every status other than Completed counts as pending.
        /// </summary>
        public override bool IsPending
        {
            get { return Status != RefundStatus.Completed; }
        }

        public override string TransactionStatus => Status.ToString();

        /// <summary>
        /// TransactionDate is set through the property with the current time, not midnight, and
        /// location is stored separately from fromLoc and toLoc. ActivitySession.CurrentSession
        /// must be set or reading its ID throws.
        /// </summary>
        public InventoryTransfer (IBusinessLocation fromLoc, IBusinessLocation toLoc, int createdBy, IBusinessLocation location)
        {
            this.typeInfo = new TransactionTypeInfo ("Inventory Transfer", "Transfer", "INT");
            this.fromLocation = fromLoc;
            this.toLocation = toLoc;
            this.associatedUser = createdBy;
            this.location = location;
            this.sessionID = ActivitySession.CurrentSession.ID;
            TransactionDate = DateTime.Now;
            CartItems.CollectionChanged += Cartitems_CollectionChanged;
            PropertyChanged += InventoryTransfer_PropertyChanged;
        }

        /// <summary>
        /// The Discount and OtherCharges setters only notify, so the total is recounted here; other
        /// names, including TotalAmount, are ignored, which keeps the handler from re-entering
        /// itself.
        /// </summary>
        private void InventoryTransfer_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof (Discount) || e.PropertyName == nameof (OtherCharges))
            {
                this.TotalAmount = cartitems.Select (x => x.TotalCost).Sum () + OtherCharges - Discount;
            }
        }

        /// <summary>
        /// Lines are counted at TotalCost, matching the Discount and OtherCharges handler. Only Add
        /// subscribes to new lines, and each must be a CartItem or the cast throws.
        /// </summary>
        public override void Cartitems_CollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (CartItem item in e.NewItems)
                    //Added items
                    item.PropertyChanged += CartItem_PropertyChanged;
            }
            this.TotalAmount = cartitems.Select (x => x.TotalCost).Sum () + OtherCharges - Discount;
        }

        // Shallow copy
        public InventoryTransfer ShallowCopy () { return (InventoryTransfer) this.MemberwiseClone (); }

        // Deep copy
        public InventoryTransfer DeepCopy ()
        {
            // The clone starts with the original's handler list, so the original's hook is swapped
            // for the clone's. MemberwiseClone leaves the locations shared with the original. The
            // lines are rebuilt and subscribed through the CartItems setter, taking price and cost
            // afresh from each item.
            InventoryTransfer other = (InventoryTransfer) this.MemberwiseClone ();
            other.PropertyChanged -= InventoryTransfer_PropertyChanged;
            other.PropertyChanged += other.InventoryTransfer_PropertyChanged;
            other.CartItems = new ObservableCollection<ICartItem> (this.CartItems.Select (x => new CartItem (x.Item, x.Quantity, x.DiscountType, x.DiscountAmount)).ToList ());

            return other;
        }
    }
}
