/*
 * Represents a customer sales invoice that can split item prices with the customer's copayer, adds
 * VAT on top of its total, and tracks payment. Its TotalAmount sums item LineTotal plus
 * OtherCharges minus Discount, and Vat, VatInclusiveTotal, Balance and Profit derive from that.
 * When items are added, the cart handler may await a coverage lookup per item and rewrite its
 * prices before hooking it, then recomputes the total. DeepCopy keeps every price and copayment
 * field on the copied lines, so the split survives without a new lookup.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Transactions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class Sale : InventoryTransaction, IPayableTransaction, ISale
    {
        protected IClient customer;
        protected InvoiceStatus invoiceStatus;
        private DateTime duedate = DateTime.Today;
        private decimal amountpaid;
        private int localID;

        public int LocalID
        {
            get { return localID; }
            set
            {
                SetProperty(value, ref localID, "LocalID");
            }
        }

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

        public IClient Customer
        {
            get
            {
                return customer;
            }
            set
            {
                SetProperty(value, ref customer, "Customer");
            }
        }

        public DateTime DueDate
        {
            get
            {
                return duedate;
            }
            set
            {
                SetProperty(value, ref duedate, "DueDate");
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
        public decimal Balance
        {
            get
            {
                // Example: TotalAmount 125 plus Vat 15 gives 140, and with 100 paid the Balance is
                // 40.
                return VatInclusiveTotal - AmountPaid;
            }
        }
        public decimal Profit
        {
            // The total is built from LineTotal while this subtracts TotalCost, and OtherCharges
            // and Discount stay in it. Example: LineTotal 120, TotalCost 90, OtherCharges 10 and
            // Discount 5 give a Profit of 35.
            get { return TotalAmount - CartItems.Sum(x => x.TotalCost); }
        }

        public override string TypeName => typeInfo.ShortName;

        public override bool IsPending => invoiceStatus == InvoiceStatus.Unpaid;

        public override INamedBusinessObject Party => customer;

        public override string TransactionStatus => Status.ToString();

        public decimal Vat => CartItems.Sum(x => x.VatAmount);

        public decimal VatInclusiveTotal => TotalAmount + Vat;

        /// <summary>
        /// Defaults to true; set it to false before adding items to skip the copayer lookup.
        /// </summary>
        public bool CopaymentEnabled { get; set; } = true;

        public Sale(IClient customer, int user, IBusinessLocation location)
        {
            typeInfo = new TransactionTypeInfo("Sales Invoice", "Sale","INV");
            this.customer = customer;
            associatedUser = user;
            this.location = location;
            sessionID = ActivitySession.CurrentSession.ID;
            TransactionDate = DateTime.Now;
            CartItems.CollectionChanged += Cartitems_CollectionChanged;
            PropertyChanged += Sale_PropertyChanged;
        }

        private void Sale_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Discount" || e.PropertyName == "OtherCharges") { TotalAmount = cartitems.Select(x => x.LineTotal).Sum() + OtherCharges - Discount; }
        }


        public ISale DeepCopy()
        {
            Sale other = (Sale)MemberwiseClone();
            other.PropertyChanged -= Sale_PropertyChanged;
            other.PropertyChanged += other.Sale_PropertyChanged;
            other.Customer = Customer.ShallowCopy();
            other.CartItems = new ObservableCollection<ICartItem>(CartItems.Select(x => new CartItem(x.Item, x.Quantity, x.DiscountType, x.DiscountAmount) {UnitPrice = x.UnitPrice, BaseUnitPrice = x.BaseUnitPrice, CopayerUnitAmount = x.CopayerUnitAmount, AppliedCoveragePercentage = x.AppliedCoveragePercentage, AppliedCopayerId = x.AppliedCopayerId }).ToList());

            return other;
        }

        /// <summary>
        /// Declared async void, so Add returns to its caller at the first awaited lookup that does
        /// not finish at once. TotalAmount is recomputed only after all the added items are
        /// processed.
        /// </summary>
        public override async void Cartitems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (CartItem item in e.NewItems)
                {
                    // The lookup runs only while copayment is on, the customer has a copayer and
                    // id is 0. A null Customer throws here whenever copayment is on.
                    if (CopaymentEnabled && Customer.Copayer != null && id == 0)
                    { 
                        ICopayment copay;
                        try
                        {
                            copay = await Customer.Copayer.Covers(item.Item);
                        }
                        catch (Exception)
                        {
                            // Any failure of the lookup is treated as no coverage, which leaves
                            // the item's price as it was.
                            copay = null;
                        }
                        if (copay != null)
                        {
                          // Computed from the base unit price, quantity and covered percentage.
                          // The customer amount becomes UnitPrice, and the copayer amount, the
                          // percentage and the copayer ID are recorded on the item.
                          var allocation = CopaymentCalculator.Calculate(item.BaseUnitPrice,item.Quantity,copay.PercentageCovered);
                            item.UnitPrice = allocation.CustomerUnitAmount;
                            item.CopayerUnitAmount = allocation.CopayerUnitAmount;
                            item.AppliedCoveragePercentage = allocation.CoveragePercentage;
                            item.AppliedCopayerId = Customer.Copayer.ID;
                        }
                    }
                    // Hooked after the price rewrite, so the rewrite itself does not reach
                    // CartItem_PropertyChanged for this sale.
                    item.PropertyChanged += CartItem_PropertyChanged;
                }
            }
            TotalAmount = cartitems.Select(x => x.LineTotal).Sum() + OtherCharges - Discount;
        }

        public decimal GetCopayerCharges()
        {
            // Example: 2 units with a copayer share of 30 each give 60.
            return CartItems.Sum(x => x.CopayerUnitAmount * x.Quantity);
        }

        void ISale.Cartitems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Routes calls made through ISale to the same handler.
            this.Cartitems_CollectionChanged(sender, e);
        }
    }
}
