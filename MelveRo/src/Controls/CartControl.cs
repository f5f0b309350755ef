using System.Collections.Specialized;
using System.ComponentModel;
using MelveRo.NonUI_Classes;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;

namespace MelveRo.Controls
{
    /// <summary>
    /// Shared cart screen behind the ten transaction carts. It holds the transaction being built in
    /// currentTransaction, shows its lines in Panel1 and the item tiles beside them, and leaves saving and
    /// submitting to the derived carts, which wire SubmitButton, SaveButton and ClearButton.
    /// </summary>
    public partial class CartControl : IFensatixPage
    {
        /// <summary>
        /// The saleable items offered as tiles. Shared by all carts, so each LoadDataAsync refills it.
        /// </summary>
        public static List<ISaleable> Items { get; } = new();

        protected InventoryTransaction currentTransaction;
        protected List<SmallItemView> allItemControls = new();
        protected ISaleable? lastItemAdded;
        private decimal quantity = 1;

        /// <summary>Raised after a derived cart has submitted its transaction.</summary>
        public event EventHandler? TransactionSaved;

        protected InventoryTransaction CurrentTransaction { get => currentTransaction; set => currentTransaction = value; }

        /// <summary>
        /// Setting a transaction (for example one opened for editing) subscribes to it and shows its
        /// existing lines.
        /// </summary>
        public InventoryTransaction Transaction
        {
            get => currentTransaction;
            set
            {
                currentTransaction = value;
                currentTransaction.PropertyChanged += Transaction_PropertyChanged;
                currentTransaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
                foreach (CartItem item in currentTransaction.CartItems)
                    AddItemView(item);
                Transaction_PropertyChanged(null, new PropertyChangedEventArgs(null));
            }
        }

        /// <summary>The stored state a save or submit alters; set once the transaction exists.</summary>
        public InventoryTransaction? TransactionCopy { get; set; }

        public bool EditMode { get; set; }

        /// <summary>Submit opens payment straight away instead of leaving the document unpaid.</summary>
        public bool SubmitAsPaid => SubmitAsPaidCheckBox.Checked;

        public decimal Quantity
        {
            get => quantity;
            set => SetProperty(value, ref quantity);
        }

        public CartControl(InventoryTransaction transaction)
        {
            InitializeComponent();
            currentTransaction = transaction;
            currentTransaction.PropertyChanged += Transaction_PropertyChanged;
            currentTransaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
            QuantityNumericUpDown.DataBindings.Add("Value", this, nameof(Quantity), true, DataSourceUpdateMode.OnPropertyChanged);
            SubmitAsPaidCheckBox.Checked = !App.Settings.EnablePaymentByCashier;
            CartCheckBox.Visible = App.Settings.EnableWholesale;
            // Mono's ComboBox does not follow changes of the list it is bound to, so a location
            // picker in the party cell (Requisition, SIV, SRV) is bound again when they refresh.
            var locations = App.Get<CachedBusinessLocationRepository>().All;
            locations.ListChanged += (_, _) =>
            {
                foreach (var box in TableLayoutPanel1.Controls.OfType<ComboBox>().Where(x => x.DataSource == locations))
                {
                    box.DataSource = null;
                    box.DataSource = locations;
                }
            };
            Load += async (sender, e) =>
            {
                await LoadDataAsync();
                await LoadSuggestions();
            };
            // A save changes the stock: the cart reloads it as the Dashboard does when the page
            // opens, so its tiles and its stock checks show what is left.
            TransactionSaved += async (_, _) => await RefreshData();
        }

        public virtual Task RefreshData() => LoadDataAsync();

        /// <summary>Refills Items from the active inventory and the services, then the tiles.</summary>
        public override async Task LoadDataAsync()
        {
            Items.Clear();
            Items.AddRange(App.Get<InventoryCache>().ActiveInventory.Cast<ISaleable>());
            Items.AddRange(App.Get<CachedServiceRepository>().All.Cast<ISaleable>());
            await PopulateViewsAsync();
        }

