/*
 * Shows one cart line as an editable row and keeps its controls and the item's stock count in step
 * with a cart item. The constructor binds the name, discount and quantity controls to the cart
 * item. It then removes the empty description, shelf and group rows, taking 20 pixels off the
 * height for each one, and records the starting quantity. A quantity change moves the difference
 * between the cart and QuantityOnHand and reprices the line. Every PropertyChanged from the cart
 * item redraws the price, total and description, and removing the row returns the whole quantity
 * to stock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MelveRo.DataAccess;

namespace MelveRo.Controls
{
    public partial class CartItemView : Button
    {
        /// <summary>
        /// Set only while a refused quantity is written back, so the handler ignores the change
        /// that the write itself raises.
        /// </summary>
        private bool suppressQuantityValueChanged;
        /// <summary>
        /// Quantity as last accepted; each change is measured against it so that stock moves by the
        /// difference only.
        /// </summary>
        private decimal previousQuantityValue;

        public ZaldeTro.Dranerel.InventoryTransactions.CartItem CartItem { get; set; }
        public bool DecrementQuantity { get; set; }

        public CartItemView(ZaldeTro.Dranerel.InventoryTransactions.CartItem cartItem)
        {
            InitializeComponent();

            CartItem = cartItem;

            NameLabel.DataBindings.Add(new Binding("Text", CartItem.Item, "Name")
            {
                DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged,
                ControlUpdateMode = ControlUpdateMode.OnPropertyChanged
            });
            DiscountComboBox.DataBindings.Add(new Binding("Text", CartItem, "DiscountType"));
            DiscountNumericUpDown.DataBindings.Add(new Binding("Value", CartItem, "DiscountAmount", true, DataSourceUpdateMode.OnPropertyChanged, 0, "n2"));
            // Quantity is bound both ways on every property change, so a Quantity set on the cart
            // item also moves the spinner.
            QuantityNumericUpDown.DataBindings.Add(new Binding("Value", CartItem, "Quantity", true, DataSourceUpdateMode.OnPropertyChanged));
            QuantityNumericUpDown.DataBindings["Value"].ControlUpdateMode = ControlUpdateMode.OnPropertyChanged;
            DescriptionLabel.Text = BuildDescription();
            GroupLabel.Text = CartItem.Item.Group == null ? string.Empty : CartItem.Item.Group;
            CartItem.PropertyChanged += CartItem_PropertyChanged;

            this.NameLabel.MouseClick += CartItemView_MouseClick;
            this.LineTotalLabel.MouseClick += CartItemView_MouseClick;
            this.PriceTextBox.MouseClick += CartItemView_MouseClick;
            this.PriceTextBox.Validated += PriceTextBox_Validated;
            this.DescriptionLabel.MouseClick += CartItemView_MouseClick;
            this.GroupLabel.MouseClick += CartItemView_MouseClick;
            this.QuantityNumericUpDown.ValueChanged += QuantityNumericUpDown_ValueChanged;

            if (cartItem.Item is ZaldeTro.Dranerel.Inventory.Inventory inventory)
            {
                ShelfLabel.Text = inventory.Shelf == null ? string.Empty : inventory.Shelf;
            }

            // A description of only whitespace counts as empty; each optional row left out shrinks
            // the control by 20 pixels.
            if (string.IsNullOrWhiteSpace(this.DescriptionLabel.Text))
            {
                this.Controls.Remove(DescriptionLabel);
                this.Height -= 20;
            }

            if (cartItem.Item is ZaldeTro.Dranerel.Inventory.Inventory inv)
            {
                // A shelf named "Unshelved" is treated the same as having no shelf.
                if (string.IsNullOrWhiteSpace(inv.Shelf) ||
                    inv.Shelf == "Unshelved")
                {
                    this.Controls.Remove(ShelfLabel);
                    this.Height -= 20;
                }
            }

            if ((string.IsNullOrWhiteSpace(cartItem.Item.Group)
                || cartItem.Item.Group == "Ungrouped"))
            {
                this.Controls.Remove(GroupLabel);
                this.Height -= 20;
            }
            QuantityNumericUpDown.BringToFront();

            if (App.Settings.EnableDiscount is false)
            {
                this.Width -= 150;
            }
            this.GroupLabel.Visible = false;
            // Read after the binding has filled in the cart item's quantity, so the first change
            // is measured from that value.
            previousQuantityValue = QuantityNumericUpDown.Value;
            UpdateDisplayedAmounts();
        }

        private void QuantityNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Skips the event raised by the revert below, which must not move stock again.
            if (suppressQuantityValueChanged)
            {
                return;
            }

            decimal newQuantity = QuantityNumericUpDown.Value;
            // Example: going from 5 to 3 puts 2 units back on hand.
            if (newQuantity < previousQuantityValue)
            {
                CartItem.Item.QuantityOnHand += previousQuantityValue - newQuantity;
            }
            else if (newQuantity > previousQuantityValue)
            {
                // An increase is refused when fewer units are on hand than the size of the step.
                if (!App.Settings.AllowNegativeInventory &&
                    CartItem.Item.QuantityOnHand < newQuantity - previousQuantityValue)
                {
                    // Example: going from 2 to 5 with 1 unit on hand needs 3 units, so the message
                    // shows, the spinner returns to 2 and stock is unchanged.
                    MessageBox.Show("Cannot sell more than you have", "Galrirex Says:");
                    suppressQuantityValueChanged = true;
                    QuantityNumericUpDown.Value = previousQuantityValue;
                    suppressQuantityValueChanged = false;
                    return;
                }

                CartItem.Item.QuantityOnHand -= newQuantity - previousQuantityValue;
            }

            CartItem.Quantity = newQuantity;

            // A line with a copayer keeps its unit price. Otherwise an inventory item is repriced
            // for the new quantity through ResolveUnitPrice.
            if (CartItem.Item is ZaldeTro.Dranerel.Inventory.Inventory inventory &&
                !CartItem.AppliedCopayerId.HasValue)
            {
                CartItem.UnitPrice = inventory.ResolveUnitPrice(newQuantity);
            }

            // Updated only after an accepted change; a refused change returns earlier and leaves
            // the old value in place.
            previousQuantityValue = QuantityNumericUpDown.Value;
        }

        private void CartItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateDisplayedAmounts();
            DescriptionLabel.Text = BuildDescription();
        }

        private void UpdateDisplayedAmounts()
        {
            // The line counts as copaid when any one of the three copayment fields is set.
            var hasCopayment = CartItem.AppliedCopayerId.HasValue
                || CartItem.AppliedCoveragePercentage > 0
                || CartItem.CopayerUnitAmount > 0;

            // A copaid line locks the price box and shows the base price instead of the unit
            // price.
            PriceTextBox.ReadOnly = hasCopayment;
            PriceTextBox.Text = (hasCopayment ? CartItem.BaseUnitPrice : CartItem.UnitPrice).ToString("N2");
            // Example: with LineTotal 30, CopayerUnitAmount 5 and Quantity 2, the label shows
            // 40.00, which is LineTotal plus the copayer's share.
            var customerLineTotal = hasCopayment
                ? CartItem.LineTotal + (CartItem.CopayerUnitAmount * CartItem.Quantity)
                : CartItem.LineTotal;
            LineTotalLabel.Text = customerLineTotal.ToString("N2");
        }

        private void PriceTextBox_Validated(object sender, EventArgs e)
        {
            // Text that fails to parse, or an edit to a locked price, is dropped; the refresh
            // below writes the current price back in N2 form.
            if (!PriceTextBox.ReadOnly && decimal.TryParse(PriceTextBox.Text, out decimal editedUnitPrice))
            {
                CartItem.UnitPrice = editedUnitPrice;
            }

            UpdateDisplayedAmounts();
        }

        private string BuildDescription()
        {
            var baseDescription = CartItem.Item.Description ?? string.Empty;
            // Without a copayer the description is the item's own, and it is empty when the item
            // has none.
            if (!CartItem.AppliedCopayerId.HasValue)
            {
                return baseDescription;
            }

            // Example: with "Tabs" as the description, the result reads "Tabs — Customer 4.00 +
            // Copayer 6.00 (60.00% covered)".
            var copaymentText = $"Customer {CartItem.UnitPrice:N2} + Copayer {CartItem.CopayerUnitAmount:N2} " +
                $"({CartItem.AppliedCoveragePercentage:N2}% covered)";
            return string.IsNullOrWhiteSpace(baseDescription)
                ? copaymentText
                : $"{baseDescription} — {copaymentText}";
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // The whole line quantity returns to stock before the row is taken off its parent.
            CartItem.Item.QuantityOnHand += CartItem.Quantity;
            Parent.Controls.Remove(this);
        }

        private void CartItemView_MouseClick(object sender, MouseEventArgs e)
        {
        }
    }
}
