/*
 * Shows a read-only grid of either cash accounts or expenses, picked in a toolbar dropdown and
 * bound to the All list of the matching cached repository obtained through App.Get.
 * ReloadDataAsync refreshes both caches for App.Settings.CompanyId, guarded by the IsBusy flag,
 * and then rebinds the grid through the dropdown handler. The add button and a row double-click
 * each open a control in its own modeless form.
 */
using System.ComponentModel;

using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Transactions;

using MelveRo.Controls;
using MelveRo.NonUI_Classes;

namespace MelveRo.Pages;

public class AccountingPage : IFensatixPage
{
    private IContainer components;
    private ToolStrip toolStrip1;
    private ToolStripButton BTNNew;
    private ToolStripButton BTNExport;
    private ToolStripButton BTNPrint;
    private ToolStripComboBox toolStripComboBox1;
    internal DataGridView DGVAccounts;
    internal TableLayoutPanel TableLayoutPanel2;
    private DataGridViewTextBoxColumn AccountTypeColumn;
    private DataGridViewTextBoxColumn IDColumn;
    private DataGridViewTextBoxColumn AccountNameColumn;
    private DataGridViewTextBoxColumn NumberColumn;
    private DataGridViewTextBoxColumn DescriptionColumn;
    private DataGridViewTextBoxColumn BalanceColumn;

    public AccountingPage()
    {
        InitializeComponent();
        // Must be set before any DataSource is bound, or the grid adds a column for every property
        // of the bound items.
        DGVAccounts.AutoGenerateColumns = false;

        // This raises SelectedIndexChanged, so the cash account list is bound as soon as the page
        // is built.
        toolStripComboBox1.SelectedIndex = 0;
    }

