/*
 * Models a store issue voucher that sends cart items to a destination location. Its total is the
 * sum of line totals plus other charges minus the discount, and it is recomputed when either
 * charge changes. DeepCopy returns a copy with its own cart lines.
 */
using System;
using ZaldeTro.Dranerel.Base;
using System.Linq;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class SIV : InventoryTransaction
    {
        protected IBusinessLocation destination;

        protected InvoiceStatus invoiceStatus;

        private int localID;

        public int LocalID
        {
            get => localID;
            set => SetProperty(value, ref localID, nameof(LocalID));
        }

        public IBusinessLocation Destination { get => destination; set => SetProperty(value, ref destination, nameof(Destination)); }
        public override INamedBusinessObject Party => destination;

        public InvoiceStatus Status { get => invoiceStatus; set => SetProperty(value, ref invoiceStatus, nameof(Status)); }

        public override string TypeName => typeInfo.ShortName;

        /// <summary>
        /// Only Unpaid counts as pending; every other InvoiceStatus value reports false.
        /// </summary>
        public override bool IsPending => invoiceStatus == InvoiceStatus.Unpaid;

        public override string TransactionStatus => "";

        public SIV(IBusinessLocation destination, int createdBy, IBusinessLocation location)
        {
            typeInfo = new TransactionTypeInfo("Store Issue Voucher", "Store Issue Voucher", "SIV");
            this.destination = destination;
            associatedUser = createdBy;
            this.location = location;
            sessionID = ZaldeTro.Dranerel.Base.ActivitySession.CurrentSession.ID;
            TransactionDate = DateTime.Now;
            CartItems.CollectionChanged += Cartitems_CollectionChanged;
            PropertyChanged += SIV_PropertyChanged;
        }

        private void SIV_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Example: line totals of 100 and 50, OtherCharges 10 and Discount 5 give a
            // TotalAmount of 155.
            if (e.PropertyName == "Discount" || e.PropertyName == "OtherCharges")
            {
                TotalAmount = cartitems.Select(x => x.LineTotal).Sum() + OtherCharges - Discount;
            }
        }

        public SIV DeepCopy()
        {
            // MemberwiseClone is shallow, so the copy inherits the original's PropertyChanged list
            // with a handler bound to the original; it is rebound to the copy.
            var instance = (SIV)MemberwiseClone();
            instance.PropertyChanged -= SIV_PropertyChanged;
            instance.PropertyChanged += instance.SIV_PropertyChanged;

            // New CartItem objects keep edits to the copy off the original's lines; only the item,
            // quantity, discount settings and UnitPrice are carried over.
            instance.CartItems = new System.Collections.ObjectModel.ObservableCollection<ICartItem>(
                CartItems.Select(x => new CartItem(x.Item, x.Quantity, x.DiscountType, x.DiscountAmount) { UnitPrice = x.UnitPrice }).ToList());

            return instance;
        }
    }

}
