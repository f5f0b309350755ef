/*
 * A point-of-sale cart for sales that checks stock and expiry, merges repeated items, and prices
 * lines using tiered inventory prices, a wholesale switch and optional copayer coverage. Adding an
 * item or changing the customer can apply coverage, which splits each unit price into a customer
 * part and a copayer part. Save, Submit and Clear send the current sale, or a deep copy of it, to
 * the session's add or alter calls. On success, Submit prints or opens the receipt form, and then
 * Reset replaces the sale with a new empty one and wires the handlers to it again.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Service;
using ZaldeTro.Dranerel.Transactions;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelveRo.DataAccess;
using MelveRo.NonUI_Classes;


namespace MelveRo.Controls;


public class SaleControl : CartControl
{
    /// <summary>
    /// Backing field for IsWholesale; the setter reads its old value to choose how to reprice
    /// before storing the new value.
    /// </summary>
    private bool isWholesale;

    public CustomerView CustomerView { get; set; }

    public bool IsWholesale
    {
        get => isWholesale;
        set
        {
            // Setting the same value returns early, so lines are not repriced and no change
            // notification is raised.
            if (isWholesale == value)
                return;

            // Switching off wholesale: uncovered inventory lines get their quantity-based price
            // back, and other uncovered lines get the item's list price.
            if (isWholesale)
            {
                foreach (var cartItem in Transaction.CartItems)
                {
                    if (cartItem.Item is Inventory inventory)
                    {
                        if (!cartItem.AppliedCopayerId.HasValue)
                            cartItem.UnitPrice = inventory.ResolveUnitPrice(cartItem.Quantity);
                    }
                    else
                    {
                        if (!cartItem.AppliedCopayerId.HasValue)
                            cartItem.UnitPrice = cartItem.Item.UnitPrice;
                    }
                }
            }
            else
            {
                // Switching on wholesale sets every uncovered line to the item's UnitPrice; lines
                // with a copayer keep the split already applied.
                foreach (var cartItem in Transaction.CartItems)
                {
                    if (!cartItem.AppliedCopayerId.HasValue)
                        cartItem.UnitPrice = cartItem.Item.UnitPrice;
                }
            }

            isWholesale = value;

            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// The sale's copayment flag is taken from settings at construction, and it is set again before
    /// each add, customer change and first save.
    /// </summary>
    public SaleControl(CustomerView customerView, Sale inventoryTransaction) : base(inventoryTransaction)
    {
        inventoryTransaction.CopaymentEnabled = App.Settings.EnableCopayment;

        CustomerView = customerView;

        // The customer picker is placed in cell (0,0) of the layout.
        TableLayoutPanel1.Controls.Add(CustomerView, 0, 0);

        SubmitButton.Click += new EventHandler(Submit_Transaction);
        ClearButton.Click += new EventHandler(ClearButton_Click);
        SaveButton.Click += new EventHandler(SaveButton_Click);

        CustomerView.CustomerChanged += CustomerView_CustomerChanged;
        CartCheckBox.CheckStateChanged += CartCheckBox_CheckStateChanged;
    }

    private void CartCheckBox_CheckStateChanged(object sender, EventArgs e)
    {
        if (sender is CheckBox checkBox)
        {
            if (checkBox.CheckState == CheckState.Checked)
            {
                IsWholesale = true;
            }
            else
            {
                IsWholesale = false;
            }
        }
    }

    /// <summary>
    /// Returns false without changing the cart when stock or expiry rules refuse the item;
    /// otherwise it merges into or adds a line, reduces the item's in-memory stock and refreshes
    /// the submit caption.
    /// </summary>
    protected override async Task<bool> AddCartItem(ISaleable item, decimal quantity)
    {
        if (currentTransaction is Sale sale)
            sale.CopaymentEnabled = App.Settings.EnableCopayment;

        // Stock is checked only when negative inventory is not allowed. For example, with 3 on
        // hand, adding 5 is refused, and with 0 on hand, any quantity is refused.
        if (!App.Settings.AllowNegativeInventory)
        {
            if (item.QuantityOnHand <= 0)
            {
                MessageBox.Show("Item is Out of Stock!", "Galrirex Says:");
                return false;
            }

            if (item.QuantityOnHand < quantity)
            {
                MessageBox.Show("Cannot Sell more than you have!", "Galrirex Says:");
                return false;
            }
        }

        // Services skip the expiry check.
        if (!App.Settings.SellExpiredItem && item.ExpiryDate < DateTime.Now && !(item is Service))
        {
            MessageBox.Show("Cannot sell expired item!", "Galrirex Says:");
            return false;
        }

        lastItemAdded = item;

        // Lines match only when both runtime type and ID match, so a service and an inventory item
        // with the same ID stay on separate lines.
        CartItem existingItem = currentTransaction.CartItems.Cast<CartItem>().Where(y => y.Item.GetType() == item.GetType() && y.Item.ID == item.ID).FirstOrDefault();

        if (existingItem != null)
        {
            // Merging into an existing line does not rerun copayer coverage; the line keeps its
            // earlier split and only uncovered inventory items are repriced for the new total quantity.
            existingItem.Quantity += quantity;

            if (existingItem.Item is Inventory existingInventory && !existingItem.AppliedCopayerId.HasValue)
                existingItem.UnitPrice = existingInventory.ResolveUnitPrice(existingItem.Quantity);

            // The item's stock is reduced locally, so later adds in the same cart see the lower
            // count.
            item.QuantityOnHand -= quantity;

            // The quantity entry resets to 1 after each successful add.
            Quantity = 1;

            UpdateSubmitAmount();

            return true;
        }

        CartItem ct = new CartItem(item, quantity, DiscountType.Amount);

        // New inventory lines start at the price resolved for their quantity.
        if (ct.Item is Inventory newInventory)
            ct.UnitPrice = newInventory.ResolveUnitPrice(ct.Quantity);

        // Coverage needs copayment enabled and a customer with a copayer, and the sale's Customer
        // must be set at this point.
        if (currentTransaction is Sale sale2 && sale2.CopaymentEnabled && sale2.Customer.Copayer != null)
        {
            ICopayment coverage = await sale2.Customer.Copayer.Covers(ct.Item);
            if (coverage != null)
            {
                // The split is computed from BaseUnitPrice, so the customer price replaces the
                // quantity-resolved price set above.
                CopaymentAllocation allocation = CopaymentCalculator.Calculate(ct.BaseUnitPrice, ct.Quantity, coverage.PercentageCovered);
                ct.UnitPrice = allocation.CustomerUnitAmount;
                ct.CopayerUnitAmount = allocation.CopayerUnitAmount;
                ct.AppliedCoveragePercentage = allocation.CoveragePercentage;
                ct.AppliedCopayerId = sale2.Customer.Copayer.ID;
            }
        }

        AddItemView(ct);

        currentTransaction.CartItems.Add(ct);

        item.QuantityOnHand -= quantity;

        Quantity = 1;

        UpdateSubmitAmount();

        return true;
    }

    /// <summary>
    /// Only a sale not yet saved (ID 0) is re-covered for the new customer; a saved sale keeps the
    /// splits it already has, while the customer reference is still changed.
    /// </summary>
    private async void CustomerView_CustomerChanged(object sender, EventArgs e)
    {
        if (currentTransaction is Sale sale)
        {
            sale.CopaymentEnabled = App.Settings.EnableCopayment;
            sale.Customer = CustomerView.Customer;

            if (sale.ID == 0)
                await ReapplyCoverageAsync(sale);

            UpdateSubmitAmount();
        }
    }

    /// <summary>
    /// Clears each line back to its base price with no coverage, then applies the current
    /// customer's copayer one line at a time. A line the copayer does not cover therefore ends at
    /// BaseUnitPrice.
    /// </summary>
    private static async Task ReapplyCoverageAsync(Sale sale)
    {
        foreach (CartItem line in sale.CartItems)
        {
            line.UnitPrice = line.BaseUnitPrice;
            line.CopayerUnitAmount = 0;
            line.AppliedCoveragePercentage = 0;
            line.AppliedCopayerId = null;

            if (sale.CopaymentEnabled && sale.Customer.Copayer != null)
            {
                ICopayment coverage = await sale.Customer.Copayer.Covers(line.Item);
                if (coverage != null)
                {
                    CopaymentAllocation allocation = CopaymentCalculator.Calculate(line.BaseUnitPrice, line.Quantity, coverage.PercentageCovered);
                    line.UnitPrice = allocation.CustomerUnitAmount;
                    line.CopayerUnitAmount = allocation.CopayerUnitAmount;
                    line.AppliedCoveragePercentage = allocation.CoveragePercentage;
                    line.AppliedCopayerId = sale.Customer.Copayer.ID;
                }
            }
        }
    }

    /// <summary>
    /// The submit caption is refreshed whenever the sale's total changes.
    /// </summary>
    protected override void Transaction_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.Transaction_PropertyChanged(sender, e);

        if (e.PropertyName == "TotalAmount" && currentTransaction is Sale)
            UpdateSubmitAmount();
    }

    private void UpdateSubmitAmount()
    {
        if (!(currentTransaction is Sale sale))
            return;

        decimal copayer = sale.GetCopayerCharges();

        // For example, a total of 150 with copayer charges of 50 shows "Customer 150.00 | Copayer
        // 50.00", and with no copayer charges it shows just "150.00".
        SubmitButton.Text = copayer == 0
            ? sale.TotalAmount.ToString("N2")
            : $"Customer {sale.TotalAmount:N2} | Copayer {copayer:N2}";
    }

    /// <summary>
    /// Saves the live sale without printing or resetting, keeping it open for further editing.
    /// </summary>
    private async void SaveButton_Click(object sender, EventArgs e)
    {
        if (currentTransaction is not Sale sale)
            return;

        // Before its first save, a sale gets coverage recalculated with the current copayment
        // setting.
        if (sale.ID == 0)
        {
            sale.CopaymentEnabled = App.Settings.EnableCopayment;
            await ReapplyCoverageAsync(sale);
        }

        // A saved sale with a stored copy is updated against that copy, which is then refreshed; on
        // failure the message is shown and nothing else changes.
        if (sale.ID > 0 && TransactionCopy != null)
        {
            try
            {
                FensatixResponse response = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, sale);
                if (!response.Status)
                    MessageBox.Show(response.Response, "Galrirex Says:");
                else TransactionCopy = sale.DeepCopy() as Sale;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
            return;
        }

        // A new sale is added as the live object itself, not as a copy.
        try
        {
            FensatixResponse response = await ActivitySession.CurrentSession.AddTransactionAsync(sale);
            if (!response.Status)
            {
                MessageBox.Show(response.Response, "Galrirex Says:");
                return;
            }
        }
        catch (Exception exception)
        {
            MessageBox.Show(exception.Message);
            return;
        }

        // The snapshot becomes the base that later saves and submits alter, and EditMode sends
        // Submit down its alter path.
        TransactionCopy = sale.DeepCopy() as Sale;

        EditMode = true;
    }

    private void ClearButton_Click(object sender, EventArgs e)
    {
        Reset();
    }

    /// <summary>
    /// Chooses print sizing from a settings string; any value other than the three listed prints
    /// nothing.
    /// </summary>
    private void Print()
    {
        InventoryTransactionPrintHelper printHelper = new(currentTransaction);
        if (App.Settings.SalesPrintOption == "Print 1")
            printHelper.Print(sizingOption: 1);
        else if (App.Settings.SalesPrintOption == "Print 2")
            printHelper.Print(sizingOption: 2);
        else if (App.Settings.SalesPrintOption == "Custom")
            printHelper.Print();
    }

   

    /// <summary>
    /// Shows the receipt form modally for the submitted sale, then resets the cart and signals that
    /// the transaction was saved.
    /// </summary>
    private void GoToPayment(Sale sale)
    {
        NewReceiptControl receiptControl = new NewReceiptControl(sale)
        {
            Location = new System.Drawing.Point(0, 0)
        };

        using Form SaleForm = new Form()
        {
            Height = receiptControl.Height + 25,
            Width = receiptControl.Width,
            Text = "New Receipt",
            StartPosition = FormStartPosition.CenterScreen,
        };

        // The form closes itself when the receipt control is removed from it, which ends
        // ShowDialog.
        SaleForm.ControlRemoved += (object sender, ControlEventArgs e) =>
        {
            SaleForm.Close();
        };

        SaleForm.Controls.Add(receiptControl);

        // ShowDialog blocks until the form closes, so Reset runs only after the receipt step ends.
        SaleForm.ShowDialog();

        Reset();

        NotifyTransactionSaved();
    }

   

    /// <summary>
    /// Both branches send a deep copy of the sale, so the live sale object is never the one passed
    /// to the session.
    /// </summary>
    private async void Submit_Transaction(object sender, EventArgs e)
    {
        if (!(currentTransaction is Sale sale))
            return;

        // A paid submit goes on to the receipt form with the submitted copy instead of printing.
        if (SubmitAsPaid)
        {
            try
            {
                FensatixResponse response;
                // In edit mode the stored snapshot is altered into the new copy; otherwise the
                // copy is added as a new transaction.
                if (EditMode && TransactionCopy != null)
                {
                    Sale saleCopy = (Sale)sale.DeepCopy();
                    response = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, saleCopy);
                    if (response.Status)
                        GoToPayment(saleCopy);
                    else
                        MessageBox.Show(response.Response, "Galrirex Says:");
                }
                else
                {
                    // DeepCopy returns an ISale, so the copy is checked to be a Sale before it is
                    // added.
                    ISale copy = sale.DeepCopy();
                    if (copy is Sale saleCopy)
                    {
                        response = await ActivitySession.CurrentSession.AddTransactionAsync(saleCopy);
                        if (response.Status)
                            GoToPayment(saleCopy);
                        else
                            MessageBox.Show(response.Response, "Galrirex Says:");
                    }
                    else
                    {
                        MessageBox.Show("Transaction type error", "Galrirex Says:");
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Galrirex Says:");
            }
        }
        else
        {
            if (EditMode && TransactionCopy != null)
            {
                // This branch sits outside the try below, so an exception from the alter call is
                // caught here.
                FensatixResponse response;
                try
                {
                    response = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, (Sale)sale.DeepCopy());
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, "Galrirex Says:");
                    return;
                }

                if (response.Status)
                {
                    Print();

                    Reset();
                    NotifyTransactionSaved();
                    return;
                }
                else
                {
                    MessageBox.Show(response.Response, "Galrirex Says:");
                    return;
                }
            }

            try
            {
                // The copy, not the live sale, is added, and it carries the assigned ID
                // afterwards.
                Sale saleCopy = (Sale)sale.DeepCopy();
                FensatixResponse response = await ActivitySession.CurrentSession.AddTransactionAsync(saleCopy);

                if (response.Status)
                {
                    // The ID assigned to the submitted copy is copied back onto the live sale
                    // before printing, because Print reads currentTransaction, which is still this sale at that
                    // point.
                    sale.ID = saleCopy.ID;
                    Print();
                    Reset();
                    NotifyTransactionSaved();
                }
                else
                {
                    MessageBox.Show(response.Response, "Galrirex Says:");
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Galrirex Says:");
            }
        }
    }

    /// <summary>
    /// Reset_Selection runs first, so the new sale is built with the customer selection after the
    /// reset.
    /// </summary>
    internal void Reset()
    {
        CustomerView.Reset_Selection();

        // The new sale takes the session's host user and location, plus the current copayment
        // setting.
        currentTransaction = new Sale(CustomerView.Customer, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.Location)
        {
            CopaymentEnabled = App.Settings.EnableCopayment
        };

        Panel1.Controls.Clear();
        SubmitButton.Text = (0).ToString("N2");
        ItemsCountButton.Text = (0).ToString();
        EditMode = false;

        // Handlers are attached to each new sale, because the property-changed and cart-change
        // events belong to that object.
        currentTransaction.PropertyChanged += Transaction_PropertyChanged;
        currentTransaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
    }

    /// <summary>
    /// The cached inventory and service repositories are refreshed for the company before
    /// LoadDataAsync, so the reload reads the refreshed caches.
    /// </summary>
    public override async Task RefreshData()
    {
        await CustomerView.ReloadData();
        await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory.CachedInventoryRepository>()
            .RefreshAsync(App.Settings.CompanyId);
        await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory.CachedServiceRepository>()
            .RefreshAsync(App.Settings.CompanyId);
        await LoadDataAsync();
        await LoadSuggestions();
    }

    /// <summary>
    /// Reloads customers, data and suggestions without refreshing the cached repositories.
    /// </summary>
    public async Task LoadFreshData()
    {
        CustomerView.LoadFreshData();
        await LoadDataAsync();
        await LoadSuggestions();
    }
}
