/*
 * Cart screen for supplier purchases, built on the shared CartControl with a Purchase held in
 * currentTransaction. Each save or submit first copies the supplier from the embedded SupplierView
 * onto the purchase. It then either alters the stored purchase against TransactionCopy in edit
 * mode, or adds it. On success it writes each cart line's UnitCost back to its item and stores
 * that item through the inventory or service repository. Adding to the cart raises an item's
 * QuantityOnHand by the added quantity, removing a line view lowers it again, and submitting as
 * paid opens a modal supplier payment form before the cart is reset.
 */
using ZaldeTro.Dranerel;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Pharmacy;
using ZaldeTro.Dranerel.Service;
using MelveRo.DataAccess;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;

namespace MelveRo.Controls
{
    public class PurchaseControl : CartControl
    {
        public SupplierView SupplierView { get; set; }
        /// <summary>
        /// The supplier view takes cell (0,0) of the layout, and Submit, Clear and Save each get
        /// one handler here.
        /// </summary>
        public PurchaseControl(SupplierView supplierView, Purchase purchase) : base(purchase)
        {
            SupplierView = supplierView;
            TableLayoutPanel1.Controls.Add(SupplierView, 0, 0);
            SubmitButton.Click += Submit_Transaction;
            ClearButton.Click += ClearButton_Click;
            SaveButton.Click += SaveButton_Click;
        }

