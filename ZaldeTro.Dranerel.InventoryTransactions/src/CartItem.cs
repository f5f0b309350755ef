/*
 * Holds one transaction line: an item with quantity, price, cost and a discount, from which it
 * derives price-based, cost-based and VAT totals on each read. Setters raise PropertyChanged only
 * when the value changes. The line's own handler then re-raises notifications for the dependent
 * totals so owning transactions can recount. Lines compare equal by item ID and runtime type.
 * CopaymentCalculator splits a unit amount between copayer and customer and returns the result as
 * an immutable CopaymentAllocation.
 */
using ZaldeTro.Dranerel.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class CartItem : ICartItem, INotifyPropertyChanged, IEquatable<ICartItem>, IEquatable<CartItem>
    {
        private decimal quantity = 0;
        private decimal unitPrice = 0;
        private decimal baseUnitPrice = 0;
        private decimal copayerUnitAmount = 0;
        private decimal appliedCoveragePercentage = 0;
        private decimal unitCost = 0;
        /// <summary>
        /// discountamount is an absolute amount when discounttype is Amount and otherwise a
        /// percentage of the line's price or cost, as the totals below read it.
        /// </summary>
        private DiscountType discounttype;
        private decimal discountamount;
        private ISaleable item;

        public ISaleable Item
        {
            get { return item; }
            set
            {
                // This equality guard, repeated in every notifying setter, keeps a repeated
                // assignment from raising notifications and recounting the owning transaction.
                if (item == value)
                    return;

                item = value;
                NotifyPropertyChanged ();
            }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                if (quantity == value)
                    return;

                quantity = value;
                NotifyPropertyChanged ();
            }
        }

        public decimal UnitPrice
        {
            get { return unitPrice; }
            set
            {
                if (unitPrice == value)
                    return;

                unitPrice = value;
                NotifyPropertyChanged ();
            }
        }

        public decimal BaseUnitPrice
        {
            get { return baseUnitPrice; }
            set
            {
                if (baseUnitPrice == value)
                    return;

                baseUnitPrice = value;
                NotifyPropertyChanged ();
            }
        }

        public decimal CopayerUnitAmount
        {
            get { return copayerUnitAmount; }
            set
            {
                if (copayerUnitAmount == value)
                    return;

                copayerUnitAmount = value;
                NotifyPropertyChanged ();
            }
        }

        public decimal AppliedCoveragePercentage
        {
            get { return appliedCoveragePercentage; }
            set
            {
                if (appliedCoveragePercentage == value)
                    return;

                appliedCoveragePercentage = value;
                NotifyPropertyChanged ();
            }
        }

        /// <summary>
        /// Unlike the other settable members this raises no notification, so changing it triggers
        /// no recount.
        /// </summary>
        public int? AppliedCopayerId { get; set; }

        public decimal UnitCost
        {
            get { return unitCost; }
            set
            {
                if (unitCost == value)
                    return;

                unitCost = value;
                NotifyPropertyChanged ();
            }
        }

        public DiscountType DiscountType
        {
            get { return discounttype; }
            set
            {
                if (discounttype == value)
                    return;

                discounttype = value;
                NotifyPropertyChanged ();
            }
        }

        public decimal DiscountAmount
        {
            get { return discountamount; }
            set
            {
                if (discountamount == value)
                    return;

                discountamount = value;
                NotifyPropertyChanged ();
            }
        }
        /// <summary>
        /// An Amount discount is taken once for the whole line, not per unit; any other type is a
        /// percentage of quantity times unit price. Example: 5 percent on 3 units at 10 gives 1.5.
        /// </summary>
        public decimal TotalDiscount
        {
            get
            {
                if (discounttype == DiscountType.Amount)
                {
                    return DiscountAmount;
                }
                return (this.DiscountAmount * this.Quantity * this.unitPrice) / 100;
            }
        }
        /// <summary>
        /// A zero discount short-circuits either type. Example: 3 units at 10 with an Amount
        /// discount of 2 give 28, and with 5 percent give 28.5.
        /// </summary>
        public decimal LineTotal
        {
            get
            {
                if (discountamount == 0)
                {
                    return quantity * unitPrice;
                }
                else if (discounttype == DiscountType.Amount)
                {
                    return quantity * unitPrice - DiscountAmount;
                }
                return quantity * unitPrice - (this.DiscountAmount * this.Quantity * this.unitPrice) / 100;
            }
        }

        /// <summary>
        /// Follows the same rules as LineTotal but applied to unit cost, so the discount also
        /// lowers cost. Example: 3 units costing 6 with 5 percent give 18 - 0.9 = 17.1.
        /// </summary>
        public decimal TotalCost
        {
            get
            {
                if (discountamount == 0)
                {
                    return Quantity * unitCost;
                }
                else if (discounttype == DiscountType.Amount)
                {
                    return Quantity * unitCost - DiscountAmount;
                }
                return quantity * unitCost - (this.DiscountAmount * this.Quantity * this.unitCost) / 100;
            }
        }

        /// <summary>
        /// Item must implement IVatable or the cast throws. VatAmount applies the item's VAT to
        /// unitPrice before any line discount, times quantity, and VatInclusiveTotal adds that to
        /// the discounted LineTotal.
        /// </summary>
        public decimal VatRate { get { return ((IVatable) Item).Vatable ? ((IVatable) Item).VatRate : 0.00M; } }
        public decimal VatAmount { get { return ((IVatable) Item).GetVatAmount (unitPrice) * quantity; } }
        public decimal VatInclusiveTotal { get { return LineTotal + VatAmount; } }

        /// <summary>
        /// item must not be null, since its UnitPrice and UnitCost are read here; price and base
        /// price both start from the item's price. Fields are set directly, and the self-handler is
        /// added last, so construction raises no derived-total notifications.
        /// </summary>
        public CartItem (ISaleable item, decimal quantity = 1, DiscountType discountType = DiscountType.Amount, decimal discountAmount = 0)
        {
            this.item = item;
            discounttype = discountType;
            discountamount = discountAmount;
            unitPrice = item.UnitPrice;
            baseUnitPrice = item.UnitPrice;
            unitCost = item.UnitCost;
            this.Quantity = quantity;

            this.PropertyChanged += CartItem_PropertyChanged;
        }

        private void CartItem_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            // Derived totals raise their own notifications so bound views and owning transactions
            // refresh; UnitPrice affects only the price-based totals and UnitCost only TotalCost.
            if (e.PropertyName == nameof (Quantity) || e.PropertyName == nameof (DiscountAmount) || e.PropertyName == nameof (DiscountType))
            {
                NotifyPropertyChanged (nameof (LineTotal));
                NotifyPropertyChanged (nameof (TotalCost));
                NotifyPropertyChanged (nameof (TotalDiscount));
            }

            if (e.PropertyName == nameof (UnitPrice))
            {
                NotifyPropertyChanged (nameof (LineTotal));
                NotifyPropertyChanged (nameof (TotalDiscount));
            }

            // VatAmount depends only on quantity and unit price, so discount changes skip it.
            if (e.PropertyName == nameof (Quantity) || e.PropertyName == nameof (UnitPrice))
                NotifyPropertyChanged (nameof (VatAmount));

            if (e.PropertyName == nameof (Quantity) || e.PropertyName == nameof (UnitPrice) || e.PropertyName == nameof (DiscountAmount) || e.PropertyName == nameof (DiscountType))
                NotifyPropertyChanged (nameof (VatInclusiveTotal));

            if (e.PropertyName == nameof (UnitCost))
                NotifyPropertyChanged (nameof (TotalCost));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this with no
        /// argument.
        /// </summary>
        private void NotifyPropertyChanged ([CallerMemberName] string propertyName = "") { PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName)); }

        /// <summary>
        /// Two lines are equal when they have the same runtime type and hold items with the same
        /// ID, whatever their quantity, price or discount; both Item values must be set.
        /// </summary>
        public bool Equals (CartItem other)
        {
            return other != null && other.GetType () == this.GetType () && Item.ID == other.Item.ID;
        }

        public bool Equals (ICartItem other)
        {
            return other != null && other.GetType () == this.GetType () && Item.ID == other.Item.ID;
        }

        /// <summary>
        /// Only a CartItem can match here; other ICartItem implementations compare through
        /// Equals(ICartItem).
        /// </summary>
        public override bool Equals (object obj)
        {
            var other = obj as CartItem;
            if (other != null)
                return this.Equals (other);
            return false;
        }

        /// <summary>
        /// Hashes the item ID alone, matching Equals, so equal lines hash alike.
        /// </summary>
        public override int GetHashCode ()
        {
            return item.ID.GetHashCode ();
        }

        /// <summary>
        /// Shows the item's name; Item must be set.
        /// </summary>
        public override string ToString ()
        {
            return Item.Name;
        }
    }

    /// <summary>
    /// Immutable per-unit copayment split. Line amounts are derived on each read by multiplying by
    /// Quantity, and equality compares the five stored values, not the derived ones.
    /// </summary>
    public readonly struct CopaymentAllocation : IEquatable<CopaymentAllocation>
    {
        /// <summary>
        /// The gross unit amount before the copayment split.
        /// </summary>
        public decimal GrossUnitAmount { get; init; }

        /// <summary>
        /// The portion of GrossUnitAmount that belongs to the customer.
        /// </summary>
        public decimal CustomerUnitAmount { get; init; }

        /// <summary>
        /// The portion of GrossUnitAmount that belongs to the copayer.
        /// </summary>
        public decimal CopayerUnitAmount { get; init; }

        /// <summary>
        /// Quantity of the line.
        /// </summary>
        public decimal Quantity { get; init; }

        /// <summary>
        /// Applied coverage percentage, expressed as 0.00 to 100.00.
        /// </summary>
        public decimal CoveragePercentage { get; init; }

        /// <summary>
        /// Gross line amount: GrossUnitAmount * Quantity.
        /// </summary>
        public decimal GrossLineAmount => GrossUnitAmount * Quantity;

        /// <summary>
        /// Customer line amount: CustomerUnitAmount * Quantity.
        /// </summary>
        public decimal CustomerLineAmount => CustomerUnitAmount * Quantity;

        /// <summary>
        /// Copayer line amount: CopayerUnitAmount * Quantity.
        /// </summary>
        public decimal CopayerLineAmount => CopayerUnitAmount * Quantity;

        /// <summary>
        /// The parameter names match the properties, so this. selects the property being
        /// initialised.
        /// </summary>
        public CopaymentAllocation (
            decimal GrossUnitAmount,
            decimal CustomerUnitAmount,
            decimal CopayerUnitAmount,
            decimal Quantity,
            decimal CoveragePercentage)
        {
            this.GrossUnitAmount = GrossUnitAmount;
            this.CustomerUnitAmount = CustomerUnitAmount;
            this.CopayerUnitAmount = CopayerUnitAmount;
            this.Quantity = Quantity;
            this.CoveragePercentage = CoveragePercentage;
        }

        public override string ToString ()
        {
            return $"CopaymentAllocation {{ GrossUnitAmount = {GrossUnitAmount}, CustomerUnitAmount = {CustomerUnitAmount}, CopayerUnitAmount = {CopayerUnitAmount}, Quantity = {Quantity}, CoveragePercentage = {CoveragePercentage}, GrossLineAmount = {GrossLineAmount}, CustomerLineAmount = {CustomerLineAmount}, CopayerLineAmount = {CopayerLineAmount} }}";
        }

        public static bool operator != (CopaymentAllocation left, CopaymentAllocation right) => !(left == right);

        /// <summary>
        /// decimal equality is by numeric value, so 1.0 and 1.00 compare equal.
        /// </summary>
        public static bool operator == (CopaymentAllocation left, CopaymentAllocation right) =>
                            EqualityComparer<decimal>.Default.Equals (left.GrossUnitAmount, right.GrossUnitAmount) &&
                            EqualityComparer<decimal>.Default.Equals (left.CustomerUnitAmount, right.CustomerUnitAmount) &&
                            EqualityComparer<decimal>.Default.Equals (left.CopayerUnitAmount, right.CopayerUnitAmount) &&
                            EqualityComparer<decimal>.Default.Equals (left.Quantity, right.Quantity) &&
                            EqualityComparer<decimal>.Default.Equals (left.CoveragePercentage, right.CoveragePercentage);

        /// <summary>
        /// Combines the hashes of the same five values that == compares, so equal allocations hash
        /// alike.
        /// </summary>
        public override int GetHashCode () => ((((EqualityComparer<decimal>.Default.GetHashCode (GrossUnitAmount) * -1521134295 +
                                                                     EqualityComparer<decimal>.Default.GetHashCode (CustomerUnitAmount)) * -1521134295 + EqualityComparer<decimal>.Default.GetHashCode (CopayerUnitAmount)) * -1521134295 + EqualityComparer<decimal>.Default.GetHashCode (Quantity)) * -1521134295 + EqualityComparer<decimal>.Default.GetHashCode (CoveragePercentage));

        public override bool Equals (object obj) => obj is CopaymentAllocation && Equals ((CopaymentAllocation) obj);

        public bool Equals (CopaymentAllocation other) => EqualityComparer<decimal>.Default.Equals (GrossUnitAmount, other.GrossUnitAmount) &&
           EqualityComparer<decimal>.Default.Equals (CustomerUnitAmount, other.CustomerUnitAmount) &&
           EqualityComparer<decimal>.Default.Equals (CopayerUnitAmount, other.CopayerUnitAmount) &&
           EqualityComparer<decimal>.Default.Equals (Quantity, other.Quantity) &&
           EqualityComparer<decimal>.Default.Equals (CoveragePercentage, other.CoveragePercentage);

        /// <summary>
        /// Supports positional deconstruction into the five stored values; the derived line amounts
        /// are not included.
        /// </summary>
        public void Deconstruct (out decimal GrossUnitAmount, out decimal CustomerUnitAmount, out decimal CopayerUnitAmount, out decimal Quantity, out decimal CoveragePercentage)
        {
            GrossUnitAmount = this.GrossUnitAmount;
            CustomerUnitAmount = this.CustomerUnitAmount;
            CopayerUnitAmount = this.CopayerUnitAmount;
            Quantity = this.Quantity;
            CoveragePercentage = this.CoveragePercentage;
        }
    }

    public static class CopaymentCalculator
    {
        /// <summary>
        /// Only the copayer's per-unit share is rounded, and the customer gets the remainder, so
        /// the two always add back to the gross unit amount exactly. Rounding happens per unit,
        /// before any multiplication by quantity. Example: 10.05 at 33.33 percent gives 3.349665,
        /// rounded away from zero to 3.35 for the copayer and 6.70 for the customer.
        /// </summary>
        public static CopaymentAllocation Calculate (
            decimal grossUnitAmount,
            decimal quantity,
            decimal coveragePercentage,
            int currencyDecimalPlaces = 2,
            MidpointRounding midpointRounding = MidpointRounding.AwayFromZero)
        {
            if (grossUnitAmount < 0)
                throw new ArgumentOutOfRangeException (nameof (grossUnitAmount), "Gross unit amount cannot be negative.");

            // A zero quantity is rejected, while a zero gross amount or zero coverage is allowed
            // and yields a zero copayer share.
            if (quantity <= 0)
                throw new ArgumentOutOfRangeException (nameof (quantity), "Quantity must be greater than zero.");

            if (coveragePercentage < 0 || coveragePercentage > 100)
                throw new ArgumentOutOfRangeException (nameof (coveragePercentage), "Coverage percentage must be between 0 and 100.");

            // decimal.Round accepts only 0 to 28 decimal places, so the range is checked before
            // calling it.
            if (currencyDecimalPlaces < 0 || currencyDecimalPlaces > 28)
                throw new ArgumentOutOfRangeException (nameof (currencyDecimalPlaces), "Currency decimal places must be between 0 and 28.");

            decimal copayerUnitAmount = decimal.Round (
                grossUnitAmount * coveragePercentage / 100m,
                currencyDecimalPlaces,
                midpointRounding);

            decimal customerUnitAmount = grossUnitAmount - copayerUnitAmount;

            return new CopaymentAllocation (
                grossUnitAmount,
                customerUnitAmount,
                copayerUnitAmount,
                quantity,
                coveragePercentage);
        }
    }
}
