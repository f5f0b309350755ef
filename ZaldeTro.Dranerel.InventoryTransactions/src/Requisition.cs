/*
 * Represents a requisition of stock from its location to a named destination string, with the
 * location itself reported as the party. Its total is item TotalCost plus OtherCharges minus
 * Discount. The total is recomputed when the cart collection changes, or when Discount or
 * OtherCharges is named in a PropertyChanged event. DeepCopy rebuilds the cart, keeps unit prices,
 * and rebinds the property handler to the copy.
 */
using ZaldeTro.Dranerel.Base;
using System;
using System.Linq;
namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class Requisition : InventoryTransaction
    {
        protected string destination;
        private int localID;
        protected InvoiceStatus invoiceStatus;

        public int LocalID
        {
            get { return localID; }
            set
            {
                SetProperty(value, ref localID, "LocalID");
            }
        }

        public string Destination
        {
            get
            {
                return destination;
            }
            set
            {
                SetProperty(value, ref destination, "Destination");
            }
        }

        /// <summary>
        /// The party is the requisition's own location, not an outside supplier or customer.
        /// </summary>
        public override INamedBusinessObject Party => Location;

        public InvoiceStatus Status
        {
            get
            {
                return invoiceStatus;
            }
            set
            {
                SetProperty(value, ref invoiceStatus, "Status");
            }
        }

        public override string TypeName => typeInfo.ShortName;

        public override bool IsPending => invoiceStatus == InvoiceStatus.Unpaid;

        /// <summary>
        /// Always an empty string, whatever the Status.
        /// </summary>
        public override string TransactionStatus => "";

        public Requisition(string destination,int createdBy,IBusinessLocation location)
        {
            typeInfo = new TransactionTypeInfo("Requisition", "Requisition", "RQS");
            this.destination = destination;
            associatedUser = createdBy;
            this.location = location;
            sessionID = ActivitySession.CurrentSession.ID;
            TransactionDate = DateTime.Now;
            CartItems.CollectionChanged += Cartitems_CollectionChanged;
            PropertyChanged += SIV_PropertyChanged;
        }

        private void SIV_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Discount" || e.PropertyName == "OtherCharges") { TotalAmount = cartitems.Select(x => x.TotalCost).Sum() + OtherCharges - Discount; }
        }
        public Requisition DeepCopy()
        {
            Requisition copy = (Requisition)this.MemberwiseClone();

            copy.CartItems = new System.Collections.ObjectModel.ObservableCollection<ICartItem>(CartItems
               .Select(x => new CartItem(x.Item, x.Quantity, x.DiscountType, x.DiscountAmount) { UnitPrice = x.UnitPrice }).ToList());
            // Done after CartItems is replaced; until this swap the clone's handler can still
            // target the original.
            copy.PropertyChanged -= SIV_PropertyChanged;
            copy.PropertyChanged += copy.SIV_PropertyChanged;

            return copy;
        }

        public override void Cartitems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // This override attaches nothing to the items and only recomputes. Example: TotalCost
            // 40 and 60, OtherCharges 5 and Discount 0 give 105.
            TotalAmount = cartitems.Select(x => x.TotalCost).Sum() + OtherCharges - Discount;
        }
    }
}