        /// <summary>Keeps one price tile for each item in Items.</summary>
        protected virtual Task PopulateViewsAsync()
        {
            allItemControls.RemoveAll(x => !Items.Contains(x.Item));
            var itemsWithControls = allItemControls.Select(x => x.Item).ToList();
            foreach (var item in Items.Where(x => !itemsWithControls.Contains(x)))
            {
                SmallItemView smallItemView = new SmallItemView(item);
                smallItemView.AddToCart += async delegate
                {
                    QuantityNumericUpDown.CommitEdit();
                    await AddCartItem(smallItemView.Item, Quantity);
                };
                smallItemView.KeyDown += RaiseShortcuts;
                allItemControls.Add(smallItemView);
            }
            foreach (var itemView in allItemControls)
            {
                // A kept tile takes the refreshed item, so it shows and checks its new quantity.
                itemView.SetItem(Items.First(x => x.Equals(itemView.Item)));
                itemView.SetActualQuantity(itemView.Item.QuantityOnHand);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Adds the item as a new line, or raises the quantity of the line that already holds it.
        /// </summary>
        protected virtual Task<bool> AddCartItem(ISaleable item, decimal quantity)
        {
            lastItemAdded = item;
            CartItem? existing = currentTransaction.CartItems.Cast<CartItem>().FirstOrDefault(x => x.Item.Equals(item));
            if (existing != null)
            {
                existing.Quantity += quantity;
            }
            else
            {
                CartItem ct = new CartItem(item, quantity);
                AddItemView(ct);
                currentTransaction.CartItems.Add(ct);
            }
            Quantity = 1;
            return Task.FromResult(true);
        }

        protected virtual void AddItemView(CartItem ct)
        {
            Panel1.Controls.Add(new CartItemView(ct) { Width = Panel1.Width - 3 });
        }

        /// <summary>Removing a line's view removes the line and gives back its stock.</summary>
        public virtual void Panel1_ControlRemoved(object? sender, ControlEventArgs e)
        {
            if (e.Control is CartItemView view)
            {
                // Only a line still in the cart gives its stock back; the lines of a submitted
                // transaction, cleared after Reset replaced it, keep their stock taken.
                if (currentTransaction.CartItems.Cast<CartItem>().FirstOrDefault(x => x.Equals(view.CartItem)) is { } cartItem)
                {
                    currentTransaction.CartItems.Remove(cartItem);
                    view.CartItem.Item.QuantityOnHand += view.CartItem.Quantity;
                }
            }
        }

        protected virtual void CartItems_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            ItemsCountButton.Text = currentTransaction.CartItems.Count.ToString();
        }

        protected virtual void Transaction_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            SubmitButton.Text = currentTransaction.TotalAmount.ToString("N2");
        }

        /// <summary>
        /// Shows the tiles that match the search text, best first, or the most used items when it
        /// is empty. Tiles are matched to the items by Equals (type and ID).
        /// </summary>
        protected async Task LoadSuggestions()
        {
            string query = SearchTextBox.Text.Trim();
            IEnumerable<ISaleable> shown = query.Length == 0
                ? Items.OrderByDescending(x => x.UsageIndex).Take(SuggestionCount)
                : (await InventoryTransaction.FindMatchesAsync(Items, query, SuggestionCount)).Select(x => x.Item);
            ItemsFlowLayoutPanel.SuspendLayout();
            ItemsFlowLayoutPanel.Controls.Clear();
            foreach (var item in shown)
            {
                if (allItemControls.FirstOrDefault(x => x.Item.Equals(item)) is { } view)
                    ItemsFlowLayoutPanel.Controls.Add(view);
            }
            ItemsFlowLayoutPanel.ResumeLayout();
        }

        protected void NotifyTransactionSaved()
        {
            TransactionSaved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>F2 goes to the search box, F9 saves and F12 submits, from any tile or the search box.</summary>
        protected void RaiseShortcuts(object? sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F2:
                    SearchTextBox.Focus();
                    break;
                case Keys.F9:
                    SaveButton.PerformClick();
                    break;
                case Keys.F12:
                    SubmitButton.PerformClick();
                    break;
                case Keys.Enter when sender == SearchTextBox && ItemsFlowLayoutPanel.Controls.Count > 0:
                    ((SmallItemView)ItemsFlowLayoutPanel.Controls[0]).PerformClick();
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        private const int SuggestionCount = 40;

        private async void SearchTextBox_TextChanged(object? sender, EventArgs e)
        {
            await LoadSuggestions();
        }
    }
}
