/*
 * Edits a Requisition as a cart, showing one PurchaseItemView per CartItem in Panel1 and taking
 * its destination from a combo box of business locations. Save and submit send the requisition
 * through ActivitySession. After the first successful add or alter, TransactionCopy holds a deep
 * copy, which is later passed as the old version to AlterTransactionAsync. Reset swaps in a fresh
 * Requisition and re-subscribes the count and total handlers to it.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using MelveRo.NonUI_Classes;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;

namespace MelveRo.Controls;

public class RequisitionControl : CartControl
{
    private Requisition transaction;
    private ComboBox Cbx;

    /// <summary>
    /// Hides the base Transaction. Setting it subscribes the handlers, adds a view for each
    /// existing item, then refreshes the total.
    /// </summary>
    public new Requisition Transaction
    {
        get => transaction;
        set
        {
            transaction = value;
            transaction.PropertyChanged += Transaction_PropertyChanged;
            transaction.CartItems.CollectionChanged += CartItems_CollectionChanged;

            if (transaction.CartItems.Count > 0)
                foreach (CartItem cartItem in transaction.CartItems)
                    AddItemView(cartItem);

            Transaction_PropertyChanged(null, new PropertyChangedEventArgs(null));
        }
    }

    public RequisitionControl(Requisition requisition) : base(requisition)
    {
        transaction = requisition;
        // The combo's items come from the cached repository's All list. Its text becomes
        // Destination on save and submit.
        Cbx = new ComboBox
        {
            Size = new Size(200, 24),
            DataSource = App.Get<CachedBusinessLocationRepository>().All
        };
        TableLayoutPanel1.Controls.Add(Cbx, 0, 0);
        
        SubmitButton.Click += Submit_Transaction;
        ClearButton.Click += ClearButton_Click;
        SaveButton.Click += SaveButton_Click;
    }

    protected override void AddItemView(CartItem ct)
    {
        var view = new PurchaseItemView(ct)
        {
            Width = Panel1.Width - 3
        };
        
        Panel1.Controls.Add(view);
    }

    public override void Panel1_ControlRemoved(object sender, ControlEventArgs e)
    {
        if (e.Control is PurchaseItemView view)
        {
            // The item is found by Equals against the view's CartItem. Removing it raises
            // CollectionChanged, which updates the item count.
            var cartItem = transaction.CartItems.Cast<CartItem>().Where(z => z.Equals(view.CartItem)).FirstOrDefault();
            if (cartItem != null)
                transaction.CartItems.Remove(cartItem);
        }
    }

    protected override async Task<bool> AddCartItem(ISaleable item, decimal quantity)
    {
        lastItemAdded = item;
        // An existing line matches only when both the runtime type and the ID agree. A match
        // increases that line's quantity instead of adding a second line.
        var existingItem = transaction.CartItems.Cast<CartItem>().Where(y => y.Item.GetType() == item.GetType() && y.Item.ID == item.ID).FirstOrDefault();
        if (existingItem != null)
        {
            existingItem.Quantity += quantity;
            Quantity = decimal.One;
            return true;
        }

        // The view is added before the item joins CartItems. Quantity goes back to one after every
        // add.
        var cartItem = new CartItem(item, Quantity);
        AddItemView(cartItem);
        transaction.CartItems.Add(cartItem);
        Quantity = decimal.One;
        return true;
    }

    private async void SaveButton_Click(object? sender, EventArgs e)
    {
        transaction.Destination = Cbx.Text;

        // Saving alters the stored requisition only when it has an ID and a saved copy. Otherwise
        // it adds the requisition itself, and on success takes a copy and sets EditMode, so a
        // later submit alters instead of adding again.
        if (transaction.ID > 0 && TransactionCopy is not null)
        {
            try
            {
                var response = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, transaction);
                if (!response.Status)
                    MessageBox.Show(response.Response, "Galrirex Says:");
                else
                    TransactionCopy = transaction.DeepCopy();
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
                var response = await ActivitySession.CurrentSession.AddTransactionAsync(transaction);
                if (!response.Status)
                {
                    MessageBox.Show(response.Response, "Galrirex Says:");
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            TransactionCopy = transaction.DeepCopy();
            EditMode = true;
        }
    }

    private void ClearButton_Click(object? sender, EventArgs e)
    {
        Reset();
    }

    protected override void CartItems_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (transaction is not null)
        {
            ItemsCountButton.Text = transaction.CartItems.Count.ToString();
        }
    }

    protected override void Transaction_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (transaction is not null)
        {
            SubmitButton.Text = transaction.TotalAmount.ToString("N2");
        }
    }

    private void Print()
    {
        var helper = new InventoryTransactionPrintHelper(transaction, true);
        // Any SalesPrintOption other than these three values prints nothing.
        if (App.Settings.SalesPrintOption == "Print 1")
            helper.Print(1);
        else if (App.Settings.SalesPrintOption == "Print 2")
            helper.Print(2);
        else if (App.Settings.SalesPrintOption == "Custom")
            helper.Print();
    }

    private async void Submit_Transaction(object? sender, EventArgs e)
    {
        transaction.Destination = Cbx.Text;

        if (EditMode && TransactionCopy is not null)
        {
            try
            {
                var response = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, transaction);
                if (response.Status)
                {
                    // Print runs before Reset because it reads the requisition that Reset
                    // replaces.
                    Print();
                    Reset();
                    NotifyTransactionSaved();
                }
                else
                    MessageBox.Show(response.Response, "Galrirex Says:");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Galrirex Says:");
            }
        }
        else
        {
            try
            {
                // A new requisition is sent as a deep copy, and only its ID is copied back
                // afterwards.
                var copy = transaction.DeepCopy();
                var response = await ActivitySession.CurrentSession.AddTransactionAsync(copy);
                if (response.Status)
                {
                    transaction.ID = copy.ID;
                    Print();
                    Reset();
                    NotifyTransactionSaved();
                }
                else
                    MessageBox.Show(response.Response, "Galrirex Says:");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Galrirex Says:");
            }
        }
    }

    internal void Reset()
    {
        // The new requisition keeps the old Destination. Because it is swapped in before Panel1 is
        // cleared, any ControlRemoved lookup searches the new, empty cart and finds nothing.
        transaction = new Requisition(transaction.Destination, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.Location);
        Panel1.Controls.Clear();
        SubmitButton.Text = 0.ToString("N2");
        ItemsCountButton.Text = 0.ToString();
        EditMode = false;

        transaction.PropertyChanged += Transaction_PropertyChanged;
        transaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
    }

    public override async Task RefreshData()
    {
        // Three cached repositories are refreshed one after another for the company before the
        // data and suggestions reload.
        await App.Get<CachedBusinessLocationRepository>().RefreshAsync(App.Settings.CompanyId);
        await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory.CachedInventoryRepository>().RefreshAsync(App.Settings.CompanyId);
        await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory.CachedServiceRepository>().RefreshAsync(App.Settings.CompanyId);
        await LoadDataAsync();
        await LoadSuggestions();
    }

    /// <summary>
    /// This reloads without refreshing the repositories first.
    /// </summary>
    public async Task LoadFreshData()
    {
        await LoadDataAsync();
    }
}
