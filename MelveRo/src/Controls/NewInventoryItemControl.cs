/*
 * Edits one inventory record through two-way data bindings and saves it through the cached
 * inventory repository. The constructor binds each editor to a property of the Inventory it
 * receives, so every change typed into a control is written back to that object, which Save then
 * turns into a DTO with ToDto. A record with ID 0 is inserted; any other is updated and then
 * followed by a stock adjustment for the quantity change since the control opened or last saved,
 * tracked in startingQuantity. A price-break grid built in code is filled from the item's price
 * breaks and validated back into them. Delete removes the record and then this control from its
 * parent.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using MelveRo.DataAccess;

namespace MelveRo.Controls;

public partial class NewInventoryItemControl : UserControl
{
    #region Fields

    private Inventory _inventory;
    private decimal startingQuantity;

    #endregion

    /// <summary>
    /// The bindings are made against the object held when the constructor runs, so assigning a
    /// different Inventory here later leaves the controls editing the old object while Save and
    /// Delete use the new one.
    /// </summary>
    public Inventory InventoryItem
    {
        get => _inventory;
        set => _inventory = value;
    }

    public IProduct Product { get; set; }

    #region Constructor

    public NewInventoryItemControl(IProduct prod, Inventory inventory)
    {
        InitializeComponent();

        Product = prod;

        // Shelves are added as plain objects, so each entry shows its ToString text in the list.
        CBXShelf.Items.AddRange(App.Get<CachedInventoryRepository>().Shelves.ToArray<object>());
        CBXShelf.SelectedText = "Unshelved";
        // Units become the list's data source, but the UnitOfSale binding below reads and writes
        // the box's Text, not its selected item.
        CBXUnitofSale.DataSource = App.Get<InventoryCache>().Units;
        // Captured before the quantity box is bound, so it holds the quantity the item had when
        // this control opened, and moved on after each save. On update, the stock adjustment
        // writes off the difference from it: starting at 10 and saving 7 posts a line of 3.
        startingQuantity = inventory.QuantityOnHand;

        _inventory = inventory;
        InventoryItem = _inventory;

        // Each binding names its property by string, so a renamed Inventory property fails only at
        // run time. Edits flow back into InventoryItem, which is why Save can call ToDto on it
        // without reading any control.
        TBXBatchNo.DataBindings.Add("Text", InventoryItem, "BatchNo");
        DTPManufacturingDate.DataBindings.Add("Value", InventoryItem, "ManufacturingDate");
        DTPExpiryDate.DataBindings.Add("Value", InventoryItem, "ExpiryDate");
        NUDUnitCost.DataBindings.Add("Value", InventoryItem, "UnitCost");
        NUDMarkup.DataBindings.Add("Value", InventoryItem, "MarkUp");
        NUDSellingPrice.DataBindings.Add("Value", InventoryItem, "UnitPrice");
        NUDWholesalePrice.DataBindings.Add("Value", InventoryItem, "WholesalePrice");
        // QuantityOnHand follows this box, so at save time it holds the edited quantity that the
        // adjustment compares with startingQuantity.
        NUDQuantity.DataBindings.Add("Value", InventoryItem, "QuantityOnHand");
        CBXShelf.DataBindings.Add("Text", InventoryItem, "Shelf");
        CBXUnitofSale.DataBindings.Add("Text", InventoryItem, "UnitOfSale");
        CHKIsinactive.DataBindings.Add("Checked", InventoryItem, "IsInactive");
    }

    #endregion

    #region Price Break Editor

    /// <summary>
    /// Hides the wholesale field and adds a price-break editor: two buttons near where that field
    /// sat, and a four-column grid below the 329-pixel designer layout. The grid runs from y 349 to
    /// 479, so the control grows to 500 pixels high and scrolls.
    /// </summary>
    private void InitializePriceBreakEditor()
    {
        // The legacy wholesale field is hidden; price breaks are edited through the grid.
        label10.Text = "Legacy Wholesale";
        label10.Visible = false;
        NUDWholesalePrice.Visible = false;

        AddPriceBreakButton = new Button
        {
            Text = "Add Break",
            Location = new Point(15, 250),
            Size = new Size(106, 28)
        };

        RemovePriceBreakButton = new Button
        {
            Text = "Remove Break",
            Location = new Point(126, 250),
            Size = new Size(116, 28)
        };

        PriceBreaksLabel = new Label
        {
            Text = "Price Breaks",
            Font = new Font("Segoe UI", 7F),
            Location = new Point(15, 332),
            AutoSize = true
        };

        PriceBreakGrid = new DataGridView
        {
            Location = new Point(15, 349),
            Size = new Size(263, 130),
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
            AutoGenerateColumns = false,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            BackgroundColor = Color.AliceBlue,
            RowHeadersVisible = false,
            // A click on any cell selects its row, so Remove Break has a selected row to remove.
            SelectionMode = DataGridViewSelectionMode.FullRowSelect
        };

        // These column names are the keys that TrySyncPriceBreaks and AddPriceBreakButton_Click
        // use to read cells; renaming one here breaks those lookups.
        PriceBreakGrid.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "MinQtyColumn",
            HeaderText = "Min Qty",
            Width = 70
        });

        PriceBreakGrid.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "MaxQtyColumn",
            HeaderText = "Max Qty",
            Width = 70
        });

        PriceBreakGrid.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "PriceColumn",
            HeaderText = "Price",
            Width = 70
        });
        PriceBreakGrid.Columns.Add(new DataGridViewCheckBoxColumn
        {
            Name = "ActiveColumn",
            HeaderText = "Active",
            Width = 50
        });

        AddPriceBreakButton.Click += AddPriceBreakButton_Click;
        RemovePriceBreakButton.Click += RemovePriceBreakButton_Click;

        Controls.Add(AddPriceBreakButton);
        Controls.Add(RemovePriceBreakButton);
        Controls.Add(PriceBreaksLabel);
        Controls.Add(PriceBreakGrid);

        AutoScroll = true;
        Size = new Size(295, 500);
    }

    /// <summary>
    /// Rebuilds the grid from the item's stored price breaks, sorted by MinQuantity. With none
    /// stored it shows one active tier from quantity 1 with no upper limit at the current
    /// UnitPrice; that tier lives only in the grid until TrySyncPriceBreaks writes the rows back to
    /// the item.
    /// </summary>
    private void LoadPriceBreakRows()
    {
        PriceBreakGrid.Rows.Clear();
        var priceBreaks = InventoryItem.GetPriceBreaks();

        if (priceBreaks.Count == 0)
        {
            // Seed a default tier from the legacy selling price.
            var seeded = new List<PriceBreak>
            {
                new PriceBreak
                {
                    MinQuantity = 1,
                    MaxQuantity = null,
                    UnitPrice = InventoryItem.UnitPrice,
                    IsActive = true
                }
            };

            priceBreaks = seeded;
        }

        foreach (var priceBreak in priceBreaks.OrderBy(x => x.MinQuantity))
        {
            // Values fill cells by position in column order: Min Qty, Max Qty, Price, Active; a
            // null MaxQuantity leaves Max Qty empty.
            PriceBreakGrid.Rows.Add(priceBreak.MinQuantity, priceBreak.MaxQuantity, priceBreak.UnitPrice, priceBreak.IsActive);
        }
    }

    /// <summary>
    /// The new row always starts at Min Qty 1 with no maximum and is active, so the user edits its
    /// range. If the grid has no rows, or the bottom row's price is empty or not a number,
    /// UnitPrice is used; with a bottom row priced 4.50 the new row gets 4.50.
    /// </summary>
    private void AddPriceBreakButton_Click(object sender, EventArgs e)
    {
        // Default the new tier's price to the price of the last tier.
        var previousPrice = InventoryItem.UnitPrice;
        if (PriceBreakGrid.Rows.Count > 0)
        {
            var lastPrice = PriceBreakGrid.Rows[PriceBreakGrid.Rows.Count - 1].Cells["PriceColumn"].Value;
            if (lastPrice != null && decimal.TryParse(lastPrice.ToString(), out var parsedPrice))
            {
                previousPrice = parsedPrice;
            }
        }

        PriceBreakGrid.Rows.Add(1m, null, previousPrice, true);
    }

    private void RemovePriceBreakButton_Click(object sender, EventArgs e)
    {
        // One selected row is removed per click; with nothing selected the click does nothing.
        if (PriceBreakGrid.SelectedRows.Count > 0)
        {
            PriceBreakGrid.Rows.RemoveAt(PriceBreakGrid.SelectedRows[0].Index);
        }
    }

    /// <summary>
    /// Parses every grid row into a PriceBreak using the current culture's number format. Parsing
    /// stops at the first bad row. The item's price breaks are replaced only when all rows parse
    /// and the validation service reports no errors; otherwise the item keeps its old breaks and
    /// validationMessage says why. A row with Min 10, blank Max and Price 4.50 becomes MinQuantity
    /// 10, MaxQuantity null, UnitPrice 4.50.
    /// </summary>
    private bool TrySyncPriceBreaks(out string validationMessage)
    {
        var priceBreaks = new List<PriceBreak>();

        foreach (DataGridViewRow row in PriceBreakGrid.Rows)
        {
            if (row.IsNewRow)
                continue;

            if (!decimal.TryParse(row.Cells["MinQtyColumn"]?.Value?.ToString(), out var minQty))
            {
                validationMessage = "Each break must have a valid Min Qty.";
                return false;
            }

            decimal? maxQty = null;
            var rawMax = row.Cells["MaxQtyColumn"]?.Value?.ToString();
            if (!string.IsNullOrWhiteSpace(rawMax))
            {
                if (!decimal.TryParse(rawMax, out var parsedMax))
                {
                    validationMessage = "Max Qty must be numeric when provided.";
                    return false;
                }

                maxQty = parsedMax;
            }

            if (!decimal.TryParse(row.Cells["PriceColumn"]?.Value?.ToString(), out var unitPrice))
            {
                validationMessage = "Each break must have a valid Price.";
                return false;
            }

            // An Active cell that is empty or not a boolean counts as active.
            var isActive = true;
            var activeRaw = row.Cells["ActiveColumn"]?.Value;
            if (activeRaw != null && bool.TryParse(activeRaw.ToString(), out var parsedActive))
            {
                isActive = parsedActive;
            }

            // Each break takes the item's ID and AssociatedUser; for an item not yet inserted that
            // ID is still 0.
            priceBreaks.Add(new PriceBreak
            {
                InventoryID = InventoryItem.ID,
                MinQuantity = minQty,
                MaxQuantity = maxQty,
                UnitPrice = unitPrice,
                IsActive = isActive,
                AssociatedUser = InventoryItem.AssociatedUser
            });
        }

        // All errors from the service are joined into the message, one per line.
        var errors = PriceBreakValidationService.Validate(priceBreaks);
        if (errors.Count > 0)
        {
            validationMessage = string.Join(Environment.NewLine, errors);
            return false;
        }

        InventoryItem.SetPriceBreaks(priceBreaks);
        validationMessage = string.Empty;
        return true;
    }

    #endregion

    #region Events

    /// <summary>
    /// async void because it is an event handler; nothing awaits it, so each path catches its own
    /// exceptions and shows them in a message box.
    /// </summary>
    private async void BTNSave_Click(object sender, EventArgs e)
    {
        // An ID of 0 marks an item not yet stored, so it is inserted; any other ID is updated.
        if (InventoryItem.ID == 0)
        {
            try
            {
                var inventoryDto = InventoryItem.ToDto();
                var result = await App.Get
                <CachedInventoryRepository>().SaveAsync(inventoryDto, DtoBridge.CurrentCompanyId);

                if (result.Status)
                {
                    // The new ID is read back from the same DTO passed to SaveAsync, so the
                    // repository has to write the generated key into it. Once ID is non-zero, the
                    // next Save takes the update path, queued with the stored lastused.
                    InventoryItem.ID = ((SaleableDTO)inventoryDto).ID;
                    InventoryItem.LastUsed = inventoryDto.LastUsed;
                    // Resetting the baseline here makes the first update measure its adjustment
                    // from the quantity just inserted, not from the quantity the control opened
                    // with.
                    startingQuantity = InventoryItem.QuantityOnHand;
                    MessageBox.Show("Success!", "Galrirex Says: ");
                }
                else
                {
                    MessageBox.Show("Failed, Try Again", "Galrirex Says: ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ": Failed", "Galrirex Says: ");
            }
        }
        else
        {
            try
            {
                // A fresh DTO is built from the bound item, so it carries every edit made since
                // the control opened.
                var result = await App.Get
                <CachedInventoryRepository>().UpdateAsync(InventoryItem.ToDto());
                if (result.Status)
                {
                    // First() throws InvalidOperationException when the cached expense list is empty,
                    // after the inventory update has already succeeded; the catch below shows it.
                    var adj = new Adjustment(App.Get
                    <CachedExpenseRepository>().All.First(),
                        ((IBusinessObject)ActivitySession.CurrentSession.HostUser).ID,
                        ActivitySession.CurrentSession.Location) { };

                    // The cart line carries only the quantity written off, not the new total. A save
                    // where the quantity did not change still posts a zero-quantity line.
                    adj.CartItems.Add(new CartItem(InventoryItem, startingQuantity - InventoryItem.QuantityOnHand, DiscountType.Amount, decimal.Zero));
                    // The adjustment is saved separately for the current company. If it fails, the
                    // inventory update still stands and startingQuantity keeps its old value, so
                    // the next save measures the change from that same starting point.
                    var otherResult = await App.Get
                    <IAdjustmentRepository>().SaveAndAdoptAsync(adj, DtoBridge.CurrentCompanyId);

                    if (otherResult.Status) { startingQuantity = InventoryItem.QuantityOnHand; MessageBox.Show("Success!", "Galrirex Says: "); }
                    else MessageBox.Show(otherResult.Response, "Galrirex Says: ");
                }
                else
                {
                    MessageBox.Show("Failed, Try Again", "Galrirex Says: ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ": Failed", "Galrirex Says: ");
            }
        }
    }

    /// <summary>
    /// Deletes the record by its ID and, on success, takes this control off its parent container;
    /// on failure or an exception the control stays where it is.
    /// </summary>
    private async void BTNDelete_Click(object sender, EventArgs e)
    {
        try
        {
            var result = await App.Get
            <CachedInventoryRepository>().DeleteAsync(InventoryItem.ID);

            if (result.Status)
            {
                MessageBox.Show("Success!", "Galrirex Says: ");
                Parent.Controls.Remove(this);
            }
            else
            {
                MessageBox.Show("Failed, Try Again", "Galrirex Says: ");
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message + ": Failed", "Galrirex Says: ");
        }
    }

    #endregion
}
