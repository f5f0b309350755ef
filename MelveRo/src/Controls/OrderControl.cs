using ZaldeTro.Dranerel;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Pharmacy;
using ZaldeTro.Dranerel.Service;
using MelveRo.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;

namespace MelveRo.Controls
{
    /// <summary>
    /// Cart screen for purchase orders. The shared cart holds a PurchaseOrder in currentTransaction, and the
    /// supplier is copied onto it from the embedded SupplierView right before each save or submit.
    /// </summary>
    public class OrderControl : CartControl
    {
        public SupplierView SupplierView { get; set; }
        public OrderControl(SupplierView supplierView, PurchaseOrder purchaseOrder) : base(purchaseOrder)
        {
            SupplierView = supplierView;
            TableLayoutPanel1.Controls.Add(SupplierView, 0, 0);
            SubmitButton.Click += Save_Transaction;
            ClearButton.Click += ClearButton_Click;
            SaveButton.Click += SaveButton_Click;
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Save keeps the order open for more editing. A first save stores a deep copy as
            // TransactionCopy and turns on EditMode, so the next save alters the stored order
            // instead of adding a second one.
            if (currentTransaction is not PurchaseOrder order)
                return;
            order.Supplier = SupplierView.Supplier;
            // This branch tests the order's ID, while Save_Transaction tests EditMode. An order
            // that already has an ID is altered against TransactionCopy even when EditMode is off.
            if (order.ID > 0 && TransactionCopy != null)
            {
                try
                {
                    var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, order);
                    if (!result.Status)
                    {
                        MessageBox.Show(result.Response, "Orvane Says:");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                TransactionCopy = order.DeepCopy();
            }
            else
            {
                try
                {
                    // This adds the live order object rather than a copy, because the screen keeps
                    // editing this same order after saving.
                    var result = await ActivitySession.CurrentSession.AddTransactionAsync(order);
                    if (!result.Status)
                    {
                        MessageBox.Show(result.Response, "Orvane Says:");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                // The copy is taken only after a successful add or alter. It is the before-state passed to
                // the next AlterTransactionAsync call.
                TransactionCopy = order.DeepCopy();
                EditMode = true;
            }
        }

        private void ClearButton_Click(object sender, EventArgs e)
        {
            Reset();
        }

        private async void Save_Transaction(object sender, EventArgs e)
        {
            if (currentTransaction is not PurchaseOrder order)
                return;
            order.Supplier = SupplierView.Supplier;
            if (EditMode && TransactionCopy != null)
            {
                try
                {
                    var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, order);
                    if (!result.Status)
                    {
                        MessageBox.Show(result.Response, "Orvane Says:");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Orvane Says:");
                    return;
                }
            }
            else
            {
                try
                {
                    // Submit adds a deep copy, because Reset replaces currentTransaction straight afterwards and
                    // the cart will start over.
                    var result = await ActivitySession.CurrentSession.AddTransactionAsync(order.DeepCopy());
                    if (!result.Status)
                    {
                        MessageBox.Show(result.Response, "Orvane Says:");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // An exception is shown here and the cart is kept, so the order
                    // can be submitted again.
                    MessageBox.Show(ex.Message, "Orvane Says:");
                    return;
                }
            }
            Reset();
            NotifyTransactionSaved();
        }

        /// <summary>
        /// Reset starts a fresh order for the reset supplier selection, the host user and the
        /// session location, and clears the item panel and totals. The handlers are re-attached
        /// because currentTransaction is a new object, and the old order's handlers would not fire for it.
        /// </summary>
        private void Reset()
        {
            SupplierView.Reset_Selection();
            currentTransaction = new PurchaseOrder(SupplierView.Supplier, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.Location);
            Panel1.Controls.Clear();
            SubmitButton.Text = 0.ToString("N2");
            ItemsCountButton.Text = 0.ToString();
            EditMode = false;
            currentTransaction.PropertyChanged += Transaction_PropertyChanged;
            currentTransaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
        }

        /// <summary>
        /// Refresh order matters. LoadDataAsync reads InventoryCache, so the inventory repository
        /// is refreshed first to keep stale items out of the item list.
        /// </summary>
        public override async Task RefreshData()
        {
            await SupplierView.ReloadData();
            var inventoryRepository = App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory.CachedInventoryRepository>();
            await inventoryRepository.RefreshAsync(App.Settings.CompanyId);
            await LoadDataAsync();
            await LoadSuggestions();
        }

        protected override void AddItemView(CartItem ct)
        {
            PurchaseItemView purchaseItemView = new PurchaseItemView(ct)
            {
                Width = Panel1.Width - 3
            };
            Panel1.Controls.Add(purchaseItemView);
        }

        public override async Task LoadDataAsync()
        {
            CartControl.Items.Clear();
            CartControl.Items.AddRange(App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory.InventoryCache>().ActiveInventory.Cast<ISaleable>());
            CartControl.Items.AddRange(App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory.CachedServiceRepository>().All.Cast<ISaleable>());
            await PopulateViewsAsync();
        }

        /// <summary>
        /// This brings the item tiles in line with CartControl.Items by comparing counts only.
        /// Tiles whose type and ID no longer exist in Items are dropped first, so every rebind by
        /// First() finds its item. Every tile is then rebound by type and ID, and more items add tiles
        /// for the new ones.
        /// </summary>
        protected override Task PopulateViewsAsync()
        {
            allItemControls.RemoveAll(x => !CartControl.Items.Contains(x.Item));
            if (allItemControls.Count == CartControl.Items.Count)
            {
                foreach (var itemView in allItemControls)
                {
                    var item = CartControl.Items.First(x => x.Equals(itemView.Item));
                    itemView.SetItem(item);
                    itemView.SetActualQuantity(item.QuantityOnHand);
                }
            }
            else if (CartControl.Items.Count > allItemControls.Count)
            {
                var allItemsWithControls = allItemControls.Select(x => x.Item).ToList();
                // New items are found by reference Contains, while existing tiles are rebound by
                // type and ID. A reloaded object with an existing ID will also get a new tile.
                var itemsToAdd = CartControl.Items.Where(x => !allItemsWithControls.Contains(x));
                foreach (var itemView in allItemControls)
                {
                    var item = CartControl.Items.First(x => x.Equals(itemView.Item));
                    itemView.SetItem(item);
                    itemView.SetActualQuantity(item.QuantityOnHand);
                }
                foreach (var ct in itemsToAdd)
                {
                    SmallItemView smallItemView = new SmallItemView(ct, true);
                    smallItemView.AddToCart += delegate
                    {
                        // The pending quantity edit is committed and the binding written back
                        // first, so AddCartItem receives the quantity the user typed rather than
                        // the old one.
                        QuantityNumericUpDown.CommitEdit();
                        if (base.DataBindings.Count > 0)
                        {
                            base.DataBindings[0]?.WriteValue();
                        }
                        AddCartItem(smallItemView.Item, Quantity);
                    };
                    smallItemView.KeyDown += RaiseShortcuts;
                    allItemControls.Add(smallItemView);
                }
            }
            else
            {
                foreach (var itemView in allItemControls)
                {
                    var item = CartControl.Items.First(x => x.Equals(itemView.Item));
                    itemView.SetItem(item);
                    itemView.SetActualQuantity(item.QuantityOnHand);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// This keeps the cart in step with the panel. Removing a tile from the panel removes the
        /// matching CartItem from the order. The cast assumes Panel1 holds only PurchaseItemView
        /// controls.
        /// </summary>
        public override void Panel1_ControlRemoved(object sender, ControlEventArgs e)
        {
            PurchaseItemView purchaseItemView = (PurchaseItemView)(e.Control);
            CartItem cartItem = currentTransaction.CartItems.Cast<CartItem>().Where(z => z.Equals(purchaseItemView.CartItem)).FirstOrDefault();
            if (cartItem != null)
                currentTransaction.CartItems.Remove(cartItem);
        }
    }
}
