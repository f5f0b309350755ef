/*
 * Builds a write-off Adjustment from item tiles and an expense picker, and records it through the
 * current ActivitySession. Adding an item lowers its QuantityOnHand in memory, and removing its
 * row view gives the quantity back, so the tiles show stock as if the write-off were already
 * applied. SaveButton keeps the screen open and switches it to edit mode after a first add.
 * SubmitButton saves and then calls Reset for a fresh Adjustment. TransactionCopy is passed with
 * the edited transaction to AlterTransactionAsync as the earlier state.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
namespace MelveRo.Controls;

public class WriteOffControl : CartControl
{
    public ExpenseView ExpenseView { get; set; }

    /// <summary>
    /// The expense picker takes the first cell of TableLayoutPanel1, and the three buttons are
    /// wired here to save, submit and clear.
    /// </summary>
    public WriteOffControl(ExpenseView expenseView,Adjustment writeOff) : base(writeOff)
    {
        ExpenseView = expenseView;
        TableLayoutPanel1.Controls.Add(ExpenseView, 0, 0);
        SubmitButton.Click += this.Save_Transaction;
        ClearButton.Click += this.ClearButton_Click;
        SaveButton.Click += SaveButton_Click;
    }

    private async void SaveButton_Click(object? sender, EventArgs e)
    {
        // A current transaction that is not an Adjustment makes the click do nothing.
        if (currentTransaction is not Adjustment writeOff)
            return;
        // Expense and explanation are copied from the view on every save, so changes made there
        // after an earlier save are included.
        writeOff.ExpenseAccount = ExpenseView.Expense;
        writeOff.Explanation = ExpenseView.ExplanationTextBox.Text;
        // An ID above zero plus a stored copy means the write-off already exists, so it is altered
        // rather than added a second time.
        if (writeOff.ID > 0 && TransactionCopy != null)
        {
            try
            {
                FensatixResponse response =
                    await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, writeOff);
                if (!response.Status)
                {
                    MessageBox.Show(response.Response,"Tellon Says:");
                    return;
                }
                // The copy is refreshed only after a successful alter, so the next alter compares
                // against what was last accepted.
                TransactionCopy = writeOff.DeepCopy();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }

            return;
        }

        try
        {
            FensatixResponse response = await ActivitySession.CurrentSession.AddTransactionAsync(writeOff);
            if (!response.Status)
            {
                MessageBox.Show(response.Response,"Tellon Says:");
                return;
            }
        }
        catch (Exception exception)
        {
            MessageBox.Show(exception.Message);
            return;
        }

        // Reached only after a successful add; EditMode makes a later Submit alter this write-off
        // instead of adding it again.
        TransactionCopy = writeOff.DeepCopy();
        EditMode = true;
    }

    private void ClearButton_Click(object? sender, EventArgs e)
    {
        Reset();
    }

    private async void Save_Transaction(object? sender, EventArgs e)
    {
        if (currentTransaction is Adjustment writeOff)
        {
            writeOff.ExpenseAccount = ExpenseView.Expense;
            writeOff.Explanation = ExpenseView.ExplanationTextBox.Text;
            // Edit mode alters the existing write-off; otherwise a deep copy of the current
            // Adjustment is sent to AddTransactionAsync.
            if (EditMode && TransactionCopy != null)
            {
                try
                {
                    var result = await ActivitySession.CurrentSession.AlterTransactionAsync(TransactionCopy, writeOff);
                    if (!result.Status)
                    {
                        MessageBox.Show(result.Response,"Tellon Says:");
                        return;
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message,"Tellon Says:");
                    return;
                }

            }
            else
            {
                try
                {
                    FensatixResponse response = await ActivitySession.CurrentSession.AddTransactionAsync(writeOff.DeepCopy());
                    if (!response.Status)
                    {
                        MessageBox.Show(response.Response,"Tellon Says:");
                        return;
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                    return;
                }
            }

            // Reset and the saved notification run only on success, since every failure path
            // returns earlier after a message box.
            Reset();
            NotifyTransactionSaved();
        }
    }

    void Reset()
    {
        ExpenseView.Reset_Selection();
        
        // The fresh Adjustment takes the expense left after Reset_Selection plus the host user ID
        // and location; the shown total and item count are zeroed.
        currentTransaction = new Adjustment(ExpenseView.Expense, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.Location);
        Panel1.Controls.Clear();
        SubmitButton.Text = 0.ToString("N2");
        ItemsCountButton.Text = 0.ToString();
        EditMode = false;
        // Handlers are attached to the new instance because the replaced transaction's
        // subscriptions do not carry over.
        currentTransaction.PropertyChanged += Transaction_PropertyChanged;

        currentTransaction.CartItems.CollectionChanged += CartItems_CollectionChanged;
    }

    public override async Task RefreshData()
    {
        // Order matters: the expense list reloads, the cached inventory refreshes for the company,
        // then Items is rebuilt from the caches and suggestions load.
        await ExpenseView.ReloadData();
        var cacheRepository = App.Get<CachedInventoryRepository>();
        await cacheRepository.RefreshAsync(App.Settings.CompanyId);
        await LoadDataAsync();
        await LoadSuggestions();
    }

    protected override async Task<bool> AddCartItem(ISaleable item, decimal quantity)
    {
        // Stock checks run only when negative inventory is disallowed; with 5 on hand, asking for
        // 6 is refused, while asking for 5 passes and leaves 0.
        if (!App.Settings.AllowNegativeInventory) // if we want to stop negative the stock
        {
            if (item.QuantityOnHand <= 0)
            {
                MessageBox.Show("Item is Out of Stock!", "Tellon Says:");
                return false;
            }

            if ((item.QuantityOnHand < quantity))
            {
                MessageBox.Show("Cannot write off more than you have!", "Tellon Says:");

                return false;
            }
        }

        lastItemAdded = item;

        // Method is attempting to add an item to cart
        // First, we check if we have the item already in the cart
        CartItem? itemToAdd = currentTransaction.CartItems.Cast<CartItem>().Where(y =>
            y.Item.GetType() == item.GetType() && y.Item.ID == item.ID).FirstOrDefault();

        // A match needs the same runtime type and ID, so an item and a service sharing an ID stay
        // separate lines; Quantity returns to 1 after either path.
        if (itemToAdd is not null)
        {
            itemToAdd.Quantity += quantity;
            item.QuantityOnHand -= quantity;
            Quantity = 1;
            return true;
        }

        // New lines start with a zero percent discount.
        itemToAdd = new CartItem(item, quantity, DiscountType.Percent, 0);

        AddItemView(itemToAdd);

        currentTransaction.CartItems.Add(itemToAdd);

        item.QuantityOnHand -= quantity;
        Quantity = 1;
        return true;
    }


    protected override void AddItemView(CartItem ct)
    {
        PurchaseItemView cc = new PurchaseItemView(ct) { Width = Panel1.Width - 3 };
        Panel1.Controls.Add(cc);
    }

    public override void Panel1_ControlRemoved(object? sender, ControlEventArgs e)
    {
        if (e.Control is PurchaseItemView ct)
        {
            // Lines are matched by Equals, and stock is restored even when no matching line is
            // found.
            var itemToRemove = currentTransaction.CartItems.Cast<CartItem>().Where(z => z.Equals(ct.CartItem)).FirstOrDefault();
            if (itemToRemove != null)
            {
                currentTransaction.CartItems.Remove(itemToRemove);
            }

            ct.CartItem.Item.QuantityOnHand += ct.CartItem.Quantity;
        }
    }

    public override async Task LoadDataAsync()
    {
        // Items is rebuilt with active inventory first and all services after, then the tiles are
        // synced.
        Items.Clear();

        var inventoryCache = App.Get<InventoryCache>();
        var serviceRepository = App.Get<CachedServiceRepository>();
        Items.AddRange(inventoryCache.ActiveInventory);

        Items.AddRange(serviceRepository.All);

        await PopulateViewsAsync();
    }

    /// <summary>
    /// Syncs the item tiles to Items: views whose item has gone are dropped first, then every view
    /// is rebound to its item by type and ID, and a larger count also adds tiles for new items.
    /// </summary>
    protected override Task PopulateViewsAsync()
    {
        // Pruning uses Items.Contains, so item equality decides which tiles survive.
        allItemControls.RemoveAll(x => !Items.Contains(x.Item));
        if (allItemControls.Count == Items.Count)
        {
            foreach (var itemView in allItemControls)
            {
                ISaleable item = Items.First(x => x.Equals(itemView.Item));
                itemView.SetItem(item);
                itemView.SetActualQuantity(item.QuantityOnHand);
            }

            return Task.CompletedTask;
        }

        if (Items.Count > allItemControls.Count)
        {
            var allItemsWithControls = allItemControls.Select(x => x.Item).ToList();
            var difference = Items.Where(x => !allItemsWithControls.Contains(x));

            //we are adding/updating the existing controls
            foreach (var itemView in allItemControls)
            {
                ISaleable item = Items.First(x => x.Equals(itemView.Item));

                itemView.SetItem(item);
                itemView.SetActualQuantity(item.QuantityOnHand);
            }


            foreach (var ct in difference)
            {
                SmallItemView smallItemView = new SmallItemView(ct, true);

                // The pending numeric edit is committed and the first data binding written, so
                // Quantity holds the typed value before AddCartItem runs; that call is not
                // awaited.
                smallItemView.AddToCart += (b, d) =>
                {
                    QuantityNumericUpDown.CommitEdit();
                    if (DataBindings.Count > 0)
                    {
                        Binding? quantityBinding = DataBindings[0];
                        quantityBinding?.WriteValue();
                    }

                    AddCartItem(smallItemView.Item, Quantity);
                };

                smallItemView.KeyDown += RaiseShortcuts;

                allItemControls.Add(smallItemView);

            }

            return Task.CompletedTask;
        }

        // Reached when Items holds fewer entries than the tiles after pruning; existing tiles are
        // rebound, and none are added or removed.
        foreach (var itemView in allItemControls)
        {
            ISaleable item = Items.First(x => x.Equals(itemView.Item));
            itemView.SetItem(item);
            itemView.SetActualQuantity(item.QuantityOnHand);
        }

        return Task.CompletedTask;
    }
}
