/*
 * Holds one cart line: the saleable item, quantity, unit prices, the split of each unit between
 * customer and copayer, cost, discount, VAT and line totals. These are plain settable values.
 * Nothing here computes or checks one from another.
 */
using ZaldeTro.Dranerel.dto.InventoryManagement;

namespace ZaldeTro.Dranerel.dto.Base
{
    public class CartItemDTO
    {
        /// <summary>
        /// Item starts as a new SaleableDTO, so a freshly built line never has a null item unless a
        /// caller assigns one.
        /// </summary>
        public SaleableDTO Item { get; set; } = new SaleableDTO();
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal BaseUnitPrice { get; set; }
        public decimal CustomerUnitAmount { get; set; }
        public decimal CopayerUnitAmount { get; set; }
        public decimal AppliedCoveragePercentage { get; set; }
        public int? AppliedCopayerId { get; set; }
        public decimal UnitCost { get; set; }
        public int DiscountType { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal VatRate { get; set; }
        public decimal VatAmount { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal LineTotal { get; set; }
        public decimal TotalCost { get; set; }
    }
}
