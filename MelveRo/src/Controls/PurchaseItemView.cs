/*
 * Shows one CartItem as a clickable row. The constructor binds the item's name, discount,
 * quantity, line total and unit cost to child controls and fills the text labels. It then removes
 * empty labels and shrinks the row to fit. Changing the quantity box adjusts the item's
 * QuantityOnHand by the difference, and the remove button takes the row out of its parent
 * container.
 */
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;

namespace MelveRo.Controls;

public partial class PurchaseItemView : Button
{
    public CartItem CartItem { get; set; }

    public bool DecrementQuantity { get; set; }

    public PurchaseItemView(CartItem cartItem)
    {
        InitializeComponent();
        CartItem = cartItem;
        // The name is bound to CartItem.Item rather than CartItem, so the label follows the
        // underlying item's Name property.
        NameLabel.DataBindings.Add("Text", CartItem.Item, "Name",
            false, DataSourceUpdateMode.OnPropertyChanged);

        DiscountComboBox.DataBindings.Add("Text", CartItem, "DiscountType");
        // Formatting is turned on with "N2", so the discount shows two decimal places with group
        // separators.
        DiscountNumericUpDown.DataBindings.Add("Value", CartItem, "DiscountAmount", true,
            DataSourceUpdateMode.OnPropertyChanged, 0, "N2");
        QuantityNumericUpDown.DataBindings.Add("Value", CartItem, "Quantity", true,
            DataSourceUpdateMode.OnPropertyChanged);
        LineTotalLabel.DataBindings.Add("Text", CartItem, "TotalCost", true,
            DataSourceUpdateMode.OnPropertyChanged, 0, "N2");
        DiscountComboBox.SelectedText = "Amount";
        PriceTextBox.DataBindings.Add("Text", CartItem, "UnitCost");
        DescriptionLabel.Text = CartItem.Item.Description ?? string.Empty;
        GroupLabel.Text = CartItem.Item.Group ?? string.Empty;

        NameLabel.MouseClick += CartItemView_MouseClick;
        LineTotalLabel.MouseClick += CartItemView_MouseClick;
        PriceTextBox.MouseClick += CartItemView_MouseClick;
        DescriptionLabel.MouseClick += CartItemView_MouseClick;
        GroupLabel.MouseClick += CartItemView_MouseClick;
        QuantityNumericUpDown.ValueChanged += QuantityNumericUpDown_ValueChanged;
        if (cartItem.Item is Inventory i)
        {
            ShelfLabel.Text = i.Shelf ?? string.Empty;
        }

        // Each removed label takes 20 pixels off the designer height of 110, so a row with no
        // description, shelf or group ends up 50 pixels high.
        if (string.IsNullOrWhiteSpace(cartItem.Item.Description))
        {
            Controls.Remove(DescriptionLabel);
            Height -= 20;
        }

        if (cartItem.Item is Inventory x)
        {
            if (string.IsNullOrWhiteSpace(x.Shelf) || x.Shelf == "Unshelved")
            {
                Controls.Remove(ShelfLabel);
                Height -= 20;
            }
        }

        if (string.IsNullOrWhiteSpace(cartItem.Item.Group) || cartItem.Item.Group == "Ungrouped")
        {
            Controls.Remove(GroupLabel);
            Height -= 20;
        }

        QuantityNumericUpDown.BringToFront();
        if (!App.Settings.EnableDiscount)
        {
            Width -= 150;
            DiscountComboBox.Visible = false;
            DiscountNumericUpDown.Visible = false;
        }
        GroupLabel.Visible = false;
    }

    private void QuantityNumericUpDown_ValueChanged(object? sender, EventArgs e)
    {
        // The box value is truncated to an integer before the difference is taken. With Quantity 3
        // and the box at 5, change is 2 and QuantityOnHand rises by 2. Going from 2 to 1 lowers it
        // by 1, and equal values change nothing.
        var change = Math.Abs((decimal)(int)QuantityNumericUpDown.Value - CartItem.Quantity);

        if (QuantityNumericUpDown.Value > CartItem.Quantity)
        {
            CartItem.Item.QuantityOnHand += change;
        }
        else if (QuantityNumericUpDown.Value < CartItem.Quantity)
        {
            CartItem.Item.QuantityOnHand -= change;
        }
    }


    private void CartItem_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        LineTotalLabel.Text = CartItem.LineTotal.ToString("N2");
    }

    private void Button1_Click(object sender, EventArgs e)
    {
        // This only takes the view out of its parent. RequisitionControl's Panel1_ControlRemoved
        // override drops the matching CartItem when it sees a PurchaseItemView removed.
        Parent?.Controls.Remove(this);
    }

    private void CartItemView_MouseClick(object sender, MouseEventArgs e)
    {
    }
}
