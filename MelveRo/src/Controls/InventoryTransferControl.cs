/*
 * Runs a stock transfer between two business locations on top of the shared cart control. A
 * LocationsControl supplies the source and destination. Items are picked from views built from
 * active inventory and services. Adding an item checks stock unless negative inventory is allowed,
 * then merges it into an existing line or creates a new one, and lowers the item's on-hand figure;
 * removing a line's view restores it. Save stores the transfer and keeps editing it against a
 * deep-copied baseline, while Submit stores it and then resets to a fresh transfer.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;

namespace MelveRo.Controls
{
    public class InventoryTransferControl : CartControl
    {
        public LocationsControl LocationsControl { get; set; }

        public InventoryTransferControl(LocationsControl locationsControl,
            InventoryTransfer inventoryTransfer) : base(inventoryTransfer)
        {
            LocationsControl = locationsControl;

            // The location picker takes cell (0,0) of the inherited layout panel.
            TableLayoutPanel1.Controls.Add(LocationsControl, 0, 0);

            SubmitButton.Click += Save_Transaction;
            ClearButton.Click += ClearButton_Click;
            SaveButton.Click += SaveButton_Click;
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Only an InventoryTransfer can be saved here; any other transaction type makes the
            // click do nothing.
            if (CurrentTransaction is not InventoryTransfer transfer)
            {
                return;
            }

            // Locations are copied at save time because the picker holds its selection apart from
            // the transaction.
            transfer.FromLocation = LocationsControl.SourceLocation;
            transfer.ToLocation = LocationsControl.DestinationLocation;

            // A positive ID together with a stored baseline copy means the transfer was saved
            // before, so it is altered against that baseline instead of added again.
            if (transfer.ID > 0 && TransactionCopy != null)
            {
                var response = await
                    ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, transfer);

                if (!response.Status)
                    MessageBox.Show(response.Response, "Galrirex Says:");
                else
                    TransactionCopy = transfer.DeepCopy();
                return;
            }

            try
            {
                var response = await ActivitySession.CurrentSession.AddTransactionAsync(transfer);

                if (!response.Status)
                {
                    MessageBox.Show(response.Response, "Galrirex Says:");
                    return;
                }
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
                return;
            }

            // After a first successful add, the deep copy becomes the baseline and EditMode turns
            // on, so a later Submit alters rather than adds.
            TransactionCopy = transfer.DeepCopy();
            EditMode = true;
        }

        private void ClearButton_Click(object? sender, EventArgs e)
        {
            Reset();
        }

        private async void Save_Transaction(object? sender, EventArgs e)
        {
            if (CurrentTransaction is not InventoryTransfer transfer)
            {
                return;
            }

            transfer.FromLocation = LocationsControl.SourceLocation;
            transfer.ToLocation = LocationsControl.DestinationLocation;

            // Unlike Save, this branch decides on EditMode rather than on the ID.
            if (EditMode && TransactionCopy != null)
            {
                var response = await
                    ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, transfer);

                if (!response.Status)
                {
                    MessageBox.Show(response.Response, "Galrirex Says:");
                    return;
                }
            }
            else
            {
                try
                {
                    var response = await ActivitySession.CurrentSession.AddTransactionAsync(transfer);

                    if (!response.Status)
                    {
                        MessageBox.Show(response.Response, "Galrirex Says:");
                        return;
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, "Galrirex Says:");
                    return;
                }
            }

            // Reset runs before the saved notification, so a fresh empty transfer is already in
            // place when listeners are told.
            Reset();
            NotifyTransactionSaved();
        }

        /// <summary>
        /// Clears the picker first, so the new transfer is built from whatever SourceLocation and
        /// DestinationLocation hold afterwards. It also empties the cart views, zeroes the total
        /// and count shown on the buttons, and leaves edit mode.
        /// </summary>
        private void Reset()
        {
            LocationsControl.Reset_Selection();

            CurrentTransaction = new InventoryTransfer(LocationsControl.SourceLocation,
                LocationsControl.DestinationLocation,
                ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.Location);
            Panel1.Controls.Clear();
            // The submit button doubles as the running-total display, formatted with two decimals,
            // e.g. 0.00.
            SubmitButton.Text = 0.ToString("N2");
            ItemsCountButton.Text = 0.ToString();
            EditMode = false;
            // Handlers are attached again because CurrentTransaction is now a different object.
            CurrentTransaction.PropertyChanged += Transaction_PropertyChanged;
            CurrentTransaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
        }

        /// <summary>
        /// Locations and the inventory repository are refreshed first, then the item list and its
        /// views are rebuilt, then suggestions reload.
        /// </summary>
        public override async Task RefreshData()
        {
            await LocationsControl.ReloadData();
            await App.Get<CachedInventoryRepository>().RefreshAsync(App.Settings.CompanyId);
            await LoadDataAsync();
            await LoadSuggestions();
        }

        protected override async Task<bool> AddCartItem(ISaleable item, decimal quantity)
        {
            // With negative inventory disallowed, an item with zero or less on hand is refused,
            // and so is any quantity above what is on hand; e.g. 3 on hand and 5 requested shows
            // the second message and adds nothing.
            if (App.Settings.AllowNegativeInventory == false)
            {
                if (item.QuantityOnHand <= 0)
                {
                    MessageBox.Show("Item is Out of Stock!", "Galrirex Says:");
                    return false;
                }

                if (item.QuantityOnHand < quantity)
                {
                    MessageBox.Show("Cannot transfer more than you have!", "Galrirex Says:");
                    return false;
                }
            }

            lastItemAdded = item;

            // A line matches on both runtime type and ID, so two items of different types sharing
            // an ID stay on separate lines.
            var ct = CurrentTransaction.CartItems.Cast<CartItem>()
                .Where(y => y.Item.GetType() == item.GetType() && y.Item.ID == item.ID).FirstOrDefault();
            if (ct != null)
            {
                // Merging grows the existing line and lowers on-hand by the same amount, e.g. 10
                // on hand plus 2 added leaves 8; the entry quantity then returns to 1.
                ct.Quantity += quantity;
                item.QuantityOnHand -= quantity;
                Quantity = 1;
                return true;
            }

            // New lines carry a zero amount discount, and the view goes into Panel1 before the
            // line joins CartItems.
            ct = new CartItem(item, quantity, DiscountType.Amount, 0);
            AddItemView(ct);
            CurrentTransaction.CartItems.Add(ct);
            item.QuantityOnHand -= quantity;
            Quantity = 1;
            return true;
        }

        public override async Task LoadDataAsync()
        {
            // The list is rebuilt from scratch on each load; PopulateViewsAsync then reconciles
            // the existing item views with it.
            CartControl.Items.Clear();
            CartControl.Items.AddRange(App.Get<InventoryCache>().ActiveInventory);
            CartControl.Items.AddRange(App.Get<CachedServiceRepository>().All);

            await PopulateViewsAsync();
        }

        protected override Task PopulateViewsAsync()
        {
            // Equal counts are treated as an unchanged set: each view is rebound to its item,
            // found with Equals, and shown the current on-hand quantity.
            if (allItemControls.Count == CartControl.Items.Count)
            {
                //For when the records are still the same
                foreach (var itemView in allItemControls)
                {
                    var item = CartControl.Items.First(x => x.Equals(itemView.Item));
                    itemView.SetItem(item);
                    itemView.SetActualQuantity(item.QuantityOnHand);
                }

                return Task.CompletedTask;
            }

            //For when the record has been added
            if (CartControl.Items.Count > allItemControls.Count)
            {
                var allItemsWithControls = allItemControls.Select(x => x.Item).ToList();
                // New items are those no view holds yet; existing views are refreshed before views
                // for the new ones are created.
                var newItems = CartControl.Items.Where(x => !allItemsWithControls.Contains(x));

                foreach (var itemView in allItemControls)
                {
                    var item = CartControl.Items.First(x => x.Equals(itemView.Item));
                    itemView.SetItem(item);
                    itemView.SetActualQuantity(item.QuantityOnHand);
                }

                foreach (var item in newItems)
                {
                    var itemView = new SmallItemView(item, true);
                    itemView.AddToCart += (b, d) =>
                    {
                        // Committing the pending edit and writing its first binding back makes
                        // Quantity hold the typed value before AddCartItem reads it.
                        QuantityNumericUpDown.CommitEdit();

                        if (QuantityNumericUpDown.DataBindings.Count > 0)
                            QuantityNumericUpDown.DataBindings[0]?.WriteValue();

                        AddCartItem(itemView.Item, Quantity);
                    };
                    itemView.KeyDown += RaiseShortcuts;
                    allItemControls.Add(itemView);
                }

                return Task.CompletedTask;
            }

            //For when the records were deleted
            foreach (SmallItemView itemView in allItemControls.Where(x => !CartControl.Items.Contains(x.Item)).ToList())
            {
                // Iterating over a ToList copy lets views leave allItemControls without disturbing
                // the enumeration.
                allItemControls.Remove(itemView);
            }

            foreach (var itemView in allItemControls)
            {
                var item = CartControl.Items.First(x => x.Equals(itemView.Item));
                itemView.SetItem(item);
                itemView.SetActualQuantity(item.QuantityOnHand);
            }

            return Task.CompletedTask;
        }

        protected override void AddItemView(CartItem ct)
        {
            // The width leaves a 3 pixel margin inside Panel1.
            PurchaseItemView sv = new(ct) { Width = Panel1.Width - 3 };
            Panel1.Controls.Add(sv);
        }

        /// <summary>
        /// Removing a line's view drops the matching cart line and returns its quantity to the
        /// item, undoing the decrease made in AddCartItem; e.g. removing a line of 2 from an item
        /// at 8 brings it back to 10.
        /// </summary>
        public override void Panel1_ControlRemoved(object? sender, ControlEventArgs e)
        {
            var ct = (PurchaseItemView)e.Control;
            if (ct == null) return;

            var cartItem = CurrentTransaction.CartItems.Cast<CartItem>().Where(z => z.Equals(ct.CartItem))
                .FirstOrDefault();
            if (cartItem != null)
            {
                CurrentTransaction.CartItems.Remove(cartItem);
            }

            ct.CartItem.Item.QuantityOnHand += ct.CartItem.Quantity;
        }
    }
}
