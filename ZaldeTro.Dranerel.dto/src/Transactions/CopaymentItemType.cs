/*
 * Marks whether a copayment entry is a product (0) or service (1).
 */
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.dto.Transactions
{
    public enum CopaymentItemType
    {
        Product = 0,
        Service = 1,
    }
}
