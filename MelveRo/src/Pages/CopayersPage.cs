/*
 * Runs the copayers page: a grid of copayers with totals on one side and, on the other, a grid
 * that shows one selected copayer's recent or full transactions, items covered or balance
 * adjustments. ReloadDataAsync refreshes the cached copayer repository, rebinds the copayer grid
 * and recomputes the footer totals from that cache. The search box and the context menu both read
 * the cache through App.Get, and each menu view replaces TransactionDGV's data source with the
 * list a repository returns. Add, edit and coverage open separate non-blocking forms. Recording a
 * payment opens a modal dialog, stores the payment, then calls ReloadDataAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.DtoMapper;
using ZaldeTro.Dranerel.Transactions;
using MelveRo.DataAccess;
using MelveRo.NonUI_Classes;
using MelveRo.Properties;

namespace MelveRo.Pages
{
    /// <summary>
    /// Page listing copayers with their totals, searching them and showing one copayer's
    /// transactions, adjustments and items covered in the transaction grid.
    /// </summary>
    public class CopayersPage : IFensatixPage
    {
        /// <summary>
        /// Built in code rather than the designer, so the constructor wires its Click handler and
        /// disables it with the other editing actions.
        /// </summary>
        private readonly ToolStripMenuItem recordPaymentMenuItem;
        private readonly ToolStripMenuItem viewAdjustmentsMenuItem;
        /// <summary>
        /// Holds the list that the type filters and the ID search read. The menu views bind their
        /// own result lists to TransactionDGV and never assign this field.
        /// </summary>
        private List<BusinessTransaction> transactions;

        /// <summary>
        /// InitializeComponent must run first, because the grids, the context menu and the toolbar
        /// button used below are created there.
        /// </summary>
        public CopayersPage()
        {
            InitializeComponent();
            // Only the designer columns are shown, bound through their DataPropertyName. Other
            // properties of the bound objects get no column.
            CopayersDGV.AutoGenerateColumns = false;
            transactions = new List<BusinessTransaction>();

            recordPaymentMenuItem = new ToolStripMenuItem("Record Payment / Deposit");
            recordPaymentMenuItem.Click += RecordPaymentMenuItem_Click;
            viewAdjustmentsMenuItem = new ToolStripMenuItem("View Payment Audit");
            viewAdjustmentsMenuItem.Click += ViewAdjustmentsMenuItem_Click;
            // These items are added after the designer items, so they appear at the end of the
            // context menu.
            CustomersMenuStrip.Items.Add(recordPaymentMenuItem);
            CustomersMenuStrip.Items.Add(viewAdjustmentsMenuItem);

            // With copayment off, every action that changes data is disabled up front. The
            // handlers for these actions check the setting again before doing anything.
            if (!App.Settings.EnableCopayment)
            {
                AddCustomerToolStripButton.Enabled = false;
                editToolStripMenuItem.Enabled = false;
                UpdateItemsCoveredToolStripMenuItem.Enabled = false;
                recordPaymentMenuItem.Enabled = false;
                viewAdjustmentsMenuItem.Enabled = false;
                UpdateItemsCoveredToolStripMenuItem.ToolTipText = "Enable copayment in company settings to change coverage.";
            }
        }

        /// <summary>
        /// Needs copayment enabled and a selected Copayer row. It shows the dialog, records the
        /// entered amount through the adjustment repository, reloads, then reports the new balance.
        /// </summary>
        private async void RecordPaymentMenuItem_Click(object? sender, EventArgs e)
        {
            if (!App.Settings.EnableCopayment || CopayersDGV.SelectedRows.Count == 0)
                return;

            // Rows bound to something other than a Copayer are skipped, for example when the grid
            // holds a client list.
            if (CopayersDGV.SelectedRows[0].DataBoundItem is not Copayer copayer)
                return;

            // The dialog is disposed on every path. Any result other than OK records nothing.
            using var dialog = new Controls.CopayerPaymentDialog(copayer);

            // ShowDialog blocks until the dialog closes. FindForm supplies the owning form, or
            // null when the page is not on a form.
            if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
                return;

            try
            {
                var repository = App.Get<MelveRo.DataAccess.CopayerBalanceAdjustmentRepository>();
                // Sends the dialog's amount, type, reference and notes along with the company and
                // the current session's host user. The returned adjustment supplies BalanceAfter
                // for the message.
                var adjustment = await repository.RecordPaymentAsync(
                    App.Settings.CompanyId,
                    copayer.ID,
                    dialog.Amount,
                    dialog.AdjustmentType,
                    dialog.ReferenceNumber,
                    dialog.Notes,
                    ZaldeTro.Dranerel.Base.ActivitySession.CurrentSession.HostUser.ID);

                // Reloads before the message so the grid and totals already show the new balance
                // behind it. If a reload is already running, this one is skipped.
                await ReloadDataAsync();

                // N2 gives two decimals with group separators from the current culture, so 1234.5
                // shows as 1,234.50.
                MessageBox.Show(
                    $"Payment recorded. New balance: {adjustment.BalanceAfter:N2}",
                    "Copayer Payment");
            }
            catch (Exception err)
            {
                // The handler is async void, so errors are caught here and shown rather than
                // escaping the event.
                MessageBox.Show(err.Message, "Copayer Payment");
            }
        }

        /// <summary>
        /// Lists the balance adjustments of the selected copayer in the transaction grid. The
        /// footer balance is left as it was, unlike the transaction views.
        /// </summary>
        private async void ViewAdjustmentsMenuItem_Click(object? sender, EventArgs e)
        {
            if (CopayersDGV.SelectedRows.Count == 0)
                return;

            if (CopayersDGV.SelectedRows[0].DataBoundItem is not Copayer copayer)
                return;

            // The name is set before the await, so it changes even while the adjustments are still
            // loading.
            SelectedCopayerNameLabel.Text = copayer.Name;
            var repository = App.Get<MelveRo.DataAccess.CopayerBalanceAdjustmentRepository>();
            var adjustments = await repository.GetAdjustmentsAsync(App.Settings.CompanyId, copayer.ID);
            // Replaces the current view. The type filters and the ID search still work on the
            // transactions field, not on this list.
            TransactionDGV.DataSource = adjustments;
        }

        /// <summary>
        /// Refreshes the cache first, then rebinds the copayer grid, then recomputes the totals,
        /// all from the same refreshed cache.
        /// </summary>
        public override async Task ReloadDataAsync()
        {
            // Guards against overlapping reloads. A call made while one is running returns at once
            // without refreshing anything.
            if (IsBusy) return;
            IsBusy = true;
            try
            {

                var cache = App.Get<CachedCopayerRepository>();

                // Must finish before cache.All is read below, or the grid and totals would show
                // the data from before the refresh.
                await cache.RefreshAsync(App.Settings.CompanyId);

                // Clearing the source first makes the grid rebind even when the new list holds the
                // same objects.
                CopayersDGV.DataSource = null;
                // Always binds the whole cache, so any search text still in textBox3 no longer
                // matches what the grid shows until the text changes again.
                CopayersDGV.DataSource = new BindingList<Copayer>(cache.All);

                // Totals come from the whole cache, not the rows the search left in the grid. Balances
                // 50, -20 and 0 give a total of 30.00, one creditor and three copayers.
                this.TotalBalancelabel.Text = cache.All.Sum(x => x.CurrentBalance).ToString("N2");
                this.CreditorCountlabel.Text = cache.All.Count(x => x.CurrentBalance > 0).ToString();
                this.CopayerCountlabel.Text = cache.All.Count.ToString();


            }
            finally
            {
                // Runs even when the refresh throws, so one failed reload does not block all later
                // reloads.
                IsBusy=false;
            }
        }

        /// <summary>
        /// Puts Client objects into the copayer grid. While they are bound, every handler that
        /// expects a Copayer row returns without acting.
        /// </summary>
        private void RadioButton1_CheckedChanged(object sender, EventArgs e)
        {
            this.CopayersDGV.DataSource = new BindingList<Client>(App.Get<CachedClientRepository>().All);
        }

        private void RadioButton2_CheckedChanged(object sender, EventArgs e)
        {
            // Builds a new list, so the client cache itself is not filtered.
            List<Client> debtors = new List<Client>();
            var clients = App.Get<CachedClientRepository>().All;
            // Only clients with a positive balance are shown.
            debtors.AddRange(clients.Where(x => x.CurrentBalance > 0));
            this.CopayersDGV.DataSource = new BindingList<Client>(debtors);
        }

        private void AllRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Binds the list itself, while the other filters bind a new filtered list.
            this.TransactionDGV.DataSource = transactions;
        }

        private void InvoiceRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The Invoices filter matches transactions whose type name is exactly "Sale". All type
            // comparisons are exact and case-sensitive.
            this.TransactionDGV.DataSource = transactions.Where(x => x.TypeName == "Sale").ToList();
        }

        private void ReceiptRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.TransactionDGV.DataSource = transactions.Where(x => x.TypeName == "Receipt").ToList();
        }

        private void ReturnsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.TransactionDGV.DataSource = transactions.Where(x => x.TypeName == "Returns In").ToList();
        }

        /// <summary>
        /// Searches the loaded transactions. "type: id" picks one type, e.g. "sale: 42" shows the
        /// Sale with ID 42, and "returns:7" or "returns in:7" shows Returns In 7. A bare number
        /// such as "42" matches that ID in any type. Text that isn't a number after the colon, or
        /// an unknown type, leaves the grid as it was.
        /// </summary>
        private void TextBox4_TextChanged(object sender, EventArgs e)
        {

            if (textBox4.Text.Contains(':'))
            {
                // IndexOf finds the first colon, the same one Contains just found.
                var colonIndex = textBox4.Text.IndexOf(':');
                // Only the first colon splits the text, so "sale:4:2" tries to parse "4:2" and
                // stops.
                var type = textBox4.Text.Substring(0, colonIndex).Trim().ToLower();

                // Returns while the number is still being typed, so "sale:" or "sale: x" keeps the
                // previous results on screen.
                if (!int.TryParse(textBox4.Text.Substring(colonIndex + 1).Trim(), out int id))
                {
                    return;
                }
                // The type was trimmed and lowercased, so "Sale : 42" matches the "sale" case. Any
                // other type reaches no case, and the grid is left unchanged.
                switch (type)
                {
                    case "receipt":
                        {
                            this.TransactionDGV.DataSource = transactions.Where(x => x.TypeName == "Receipt" && x.ID == id).ToList();
                        }
                        break;
                    case "sale":
                        {
                            this.TransactionDGV.DataSource = transactions.Where(x => x.TypeName == "Sale" && x.ID == id).ToList();
                        }
                        break;
                    case "returns":
                    case "returns in":
                        {
                            this.TransactionDGV.DataSource = transactions.Where(x => x.TypeName == "Returns In" && x.ID == id).ToList();
                        }
                        break;
                }
            }
            else
            {
                // Empty text fails to parse, so clearing the box does not restore the unfiltered
                // list. A signed value such as "-5" parses and is matched as an ID.
                if (int.TryParse(textBox4.Text, out int id))
                {
                    this.TransactionDGV.DataSource = transactions.Where(x => x.ID == id).ToList();
                }

            }

        }

        private void TextBox3_TextChanged(object sender, EventArgs e)
        {
            // Rebuilds the results from the cache on every keystroke, not from the rows already
            // shown, so removing characters widens the match again.
            this.CopayersDGV.DataSource = null;
            List<Copayer> searchResults = new List<Copayer>();
            var copayers = App.Get<CachedCopayerRepository>().All;
            // Name and phone match any part, ignoring case, while the ID must match the whole
            // text. Empty text matches every copayer, so clearing the box restores the full list.
            searchResults.AddRange(copayers.Where(x => x.Name.Contains(textBox3.Text, StringComparison.OrdinalIgnoreCase) || x.ID.ToString() == this.textBox3.Text || x.Phone.Contains(this.textBox3.Text, StringComparison.OrdinalIgnoreCase)));
            this.CopayersDGV.DataSource = new BindingList<Copayer>(searchResults);
        }

        /// <summary>
        /// Edits the selected Copayer in a separate form. This page is not reloaded afterwards, so
        /// the grid keeps its current values until the next reload.
        /// </summary>
        private void EditToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!App.Settings.EnableCopayment)
                return;

            if (this.CopayersDGV.SelectedRows.Count > 0)
            {
                Copayer copayer = this.CopayersDGV.SelectedRows[0].DataBoundItem as Copayer;
                if (copayer != null)
                {
                    // The control is built around a shallow copy, and the bound instance is passed
                    // separately through CopayerCopy. The object shown in the grid is not the one
                    // handed to the constructor.
                    Controls.NewCopayerControl control = new Controls.NewCopayerControl(copayer.ShallowCopy()) 
                    { CopayerCopy = copayer }; 
                    // A new form is created on each click, so several edit forms can be open for
                    // the same copayer at once.
                    Form f = new Form();
                    // Form size includes the title bar and borders, so extra room is added around
                    // the control.
                    f.Height = control.Height + 32;
                    f.Width = control.Width + 10;
                    f.Text = "Edit Copayer";
                    f.Controls.Add(control);
                    // Opens without blocking, and this page is not reloaded when the form closes.
                    f.Show();
                }
            }
        }

        /// <summary>
        /// Passes null to the control in place of a copayer. The form gets no title text and opens
        /// centred on the screen.
        /// </summary>
        private void AddCopayerToolStripButton_Click(object sender, EventArgs e)
        {
            if (!App.Settings.EnableCopayment)
                return;

            Controls.NewCopayerControl control = new Controls.NewCopayerControl(null) { };
            Form f = new Form();
            f.Height = control.Height + 32;
            f.Width = control.Width + 10;
            f.StartPosition = FormStartPosition.CenterScreen;
            f.Controls.Add(control);
            f.Show();
        }

        /// <summary>
        /// Opens the coverage editor for the selected Copayer and shows that copayer's name in the
        /// header label. Nothing on this page is refreshed when the form closes.
        /// </summary>
        private void UpdateProductsCoverageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!App.Settings.EnableCopayment)
                return;

            if (this.CopayersDGV.SelectedRows.Count > 0)
            {
                Copayer copayer = this.CopayersDGV.SelectedRows[0].DataBoundItem as Copayer;
                if (copayer != null)
                {
                    this.SelectedCopayerNameLabel.Text = copayer.Name;
                    // Docked to fill, so the control resizes with the form. Only the height gets
                    // extra room.
                    Controls.AddItemsCoveredControl control = new Controls.AddItemsCoveredControl(copayer) { Dock = DockStyle.Fill };
                    Form f = new Form();
                    // Only the height gets extra room for the title bar, and the width equals the
                    // control's own width.
                    f.Height = control.Height+25;
                    f.Width = control.Width;
                    f.Text = "Update Items Covered";
                    f.StartPosition = FormStartPosition.CenterScreen;
                    f.Controls.Add(control);
                    f.Show();
                }
            }
        }

        /// <summary>
        /// Shows the name and the balance held by the bound Copayer object, then binds the
        /// repository's recent transactions for it. That balance is only as current as the last
        /// reload or search.
        /// </summary>
        private async void ViewMenuItem_Click(object sender, EventArgs e)
        {
            if (this.CopayersDGV.SelectedRows.Count > 0)
            {
                Copayer copayer = this.CopayersDGV.SelectedRows[0].DataBoundItem as Copayer;
                if (copayer != null)
                {
                    this.SelectedCopayerNameLabel.Text = copayer.Name;
                    this.DisplayBalance(copayer);
                    var repo = App.Get<CachedCopayerRepository>();
                    // The repository takes the DTO form of the copayer, made by ToDto, not the
                    // bound object itself.
                    var results = await repo.GetRecentTransactionsAsync(copayer.ToDto());
                    this.TransactionDGV.DataSource = results;
                }
            }
        }

        /// <summary>
        /// PerformClick raises the menu item's Click event, so the same selection checks apply. It
        /// does nothing when no Copayer row is selected.
        /// </summary>
        private void CopayersDGV_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Every cell double-click, header cells included, runs the recent transactions view
            // for the currently selected row.
            viewToolStripMenuItem.PerformClick();
        }

        /// <summary>
        /// Same steps as the recent view, but it binds the full transaction history from
        /// GetAllTransactionsAsync.
        /// </summary>
        private async void ViewAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.CopayersDGV.SelectedRows.Count > 0)
            {
                Copayer copayer = this.CopayersDGV.SelectedRows[0].DataBoundItem as Copayer;
                if (copayer != null)
                {
                    this.SelectedCopayerNameLabel.Text = copayer.Name;
                    this.DisplayBalance(copayer);
                    var repo = App.Get<CachedCopayerRepository>();
                    var results = await repo.GetAllTransactionsAsync(copayer.ToDto());
                    this.TransactionDGV.DataSource = results;
                }
            }
        }

        /// <summary>
        /// Shows the selected copayer's balance in the footer.
        /// </summary>
        private void DisplayBalance(Copayer copayer)
        {
            // Only the magnitude is shown and the sign is carried by colour. -15.5 shows as 15.50
            // in green, a positive balance is red and zero is white.
            this.SelectedBalanceLabel.Text = Math.Abs(copayer.CurrentBalance).ToString("N2");
            this.SelectedBalanceLabel.ForeColor = copayer.CurrentBalance > 0 ? System.Drawing.Color.Red : copayer.CurrentBalance < 0 ? System.Drawing.Color.Green : System.Drawing.Color.White; ;
        }

        /// <summary>
        /// Updates the name but not the footer balance, so after switching copayers the balance
        /// label can still belong to the previous one.
        /// </summary>
        private async void ViewCoverageToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            if (this.CopayersDGV.SelectedRows.Count > 0)
            {
                Copayer copayer = this.CopayersDGV.SelectedRows[0].DataBoundItem as Copayer;
                if (copayer != null)
                {
                    this.SelectedCopayerNameLabel.Text = copayer.Name;

                    var repo = App.Get<CachedCopayerRepository>();
                    var results = await repo.GetItemsCoveredAsync(copayer.ToDto());
                    this.TransactionDGV.DataSource = results;
                }
            }
        }

        /// <summary>
        /// Container created in InitializeComponent and used as the owner of the context menu
        /// strip.
        /// </summary>
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu strip, so it is released together with the page.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a four-column table: the radio filters in column 0, the search box and copayer
        /// grid in column 1, and the transaction grid spanning columns 2 and 3, with the hidden
        /// textBox4 above the last column. The copayer columns bind to ID, Name, Phone and
        /// CurrentBalance through DataPropertyName, which the constructor relies on once it turns
        /// off automatic columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.CopayersDGV = new DataGridView();
            this.CopayerIDColumn = new DataGridViewTextBoxColumn();
            this.NameColumn = new DataGridViewTextBoxColumn();
            this.PhoneColumn = new DataGridViewTextBoxColumn();
            this.CurrentBalanceColumn = new DataGridViewTextBoxColumn();
            this.CustomersMenuStrip = new ContextMenuStrip(this.components);
            this.viewToolStripMenuItem = new ToolStripMenuItem();
            this.ViewAllToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.ViewCoverageToolStripMenuItem = new ToolStripMenuItem();
            this.UpdateItemsCoveredToolStripMenuItem = new ToolStripMenuItem();
            this.label7 = new Label();
            this.CopayerCountlabel = new Label();
            this.textBox3 = new TextBox();
            this.CreditorCountlabel = new Label();
            this.label3 = new Label();
            this.TotalBalancelabel = new Label();
            this.textBox4 = new TextBox();
            this.HeaderLabel = new Label();
            this.Label5 = new Label();
            this.Label4 = new Label();
            this.SelectedCopayerNameLabel = new Label();
            this.SelectedBalanceLabel = new Label();
            this.TableLayoutPanel1 = new TableLayoutPanel();
            this.TransactionDGV = new DataGridView();
            this.Panel1 = new Panel();
            this.groupBox2 = new GroupBox();
            this.AllRadioButton = new RadioButton();
            this.InvoiceRadioButton = new RadioButton();
            this.ReturnsRadioButton = new RadioButton();
            this.ReceiptRadioButton = new RadioButton();
            this.label9 = new Label();
            this.toolStrip1 = new ToolStrip();
            this.toolStripButton2 = new ToolStripButton();
            this.AddCustomerToolStripButton = new ToolStripButton();
            ((ISupportInitialize)this.CopayersDGV).BeginInit();
            this.CustomersMenuStrip.SuspendLayout();
            this.TableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)this.TransactionDGV).BeginInit();
            this.Panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // CopayersDGV
            // 
            this.CopayersDGV.AllowUserToAddRows = false;
            this.CopayersDGV.AllowUserToDeleteRows = false;
            this.CopayersDGV.AllowUserToResizeColumns = false;
            this.CopayersDGV.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Lavender;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.CopayersDGV.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.CopayersDGV.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.CopayersDGV.BackgroundColor = System.Drawing.Color.CornflowerBlue;
            this.CopayersDGV.BorderStyle = BorderStyle.None;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Silver;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.CopayersDGV.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.CopayersDGV.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.CopayersDGV.Columns.AddRange(new DataGridViewColumn[] { this.CopayerIDColumn, this.NameColumn, this.PhoneColumn, this.CurrentBalanceColumn });
            this.CopayersDGV.ContextMenuStrip = this.CustomersMenuStrip;
            this.CopayersDGV.Dock = DockStyle.Fill;
            this.CopayersDGV.Location = new System.Drawing.Point(94, 37);
            this.CopayersDGV.Margin = new Padding(5, 4, 5, 4);
            this.CopayersDGV.Name = "CopayersDGV";
            this.CopayersDGV.ReadOnly = true;
            this.CopayersDGV.RowHeadersVisible = false;
            this.CopayersDGV.RowHeadersWidth = 51;
            this.CopayersDGV.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.CopayersDGV.Size = new System.Drawing.Size(235, 387);
            this.CopayersDGV.TabIndex = 23;
            this.CopayersDGV.CellDoubleClick += new DataGridViewCellEventHandler(this.CopayersDGV_CellDoubleClick);
            // 
            // CopayerIDColumn
            // 
            this.CopayerIDColumn.DataPropertyName = "ID";
            this.CopayerIDColumn.HeaderText = "Number";
            this.CopayerIDColumn.MinimumWidth = 6;
            this.CopayerIDColumn.Name = "CopayerIDColumn";
            this.CopayerIDColumn.ReadOnly = true;
            // 
            // NameColumn
            // 
            this.NameColumn.DataPropertyName = "Name";
            this.NameColumn.FillWeight = 200F;
            this.NameColumn.HeaderText = "Name";
            this.NameColumn.MinimumWidth = 6;
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            // 
            // PhoneColumn
            // 
            this.PhoneColumn.DataPropertyName = "Phone";
            this.PhoneColumn.HeaderText = "Phone";
            this.PhoneColumn.MinimumWidth = 6;
            this.PhoneColumn.Name = "PhoneColumn";
            this.PhoneColumn.ReadOnly = true;
            // 
            // CurrentBalanceColumn
            // 
            this.CurrentBalanceColumn.DataPropertyName = "CurrentBalance";
            this.CurrentBalanceColumn.HeaderText = "Balance";
            this.CurrentBalanceColumn.MinimumWidth = 6;
            this.CurrentBalanceColumn.Name = "CurrentBalanceColumn";
            this.CurrentBalanceColumn.ReadOnly = true;
            // 
            // CustomersMenuStrip
            // 
            this.CustomersMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.CustomersMenuStrip.Items.AddRange(new ToolStripItem[] { this.viewToolStripMenuItem, this.ViewAllToolStripMenuItem, this.editToolStripMenuItem, this.ViewCoverageToolStripMenuItem, this.UpdateItemsCoveredToolStripMenuItem });
            this.CustomersMenuStrip.Name = "ContextMenuStrip1";
            this.CustomersMenuStrip.Size = new System.Drawing.Size(245, 124);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(244, 24);
            this.viewToolStripMenuItem.Text = "View Recent Transactions";
            this.viewToolStripMenuItem.Click += new EventHandler(this.ViewMenuItem_Click);
            // 
            // ViewAllToolStripMenuItem
            // 
            this.ViewAllToolStripMenuItem.Name = "ViewAllToolStripMenuItem";
            this.ViewAllToolStripMenuItem.Size = new System.Drawing.Size(244, 24);
            this.ViewAllToolStripMenuItem.Text = "View All Transactions";
            this.ViewAllToolStripMenuItem.Click += new EventHandler(this.ViewAllToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(244, 24);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new EventHandler(this.EditToolStripMenuItem_Click);
            // 
            // ViewCoverageToolStripMenuItem
            // 
            this.ViewCoverageToolStripMenuItem.Name = "ViewCoverageToolStripMenuItem";
            this.ViewCoverageToolStripMenuItem.Size = new System.Drawing.Size(244, 24);
            this.ViewCoverageToolStripMenuItem.Text = "View Items Covered";
            this.ViewCoverageToolStripMenuItem.Click += new EventHandler(this.ViewCoverageToolStripMenuItem_Click_1);
            // 
            // UpdateItemsCoveredToolStripMenuItem
            // 
            this.UpdateItemsCoveredToolStripMenuItem.Name = "UpdateItemsCoveredToolStripMenuItem";
            this.UpdateItemsCoveredToolStripMenuItem.Size = new System.Drawing.Size(244, 24);
            this.UpdateItemsCoveredToolStripMenuItem.Text = "Update Items Covered";
            this.UpdateItemsCoveredToolStripMenuItem.Click += new EventHandler(this.UpdateProductsCoverageToolStripMenuItem_Click);
            // 
            // label7
            // 
            this.label7.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Gadugi", 9F);
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(24, 613);
            this.label7.Margin = new Padding(5, 0, 5, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(116, 19);
            this.label7.TabIndex = 93;
            this.label7.Text = "Total Customers";
            // 
            // CopayerCountlabel
            // 
            this.CopayerCountlabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.CopayerCountlabel.AutoSize = true;
            this.CopayerCountlabel.Font = new System.Drawing.Font("Gadugi", 16F, System.Drawing.FontStyle.Bold);
            this.CopayerCountlabel.ForeColor = System.Drawing.Color.White;
            this.CopayerCountlabel.Location = new System.Drawing.Point(134, 609);
            this.CopayerCountlabel.Margin = new Padding(5, 0, 5, 0);
            this.CopayerCountlabel.Name = "CopayerCountlabel";
            this.CopayerCountlabel.Size = new System.Drawing.Size(69, 32);
            this.CopayerCountlabel.TabIndex = 92;
            this.CopayerCountlabel.Text = "0.00";
            // 
            // textBox3
            // 
            this.textBox3.Dock = DockStyle.Fill;
            this.textBox3.Location = new System.Drawing.Point(92, 4);
            this.textBox3.Margin = new Padding(3, 4, 3, 4);
            this.textBox3.Name = "textBox3";
            this.textBox3.PlaceholderText = "Search Copayers";
            this.textBox3.Size = new System.Drawing.Size(239, 27);
            this.textBox3.TabIndex = 73;
            this.textBox3.TextChanged += new EventHandler(this.TextBox3_TextChanged);
            // 
            // CreditorCountlabel
            // 
            this.CreditorCountlabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.CreditorCountlabel.AutoSize = true;
            this.CreditorCountlabel.Font = new System.Drawing.Font("Gadugi", 16F, System.Drawing.FontStyle.Bold);
            this.CreditorCountlabel.ForeColor = System.Drawing.Color.White;
            this.CreditorCountlabel.Location = new System.Drawing.Point(134, 641);
            this.CreditorCountlabel.Margin = new Padding(5, 0, 5, 0);
            this.CreditorCountlabel.Name = "CreditorCountlabel";
            this.CreditorCountlabel.Size = new System.Drawing.Size(69, 32);
            this.CreditorCountlabel.TabIndex = 90;
            this.CreditorCountlabel.Text = "0.00";
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Gadugi", 9F);
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(263, 619);
            this.label3.Margin = new Padding(5, 0, 5, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(178, 19);
            this.label3.TabIndex = 89;
            this.label3.Text = "Total Customers Balances";
            // 
            // TotalBalancelabel
            // 
            this.TotalBalancelabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.TotalBalancelabel.AutoSize = true;
            this.TotalBalancelabel.Font = new System.Drawing.Font("Gadugi", 16F, System.Drawing.FontStyle.Bold);
            this.TotalBalancelabel.ForeColor = System.Drawing.Color.White;
            this.TotalBalancelabel.Location = new System.Drawing.Point(435, 609);
            this.TotalBalancelabel.Margin = new Padding(5, 0, 5, 0);
            this.TotalBalancelabel.Name = "TotalBalancelabel";
            this.TotalBalancelabel.Size = new System.Drawing.Size(69, 32);
            this.TotalBalancelabel.TabIndex = 88;
            this.TotalBalancelabel.Text = "0.00";
            // 
            // textBox4
            // 
            this.textBox4.Dock = DockStyle.Fill;
            this.textBox4.Location = new System.Drawing.Point(737, 4);
            this.textBox4.Margin = new Padding(3, 4, 3, 4);
            this.textBox4.Name = "textBox4";
            this.textBox4.PlaceholderText = "Type to Search";
            this.textBox4.Size = new System.Drawing.Size(151, 27);
            this.textBox4.TabIndex = 74;
            this.textBox4.Visible = false;
            // 
            // HeaderLabel
            // 
            this.HeaderLabel.Font = new System.Drawing.Font("Gadugi", 20F, System.Drawing.FontStyle.Bold);
            this.HeaderLabel.ForeColor = System.Drawing.Color.White;
            this.HeaderLabel.Location = new System.Drawing.Point(25, 81);
            this.HeaderLabel.Margin = new Padding(5, 0, 5, 0);
            this.HeaderLabel.Name = "HeaderLabel";
            this.HeaderLabel.Size = new System.Drawing.Size(206, 61);
            this.HeaderLabel.TabIndex = 81;
            this.HeaderLabel.Text = "Copayers";
            // 
            // Label5
            // 
            this.Label5.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.Label5.AutoSize = true;
            this.Label5.Font = new System.Drawing.Font("Gadugi", 9F);
            this.Label5.ForeColor = System.Drawing.Color.White;
            this.Label5.Location = new System.Drawing.Point(249, 657);
            this.Label5.Margin = new Padding(5, 0, 5, 0);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(195, 19);
            this.Label5.TabIndex = 86;
            this.Label5.Text = "Selected Customer Balances";
            // 
            // Label4
            // 
            this.Label4.AutoSize = true;
            this.Label4.Font = new System.Drawing.Font("Gadugi", 14F);
            this.Label4.ForeColor = System.Drawing.Color.White;
            this.Label4.Location = new System.Drawing.Point(240, 95);
            this.Label4.Margin = new Padding(5, 0, 5, 0);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(22, 28);
            this.Label4.TabIndex = 85;
            this.Label4.Text = "-";
            // 
            // SelectedCopayerNameLabel
            // 
            this.SelectedCopayerNameLabel.AutoSize = true;
            this.SelectedCopayerNameLabel.Font = new System.Drawing.Font("Gadugi", 14F);
            this.SelectedCopayerNameLabel.ForeColor = System.Drawing.Color.White;
            this.SelectedCopayerNameLabel.Location = new System.Drawing.Point(296, 95);
            this.SelectedCopayerNameLabel.Margin = new Padding(5, 0, 5, 0);
            this.SelectedCopayerNameLabel.Name = "SelectedCopayerNameLabel";
            this.SelectedCopayerNameLabel.Size = new System.Drawing.Size(169, 28);
            this.SelectedCopayerNameLabel.TabIndex = 84;
            this.SelectedCopayerNameLabel.Text = "None Selected";
            // 
            // SelectedBalanceLabel
            // 
            this.SelectedBalanceLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.SelectedBalanceLabel.AutoSize = true;
            this.SelectedBalanceLabel.Font = new System.Drawing.Font("Gadugi", 16F, System.Drawing.FontStyle.Bold);
            this.SelectedBalanceLabel.ForeColor = System.Drawing.Color.White;
            this.SelectedBalanceLabel.Location = new System.Drawing.Point(435, 648);
            this.SelectedBalanceLabel.Margin = new Padding(5, 0, 5, 0);
            this.SelectedBalanceLabel.Name = "SelectedBalanceLabel";
            this.SelectedBalanceLabel.Size = new System.Drawing.Size(69, 32);
            this.SelectedBalanceLabel.TabIndex = 83;
            this.SelectedBalanceLabel.Text = "0.00";
            // 
            // TableLayoutPanel1
            // 
            this.TableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.TableLayoutPanel1.ColumnCount = 4;
            this.TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
            this.TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 27.5F));
            this.TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
            this.TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 17.5F));
            this.TableLayoutPanel1.Controls.Add(this.TransactionDGV, 2, 1);
            this.TableLayoutPanel1.Controls.Add(this.Panel1, 0, 1);
            this.TableLayoutPanel1.Controls.Add(this.CopayersDGV, 1, 1);
            this.TableLayoutPanel1.Controls.Add(this.textBox3, 1, 0);
            this.TableLayoutPanel1.Controls.Add(this.textBox4, 3, 0);
            this.TableLayoutPanel1.Location = new System.Drawing.Point(23, 177);
            this.TableLayoutPanel1.Margin = new Padding(5, 4, 5, 4);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            this.TableLayoutPanel1.RowCount = 2;
            this.TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 33F));
            this.TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.TableLayoutPanel1.Size = new System.Drawing.Size(891, 428);
            this.TableLayoutPanel1.TabIndex = 82;
            // 
            // TransactionDGV
            // 
            this.TransactionDGV.AllowUserToAddRows = false;
            this.TransactionDGV.AllowUserToDeleteRows = false;
            this.TransactionDGV.AllowUserToResizeColumns = false;
            this.TransactionDGV.AllowUserToResizeRows = false;
            this.TransactionDGV.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.TransactionDGV.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.TransactionDGV.BackgroundColor = System.Drawing.Color.CornflowerBlue;
            this.TransactionDGV.BorderStyle = BorderStyle.None;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.Silver;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.TransactionDGV.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.TransactionDGV.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TableLayoutPanel1.SetColumnSpan(this.TransactionDGV, 2);
            this.TransactionDGV.Dock = DockStyle.Fill;
            this.TransactionDGV.Location = new System.Drawing.Point(339, 37);
            this.TransactionDGV.Margin = new Padding(5, 4, 5, 4);
            this.TransactionDGV.Name = "TransactionDGV";
            this.TransactionDGV.ReadOnly = true;
            this.TransactionDGV.RowHeadersVisible = false;
            this.TransactionDGV.RowHeadersWidth = 51;
            this.TransactionDGV.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.TransactionDGV.Size = new System.Drawing.Size(547, 387);
            this.TransactionDGV.TabIndex = 23;
            // 
            // Panel1
            // 
            this.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.Panel1.Controls.Add(this.groupBox2);
            this.Panel1.Dock = DockStyle.Fill;
            this.Panel1.Location = new System.Drawing.Point(5, 37);
            this.Panel1.Margin = new Padding(5, 4, 5, 4);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(79, 387);
            this.Panel1.TabIndex = 24;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.AllRadioButton);
            this.groupBox2.Controls.Add(this.InvoiceRadioButton);
            this.groupBox2.Controls.Add(this.ReturnsRadioButton);
            this.groupBox2.Controls.Add(this.ReceiptRadioButton);
            this.groupBox2.Location = new System.Drawing.Point(2, 229);
            this.groupBox2.Margin = new Padding(3, 4, 3, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new Padding(3, 4, 3, 4);
            this.groupBox2.Size = new System.Drawing.Size(68, 153);
            this.groupBox2.TabIndex = 81;
            this.groupBox2.TabStop = false;
            // 
            // AllRadioButton
            // 
            this.AllRadioButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.AllRadioButton.AutoSize = true;
            this.AllRadioButton.Location = new System.Drawing.Point(8, 35);
            this.AllRadioButton.Margin = new Padding(5, 4, 5, 4);
            this.AllRadioButton.Name = "AllRadioButton";
            this.AllRadioButton.Size = new System.Drawing.Size(48, 24);
            this.AllRadioButton.TabIndex = 3;
            this.AllRadioButton.TabStop = true;
            this.AllRadioButton.Text = "All";
            this.AllRadioButton.UseVisualStyleBackColor = true;
            // 
            // InvoiceRadioButton
            // 
            this.InvoiceRadioButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.InvoiceRadioButton.AutoSize = true;
            this.InvoiceRadioButton.Location = new System.Drawing.Point(8, 71);
            this.InvoiceRadioButton.Margin = new Padding(5, 4, 5, 4);
            this.InvoiceRadioButton.Name = "InvoiceRadioButton";
            this.InvoiceRadioButton.Size = new System.Drawing.Size(83, 24);
            this.InvoiceRadioButton.TabIndex = 0;
            this.InvoiceRadioButton.TabStop = true;
            this.InvoiceRadioButton.Text = "Invoices";
            this.InvoiceRadioButton.UseVisualStyleBackColor = true;
            // 
            // ReturnsRadioButton
            // 
            this.ReturnsRadioButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.ReturnsRadioButton.AutoSize = true;
            this.ReturnsRadioButton.Location = new System.Drawing.Point(8, 141);
            this.ReturnsRadioButton.Margin = new Padding(5, 4, 5, 4);
            this.ReturnsRadioButton.Name = "ReturnsRadioButton";
            this.ReturnsRadioButton.Size = new System.Drawing.Size(79, 24);
            this.ReturnsRadioButton.TabIndex = 2;
            this.ReturnsRadioButton.TabStop = true;
            this.ReturnsRadioButton.Text = "Returns";
            this.ReturnsRadioButton.UseVisualStyleBackColor = true;
            // 
            // ReceiptRadioButton
            // 
            this.ReceiptRadioButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.ReceiptRadioButton.AutoSize = true;
            this.ReceiptRadioButton.Location = new System.Drawing.Point(8, 105);
            this.ReceiptRadioButton.Margin = new Padding(5, 4, 5, 4);
            this.ReceiptRadioButton.Name = "ReceiptRadioButton";
            this.ReceiptRadioButton.Size = new System.Drawing.Size(86, 24);
            this.ReceiptRadioButton.TabIndex = 1;
            this.ReceiptRadioButton.TabStop = true;
            this.ReceiptRadioButton.Text = "Receipts";
            this.ReceiptRadioButton.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Gadugi", 9F);
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(34, 652);
            this.label9.Margin = new Padding(5, 0, 5, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(107, 19);
            this.label9.TabIndex = 91;
            this.label9.Text = "Total Creditors";
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripButton2, this.AddCustomerToolStripButton });
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new Padding(0, 35, 1, 0);
            this.toolStrip1.Size = new System.Drawing.Size(933, 62);
            this.toolStrip1.TabIndex = 94;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = Resources.Refresh_greyThin_16x;
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(29, 24);
            this.toolStripButton2.Text = "toolStripButton2";
            // 
            // AddCustomerToolStripButton
            // 
            this.AddCustomerToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.AddCustomerToolStripButton.Image = Resources.Add_16x;
            this.AddCustomerToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddCustomerToolStripButton.Name = "AddCustomerToolStripButton";
            this.AddCustomerToolStripButton.Size = new System.Drawing.Size(29, 24);
            this.AddCustomerToolStripButton.Text = "toolStripButton1";
            this.AddCustomerToolStripButton.Click += new EventHandler(this.AddCopayerToolStripButton_Click);
            // 
            // CopayersPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.CopayerCountlabel);
            this.Controls.Add(this.CreditorCountlabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.TotalBalancelabel);
            this.Controls.Add(this.HeaderLabel);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.SelectedCopayerNameLabel);
            this.Controls.Add(this.SelectedBalanceLabel);
            this.Controls.Add(this.TableLayoutPanel1);
            this.Controls.Add(this.label9);
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "CopayersPage";
            this.Size = new System.Drawing.Size(933, 691);
            ((ISupportInitialize)this.CopayersDGV).EndInit();
            this.CustomersMenuStrip.ResumeLayout(false);
            this.TableLayoutPanel1.ResumeLayout(false);
            this.TableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)this.TransactionDGV).EndInit();
            this.Panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Created and placed by InitializeComponent. Each reload or search replaces its data
        /// source.
        /// </summary>
        internal DataGridView CopayersDGV;
        private DataGridViewTextBoxColumn CopayerIDColumn;
        private DataGridViewTextBoxColumn NameColumn;
        private DataGridViewTextBoxColumn PhoneColumn;
        private DataGridViewTextBoxColumn CurrentBalanceColumn;
        internal ContextMenuStrip CopayersMenuStrip;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem ViewAllToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem ViewCoverageToolStripMenuItem;
        private ToolStripMenuItem UpdateProductsCoverageToolStripMenuItem;
        internal Label label7;
        internal Label CopayerCountlabel;
        private TextBox textBox3;
        internal Label CreditorCountlabel;
        private RadioButton radioButton2;
        private ToolStripButton toolStripButton2;
        private ToolStripMenuItem allCopayersToolStripMenuItem;
        private ToolStripMenuItem selectedCopayerToolStripMenuItem;
        private ToolStripButton AddCopayerToolStripButton;
        internal Label label3;
        internal Label TotalBalancelabel;
        private TextBox textBox4;
        internal Label HeaderLabel;
        private RadioButton radioButton1;
        internal ToolStripMenuItem EditMenuItem;
        internal ToolStripMenuItem MarkPaidMenuItem1;
        internal ToolStripMenuItem DeleteMenuItem;
        internal Label Label5;
        internal Label Label4;
        internal Label SelectedCopayerNameLabel;
        internal Label SelectedBalanceLabel;
        internal TableLayoutPanel TableLayoutPanel1;
        /// <summary>
        /// Every view, filter and search on this page writes its result list here, so the last one
        /// to run decides what is shown.
        /// </summary>
        internal DataGridView TransactionDGV;
        internal ContextMenuStrip TransactionsMenuStrip;
        internal ToolStripMenuItem ViewMenuItem;
        internal ToolStripMenuItem ReprintMenuItem1;
        private ToolStripMenuItem makeRecurringToolStripMenuItem;
        internal Panel Panel1;
        private GroupBox groupBox2;
        internal RadioButton AllRadioButton;
        internal RadioButton InvoiceRadioButton;
        internal RadioButton ReturnsRadioButton;
        internal RadioButton ReceiptRadioButton;
        private GroupBox groupBox1;
        internal Label label9;
        private ToolStripMenuItem UpdateProductsCoveredToolStripMenuItem;
        /// <summary>
        /// The context menu attached to CopayersDGV in InitializeComponent. The constructor appends
        /// the payment and audit items to it.
        /// </summary>
        internal ContextMenuStrip CustomersMenuStrip;
        /// <summary>
        /// Attached to UpdateProductsCoverageToolStripMenuItem_Click in InitializeComponent and
        /// disabled by the constructor when copayment is off.
        /// </summary>
        private ToolStripMenuItem UpdateItemsCoveredToolStripMenuItem;
        private ToolStrip toolStrip1;
        /// <summary>
        /// Attached to AddCopayerToolStripButton_Click in InitializeComponent and disabled by the
        /// constructor when copayment is off.
        /// </summary>
        private ToolStripButton AddCustomerToolStripButton;
    }
}
