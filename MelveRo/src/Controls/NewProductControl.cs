/*
 * A WinForms user control for creating or editing a product and showing its inventory items at the
 * current session location. Assigning Product binds the input controls to that object, so edits
 * flow straight into it. When no product is supplied, the controls stay unbound and BTNSave_Click
 * builds a new Product from their values. The constructor runs InitializeComponent and fills the
 * group list before it assigns Product, because the bindings target those controls. Item controls
 * are stacked in FLPItems: the one passed in, those loaded from the cached repository, or new ones
 * added with the add button.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.Inventory;
using System;
using System.Linq;
using System.Windows.Forms;
using MelveRo.DataAccess;

namespace MelveRo.Controls;

public partial class NewProductControl : UserControl
{
    /// <summary>
    /// Backing field; CBXGroup_SelectedIndexChanged writes to it directly instead of going through
    /// the bindings.
    /// </summary>
    private Product _product;

    public Product Product
    {
        get => _product;
        set {
            _product = value;
            if (value != null)
            {
                // Each binding is cleared before it is added again. Without this, a second
                // assignment would add a second binding for the same property, which WinForms
                // rejects.
                TBXName.DataBindings.Clear();
                TBXName.DataBindings.Add("Text", Product, "Name");

                NUDOrderLevel.DataBindings.Clear();
                NUDOrderLevel.DataBindings.Add("Value", Product, "OrderLevel");

                NUDEmergencyOrderLevel.DataBindings.Clear();
                NUDEmergencyOrderLevel.DataBindings.Add("Value", Product, "EmergencyOrderLevel");

                NUDOptimumQuantity.DataBindings.Clear();
                NUDOptimumQuantity.DataBindings.Add("Value", Product, "OptimumQuantity");

                NUDOpeningBalance.DataBindings.Clear();
                NUDOpeningBalance.DataBindings.Add("Value", Product, "OpeningBalance");

                // Current balance is not bound. It is read once for the session location, so it
                // does not refresh when the product changes later.
                NUDCurrentBalance.Value = App.Get<CachedInventoryRepository>().GetCurrentBalanceAtLocation(value, ActivitySession.CurrentSession.Location.ID);
                
                NUDDefaultMarkup.DataBindings.Clear();
                NUDDefaultMarkup.DataBindings.Add("Value", Product, "DefaultMarkUpPercent");

                CHKIsinactive.DataBindings.Clear();
                CHKIsinactive.DataBindings.Add("Checked", Product, "IsInactive");

                TBXBarcode.DataBindings.Clear();
                TBXBarcode.DataBindings.Add("Text", Product, "Barcode");

                CBXGroup.DataBindings.Clear();
                CBXGroup.DataBindings.Add("Text", Product, "Group");

                BTNAddInventory.DataBindings.Clear();
                // The add-inventory button is enabled only while the product's Active property is
                // true.
                BTNAddInventory.DataBindings.Add("Enabled", Product, "Active");
            }
        }
    }

    public Product? ProductCopy { get; set; }

    public NewProductControl(Product product = null, ZaldeTro.Dranerel.Inventory.Inventory inventoryToLoad = null)
    {
        InitializeComponent();

        // Groups are loaded before Product is assigned, so the group binding works against a
        // filled list.
        CBXGroup.DataSource = App.Get<CachedProductRepository>().Groups;
        
        Product = product;

        // A new, unsaved product has no inventory to show.
        if (Product == null) return;
        System.Collections.Generic.IEnumerable<ZaldeTro.Dranerel.Inventory.Inventory> inventories;
        // An explicit inventory shows only that one item and skips the repository lookup.
        if (inventoryToLoad != null)
        {
            // FLPItems flows bottom-up, so each item added later appears above the earlier ones.
            var newInventoryControl = new NewInventoryItemControl(Product, inventoryToLoad) { Margin = new Padding(0, 10, 0, 10), Width = FLPItems.Width - 10 };
            FLPItems.Controls.Add(newInventoryControl);
        }
        else
        {
            inventories = App.Get<CachedInventoryRepository>().GetInventoryItemsByLocation(Product, ActivitySession.CurrentSession.Location.ID
                );
            // A null or empty result leaves the panel empty.
            if (inventories is not null && inventories.Count() > 0)
            {
                foreach (var inventory in inventories)
                {
                    var newInventoryControl = new NewInventoryItemControl(Product, inventory) { Margin = new Padding(0, 10, 0, 10), Width = FLPItems.Width - 10 };
                    FLPItems.Controls.Add(newInventoryControl);
                }
            }
        }
    }
    
    private async void BTNSave_Click(object sender, EventArgs e)
    {
        // Creation path: no bindings exist yet, so the values are read from the controls. The
        // decimal-to-int casts drop any fraction. The opening balance control is disabled, so it
        // stays at its default of 0.
        if (Product == null)
        {
            var product = new Product(TBXName.Text, ActivitySession.CurrentSession.HostUser.ID, CBXGroup.Text, (int)NUDOpeningBalance.Value)
            {
                Barcode = string.IsNullOrWhiteSpace(TBXBarcode.Text) ? null : TBXBarcode.Text,
                OrderLevel = (int)NUDOrderLevel.Value,
                OptimumQuantity = (int)NUDOptimumQuantity.Value,
                EmergencyOrderLevel = (int)NUDEmergencyOrderLevel.Value,
                DefaultMarkUpPercent = NUDDefaultMarkup.Value,
                IsInactive = CHKIsinactive.Checked
            };

            // Product is assigned before saving so the bindings attach. It is reset to null on
            // failure or an exception, so the next click tries to create the product again.
            Product = product;
            try
            {
                var productDto = DtoBridge.ToDto(Product);
                var result = await App.Get<CachedProductRepository>().SaveAsync(productDto, DtoBridge.CurrentCompanyId);
                if (result.Status)
                {
                    // The saved ID is read back from the DTO that was passed to SaveAsync.
                    Product.ID = productDto.ID; 
                    MessageBox.Show("Success!", "Galrirex Says: ");
                } 
                else
                {
                    MessageBox.Show("Failed, Try Again", "Galrirex Says: ");
                    Product = null;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ": Failed", "Galrirex Says: ");
                Product = null;
            }
        }
        else
        {
            // Edit path: the bound controls have already pushed their edits into Product, so it is
            // converted and updated as it is.
            try
            {
                var result = await App.Get<CachedProductRepository>().UpdateAsync(DtoBridge.ToDto(Product));
                if (result.Status)
                {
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
    }

    private void BTNClose_Click(object sender, EventArgs e)
    {
        // Closes the hosting form rather than just removing this control.
        ParentForm.Close();
    }

    private void BTNAddInventory_Click(object sender, EventArgs e)
    {
        if (Product != null)
        {
            // A new item starts at the session location with the shelf value "Unshelved".
            var newInventory = new NewInventoryItemControl(Product,
                new ZaldeTro.Dranerel.Inventory.Inventory(Product,
                ActivitySession.CurrentSession.HostUser.ID,
                ActivitySession.CurrentSession.Location,
                "Unshelved"))
            {
                Margin = new Padding(0, 10, 0, 10),
                Width = FLPItems.Width - 10
            };

            FLPItems.Controls.Add(newInventory);
        }
        else
            MessageBox.Show("Save Current Product First!", "Galrirex Says:");
    }

    private void CBXGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        // With no product yet, nothing is stored, because the creation path reads CBXGroup.Text
        // directly.
        if (_product is not null)
        {
            _product.Group = CBXGroup.Text;
        }
    }
}
