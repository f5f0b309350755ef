/*
 * Models a store receipt voucher that records items received from a named source into its own
 * location. Unlike SIV, its total sums each line's TotalCost rather than LineTotal, then adds
 * other charges and subtracts the discount. It overrides the cart handlers so that adding items or
 * changing any item, charge or discount recomputes the total.
 */
using System;
using System.Linq;
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class SRV : InventoryTransaction
    {
        protected string source;

        protected InvoiceStatus invoiceStatus;
        private int localID;

        public int LocalID
        {
            get => localID;
            set => SetProperty(value, ref localID, nameof(LocalID));
        }

        public string Source { get => source; set => SetProperty(value, ref source, nameof(Source)); }
        /// <summary>
        /// Party returns the voucher's own Location; the source is held only as text.
        /// </summary>
        public override INamedBusinessObject Party => Location;

        public InvoiceStatus Status { get => invoiceStatus; set => SetProperty(value, ref invoiceStatus, nameof(Status)); }

        public override string TypeName => typeInfo.ShortName;

        public override bool IsPending => invoiceStatus == InvoiceStatus.Unpaid;

        public override string TransactionStatus => "";

        public SRV(string source, int createdBy, IBusinessLocation location)
        {
            typeInfo = new TransactionTypeInfo("Store Receipt Voucher", "Store Receipt Voucher", "SRV");
            this.source = source;
            associatedUser = createdBy;
            this.location = location;
            sessionID = ZaldeTro.Dranerel.Base.ActivitySession.CurrentSession.ID;
            TransactionDate = DateTime.Now;
            CartItems.CollectionChanged += Cartitems_CollectionChanged;
            PropertyChanged += SRV_PropertyChanged;
        }

        private void SRV_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Discount" || e.PropertyName == "OtherCharges")
            {
                TotalAmount = cartitems.Select(x => x.TotalCost).Sum() + OtherCharges - Discount;
            }
        }

        public SRV DeepCopy()
        {
            var instance = (SRV)MemberwiseClone();
            // The shallow clone shares the original's PropertyChanged list, so the handler bound
            // to the original is swapped for one bound to the copy.
            instance.PropertyChanged -= SRV_PropertyChanged;
            instance.PropertyChanged += instance.SRV_PropertyChanged;

            // UnitCost is copied too, because this voucher's total is built from line costs.
            instance.CartItems = new System.Collections.ObjectModel.ObservableCollection<ICartItem>(
                CartItems.Select(x => new CartItem(x.Item, x.Quantity, x.DiscountType, x.DiscountAmount) { UnitPrice = x.UnitPrice, UnitCost = x.UnitCost }).ToList());

            return instance;
        }

        public override void Cartitems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only added items get a handler; the total below is recomputed for every action,
            // including removes and resets.
            if (e.NewItems != null)
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    // The loop casts each new item to CartItem, so any other ICartItem
                    // implementation added here throws InvalidCastException.
                    foreach (CartItem item in e.NewItems)
                    {
                        item.PropertyChanged += CartItem_PropertyChanged;
                    }
                }
            }

            // Example: two lines with TotalCost 40 and 60, OtherCharges 5 and Discount 10 give a
            // TotalAmount of 95.
            TotalAmount = cartitems.Select(x => x.TotalCost).Sum() + OtherCharges - Discount;
        }

        public override void CartItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on a subscribed item triggers a full recomputation over all
            // lines.
            TotalAmount = cartitems.Select(x => x.TotalCost).Sum() + OtherCharges - Discount;
        }
    }
}