        /// <summary>
        /// Save keeps the purchase open in the cart: after a first successful add it switches to
        /// edit mode, so later saves alter the stored purchase instead of adding another.
        /// </summary>
        private async void SaveButton_Click(object sender, EventArgs e)
        {
            if(currentTransaction is not Purchase purchase)
                return;
            purchase.Supplier = SupplierView.Supplier;
            // Edit mode needs TransactionCopy as the before-state; without a copy the code falls
            // through to an add.
            if (EditMode && TransactionCopy != null)
            {
                try
                {
                    var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, purchase);
                    if (result.Status)
                    {
                        // The copy is refreshed only after a successful alter, so a failed alter
                        // keeps the previous before-state for the next attempt.
                        TransactionCopy = purchase.DeepCopy();
                        foreach (ICartItem item in Transaction.CartItems)
                        {
                            // The line's UnitCost becomes the item's cost and is persisted, so the
                            // purchase price carries over to the item record.
                            item.Item.UnitCost = item.UnitCost;
                            await UpdateItem(item.Item);
                        }
                    }
                    else
                    {
                        MessageBox.Show(result.Response, "Orvane Says:");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            else
            {
                try
                {
                    // The live purchase is added, not a copy, because it stays in the cart for
                    // further edits.
                    var result = await ActivitySession.CurrentSession.AddTransactionAsync(purchase);
                    if (!result.Status)
                    {
                        MessageBox.Show(result.Response, "Orvane Says:");
                        return;
                    }
                    foreach (ICartItem item in Transaction.CartItems)
                    {
                        item.Item.UnitCost = item.UnitCost;
                        await UpdateItem(item.Item);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                // Reached only when the add and every item update succeed; an exception in either
                // returns early with edit mode still off.
                TransactionCopy = purchase.DeepCopy();
                EditMode = true;
            }
        }

        private void ClearButton_Click(object? sender, EventArgs e)
        {
            Reset();
        }

        /// <summary>
        /// Removing a line view takes its matching line out of the purchase and subtracts the
        /// line's quantity from the item's QuantityOnHand, undoing AddCartItem; the subtraction
        /// runs whether or not a matching line was found.
        /// </summary>
        public override void Panel1_ControlRemoved(object sender, ControlEventArgs e)
        {
            // The cast throws for any control that is not a PurchaseItemView; the null check below
            // only covers a null control.
            PurchaseItemView purchaseItemView = (PurchaseItemView)(e.Control);
            if (purchaseItemView != null)
            {
                CartItem cartItem = currentTransaction.CartItems.Cast<CartItem>().Where(z => z.Equals(purchaseItemView.CartItem)).FirstOrDefault();
                if (cartItem != null)
                    currentTransaction.CartItems.Remove(cartItem);
                purchaseItemView.CartItem.Item.QuantityOnHand -= purchaseItemView.CartItem.Quantity;
            }
        }

        /// <summary>
        /// The payment control is shown in a modal form, and ShowDialog blocks until that form
        /// closes; afterwards the cart is reset and the save announced whatever happened in the
        /// dialog.
        /// </summary>
        private void GoToPayment(Purchase purchase)
        {
            var control = new NewSupplierPaymentControl(purchase)
            {
                Location = new System.Drawing.Point(0, 0)
            };
            using var payForm = new Form()
            {
                Height = control.Height + 25,
                Width = control.Width,
                Text = "New Payment"
            };
            // The form closes as soon as any control is removed from it, so taking the payment
            // control off the form ends the dialog.
            payForm.ControlRemoved += (_, _) =>
            {
                payForm.Close();
            };
            payForm.Controls.Add(control);
            payForm.ShowDialog();
            Reset();
            NotifyTransactionSaved();
        }

        //Its way more convinient for this inheriting class to have its own AddCartItem
        protected override async Task<bool> AddCartItem(ISaleable item, decimal quantity)
        {
            // lastItemAdded is set before the merge check, so it also records repeated additions
            // of the same item.
            lastItemAdded = item;
            // A line matches on the item's runtime type and ID, so an inventory item and a service
            // sharing an ID stay on separate lines.
            CartItem cartItem = currentTransaction.CartItems.Cast<CartItem>().Where(y => y.Item.GetType() == item.GetType() && y.Item.ID == item.ID).FirstOrDefault();
            if (cartItem != null)
            {
                // Worked example: on-hand 10, adding 3 makes a new line of 3 and on-hand 13;
                // adding 2 more merges into a line of 5 and on-hand 15, and removing that line's
                // view brings on-hand back to 10.
                cartItem.Quantity += quantity;
                item.QuantityOnHand += quantity;
                // Quantity returns to one after every add, so the next add defaults to a single
                // unit.
                Quantity = decimal.One;
                return true;
            }
            // New lines start with an amount discount of zero, and the view is added before the
            // line joins the collection.
            cartItem = new CartItem(item, quantity, ZaldeTro.Dranerel.InventoryTransactions.DiscountType.Amount, 0);
            AddItemView(cartItem);
            currentTransaction.CartItems.Add(cartItem);
            item.QuantityOnHand += quantity;
            Quantity = decimal.One;
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Submit finishes the purchase: SubmitAsPaid chooses whether a payment dialog follows, and
        /// edit mode chooses alter or add, giving four branches that share the same item cost
        /// update.
        /// </summary>
        private async void Submit_Transaction(object sender, EventArgs e)
        {
            if (currentTransaction is not Purchase purchase)
                return;
            purchase.Supplier = SupplierView.Supplier;
            if (SubmitAsPaid)
            {
                if (EditMode && TransactionCopy != null)
                { 
                    var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, purchase);
                    if (result.Status)
                    {
                        foreach (ICartItem item in Transaction.CartItems)
                        {
                            item.Item.UnitCost = item.UnitCost;
                            await UpdateItem(item.Item);
                        }
                        // The paid paths hand the live purchase object to the payment form; Reset
                        // inside GoToPayment then replaces currentTransaction, leaving that object
                        // with the form.
                        GoToPayment(purchase);
                    }
                    else
                    {
                        MessageBox.Show(result.Response, "Orvane Says:");
                    }
                }
                else
                {
                    var result = await ActivitySession.CurrentSession.AddTransactionAsync(purchase);
                    if (result.Status)
                    {
                        foreach (ICartItem item in Transaction.CartItems)
                        {
                            item.Item.UnitCost = item.UnitCost;
                            await UpdateItem(item.Item);
                        }
                        GoToPayment(purchase);
                    }
                    else
                    {
                        MessageBox.Show(result.Response, "Orvane Says:");
                    }
                }
            }
            else
            {
                if (EditMode && TransactionCopy != null)
                {
                    var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, purchase);
                    if (result.Status)
                    {
                        foreach (ICartItem item in Transaction.CartItems)
                        {
                            item.Item.UnitCost = item.UnitCost;
                            await UpdateItem(item.Item);
                        }
                        // Unpaid submits reset the cart here and raise the saved notification only
                        // after the alter and every item update have completed.
                        Reset();
                        NotifyTransactionSaved();
                    }
                    else
                    {
                        MessageBox.Show(result.Response, "Orvane Says:");
                    }
                }
                else
                {
                    // The unpaid path adds a deep copy, because Reset replaces currentTransaction straight
                    // afterwards.
                    var result = await ActivitySession.CurrentSession.AddTransactionAsync(purchase.DeepCopy());
                    if (result.Status)
                    {
                        foreach (ICartItem item in Transaction.CartItems)
                        {
                            item.Item.UnitCost = item.UnitCost;
                            await UpdateItem(item.Item);
                        }
                        Reset();
                        NotifyTransactionSaved();
                    }
                    else
                    {
                        MessageBox.Show(result.Response, "Orvane Says:");
                    }
                }
            }
        }

        private async Task UpdateItem(ISaleable item)
        {
            // Dispatch is by runtime type: inventory goes to the cached inventory repository and
            // services to the cached service repository, each converted by DtoBridge.ToDto; any
            // other ISaleable throws NotSupportedException.
            if (item is Inventory inv)
                await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory.CachedInventoryRepository>().UpdateAsync(MelveRo.DataAccess.DtoBridge.ToDto(inv));
            else if (item is Service svc)
                await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory.CachedServiceRepository>().UpdateAsync(MelveRo.DataAccess.DtoBridge.ToDto(svc));
            else
                throw new NotSupportedException();

        }

        /// <summary>
        /// Reset starts a fresh purchase and re-attaches the handlers to the new currentTransaction, because the
        /// handlers on the old object no longer apply.
        /// </summary>
        private void Reset()
        {
            // The supplier selection is reset first, so the new purchase takes
            // SupplierView.Supplier as it stands after the reset.
            SupplierView.Reset_Selection();
            currentTransaction = new Purchase(SupplierView.Supplier, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.Location);
            Panel1.Controls.Clear();
            SubmitButton.Text = 0.ToString("N2");
            ItemsCountButton.Text = 0.ToString();
            EditMode = false;
            currentTransaction.PropertyChanged += Transaction_PropertyChanged;
            currentTransaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
        }

        public override async Task RefreshData()
        {
            // The inventory cache is refreshed after the supplier list reloads and before
            // LoadDataAsync and LoadSuggestions, so both of those run against current inventory
            // data.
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
    }
}