    private void ToolStripComboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The list is chosen by matching item text, so renaming a dropdown item here or in
        // InitializeComponent alone leaves the grid unbound.
        if (toolStripComboBox1.SelectedIndex == toolStripComboBox1.Items.IndexOf("Cash Accounts"))
        {
            DGVAccounts.DataSource = App.Get<CachedCashAccountRepository>().All;
        }
        else if (toolStripComboBox1.SelectedIndex == toolStripComboBox1.Items.IndexOf("Expenses"))
        {
            DGVAccounts.DataSource = App.Get<CachedExpenseRepository>().All;
        }
    }

    public override async Task ReloadDataAsync()
    {
        // A reload requested while one is running is skipped, not queued.
        if (!IsBusy)
        {
            IsBusy = true;

            try
            {
                // The two refreshes run one after the other; if the first throws, the second
                // refresh and the rebind are skipped and the exception leaves this method.
                await App.Get<CachedCashAccountRepository>().RefreshAsync(App.Settings.CompanyId);
                await App.Get<CachedExpenseRepository>().RefreshAsync(App.Settings.CompanyId);
                // Called directly because the selected index has not changed, so no event rebinds the
                // grid to the refreshed lists.
                ToolStripComboBox1_SelectedIndexChanged(toolStripComboBox1, new EventArgs());
            }
            finally
            {
                // Clearing the flag here even on failure keeps every later reload from being
                // skipped.
                IsBusy = false;
            }
        }

        return;
    }

    private void BTNNew_Click(object sender, EventArgs e)
    {
        NewAccountControl Ctrl = new NewAccountControl(null);
        Form mForm = new Form();

        // The form is sized from the control plus a fixed margin, so a 400 by 300 control gives a
        // 410 by 332 form; Show is modeless, so several such forms can be open at once.
        mForm.Height = Ctrl.Height + 32;
        mForm.Width = Ctrl.Width + 10;
        mForm.Controls.Add(Ctrl);
        mForm.Show();
    }

    private void DGVAccounts_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
        // Only cash account rows open a view; expense rows or an empty selection get the message.
        if (DGVAccounts.SelectedRows.Count > 0 && DGVAccounts.SelectedRows[0].DataBoundItem is CashAccount selectedAccount)
        {
            ViewCashAccountControl Ctrl = new ViewCashAccountControl(selectedAccount);
            Form mForm = new Form();

            mForm.Height = Ctrl.Height + 32;
            mForm.Width = Ctrl.Width + 10;
            mForm.Controls.Add(Ctrl);
            mForm.Show();
        }
        else
        {
            MessageBox.Show("Please Select a valid Item", "Ledgerly Says:");
        }
    }

    /// <summary>
    /// Disposes the components container only when disposing is true and the container is not null.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the toolbar and grid; each grid column reads the bound item property named by its
    /// DataPropertyName, and Balance uses format N2, so 1234.5 displays as 1,234.50 under an en-US
    /// culture.
    /// </summary>
    private void InitializeComponent()
    {
        DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
        toolStrip1 = new ToolStrip();
        BTNNew = new ToolStripButton();
        BTNExport = new ToolStripButton();
        BTNPrint = new ToolStripButton();
        toolStripComboBox1 = new ToolStripComboBox();
        DGVAccounts = new DataGridView();
        AccountTypeColumn = new DataGridViewTextBoxColumn();
        IDColumn = new DataGridViewTextBoxColumn();
        AccountNameColumn = new DataGridViewTextBoxColumn();
        NumberColumn = new DataGridViewTextBoxColumn();
        DescriptionColumn = new DataGridViewTextBoxColumn();
        BalanceColumn = new DataGridViewTextBoxColumn();
        TableLayoutPanel2 = new TableLayoutPanel();
        toolStrip1.SuspendLayout();
        ((ISupportInitialize)DGVAccounts).BeginInit();
        TableLayoutPanel2.SuspendLayout();
        SuspendLayout();
        // 
        // toolStrip1
        // 
        toolStrip1.ImageScalingSize = new Size(20, 20);
        toolStrip1.Items.AddRange(new ToolStripItem[] { BTNNew, BTNExport, BTNPrint, toolStripComboBox1 });
        toolStrip1.Location = new Point(0, 0);
        toolStrip1.Name = "toolStrip1";
        toolStrip1.Padding = new Padding(0, 35, 1, 0);
        toolStrip1.Size = new Size(933, 63);
        toolStrip1.TabIndex = 99;
        toolStrip1.Text = "toolStrip1";
        // 
        // BTNNew
        // 
        BTNNew.DisplayStyle = ToolStripItemDisplayStyle.Image;
        BTNNew.Image = Properties.Resources.Add_16x;
        BTNNew.ImageTransparentColor = Color.Magenta;
        BTNNew.Name = "BTNNew";
        BTNNew.Size = new Size(29, 25);
        BTNNew.Text = "toolStripButton1";
        BTNNew.Click += BTNNew_Click;
        // 
        // BTNExport
        // 
        BTNExport.DisplayStyle = ToolStripItemDisplayStyle.Image;
        BTNExport.Image = Properties.Resources.Import_grey_16x;
        BTNExport.ImageTransparentColor = Color.Magenta;
        BTNExport.Name = "BTNExport";
        BTNExport.Size = new Size(29, 25);
        BTNExport.Text = "toolStripButton4";
        // 
        // BTNPrint
        // 
        BTNPrint.DisplayStyle = ToolStripItemDisplayStyle.Image;
        BTNPrint.Image = Properties.Resources.Print_16x;
        BTNPrint.ImageTransparentColor = Color.Magenta;
        BTNPrint.Name = "BTNPrint";
        BTNPrint.Size = new Size(29, 25);
        BTNPrint.Text = "toolStripButton5";
        // 
        // toolStripComboBox1
        // 
        toolStripComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
        toolStripComboBox1.Items.AddRange(new object[] { "Cash Accounts", "Expenses" });
        toolStripComboBox1.Name = "toolStripComboBox1";
        toolStripComboBox1.Size = new Size(138, 28);
        toolStripComboBox1.SelectedIndexChanged += ToolStripComboBox1_SelectedIndexChanged;
        // 
        // DGVAccounts
        // 
        DGVAccounts.AllowUserToAddRows = false;
        DGVAccounts.AllowUserToDeleteRows = false;
        DGVAccounts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        DGVAccounts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        DGVAccounts.Columns.AddRange(new DataGridViewColumn[] { AccountTypeColumn, IDColumn, AccountNameColumn, NumberColumn, DescriptionColumn, BalanceColumn });
        DGVAccounts.Dock = DockStyle.Fill;
        DGVAccounts.Location = new Point(5, 4);
        DGVAccounts.Margin = new Padding(5, 4, 5, 4);
        DGVAccounts.Name = "DGVAccounts";
        DGVAccounts.ReadOnly = true;
        DGVAccounts.RowHeadersVisible = false;
        DGVAccounts.RowHeadersWidth = 51;
        DGVAccounts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        DGVAccounts.Size = new Size(891, 525);
        DGVAccounts.TabIndex = 0;
        DGVAccounts.CellDoubleClick += DGVAccounts_CellDoubleClick;
        // 
        // AccountTypeColumn
        // 
        AccountTypeColumn.DataPropertyName = "AccountType";
        AccountTypeColumn.HeaderText = "Account Type";
        AccountTypeColumn.MinimumWidth = 6;
        AccountTypeColumn.Name = "AccountTypeColumn";
        AccountTypeColumn.ReadOnly = true;
        // 
        // IDColumn
        // 
        IDColumn.DataPropertyName = "ID";
        IDColumn.HeaderText = "ID";
        IDColumn.MinimumWidth = 6;
        IDColumn.Name = "IDColumn";
        IDColumn.ReadOnly = true;
        // 
        // AccountNameColumn
        // 
        AccountNameColumn.DataPropertyName = "Name";
        AccountNameColumn.HeaderText = "Account Name";
        AccountNameColumn.MinimumWidth = 6;
        AccountNameColumn.Name = "AccountNameColumn";
        AccountNameColumn.ReadOnly = true;
        // 
        // NumberColumn
        // 
        NumberColumn.DataPropertyName = "AccountNumber";
        NumberColumn.HeaderText = "Account Number";
        NumberColumn.MinimumWidth = 6;
        NumberColumn.Name = "NumberColumn";
        NumberColumn.ReadOnly = true;
        // 
        // DescriptionColumn
        // 
        DescriptionColumn.DataPropertyName = "Description";
        DescriptionColumn.HeaderText = "Description";
        DescriptionColumn.MinimumWidth = 6;
        DescriptionColumn.Name = "DescriptionColumn";
        DescriptionColumn.ReadOnly = true;
        // 
        // BalanceColumn
        // 
        BalanceColumn.DataPropertyName = "CurrentBalance";
        dataGridViewCellStyle7.Format = "N2";
        BalanceColumn.DefaultCellStyle = dataGridViewCellStyle7;
        BalanceColumn.HeaderText = "Balance";
        BalanceColumn.MinimumWidth = 6;
        BalanceColumn.Name = "BalanceColumn";
        BalanceColumn.ReadOnly = true;
        // 
        // TableLayoutPanel2
        // 
        TableLayoutPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        TableLayoutPanel2.ColumnCount = 1;
        TableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        TableLayoutPanel2.Controls.Add(DGVAccounts, 0, 0);
        TableLayoutPanel2.Location = new Point(15, 97);
        TableLayoutPanel2.Margin = new Padding(5, 4, 5, 4);
        TableLayoutPanel2.Name = "TableLayoutPanel2";
        TableLayoutPanel2.RowCount = 1;
        TableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 32.6086956F));
        TableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
        TableLayoutPanel2.Size = new Size(901, 533);
        TableLayoutPanel2.TabIndex = 3;
        // 
        // AccountingPage
        // 
        AutoScaleDimensions = new SizeF(8F, 20F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.RoyalBlue;
        Controls.Add(toolStrip1);
        Controls.Add(TableLayoutPanel2);
        Margin = new Padding(3, 4, 3, 4);
        Name = "AccountingPage";
        Size = new Size(933, 652);
        toolStrip1.ResumeLayout(false);
        toolStrip1.PerformLayout();
        ((ISupportInitialize)DGVAccounts).EndInit();
        TableLayoutPanel2.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }
}
