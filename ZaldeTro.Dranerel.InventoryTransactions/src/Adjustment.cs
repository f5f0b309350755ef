/*
 * Models an inventory adjustment charged to an expense account. It keeps TotalAmount equal to the
 * sum of line TotalCost values plus OtherCharges minus Discount. The constructor wires two event
 * paths: collection changes and line edits recount the total through the overridden handlers, and
 * PropertyChanged on Discount or OtherCharges recounts it in WriteOff_PropertyChanged. DeepCopy
 * rebuilds the lines and rebinds the handler so a copy updates only its own total.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Transactions;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class Adjustment : InventoryTransaction
    {
        protected Expense account;
        protected string explanation;
        public RefundStatus Status { get; set; }

        public string Explanation
        {
            get { return explanation; }
            set { SetProperty (value, ref explanation, nameof (Explanation)); }
        }

        public Expense ExpenseAccount
        {
            get { return account; }
            set { SetProperty (value, ref account, nameof (ExpenseAccount)); }
        }

        /// <summary>
        /// The expense account stands as the party, so a transaction listing shows the account
        /// rather than a customer or supplier.
        /// </summary>
        public override INamedBusinessObject Party
        {
            get { return account; }
        }

        /// <summary>
        /// Only AwaitingApproval counts as pending here, unlike a transfer, where every status but
        /// Completed does.
        /// </summary>
        public override bool IsPending
        {
            get { return Status == RefundStatus.AwaitingApproval; }
        }

        public override string TypeName { get { return typeInfo.ShortName; } }
        public override string TransactionStatus => Status.ToString();

        /// <summary>
        /// Creation and transaction dates are set to today at midnight, and
        /// ActivitySession.CurrentSession must be set or reading its ID throws. CollectionChanged
        /// is hooked on the collection made by the base field initializer, and the virtual handler
        /// means this class's override is the one that runs.
        /// </summary>
        public Adjustment (Expense expense, int createdBy, IBusinessLocation location)
        {
            this.typeInfo = new TransactionTypeInfo ("Inventory Adjustment", "Adjustment", "ADJ");
            this.account = expense;
            this.associatedUser = createdBy;
            this.location = location;
            this.sessionID = ActivitySession.CurrentSession.ID;
            this.created = DateTime.Today;
            this.transactionDate = DateTime.Today;
            CartItems.CollectionChanged += Cartitems_CollectionChanged;
            PropertyChanged += WriteOff_PropertyChanged;
        }

        /// <summary>
        /// The Discount and OtherCharges setters only raise notifications, so the total is
        /// recounted here. The name check ignores the TotalAmount notification this assignment
        /// raises, which keeps the handler from re-entering itself. Example: lines costing 40 and
        /// 10, OtherCharges 5 and Discount 3 give 52.
        /// </summary>
        private void WriteOff_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof (Discount) || e.PropertyName == nameof (OtherCharges))
            {
                this.TotalAmount = CartItems.Select (x => x.TotalCost).Sum () + OtherCharges - Discount;
            }
        }

        // Shallow copy
        public Adjustment ShallowCopy () { return (Adjustment) this.MemberwiseClone (); }
        // Deep copy
        public Adjustment DeepCopy ()
        {
            // The clone starts with the original's handler list, whose WriteOff handler is bound
            // to the original, so it is swapped for the clone's own before any property is set;
            // otherwise a Discount change on the copy would recount the original's total.
            Adjustment other = (Adjustment) this.MemberwiseClone ();
            other.PropertyChanged -= WriteOff_PropertyChanged;
            other.PropertyChanged += other.WriteOff_PropertyChanged;
            // Assigning through the property raises PropertyChanged on the copy, whose handler
            // list was copied by MemberwiseClone and rebound to the copy above.
            other.ExpenseAccount = ExpenseAccount.ShallowCopy ();
            // Each line is rebuilt from its item, quantity and discount, so unit price and cost
            // come afresh from the item. Assigning through CartItems subscribes the copy's
            // handlers to the new lines and collection.
            other.CartItems = new ObservableCollection<ICartItem> (this.CartItems.Select (x => new CartItem (x.Item, x.Quantity, x.DiscountType, x.DiscountAmount)).ToList ());

            return other;
        }

        /// <summary>
        /// Lines are valued with TotalCost rather than the base class's LineTotal.
        /// </summary>
        public override void Cartitems_CollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Replace subscribe; removed or replaced items keep their handler, and an item that
            // is not a CartItem makes the cast throw.
            if (e.NewItems != null && (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace))
            {
                foreach (CartItem item in e.NewItems)
                    //Added items
                    item.PropertyChanged += CartItem_PropertyChanged;
            }
            this.TotalAmount = CartItems.Select (x => x.TotalCost).Sum () + OtherCharges - Discount;
        }

        /// <summary>
        /// Any notification from a hooked line, including the derived-total notifications the line
        /// raises for itself, triggers a full recount over all lines.
        /// </summary>
        public override void CartItem_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.TotalAmount = CartItems.Select (x => x.TotalCost).Sum () + OtherCharges - Discount;
        }
    }
}
