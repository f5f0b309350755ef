/*
 * Runs a cart for SRV transactions. Picked items are merged into existing cart lines or added as
 * PurchaseItemView rows, and handlers on the current SRV keep the total on the submit button and
 * the line count on the count button. Save adds or alters the transaction and keeps a deep copy
 * for later alters. Submit alters the transaction and prints, or adds a copy, and on success Reset
 * swaps in a fresh SRV with handlers attached again. Before either call, the location combo's text
 * becomes the transaction's Source.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Service;
using MelveRo.NonUI_Classes;

namespace MelveRo.Controls;

public class SrvControl : CartControl
{
    private SRV transaction;
    private ComboBox Cbx;

    /// <summary>
    /// The setter subscribes to the new SRV, builds a row for each cart item it already holds, then
    /// calls the property handler directly so the total text matches the new transaction at once.
    /// </summary>
    public SRV Transaction
    {
        get => transaction;
        set
        {
            transaction = value;
            transaction.PropertyChanged += Transaction_PropertyChanged;
            transaction.CartItems.CollectionChanged += CartItems_CollectionChanged;

            if (transaction.CartItems.Count > 0)
                foreach (CartItem ct in transaction.CartItems)
                    AddItemView(ct);

            Transaction_PropertyChanged(null, new PropertyChangedEventArgs(null));
        }
    }

    public SrvControl(SRV srv) : base(srv)
    {
        transaction = srv;
        // The combo is bound to the cached business locations, and its Text later becomes the
        // transaction's Source.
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

    protected override async Task<bool> AddCartItem(ISaleable item, decimal quantity)
    {
        lastItemAdded = item;

        // Matching uses both runtime type and ID, so an inventory item and a service that share an
        // ID stay on separate lines.
        var ct = transaction.CartItems.Cast<CartItem>().Where(y => y.Item.GetType() == item.GetType() && y.Item.ID == item.ID)
            .FirstOrDefault();

        // A repeat pick adds the passed quantity to the existing line, so picking item 5 with
        // quantity 2 twice gives one line whose quantity rose by 4 in total.
        if (ct != null) // If the item has already been added
        {
            ct.Quantity += quantity;
            Quantity = 1;
            return true;
        }

        // A new line takes the control's Quantity, which is set back to 1 after every add.
        ct = new CartItem(item, Quantity, DiscountType.Amount, 0);
        AddItemView(ct);
        // Adding to the collection raises CollectionChanged, which updates the count button.
        transaction.CartItems.Add(ct);
        Quantity = 1;
        return true;
    }

    protected override void AddItemView(CartItem ct)
    {
        var itemView = new PurchaseItemView(ct) { Width = Panel1.Width - 3 };
        Panel1.Controls.Add(itemView);
    }

    public override void Panel1_ControlRemoved(object sender, ControlEventArgs e)
    {
        // Removing a row drops the cart item it shows; when no item matches, the cart is left as
        // it is.
        if (e.Control is PurchaseItemView itemView)
        {
            var it = transaction.CartItems.Cast<CartItem>().Where(z => z.Equals(itemView.CartItem))
                .FirstOrDefault();

            if (it != null)
                transaction.CartItems.Remove(it);
        }
    }

    private async void SaveButton_Click(object? sender, EventArgs e)
    {
        transaction.Source = Cbx.Text;

        // A saved transaction with a stored copy is altered against that copy; after success the
        // copy is refreshed, so the next alter compares against the state just saved.
        if (transaction.ID > 0 && TransactionCopy != null) //To be edited
        {
            try
            {
                var response =
                    await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy,
                        transaction);

                if (!response.Status) MessageBox.Show(response.Response, @"Tavor Says:");
                else TransactionCopy = transaction.DeepCopy();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
            return;
        }

        //First save it
        try
        {
            var response = await ActivitySession.CurrentSession
                    .AddTransactionAsync(transaction);

            if (!response.Status)
            {
                MessageBox.Show(response.Response, @"Tavor Says:");
                return;
            }
        }
        catch (Exception exception)
        {
            MessageBox.Show(exception.Message);
            return;
        }

        // After a first successful add, the copy and EditMode send later submits down the alter
        // path.
        TransactionCopy = transaction.DeepCopy();
        EditMode = true;
    }

    private void ClearButton_Click(object sender, EventArgs e)
    {
        Reset();
    }

    private void Print()
    {
        InventoryTransactionPrintHelper printHelper = new(transaction, true);
        // The option is compared as an exact string; any other value prints nothing.
        if (App.Settings.SalesPrintOption == "Print 1")
        {
            printHelper.Print(1);
            return;
        }

        if (App.Settings.SalesPrintOption == "Print 2")
        {
            printHelper.Print(2);
            return;
        }

        if (App.Settings.SalesPrintOption == "Custom") printHelper.Print();
    }

    private async void Submit_Transaction(object? sender, EventArgs e)
    {
        transaction.Source = Cbx.Text;

        // The edit path prints after a successful alter. The add path sends a deep copy and does
        // not print.
        if (EditMode && TransactionCopy != null)
        {
            try
            {
                var response =
                    await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy,
                        transaction);
                if (response.Status)
                    //print
                {
                    Print();
                    Reset();
                    NotifyTransactionSaved();
                }
                else
                {
                    MessageBox.Show(response.Response, @"Tavor Says:");
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, @"Tavor Says:");
            }
        }
        else
        {
            try
            {
                var response = await ActivitySession.CurrentSession
                    .AddTransactionAsync(
                        transaction.DeepCopy());

                if (response.Status)
                {
                    Reset();
                    NotifyTransactionSaved();
                }
                else
                {
                    MessageBox.Show(response.Response, @"Tavor Says:");
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, @"Tavor Says:");
            }
        }
    }

    protected override void CartItems_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Both handlers skip work when no transaction is set.
        if (transaction != null) ItemsCountButton.Text = transaction.CartItems.Count.ToString();
    }

    protected override void Transaction_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (transaction != null) SubmitButton.Text = transaction.TotalAmount.ToString("N2");
    }

    internal void Reset()
    {
        // The new SRV keeps the old Source and takes the session's user and location.
        transaction = new SRV(transaction.Source, ActivitySession.CurrentSession.HostUser.ID,
            ActivitySession.CurrentSession.Location);

        // The transaction is replaced first, so the ControlRemoved events raised while rows are
        // cleared find no match in the new empty cart.
        Panel1.Controls.Clear();
        SubmitButton.Text = 0.ToString("N2");
        ItemsCountButton.Text = 0.ToString();

        // Handlers are attached to the new SRV, because the events of the replaced one no longer
        // drive the buttons.
        EditMode = false;
        transaction.PropertyChanged += Transaction_PropertyChanged;
        transaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
    }

    public override async Task RefreshData()
    {
        // The caches are refreshed for the configured company before items and suggestions are
        // rebuilt from them.
        await App.Get<CachedBusinessLocationRepository>().RefreshAsync(App.Settings.CompanyId);
        await App.Get<CachedInventoryRepository>().RefreshAsync(App.Settings.CompanyId);
        await App.Get<CachedServiceRepository>().RefreshAsync(App.Settings.CompanyId);
        await LoadDataAsync();
        await LoadSuggestions();
    }

    public override async Task LoadDataAsync()
    {
        // The item list is rebuilt from active inventory followed by services, and then the views
        // are repopulated.
        Items.Clear();
        Items.AddRange(App.Get<InventoryCache>().ActiveInventory);
        Items.AddRange(App.Get<CachedServiceRepository>().All);
        await PopulateViewsAsync();
    }

    /// <summary>
    /// Reloads items from the caches as they stand, without refreshing the repositories first.
    /// </summary>
    public async Task LoadFreshData()
    {
        await LoadDataAsync();
    }
}
