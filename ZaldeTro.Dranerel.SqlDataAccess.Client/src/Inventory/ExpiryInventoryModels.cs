/*
 * Immutable result shapes for an expiry view of stock: one holds four counts named for expiry
 * buckets, and the other pairs a total item count with a sequence of inventory records. Both only
 * store their constructor values and compute nothing.
 */
using System.Collections.Generic;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory
{
    public sealed class ExpiryInventorySummary
    {
        public ExpiryInventorySummary(int expiredItems, int expiringInOneMonthItems, int expiringInThreeMonthsItems, int healthyItems)
        {
            ExpiredItems = expiredItems;
            ExpiringInOneMonthItems = expiringInOneMonthItems;
            ExpiringInThreeMonthsItems = expiringInThreeMonthsItems;
            HealthyItems = healthyItems;
        }

        public int ExpiredItems { get; }

        public int ExpiringInOneMonthItems { get; }

        public int ExpiringInThreeMonthsItems { get; }

        public int HealthyItems { get; }
    }

    /// <summary>
    /// TotalItems is set on its own and never checked against Items, and Items keeps the sequence
    /// reference it is given, so a lazy query is run again each time it is enumerated.
    /// </summary>
    public sealed class ExpiryInventoryReport
    {
        public ExpiryInventoryReport(int totalItems, IEnumerable<Dranerel.Inventory.Inventory> items)
        {
            TotalItems = totalItems;
            Items = items;
        }

        public int TotalItems { get; }

        public IEnumerable<Dranerel.Inventory.Inventory> Items { get; }
    }
}
