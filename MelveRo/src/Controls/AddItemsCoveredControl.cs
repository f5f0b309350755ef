/*
 * Lets the user build a copayer's list of covered products and services, each with a percentage,
 * and then sends the whole list in one call. The constructor copies the copayer's current coverage
 * into a grid-bound list and fills a combo box with the cached products and services that are not
 * yet covered. Add, All, Remove and Edit change only that list and the combo box, moving items
 * between the two so that each item normally sits in one or the other. Save turns the list into
 * DTOs, passes them with the copayer's ID to the repository, and closes the parent form only when
 * the response reports success.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.Service;
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.dto.Transactions;
using System.ComponentModel;

namespace MelveRo.Controls;

public class AddItemsCoveredControl : UserControl
{
    /// <summary>
    /// Working list shown in the grid. It is the only collection that Save reads.
    /// </summary>
    private readonly BindingList<Copayment> itemsCovered;
    /// <summary>
    /// Kept so Save can send its ID.
    /// </summary>
    private readonly Copayer copayer;
    private readonly IEnumerable<Product> products;
    private readonly IEnumerable<Service> services;
    private IContainer components;
    private ComboBox ItemsComboBox;
    private NumericUpDown NUDPercent;
    private DataGridView dataGridView1;
    private DataGridViewTextBoxColumn ItemNameColumn;
    private DataGridViewTextBoxColumn CoverageColumn;
    private Button AddButton;
    private Button button1;
    private Button button2;
    private Button AddAllButton;
    private ContextMenuStrip ItemsMenuStrip;
    private ToolStripMenuItem removeToolStripMenuItem;
    private ToolStripMenuItem editToolStripMenuItem;

    public AddItemsCoveredControl(Copayer copayer)
    {
        InitializeComponent();

        // With auto-generation off, only the two designer columns appear, and they pick their
        // values through DataPropertyName.
        dataGridView1.AutoGenerateColumns = false;
        // The grid binds to a new list, so adding or removing rows does not change
        // copayer.ItemsCovered; only saving sends the result.
        itemsCovered = new BindingList<Copayment>(copayer.ItemsCovered.Cast<Copayment>().Select(x => x.ShallowCopy()).ToList());
        dataGridView1.DataSource = itemsCovered;
        this.copayer = copayer;

        var coveredProducts = copayer.ItemsCovered.Where(x => x.Item is Product).Select(x => (Product)x.Item);
        var coveredServices = copayer.ItemsCovered.Where(x => x.Item is Service).Select(x => (Service)x.Item);

        // This is a deferred query. It runs again on every enumeration and filters against
        // copayer.ItemsCovered as it was at open, not against the grid list.
        products = App.Get<CachedProductRepository>().All.Where(x => !coveredProducts.Contains(x));
        services = App.Get<CachedServiceRepository>().All.Where(x => !coveredServices.Contains(x));

        // Products are listed before services. Later removals and additions change this order, and
        // re-added items go to the end.
        ItemsComboBox.Items.AddRange(products.ToArray());
        ItemsComboBox.Items.AddRange(services.ToArray());

        removeToolStripMenuItem.Click += RemoveCoverage_Click;
        editToolStripMenuItem.Click += EditCoverage_Click;
    }

    private void AddButton_Click(object sender, EventArgs e)
    {
        if (ItemsComboBox.SelectedItem == null)
        {
            MessageBox.Show("Select an item or service first.", "Copayment coverage");
            return;
        }

        // Coverage must satisfy 0 < value ≤ 100. AddAll and Edit apply the same rule.
        if (NUDPercent.Value <= 0 || NUDPercent.Value > 100)
        {
            MessageBox.Show("Coverage must be greater than 0 and no more than 100%.", "Copayment coverage");
            return;
        }
        // If the selection is neither a Product nor a Service, copayItem stays null and nothing is
        // added, but the entry is still taken out of the picker below.
        Copayment copayItem = null;

        var selectedItem = ItemsComboBox.SelectedItem;

        if (selectedItem is Product prod)
        {
            copayItem = new Copayment(prod, NUDPercent.Value);
        }
        else if (selectedItem is Service srv)
        {
            copayItem = new Copayment(srv, NUDPercent.Value);
        }

        if (copayItem != null && !itemsCovered.Contains(copayItem))
        {
            itemsCovered.Add(copayItem);
        }

        // Clear the selection before removing the item so the box doesn't keep showing an entry
        // that is gone.
        ItemsComboBox.SelectedIndex = -1;
        // The item leaves the picker so it can't be chosen twice. RemoveCoverage_Click puts it
        // back.
        ItemsComboBox.Items.Remove(selectedItem);
        ItemsComboBox.Focus();
    }

    /// <summary>
    /// Fills the Name column, which is bound to Copayment.Item, with a type prefix and the item's
    /// ToString(). For example, a Product whose ToString() gives "Aspirin" shows as "Product:
    /// Aspirin".
    /// </summary>
    private void DataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
        if (e.ColumnIndex == ItemNameColumn.Index && e.RowIndex >= 0)
        {
            if (dataGridView1.Rows[e.RowIndex].DataBoundItem is Copayment cop)
            {
                // Anything that is not a Product is labelled Service.
                var type = cop.Item is Product ? "Product" : "Service";
                e.Value = $"{type}: {cop.Item}";
                e.FormattingApplied = true;
                return;
            }
        }

        // Other cells are shown as their plain string value. A null value stays null.
        e.Value = e.Value?.ToString();
    }

    /// <summary>
    /// The handler is async void, so the form stays responsive while the repository call runs. The
    /// response's Response text is shown whether or not Status is true.
    /// </summary>
    private async void SaveButton_Click(object sender, EventArgs e)
    {
        // When copayment is disabled, nothing is sent and the form stays open.
        if (!App.Settings.EnableCopayment)
        {
            MessageBox.Show("Enable copayment in company settings first.", "Copayment");
            return;
        }

        // The whole grid list is sent, including when it is empty.
        var covered = itemsCovered.Select(item => new CopaymentDto
        {
            CopayerId = copayer.ID,
            ItemType = item.Item is Product ? CopaymentItemType.Product : CopaymentItemType.Service,
            ItemId = item.Item.ID,
            PercentageCovered = item.PercentageCovered
        }).ToList();

        var response = await App.Get<CachedCopayerRepository>().ReplaceCoverageAsync(copayer.ID, covered);
        MessageBox.Show(response.Response, "Kestrel Says:");
        if (response.Status)
        {
            // The form closes only on success, so a failed save keeps the edits for another try.
            ParentForm.Close();
        }
    }

    /// <summary>
    /// Applies the current percentage, for example the default 90, to every item still in the
    /// picker.
    /// </summary>
    private void AddAllButton_Click(object sender, EventArgs e)
    {
        if (NUDPercent.Value <= 0 || NUDPercent.Value > 100)
        {
            MessageBox.Show("Coverage must be greater than 0 and no more than 100%.", "Copayment coverage");
            return;
        }

        Copayment copayItem = null;

        // Every product and service still in the picker is added with the same percentage.
        foreach (var prod in ItemsComboBox.Items.OfType<Product>())
        {
            copayItem = new Copayment(prod, NUDPercent.Value);
            itemsCovered.Add(copayItem);
        }

        foreach (var serv in ItemsComboBox.Items.OfType<Service>())
        {
            copayItem = new Copayment(serv, NUDPercent.Value);
            itemsCovered.Add(copayItem);
        }

        // Everything left in the picker has just been added, so it is emptied.
        ItemsComboBox.Items.Clear();
        ItemsComboBox.Focus();
    }

    private void RemoveCoverage_Click(object sender, EventArgs e)
    {
        // CurrentRow is null when the grid has no rows, so the menu then does nothing.
        var covered = dataGridView1.CurrentRow?.DataBoundItem as Copayment;
        if (covered is null)
        {
            return;
        }

        itemsCovered.Remove(covered);
        // The Contains check keeps the item from being listed twice if it is already back in the
        // picker.
        if (!ItemsComboBox.Items.Contains(covered.Item))
        {
            ItemsComboBox.Items.Add(covered.Item);
        }
    }

    private void EditCoverage_Click(object sender, EventArgs e)
    {
        // Changes the selected row in place to the value now in NUDPercent, so the user sets the
        // number first and then chooses Edit.
        var covered = dataGridView1.CurrentRow?.DataBoundItem as Copayment;
        if (covered is null)
        {
            return;
        }

        if (NUDPercent.Value <= 0 || NUDPercent.Value > 100)
        {
            MessageBox.Show("Coverage must be greater than 0 and no more than 100%.", "Copayment coverage");
            return;
        }

        covered.PercentageCovered = NUDPercent.Value;
        // The value was changed on the bound object directly, so the grid is redrawn by hand.
        dataGridView1.Refresh();
    }

    /// <summary>
    /// The components container owns ItemsMenuStrip, which was created with it, so disposing the
    /// container also disposes the menu.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// NUDPercent has Minimum 1, the default Maximum of 100 and no decimal places, so the control
    /// itself keeps typed values between 1 and 100. The grid is read-only, so coverage changes
    /// happen only through the Remove and Edit items of its context menu. The "Save &amp;&amp;
    /// Close" button is button1, and it is wired to SaveButton_Click.
    /// </summary>
    private void InitializeComponent()
    {
            components = new System.ComponentModel.Container();
        ItemsComboBox = new ComboBox();
        NUDPercent = new NumericUpDown();
        dataGridView1 = new DataGridView();
        ItemNameColumn = new DataGridViewTextBoxColumn();
        CoverageColumn = new DataGridViewTextBoxColumn();
        ItemsMenuStrip = new ContextMenuStrip(components);
        removeToolStripMenuItem = new ToolStripMenuItem();
        editToolStripMenuItem = new ToolStripMenuItem();
        AddButton = new Button();
        button1 = new Button();
        AddAllButton = new Button();
        ((System.ComponentModel.ISupportInitialize)NUDPercent).BeginInit();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
        ItemsMenuStrip.SuspendLayout();
        SuspendLayout();
        // 
        // ItemsComboBox
        // 
        ItemsComboBox.FormattingEnabled = true;
        ItemsComboBox.Location = new Point(49, 63);
        ItemsComboBox.Name = "ItemsComboBox";
        ItemsComboBox.Size = new Size(246, 23);
        ItemsComboBox.TabIndex = 0;
        // 
        // NUDPercent
        // 
        NUDPercent.Location = new Point(301, 64);
        NUDPercent.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        NUDPercent.Name = "NUDPercent";
        NUDPercent.Size = new Size(44, 23);
        NUDPercent.TabIndex = 1;
        NUDPercent.Value = new decimal(new int[] { 90, 0, 0, 0 });
        // 
        // dataGridView1
        // 
        dataGridView1.AllowUserToAddRows = false;
        dataGridView1.AllowUserToDeleteRows = false;
        dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dataGridView1.Columns.AddRange(new DataGridViewColumn[] { ItemNameColumn, CoverageColumn });
        dataGridView1.ContextMenuStrip = ItemsMenuStrip;
        dataGridView1.Location = new Point(49, 103);
        dataGridView1.Name = "dataGridView1";
        dataGridView1.ReadOnly = true;
        dataGridView1.RowHeadersVisible = false;
        dataGridView1.RowTemplate.Height = 25;
        dataGridView1.Size = new Size(416, 371);
        dataGridView1.TabIndex = 2;
        dataGridView1.CellFormatting += DataGridView1_CellFormatting;
        // 
        // ItemNameColumn
        // 
        ItemNameColumn.DataPropertyName = "Item";
        ItemNameColumn.FillWeight = 500F;
        ItemNameColumn.HeaderText = "Name";
        ItemNameColumn.Name = "ItemNameColumn";
        ItemNameColumn.ReadOnly = true;
        // 
        // CoverageColumn
        // 
        CoverageColumn.DataPropertyName = "PercentageCovered";
        CoverageColumn.HeaderText = "Coverage (%)";
        CoverageColumn.Name = "CoverageColumn";
        CoverageColumn.ReadOnly = true;
        // 
        // ItemsMenuStrip
        // 
        ItemsMenuStrip.Items.AddRange(new ToolStripItem[] { removeToolStripMenuItem, editToolStripMenuItem });
        ItemsMenuStrip.Name = "ItemsMenuStrip";
        ItemsMenuStrip.Size = new Size(118, 48);
        // 
        // removeToolStripMenuItem
        // 
        removeToolStripMenuItem.Name = "removeToolStripMenuItem";
        removeToolStripMenuItem.Size = new Size(117, 22);
        removeToolStripMenuItem.Text = "Remove";
        // 
        // editToolStripMenuItem
        // 
        editToolStripMenuItem.Name = "editToolStripMenuItem";
        editToolStripMenuItem.Size = new Size(117, 22);
        editToolStripMenuItem.Text = "Edit";
        // 
        // AddButton
        // 
        AddButton.Location = new Point(351, 63);
        AddButton.Name = "AddButton";
        AddButton.Size = new Size(75, 23);
        AddButton.TabIndex = 3;
        AddButton.Text = "Add";
        AddButton.UseVisualStyleBackColor = true;
        AddButton.Click += AddButton_Click;
        // 
        // button1
        // 
        button1.Location = new Point(337, 480);
        button1.Name = "button1";
        button1.Size = new Size(88, 23);
        button1.TabIndex = 3;
        button1.Text = "Save && Close";
        button1.UseVisualStyleBackColor = true;
        button1.Click += SaveButton_Click;
        // 
        // AddAllButton
        // 
        AddAllButton.Location = new Point(432, 63);
        AddAllButton.Name = "AddAllButton";
        AddAllButton.Size = new Size(33, 23);
        AddAllButton.TabIndex = 3;
        AddAllButton.Text = "All";
        AddAllButton.UseVisualStyleBackColor = true;
        AddAllButton.Click += AddAllButton_Click;
        // 
        // AddItemsCoveredControl
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.SteelBlue;
        Controls.Add(button1);
        Controls.Add(AddAllButton);
        Controls.Add(AddButton);
        Controls.Add(dataGridView1);
        Controls.Add(NUDPercent);
        Controls.Add(ItemsComboBox);
        Name = "AddItemsCoveredControl";
        Size = new Size(519, 529);
        ((System.ComponentModel.ISupportInitialize)NUDPercent).EndInit();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
        ItemsMenuStrip.ResumeLayout(false);
        ResumeLayout(false);
    }
}
