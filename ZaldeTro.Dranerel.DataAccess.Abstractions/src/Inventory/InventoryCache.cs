/*
 * Derives inventory lists and totals from the cached inventory repository, computing each one on
 * its first read after being marked dirty. Each figure has its own dirty flag, and MarkDirty sets
 * all of them. The constructor hooks the repository list so that structural list changes call
 * MarkDirty. Because isDirty is only ever set to true, the per-figure flags alone decide when a
 * value is recomputed. The location-based figures read the current session location only when they
 * recompute. After a location switch with no list change, they keep the old location's values
 * until MarkDirty.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.DtoMapper;
using ZaldeTro.Dranerel.DtoMapper.Base;
using System.ComponentModel;
using System.Text.Json;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory
{
    public class InventoryCache
    {
        // inventory
        private readonly CachedInventoryRepository cachedInventoryRepository;

        // ==============================================================
        // Lazy cached values (per-instance)
        private bool isDirty;

        private BindingList<ZaldeTro.Dranerel.Inventory.Inventory>? activeInventoryValue;
        private bool activeInventoryDirty;

        private List<string>? unitsValue;
        private bool unitsDirty;

        private List<Dranerel.Inventory.Inventory>? expiryValue;
        private bool expiryDirty;

        private decimal inventoryValueAtCostValue;
        private bool inventoryValueAtCostDirty;

        private decimal inventoryValueAtSaleValue;
        private bool inventoryValueAtSaleDirty;

        private decimal averageMarkupValue;
        private bool averageMarkupDirty;

        // ==============================================================
        public InventoryCache(CachedInventoryRepository cachedInventoryRepository)
        {
            this.cachedInventoryRepository = cachedInventoryRepository;
            // A refresh of the repository's list (not a change inside an item) makes the figures stale.
            cachedInventoryRepository.All.ListChanged += (_, e) =>
            {
                // A refresh that clears and re-adds items raises one event per step, so MarkDirty
                // can run many times in a row; it only sets flags, so each extra call is cheap.
                if (e.ListChangedType != System.ComponentModel.ListChangedType.ItemChanged) MarkDirty();
            };
            
            // Mark all dirty once at creation
            this.isDirty = true;

            // Starts empty but flagged dirty, so the first read of ActiveInventory builds the real
            // list.
            this.activeInventoryValue = new();
            this.activeInventoryDirty = true;

            unitsValue = new List<string>();
            unitsDirty = true;
            this.expiryDirty = true;
            this.inventoryValueAtCostDirty = true;
            this.inventoryValueAtSaleDirty = true;
            this.averageMarkupDirty = true;
        }

        // ==============================================================
        public void MarkDirty()
        {
            isDirty = true;

            activeInventoryDirty = true;
            unitsDirty = true;
            expiryDirty = true;
            inventoryValueAtCostDirty = true;
            inventoryValueAtSaleDirty = true;
            averageMarkupDirty = true;
        }

        // usage
        public double UsageScore(Product p) =>
                cachedInventoryRepository
                .GetInventoryItemsByLocation(p, ActivitySession.CurrentSession.Location.ID)
                .Sum(x => x.UsageIndex);


        // ==============================================================
        // PROPERTY ACCESS — CACHED, LAZY

        public BindingList<Dranerel.Inventory.Inventory> ActiveInventory
        {
            get
            {
                // Keeps an item only when both the item and its product are active; only the
                // current session location counts.
                if (isDirty && activeInventoryDirty)
                {
                    // Each recompute creates a new BindingList, so a control bound to the previous
                    // instance keeps showing old data until it reads the property again.
                    activeInventoryValue = new BindingList<Dranerel.Inventory.Inventory>(
                        new List<Dranerel.Inventory.Inventory>(
                            cachedInventoryRepository.All
                                .Where(x =>
                                    (x.IsInactive == false &&     // x is active
                                    x.Product.IsInactive == false) &&     // x.product is active
                                    x.Location.Equals(ActivitySession.CurrentSession.Location) // x is in user's current location
                                )
                        )
                    );
                    activeInventoryDirty = false;
                }

                return activeInventoryValue;
            }
        }

        public List<string> Units
        {
            get
            {
                if (isDirty && unitsDirty)
                {
                    // Holds whatever list the repository's Units returned at the first read after
                    // MarkDirty.
                    unitsValue = cachedInventoryRepository.Units;
                    unitsDirty = false;
                }

                return unitsValue;
            }
        }
        public decimal InventoryValueAtCost
        {
            get
            {
                if (isDirty && inventoryValueAtCostDirty)
                {
                    // Sums TotalValueAtCost over every item whose location ID matches the session
                    // location, inactive items included, unlike ActiveInventory.
                    inventoryValueAtCostValue =
                        cachedInventoryRepository.All.Where(y => y.Location.ID == ActivitySession.CurrentSession.Location.ID).Sum(x => x.TotalValueAtCost);
                    inventoryValueAtCostDirty = false;
                }

                return inventoryValueAtCostValue;
            }
        }

        public decimal InventoryValueAtSale
        {
            get
            {
                if (isDirty && inventoryValueAtSaleDirty)
                {
                    inventoryValueAtSaleValue =
                        cachedInventoryRepository.All.Where(y => y.Location.ID == ActivitySession.CurrentSession.Location.ID).Sum(x => x.TotalValueAtSale);
                    inventoryValueAtSaleDirty = false;
                }

                return inventoryValueAtSaleValue;
            }
        }

        public List<Dranerel.Inventory.Inventory> Expiry
        {
            get
            {
                if (isDirty && expiryDirty)
                {
                    // Keeps at most 10 items with stock above zero that expire before today plus
                    // three months, earliest first. Items already past expiry are included, and
                    // all locations count. Today is read only at recompute time, so the list is
                    // not refreshed when the date changes.
                    expiryValue =
                        cachedInventoryRepository.All
                            .Where(x => x.QuantityOnHand > 0M && x.ExpiryDate < DateTime.Today.AddMonths(3))
                            .OrderBy(x => x.ExpiryDate)
                            .Take(10)
                            .ToList();

                    expiryDirty = false;
                }

                return expiryValue;
            }
        }

        public decimal AverageMarkup
        {
            get
            {
                if (isDirty && averageMarkupDirty)
                {
                    // Reads the cost and sale properties, which fills their caches too. For
                    // example, cost 200 and sale 250 give (250 - 200) / 200 * 100 = 25; a cost of
                    // zero or less gives 0 instead of dividing.
                    averageMarkupValue =
                        InventoryValueAtCost > 0
                        ? (InventoryValueAtSale - InventoryValueAtCost) / InventoryValueAtCost * 100
                        : 0;

                    averageMarkupDirty = false;
                }

                return averageMarkupValue;
            }
        }
    }
}
