/*
 * Collects deleted transactions of seven DTO kinds from DeletedInventoryBinRepository into one
 * MixedBindingList and binds it to a read-only grid with six designer columns. Four of the kinds
 * get their Party text from cached supplier, expense-account and location lookups during the
 * fetch. A right-click on a data row stores that row. The context menu's Delete, after a Yes/No
 * prompt, or Restore, without one, then picks the repository call by the row's DTO type. The item
 * is dropped from the list only when the response reports success. Nothing appears in the grid
 * until ReloadDataAsync has run, because that is where DataSource is set.
 */
using ZaldeTro.Dranerel.dto.MyBin;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelveRo.NonUI_Classes;

namespace MelveRo.Pages
{
    /// <summary>
    /// Lists deleted transactions of several kinds in one grid. A right-click picks the row, and
    /// the context menu then restores it or permanently deletes it.
    /// </summary>
    public class RecycleBinPage : IFensatixPage
    {
        /// <summary>
        /// Backing store for Items. The constructor replaces it with a MixedBindingList. The
        /// handlers and the fetch work through Items, so a list assigned through the setter is the
        /// one they change.
        /// </summary>
        BindingList<object> items;
        /// <summary>
        /// Set only by DgvBin_CellMouseUp. Both menu handlers read its bound item and do nothing
        /// while it is null.
        /// </summary>
        DataGridViewRow? requestedRow;
        private IContainer? components;
        internal TableLayoutPanel TableLayoutPanel3;
        internal DataGridView dgvBin;
        internal ContextMenuStrip ContextMenuStrip1;
        internal ToolStripMenuItem DeleteMenuItem;
        private ToolStripMenuItem restoreToolStripMenuItem;
        private DataGridViewTextBoxColumn TypeColumn;
        private DataGridViewTextBoxColumn IDColumn;
        private DataGridViewTextBoxColumn PartyColumn;
        private DataGridViewTextBoxColumn AmountColumn;
        private DataGridViewTextBoxColumn DateColumn;
        private DataGridViewTextBoxColumn DeletedByColumn;
        /// <summary>
        /// Raised only through NotifyPropertyChanged.
        /// </summary>
        public override event PropertyChangedEventHandler? PropertyChanged;
        private void RecycleBinPage_Load(object sender, EventArgs e)
        {
            // Assumes the page is already inside a form when Load fires.
            dgvBin.BackgroundColor = this.ParentForm!.BackColor;
        }
        public BindingList<object> Items
        {
            get
            {
                return items;
            }
            // The grid is bound to this list only when ReloadDataAsync sets DataSource.
            set
            {
                items = value;
            }
        }
        public RecycleBinPage()
        {
            // InitializeComponent must run first because the next line reads dgvBin.Columns.
            // Before it, dgvBin is null and the constructor would throw. The names passed on are
            // TypeName, ID, Party, TotalAmount, DeletedOn and DeletedByName.
            InitializeComponent();
            // One list holds every kind of deleted transaction, bound by the columns' property names.
            items = new MixedBindingList(dgvBin.Columns.Cast<DataGridViewColumn>().Select(c => c.DataPropertyName));
        }
        private void DgvBin_CellMouseUp(object? sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                DataGridView grid = (DataGridView)sender!;
                // The menu handlers act on this stored row, not on the current cell. The check on
                // RowIndex >= 0 keeps header clicks from setting it.
                requestedRow = grid.Rows[e.RowIndex];
                // The grid's own ContextMenuStrip property is never set, so the menu appears only
                // through this call, at the cursor's screen position.
                ContextMenuStrip1.Show(Control.MousePosition);
            }
        }


