/*
 * Shows one supplier's name and balance and lets the user pick another from a combo box filled
 * from the cached supplier repository. Assigning the Supplier property is the one path that
 * updates the labels and the combo text, and both combo selection and ReloadData go through it.
 * ReloadData fills the combo: it refreshes the cache for the configured company, refills the list,
 * then reselects the repository default.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Transactions;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MelveRo.Controls
{
    public class SupplierView : UserControl
    {
        private ISupplier supplier;
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label SupplierBalanceLabel;
        internal System.Windows.Forms.Label SelectedItemLabel;
        internal System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem ViewMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ReprintMenuItem1;
        internal ComboBox ItemsComboBox;

        public ISupplier Supplier
        {
            get { return supplier; }
            // Setting the balance text raises TextChanged, so the label's visibility is recomputed
            // on every assignment; under an en-US culture a balance of 1234.5 shows as "1,234.50".
            set
            {
                supplier = value;
                SelectedItemLabel.Text = supplier.ToString();
                SupplierBalanceLabel.Text = supplier.CurrentBalance.ToString("N2");
                ItemsComboBox.Text = supplier.ToString();
            }
        }

        public SupplierView()
        {
            InitializeComponent();
            // Only the field is assigned here, so the labels keep their designer text until
            // Supplier is set.
            supplier = App.Get<CachedSupplierRepository>().Default;
        }

        public void Reset_Selection()
        {
            Supplier = App.Get<CachedSupplierRepository>().Default;
        }

        private void SupplierHistoryDGV_CellMouseUp(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            if (sender is DataGridView sndr && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                ContextMenuStrip1.Show(System.Windows.Forms.Control.MousePosition);
            }
        }

        private void SupplierBalanceLabel_TextChanged(object sender, EventArgs e)
        {
            // Parses the "N2" text written by the Supplier setter: 0.00 hides the label, and any
            // other value, negative included, shows it.
            if (Decimal.Parse(SupplierBalanceLabel.Text) != 0)
                SupplierBalanceLabel.Visible = true;
            else SupplierBalanceLabel.Visible = false;
        }

        private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no list item is selected, for example when typed text
            // matches none, and then the current supplier stays.
            if (ItemsComboBox.SelectedIndex != -1)
            {
                Supplier supplier = (Supplier)ItemsComboBox.SelectedItem;
                if (supplier != null)
                {
                    Supplier = supplier;
                }
            }
        }

        public async Task ReloadData()
        {
            await App.Get<CachedSupplierRepository>().RefreshAsync(App.Settings.CompanyId);
            // Clearing before AddRange stops a reload from duplicating entries; Reset_Selection
            // runs only after the list is rebuilt.
            ItemsComboBox.Items.Clear();
            ItemsComboBox.Items.AddRange(App.Get<CachedSupplierRepository>().All.ToArray());
            Reset_Selection();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SupplierBalanceLabel = new System.Windows.Forms.Label();
            SelectedItemLabel = new System.Windows.Forms.Label();
            ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            ViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ReprintMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            ItemsComboBox = new ComboBox();
            ContextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // SupplierBalanceLabel
            // 
            SupplierBalanceLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            SupplierBalanceLabel.AutoSize = true;
            SupplierBalanceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            SupplierBalanceLabel.ForeColor = System.Drawing.SystemColors.Control;
            SupplierBalanceLabel.Location = new System.Drawing.Point(524, 7);
            SupplierBalanceLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            SupplierBalanceLabel.Name = "SupplierBalanceLabel";
            SupplierBalanceLabel.Size = new System.Drawing.Size(66, 17);
            SupplierBalanceLabel.TabIndex = 17;
            SupplierBalanceLabel.Text = "Balance";
            SupplierBalanceLabel.TextChanged += new System.EventHandler(SupplierBalanceLabel_TextChanged);
            // 
            // SelectedItemLabel
            // 
            SelectedItemLabel.AutoSize = true;
            SelectedItemLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F);
            SelectedItemLabel.ForeColor = System.Drawing.SystemColors.Control;
            SelectedItemLabel.Location = new System.Drawing.Point(5, 4);
            SelectedItemLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            SelectedItemLabel.Name = "SelectedItemLabel";
            SelectedItemLabel.Size = new System.Drawing.Size(172, 26);
            SelectedItemLabel.TabIndex = 16;
            SelectedItemLabel.Text = "Customer Name";
            // 
            // ContextMenuStrip1
            // 
            ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ViewMenuItem, ReprintMenuItem1 });
            ContextMenuStrip1.Name = "ContextMenuStrip1";
            ContextMenuStrip1.Size = new System.Drawing.Size(113, 48);
            // 
            // ViewMenuItem
            // 
            ViewMenuItem.Name = "ViewMenuItem";
            ViewMenuItem.Size = new System.Drawing.Size(112, 22);
            ViewMenuItem.Text = "View";
            // 
            // ReprintMenuItem1
            // 
            ReprintMenuItem1.Name = "ReprintMenuItem1";
            ReprintMenuItem1.Size = new System.Drawing.Size(112, 22);
            ReprintMenuItem1.Text = "Reprint";
            // 
            // ItemsComboBox
            // 
            ItemsComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            ItemsComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            ItemsComboBox.FormattingEnabled = true;
            ItemsComboBox.Location = new System.Drawing.Point(5, 40);
            ItemsComboBox.Name = "ItemsComboBox";
            ItemsComboBox.Size = new System.Drawing.Size(525, 23);
            ItemsComboBox.TabIndex = 20;
            ItemsComboBox.SelectedIndexChanged += new System.EventHandler(ComboBox1_SelectedIndexChanged);
            // 
            // SupplierView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(SupplierBalanceLabel);
            Controls.Add(SelectedItemLabel);
            Controls.Add(ItemsComboBox);
            Name = "SupplierView";
            Size = new System.Drawing.Size(607, 69);
            ContextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
