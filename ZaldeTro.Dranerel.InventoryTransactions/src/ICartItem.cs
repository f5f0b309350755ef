using System;
using System.ComponentModel;
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    ///<inheritdoc/>
    public interface ICartItem : INotifyPropertyChanged, IEquatable<ICartItem>
    {
        ///<summary>
        ///The item been sold
        ///</summary>
        ISaleable Item { get; set; }

        /// <summary>
        /// The quantity sold
        /// </summary>
        decimal Quantity { get; set; }

        /// <summary>
        /// The price per unit
        /// </summary>
        decimal UnitPrice { get; set; }

        /// <summary>
        /// Can be used to revert the UnitPrice
        /// </summary>
        decimal BaseUnitPrice { get; set; }

        /// <summary>
        /// Per-unit amount set against a copayer for this line.
        /// </summary>
        decimal CopayerUnitAmount { get; set; }

        decimal AppliedCoveragePercentage { get; set; }

        /// <summary>
        /// Null when no copayer applies to the line.
        /// </summary>
        int? AppliedCopayerId { get; set; }

        decimal UnitCost { get; set; }

        DiscountType DiscountType { get; set; }
        decimal DiscountAmount { get; set; }
        /// <summary>
        /// Line value at selling price, used by the issue voucher total.
        /// </summary>
        decimal LineTotal { get; }
        /// <summary>
        /// Line value at unit cost, used by the receipt voucher total.
        /// </summary>
        decimal TotalCost { get; }
        decimal TotalDiscount { get; }

        decimal VatRate { get; }
        decimal VatAmount { get; }

        /// <summary>
        /// Line total including the amount given by VatRate.
        /// </summary>
        decimal VatInclusiveTotal { get; }
    }

    public enum DiscountType
    {
        /// <summary>
        /// To be interpreted as an amount regardless of the quantity sold
        /// </summary>
        Amount,

        /// <summary>
        /// To be interpreted as a percentage OF THE LINE AMOUNT
        /// </summary>
        Percent
    }
}
