/*
 * Ranks and filters products from the cached product repository. Usage is summed from inventory
 * items at the current session location, and products whose ID appears in the drug product
 * repository are excluded where drugs should be left out. Each list is computed on its first read
 * after construction or MarkDirty, then kept. Nothing here listens to repository changes, so
 * values are refreshed only when MarkDirty is called. As in InventoryCache, isDirty is never
 * cleared, so the per-list flags decide recomputation.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.DtoMapper;
using ZaldeTro.Dranerel.DtoMapper.Base;
using System.ComponentModel;
using System.Text.Json;
using ZaldeTro.Dranerel.Pharmacy;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory
{
    public class ProductCache
    {
        // products
        private bool isDirty;

        // products
        private CachedProductRepository productRepository;

        // inventory
        private CachedInventoryRepository inventoryRepository;
        /// <summary>
        /// Source of the drug product IDs that NonDrugProducts filters out.
        /// </summary>
        private CachedDrugProductRepository drugProductRepository;

        // ==============================================================
        // Lazy cached values (per-instance)
        private Dranerel.Inventory.Product? featuredValue;
        private bool featuredDirty;

        private List<Dranerel.Inventory.Product>? top10Value;
        private bool top10Dirty;

        private List<Dranerel.Inventory.Product>? nonDrugProductsValue;
        private bool nonDrugProductsDirty;

        private IEnumerable<Dranerel.Inventory.Product>? vitalFewValue;
        private bool vitalFewDirty;

        private IEnumerable<Dranerel.Inventory.Product>? trivialManyValue;
        private bool trivialManyDirty;

        private BindingList<Dranerel.Inventory.Product>? activeProductsValue;
        private bool activeProductsDirty;

        private List<Dranerel.Inventory.Product>? osValue;
        private bool osDirty;
        
        // ==============================================================
        public ProductCache(
            CachedProductRepository productRepository,
            CachedInventoryRepository inventoryRepository,
            CachedDrugProductRepository drugProductRepository
            )
        {
            this.isDirty = true; // bool
            this.productRepository = productRepository; // parameter
            this.inventoryRepository = inventoryRepository; // parameter
            this.drugProductRepository = drugProductRepository; // parameter

            this.featuredDirty = true;
            this.top10Dirty = true;
            this.nonDrugProductsDirty = true;
            this.vitalFewDirty = true;
            this.trivialManyDirty = true;
            this.activeProductsDirty = true;
            this.osDirty = true;
        }
        // ==============================================================
        public void MarkDirty()
        {
            isDirty = true;

            featuredDirty = true;
            top10Dirty = true;
            nonDrugProductsDirty = true;
            vitalFewDirty = true;
            trivialManyDirty = true;
            activeProductsDirty = true;
            osDirty = true;
        }

        // usage
        double UsageScore(Product p) =>
                inventoryRepository
                .GetInventoryItemsByLocation(p, ActivitySession.CurrentSession.Location.ID)
                .Sum(x => x.UsageIndex);

        // ==============================================================
        // PROPERTY ACCESS — CACHED, LAZY

        public Product? Featured
        {
            get
            {
                // Product with the highest usage score, or null when there are no products; on
                // ties, the first in list order wins because the sort is stable.
                if (isDirty && featuredDirty)
                {
                    featuredValue =
                        productRepository.All.OrderByDescending(UsageScore).FirstOrDefault();
                    featuredDirty = false;
                }
                return featuredValue;
            }
        }

        public IEnumerable<Product> Top10
        {
            get
            {
                if (isDirty && top10Dirty)
                {
                    // Up to 10 products by descending usage, fewer when the repository holds
                    // fewer; each sort computes every product's score, and Featured, VitalFew and
                    // TrivialMany each repeat that work.
                    top10Value =

                        productRepository.All
                            .OrderByDescending(UsageScore)
                            .Take(10)
                            .ToList();

                    top10Dirty = false;
                }
                return top10Value;
            }
        }

        public IEnumerable<Product> VitalFew
        {
            get
            {
                if (isDirty && vitalFewDirty)
                {
                    // The count is truncated, so with 10 products 0.35 * 10 gives 3, and with 2
                    // products 0.7 gives 0 and the list is empty.
                    vitalFewValue =
                        productRepository.All
                            .OrderByDescending(UsageScore)
                            .Take((int)(0.35 * productRepository.All.Count))
                            .ToList();

                    vitalFewDirty = false;
                }
                return vitalFewValue;
            }
        }

        public IEnumerable<Product> TrivialMany
        {
            get
            {
                if (isDirty && trivialManyDirty)
                {
                    // Lowest-usage share, also truncated: with 10 products 0.65 * 10 gives 6, so
                    // together with VitalFew's 3, one middle product falls in neither list.
                    trivialManyValue =
                        productRepository.All
                            .OrderBy(UsageScore)
                            .Take((int)(0.65 * productRepository.All.Count))
                            .ToList();

                    trivialManyDirty = false;
                }
                return trivialManyValue;
            }
        }

        // Pharmacy dependency
        public List<Dranerel.Inventory.Product> NonDrugProducts
        {
            get
            {
                if (isDirty && nonDrugProductsDirty)
                {
                    // Build HashSet of IDs for all DrugProduct objects
                    var drugIDs = drugProductRepository.All
                        .Select(y => y.ID)
                        .ToHashSet();

                    // Filter the product list
                    nonDrugProductsValue =
                    productRepository.All
                        .Where(x => !drugIDs.Contains(x.ID))
                        .ToList();

                    nonDrugProductsDirty = false;
                }
                return nonDrugProductsValue;
            }
        }

        public BindingList<Product> ActiveProducts
        {
            get
            {
                if (isDirty && activeProductsDirty)
                {
                    // Not limited to the session location; a new BindingList is created on each
                    // recompute, so bound controls must read the property again.
                    activeProductsValue = new(
                        productRepository.All
                            .Where(x => !x.IsInactive)
                            .ToList()
                    );

                    activeProductsDirty = false;
                }
                return activeProductsValue;
            }
        }

        public List<Product> OS
        {
            get
            {
                if (isDirty && osDirty)
                {
                    // Products whose balance at the session location is below OptimumQuantity,
                    // lowest balance first, at most 10. For example, optimum 50 with balance 12 is
                    // included, while balance 50 is not. The balance is queried once for the
                    // filter and again for the sort.
                    osValue =
                        productRepository.All
                            .Where(x => inventoryRepository.GetCurrentBalanceAtLocation(x, ActivitySession.CurrentSession.Location.ID) < x.OptimumQuantity)
                            .OrderBy(x => inventoryRepository.GetCurrentBalanceAtLocation(x, ActivitySession.CurrentSession.Location.ID))
                            .Take(10)
                            .ToList();

                    osDirty = false;
                }
                return osValue;
            }
        }
    }
}
