/*
 * A WinForms cart control for issuing stock from the current session's location to another
 * business location, built around one SIV that it holds. Items added through the base cart are
 * checked against stock and expiry, reduce QuantityOnHand, and appear as views; removing a view
 * reverses that. Save and Submit both take the destination from the combo box and refuse the
 * session's own location. Save records the transaction and keeps a deep-copy snapshot with
 * EditMode set, so later saves and submits alter against that snapshot. A successful submit
 * prints, resets to a fresh SIV and notifies listeners.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using System.Collections.Specialized;
using System.ComponentModel;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using Microsoft.VisualBasic;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

namespace MelveRo.Controls
{
    public class SivControl : CartControl
    {
        /// <summary>
        /// Live transaction for the cart; Reset swaps in a new instance, so its event subscriptions
        /// must be redone there.
        /// </summary>
        private SIV? transaction;
        public SIV? Transaction
        {
            get { return transaction; }
            // Subscribes both change handlers, builds a view for each existing cart line, then
            // forces a refresh so the total shows at once.
            set
            {
                transaction = value;
                transaction.PropertyChanged += Transaction_PropertyChanged;
                transaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
                if (transaction.CartItems.Count > 0)
                {
                    foreach (CartItem item in transaction.CartItems)
                    {
                        AddItemView(item);
                    }

                }

                // A null sender and null property name just make the handler redraw the total from
                // the current transaction.
                Transaction_PropertyChanged(null,new PropertyChangedEventArgs(null));
            }
        }

        /// <summary>
        /// Destination picker, bound to the cached business location list and placed in cell (0, 0)
        /// of the layout.
        /// </summary>
        private ComboBox Cbx;

        public SivControl(SIV siv) : base(siv)
        {
            transaction = siv;
            Cbx = new ComboBox { Size = new Size(200, 24), DataSource = App.Get<CachedBusinessLocationRepository>().All };
            TableLayoutPanel1.Controls.Add(Cbx, 0, 0);

            SubmitButton.Click += Submit_Transaction;
            ClearButton.Click += ClearButton_Click;
            SaveButton.Click += SaveButton_Click;
        }

        /// <summary>
        /// Sets the destination only when the selected entry is a BusinessLocation; otherwise a
        /// message box is shown.
        /// </summary>
        private void Cbx_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (sender is ComboBox comboBox && comboBox.SelectedIndex > -1)
            {
                if (comboBox.Items[comboBox.SelectedIndex] is BusinessLocation destination)
                {

                    transaction.Destination = destination;
                }
                else
                {
                    MessageBox.Show("Invalid Location Selected");
                }
            }
            else
            {
                MessageBox.Show("Transaction is not an SIV");
            }
        }

        /// <summary>
        /// Ignores the event details and recounts the whole collection, so adds and removes both
        /// keep the label right.
        /// </summary>
        protected override void CartItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (transaction is not null)
                ItemsCountButton.Text = transaction.CartItems.Count.ToString();
        }

        /// <summary>
        /// Shows TotalAmount with N2 format, so 1234.5 becomes "1,234.50" under a culture that uses
        /// commas.
        /// </summary>
        protected override void Transaction_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (transaction is not null)
                SubmitButton.Text = transaction.TotalAmount.ToString("N2");
        }

        /// <summary>
        /// When negative inventory is off, on-hand 0 rejects any add and on-hand 3 rejects a
        /// quantity of 5. The expiry check runs whatever the inventory setting is. The method
        /// returns true only when the item was added or merged.
        /// </summary>
        protected override async Task<bool> AddCartItem(ISaleable item, decimal quantity)
        {
            if (!App.Settings.AllowNegativeInventory)
            {
                if (item.QuantityOnHand <= decimal.Zero)
                {
                    MessageBox.Show("Item is Out of Stock!", "Galrirex Says:");
                    return false;
                }

                if (item.QuantityOnHand < quantity)
                {
                    MessageBox.Show("Cannot issue more than you have!", "Galrirex Says:");
                    return false;
                }
            }

            if (!App.Settings.SellExpiredItem && item.ExpiryDate < DateTime.Now)
            {
                MessageBox.Show("Cannot issue expired item!", "Galrirex Says:");
                return false;
            }

            lastItemAdded = item;
            // Matches on runtime type as well as ID, so two different item types sharing an ID
            // stay on separate lines.
            CartItem? cartItem = transaction.CartItems.Cast<CartItem>()
                .Where(y => y.Item.GetType() == item.GetType() && y.Item.ID == item.ID).FirstOrDefault();
            if (cartItem is not null)
            {
                // A repeat item raises the existing line's quantity and adds no new view; on-hand
                // stock is reduced in both paths.
                cartItem.Quantity += quantity;
                item.QuantityOnHand -= quantity;
                // The entry quantity goes back to 1 after every successful add.
                Quantity = 1.0M;
                return true;
            }

            cartItem = new CartItem(item, quantity);
            // The view is built before the line joins the collection; the Add then raises
            // CollectionChanged and updates the count label.
            AddItemView(cartItem);
            transaction.CartItems.Add(cartItem);
            item.QuantityOnHand -= quantity;
            Quantity = 1.0M;
            return true;
        }

        /// <summary>
        /// Undoes an add when its view leaves the panel: the matching line is dropped and its
        /// quantity returns to the item's on-hand stock.
        /// </summary>
        public override void Panel1_ControlRemoved(object? sender, ControlEventArgs e)
        {
            if (e.Control is CartItemView ct)
            {
                if (transaction.CartItems.Cast<CartItem>().Where(z => z.Equals(ct.CartItem)).FirstOrDefault() is { } cartItem)
                {
                    transaction.CartItems.Remove(cartItem);
                }

                // Stock is restored even when no matching line is found in the current
                // transaction.
                ct.CartItem.Item.QuantityOnHand += ct.CartItem.Quantity;
            }
        }

        /// <summary>
        /// Saves without printing or resetting, so the user can keep working on the same
        /// transaction.
        /// </summary>
        private async void SaveButton_Click(object? sender, EventArgs e)
        {
            if (Cbx.SelectedItem is BusinessLocation destination)
            {
                if (destination.ID == ActivitySession.CurrentSession.Location.ID)
                {
                    MessageBox.Show("Cannot issue to the selected location");
                    return;
                }

                transaction.Destination = destination;
                // An already saved record is altered against the snapshot taken at its last save.
                // A successful change refreshes the snapshot, and the method returns whether or not
                // the change succeeded.
                if (transaction.ID > 0 && TransactionCopy is not null)
                {
                    try
                    {
                        var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, transaction);
                        if (!result.Status)
                        {
                            MessageBox.Show(result.Response, "Galrirex Says:");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }

                    // The refreshed snapshot becomes the baseline for the next alteration.
                    TransactionCopy = transaction.DeepCopy();
                    return;
                }

                try
                {
                    // The live transaction itself is sent here, unlike Submit, which sends a deep
                    // copy.
                    var result = await ActivitySession.CurrentSession.AddTransactionAsync(transaction);
                    if (!result.Status)
                    {
                        MessageBox.Show(result.Response,"Galrirex Says:");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }

                // Setting EditMode means a later Submit alters against this snapshot instead of
                // adding a second record.
                TransactionCopy = transaction.DeepCopy();
                EditMode = true;
            }
            else
            {
                MessageBox.Show("Cannot issue to the selected location");
            }
        }

        private void ClearButton_Click(object? sender, EventArgs e)
        {
            Reset();
        }

        /// <summary>
        /// Picks the print mode from the setting: "Print 1" gives 1, "Print 2" gives 2, "Custom"
        /// gives 0, and any other value prints nothing.
        /// </summary>
        private void Print()
        {
            NonUI_Classes.InventoryTransactionPrintHelper printHelper = new NonUI_Classes.InventoryTransactionPrintHelper(transaction, true);
            if (App.Settings.SalesPrintOption == "Print 1")
            {
                printHelper.Print(1);
            }
            else if (App.Settings.SalesPrintOption == "Print 2")
            {
                printHelper.Print(2);

            }
            else if (App.Settings.SalesPrintOption == "Custom")
            {
                printHelper.Print(0);
            }
        }

        /// <summary>
        /// Finishes the transaction: alter when in edit mode with a snapshot, otherwise add.
        /// Success prints, resets and notifies, in that order.
        /// </summary>
        private async void Submit_Transaction(object? sender, EventArgs e)
        {
            if (Cbx.SelectedItem is BusinessLocation destination)
            {
                if (destination.ID == ActivitySession.CurrentSession.Location.ID)
                {
                    MessageBox.Show("Cannot issue to the selected location");
                    return;
                }

                transaction.Destination = destination;
                if (EditMode && TransactionCopy is not null)
                {
                    try
                    {
                        var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, transaction);
                        if (result.Status)
                        {
                            // Print must run before Reset, which replaces the transaction that the
                            // print helper reads.
                            Print();
                            Reset();
                            NotifyTransactionSaved();
                        }
                        else
                        {
                            MessageBox.Show(result.Response, "Galrirex Says:");
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Galrirex Says:");
                    }

                    // Stops the edit path from falling through to the add path below.
                    return;
                }

                try
                {
                    // The deep copy is sent, and on success its ID is written back to the live
                    // transaction before printing.
                    var transactionCopy = transaction.DeepCopy();
                    var result = await ActivitySession.CurrentSession.AddTransactionAsync(transactionCopy);
                    if (result.Status)
                    {
                        transaction.ID = transactionCopy.ID;
                        Print();
                        Reset();
                        NotifyTransactionSaved();
                    }
                    else
                    {
                        MessageBox.Show(result.Response, "Galrirex Says:");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Galrirex Says:");
                }
            }
            else
            {
                MessageBox.Show("Cannot issue to the selected location");
            }
        }

        /// <summary>
        /// Starts a new SIV that keeps the destination and takes the session's user and location.
        /// It clears item views, zeroes both labels and leaves edit mode.
        /// </summary>
        internal void Reset()
        {
            transaction = new SIV(transaction.Destination, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.Location);
            Panel1.Controls.Clear();
            SubmitButton.Text = 0.ToString("N2");
            ItemsCountButton.Text = 0.ToString();
            EditMode = false;
            // The handlers must be attached to the new instance, because the earlier subscriptions
            // belong to the replaced object.
            transaction.PropertyChanged += Transaction_PropertyChanged;
            transaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
        }

        /// <summary>
        /// Refreshes the location, inventory and service caches for the company one after another,
        /// then reloads data and suggestions from them.
        /// </summary>
        public override async Task RefreshData()
        {
            await App.Get<CachedBusinessLocationRepository>().RefreshAsync(App.Settings.CompanyId);
            await App.Get<CachedInventoryRepository>().RefreshAsync(App.Settings.CompanyId);
            await App.Get<CachedServiceRepository>().RefreshAsync(App.Settings.CompanyId);
            await LoadDataAsync();
            await LoadSuggestions();
        }

        /// <summary>
        /// Reloads data without refreshing the caches first, so it reads whatever the caches
        /// already hold.
        /// </summary>
        public async Task LoadFreshData()
        {
            await LoadDataAsync();
        }
    }
}
