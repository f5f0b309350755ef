/*
 * Holds inventory dashboard figures as bindable properties. Every setter goes through SetProperty,
 * which stores the value and raises PropertyChanged with the property's name only when the value
 * differs. A UI bound to the object therefore updates without redundant notifications. None of the
 * figures is computed here; they are assigned from outside.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.Application
{
    public class InventorySummary : INotifyPropertyChanged
    {
        public InventorySummary()
        {

        }
        private int productCount;
        public int ProductCount
        {
            get => productCount;
            set => SetProperty(ref productCount, value);
        }
        /// <summary>
        /// Has no initializer, so it stays null until a product is assigned.
        /// </summary>
        private Product bestPerformingProduct;
        public Product BestPerformingProduct
        {
            get => bestPerformingProduct;
            set=>SetProperty(ref bestPerformingProduct, value);
        }
        private int finishedProducts;
        public int FinishedProducts
        {
            get => finishedProducts;
            set => SetProperty(ref finishedProducts, value);
        }

        private int finishingProducts;
        public int FinishingProducts
        {
            get => finishingProducts;
            set => SetProperty(ref finishingProducts, value);
        }

        private int inventoryCount;
        public int InventoryCount { 
            get => inventoryCount;
            set=>SetProperty(ref inventoryCount, value);
        }

        /// <summary>
        /// Decimal comparison is by value, so assigning 5.00 while 5.0 is stored raises nothing,
        /// and the stored 5.0 keeps its scale.
        /// </summary>
        private decimal totalValueAtCost;
        public decimal TotalValueAtCost
        {
            get => totalValueAtCost;
            set => SetProperty(ref totalValueAtCost, value);
        }

        private decimal totalValueAtSale;
        public decimal TotalValueAtSale
        {
            get => totalValueAtSale;
            set => SetProperty(ref totalValueAtSale, value);
        }


        private int productGroupsCount;
        public int ProductGroupsCount
        {
            get => productGroupsCount;
            set => SetProperty(ref productGroupsCount, value);
        }

        private int expiredItemsCount;
        public int ExpiredItemsCount
        {
            get => expiredItemsCount;
            set => SetProperty(ref expiredItemsCount, value);
        }

        private decimal expiringItemsValue;
        public decimal ExpiringItemsValue
        {
            get => expiringItemsValue;
            set => SetProperty(ref expiringItemsValue, value);
        }

        private int inventoryShelfCount;
        public int InventoryShelfCount
        {
            get => inventoryShelfCount;
            set => SetProperty(ref inventoryShelfCount, value);
        }

        private decimal totalConsumption;
        public decimal TotalConsumption
        {
            get=> totalConsumption;
            set => SetProperty(ref totalConsumption, value);
        }

        /// <summary>
        /// The sequences start empty rather than null. Assigning a new sequence raises
        /// PropertyChanged, but reassigning the same instance does not, and this object never
        /// reports changes made inside a sequence.
        /// </summary>
        private IEnumerable<Product> consumedItems = [];
        public IEnumerable<Product> ConsumedItems
        {
            get => consumedItems;
            set => SetProperty(ref consumedItems, value);
        }

        private IEnumerable<Inventory.Inventory> featuredItems = [];
        public IEnumerable<Inventory.Inventory> FeaturedItems
        {
            get => featuredItems;
            set => SetProperty(ref featuredItems, value);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Uses EqualityComparer&lt;T&gt;.Default, so numbers compare by value and reference types
        /// such as Product or the sequences compare by their own Equals. CallerMemberName fills
        /// propertyName with the calling property's name, for example "ProductCount" when called
        /// from that setter. Returns true only when the stored value changed.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value,[System.Runtime.CompilerServices.CallerMemberName] string? propertyName =null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            // Raised after the field is written, so handlers that read the property see the new
            // value; with no subscribers the null-conditional call does nothing.
            this.PropertyChanged?.Invoke(this,new PropertyChangedEventArgs(propertyName));
            return true;
        }
        public Task RefreshAsync()
        {
            var currentLocation = ActivitySession.CurrentSession.Location.ID;
            return Task.CompletedTask;
        }
    }
}