        private async void DeleteMenuItem_Click(object? sender, EventArgs e)
        {
            if (MessageBox.Show("Do You Want to Permanently Delete Transaction?", "Galrirex Says:", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The item is read before any await, so the item removed afterwards is the one
                // that was sent to the repository.
                var item = requestedRow?.DataBoundItem;
                if (item is not null)
                {
                    var repo = App.Get<DeletedInventoryBinRepository>();
                    // Permanent deletion passes the whole DTO, while restore passes only its ID. A
                    // bound item of any other type gets FensatixResponse.Failure without calling
                    // the repository.
                    var response = item switch
                    {
                        DeletedSaleDto d => await repo.PermanentlyDeleteSaleAsync(d),
                        DeletedReturnsInDto d => await repo.PermanentlyDeleteReturnsInAsync(d),
                        DeletedPurchaseDto d => await repo.PermanentlyDeletePurchaseAsync(d),
                        DeletedReturnsOutDto d => await repo.PermanentlyDeleteReturnsOutAsync(d),
                        DeletedWriteOffDto d => await repo.PermanentlyDeleteWriteOffAsync(d),
                        DeletedPurchaseOrderDto d => await repo.PermanentlyDeletePurchaseOrderAsync(d),
                        DeletedInventoryTransferDto d => await repo.PermanentlyDeleteInventoryTransferAsync(d),
                        _ => ZaldeTro.Dranerel.Base.FensatixResponse.Failure
                    };
                    if (response.Status)
                    {
                        // The row is removed only after the repository reports success. On failure
                        // it stays visible.
                        Items.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike Delete, restore asks for no confirmation.
        /// </summary>
        private async void restoreToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            var item = requestedRow?.DataBoundItem;
            if (item is not null)
            {
                var repo = App.Get<DeletedInventoryBinRepository>();
                // Case order here differs from the delete switch, but each DTO type maps to
                // exactly one call, so the order does not change the result.
                var response = item switch
                {
                    DeletedSaleDto d => await repo.RestoreSaleAsync(d.ID),
                    DeletedPurchaseDto d => await repo.RestorePurchaseAsync(d.ID),
                    DeletedReturnsInDto d => await repo.RestoreReturnsInAsync(d.ID),
                    DeletedReturnsOutDto d => await repo.RestoreReturnsOutAsync(d.ID),
                    DeletedWriteOffDto d => await repo.RestoreWriteOffAsync(d.ID),
                    DeletedPurchaseOrderDto d => await repo.RestorePurchaseOrderAsync(d.ID),
                    DeletedInventoryTransferDto d => await repo.RestoreInventoryTransferAsync(d.ID),
                    _ => ZaldeTro.Dranerel.Base.FensatixResponse.Failure
                };
                // As with Delete, the item leaves the bound list, and so the grid, only on
                // success.
                if (response.Status)
                {
                    Items.Remove(item);
                }
            }
        }
        /// <summary>
        /// The list is cleared and refilled. Grid order follows the fetch order:
        /// sales, purchases, returns in, returns out, write-offs, transfers, then purchase orders.
        /// </summary>
        private async Task<bool> RestoreTransactionsAsync()
        {
            var bin = App.Get<DeletedInventoryBinRepository>();
            // Clearing first makes a reload replace the contents rather than append. If the grid
            // is already bound from an earlier reload, each Add below shows up as it happens.
            Items.Clear();
            var sales = await bin.GetSalesAsync();
            foreach (var sale in sales)
            {
                Items.Add(sale);
            }
            var purchases = await bin.GetPurchasesAsync();
            foreach (var purchase in purchases)
            {
                Items.Add(purchase);
            }
            // Sales, purchases and returns in are added exactly as fetched. From the next kind on,
            // Party is filled in here from a cache keyed by the DTO's own foreign id.
            var returnsIn = await bin.GetReturnsInAsync();
            foreach (var item in returnsIn)
            {
                Items.Add(item);
            }
            var returnsOut = await bin.GetReturnsOutAsync();
            foreach (var item in returnsOut)
            {
                // Returns out and purchase orders both resolve Party through SupplierId.
                // Write-offs use ExpenseAccountId, and transfers use ToLocationId, the
                // destination.
                item.Party = App.Get<CachedSupplierRepository>().AllById[item.SupplierId].Name;
                Items.Add(item);
            }
            var writeOffs = await bin.GetWriteOffsAsync();
            foreach (var item in writeOffs)
            {
                item.Party = App.Get<CachedExpenseRepository>().AllById[item.ExpenseAccountId].Name;
                Items.Add(item);
            }
            var inventoryTransfers = await bin.GetInventoryTransfersAsync();
            foreach (var item in inventoryTransfers)
            {
                item.Party = App.Get<CachedBusinessLocationRepository>().AllById[item.ToLocationId].Name;
                Items.Add(item);
            }
            var purchaseOrders = await bin.GetPurchaseOrdersAsync();
            foreach (var item in purchaseOrders)
            {
                item.Party = App.Get<CachedSupplierRepository>().AllById[item.SupplierId].Name;
                Items.Add(item);
            }
            // The result is always true and ReloadDataAsync discards it. An exception from any
            // fetch or lookup propagates and leaves Items holding only the kinds added before it.
            return true;
        }

        public override async Task ReloadDataAsync()
        {
            // Skips the reload while one is already running, so overlapping calls do not fetch the
            // same items twice.
            if (!IsBusy)
            {
                // IsBusy is reset in finally, so a failed fetch does not block later reloads. The
                // exception still reaches the caller.
                IsBusy = true;
                try
                {
                    await RestoreTransactionsAsync();
                    // With auto-generation off, only the six designer columns are shown, each bound
                    // through its DataPropertyName.
                    dgvBin.AutoGenerateColumns = false;
                    dgvBin.DataSource = Items;
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Returns whether storage changed. Example: with storage 5, a value of 5 returns false,
        /// while 7 stores 7, raises PropertyChanged with propertyName, and returns true.
        /// </summary>
        protected override bool SetProperty<T>(T value, ref T storage, string propertyName)
        {
            // When the value is unchanged, nothing is stored and no PropertyChanged is raised.
            if (Equals(storage, value))
            {
                return false;
            }
            storage = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name when no argument is
        /// given.
        /// </summary>
        protected override void NotifyPropertyChanged([CallerMemberName] string? propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The value is turned into a string before the grid applies its own formatting. Dates and
        /// amounts therefore appear in their types' default ToString form.
        /// </summary>
        private void dgvBin_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Every value is shown as its ToString text. A null value stays null.
            e.Value = e.Value?.ToString();
        }



        /// <summary>
        /// The context menu was created with components as its container, so disposing components
        /// disposes the menu too. The base call handles the controls added to Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout and event wiring for Load, CellFormatting, CellMouseUp and both menu
        /// items. Each column's DataPropertyName must match a DTO property name, since both the
        /// grid binding and the MixedBindingList built in the constructor use those names.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            TableLayoutPanel3 = new TableLayoutPanel();
            dgvBin = new DataGridView();
            TypeColumn = new DataGridViewTextBoxColumn();
            IDColumn = new DataGridViewTextBoxColumn();
            PartyColumn = new DataGridViewTextBoxColumn();
            AmountColumn = new DataGridViewTextBoxColumn();
            DateColumn = new DataGridViewTextBoxColumn();
            DeletedByColumn = new DataGridViewTextBoxColumn();
            ContextMenuStrip1 = new ContextMenuStrip(components);
            DeleteMenuItem = new ToolStripMenuItem();
            restoreToolStripMenuItem = new ToolStripMenuItem();
            TableLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)dgvBin).BeginInit();
            ContextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // TableLayoutPanel3
            // 
            TableLayoutPanel3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TableLayoutPanel3.ColumnCount = 1;
            TableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            TableLayoutPanel3.Controls.Add(dgvBin, 0, 0);
            TableLayoutPanel3.Location = new Point(15, 63);
            TableLayoutPanel3.Margin = new Padding(4, 3, 4, 3);
            TableLayoutPanel3.Name = "TableLayoutPanel3";
            TableLayoutPanel3.RowCount = 1;
            TableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TableLayoutPanel3.Size = new Size(787, 418);
            TableLayoutPanel3.TabIndex = 3;
            // 
            // dgvBin
            // 
            dgvBin.AllowUserToAddRows = false;
            dgvBin.AllowUserToDeleteRows = false;
            dgvBin.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvBin.BorderStyle = BorderStyle.None;
            dgvBin.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvBin.Columns.AddRange(new DataGridViewColumn[] { TypeColumn, IDColumn, PartyColumn, AmountColumn, DateColumn, DeletedByColumn });
            dgvBin.Dock = DockStyle.Fill;
            dgvBin.Location = new Point(4, 3);
            dgvBin.Margin = new Padding(4, 3, 4, 3);
            dgvBin.Name = "dgvBin";
            dgvBin.ReadOnly = true;
            dgvBin.RowHeadersVisible = false;
            dgvBin.Size = new Size(779, 412);
            dgvBin.TabIndex = 0;
            dgvBin.CellFormatting += dgvBin_CellFormatting;
            dgvBin.CellMouseUp += DgvBin_CellMouseUp;
            // 
            // TypeColumn
            // 
            TypeColumn.DataPropertyName = "TypeName";
            TypeColumn.HeaderText = "Type";
            TypeColumn.Name = "TypeColumn";
            TypeColumn.ReadOnly = true;
            // 
            // IDColumn
            // 
            IDColumn.DataPropertyName = "ID";
            IDColumn.HeaderText = "ID";
            IDColumn.Name = "IDColumn";
            IDColumn.ReadOnly = true;
            // 
            // PartyColumn
            // 
            PartyColumn.DataPropertyName = "Party";
            PartyColumn.HeaderText = "Party";
            PartyColumn.Name = "PartyColumn";
            PartyColumn.ReadOnly = true;
            // 
            // AmountColumn
            // 
            AmountColumn.DataPropertyName = "TotalAmount";
            AmountColumn.HeaderText = "Amount";
            AmountColumn.Name = "AmountColumn";
            AmountColumn.ReadOnly = true;
            // 
            // DateColumn
            // 
            DateColumn.DataPropertyName = "DeletedOn";
            DateColumn.HeaderText = "Deleted On";
            DateColumn.Name = "DateColumn";
            DateColumn.ReadOnly = true;
            // 
            // DeletedByColumn
            // 
            DeletedByColumn.DataPropertyName = "DeletedByName";
            DeletedByColumn.HeaderText = "Deleted By";
            DeletedByColumn.Name = "DeletedByColumn";
            DeletedByColumn.ReadOnly = true;
            // 
            // ContextMenuStrip1
            // 
            ContextMenuStrip1.Items.AddRange(new ToolStripItem[] { DeleteMenuItem, restoreToolStripMenuItem });
            ContextMenuStrip1.Name = "ContextMenuStrip1";
            ContextMenuStrip1.Size = new Size(114, 48);
            // 
            // DeleteMenuItem
            // 
            DeleteMenuItem.Name = "DeleteMenuItem";
            DeleteMenuItem.Size = new Size(113, 22);
            DeleteMenuItem.Text = "Delete";
            DeleteMenuItem.Click += DeleteMenuItem_Click;
            // 
            // restoreToolStripMenuItem
            // 
            restoreToolStripMenuItem.Name = "restoreToolStripMenuItem";
            restoreToolStripMenuItem.Size = new Size(113, 22);
            restoreToolStripMenuItem.Text = "Restore";
            restoreToolStripMenuItem.Click += restoreToolStripMenuItem_Click;
            // 
            // RecycleBinPage
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(TableLayoutPanel3);
            Name = "RecycleBinPage";
            Size = new Size(816, 489);
            Load += RecycleBinPage_Load;
            TableLayoutPanel3.ResumeLayout(false);
            ((ISupportInitialize)dgvBin).EndInit();
            ContextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
