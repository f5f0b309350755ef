/*
 * Lists stock-take documents or stock discrepancy reports in the left grid and shows a detail
 * control for the selected row in the right cell of the two-column layout. Repository DTOs are
 * turned into entities by DtoBridge.ToEntity and copied into the Items and Reports binding lists.
 * The toolbar combo box picks which list the grid is bound to and rebuilds the matching columns.
 * Context-menu handlers read the selected row's bound item and branch on whether it is a document
 * or a report. ReloadDataAsync refreshes both lists under the IsBusy guard and steps the progress
 * bar as it goes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.Stocktaking;
using MelveRo.Controls;
using MelveRo.DataAccess;
using MelveRo.NonUI_Classes;

namespace MelveRo.Pages;

public partial class StockTakingPage : IFensatixPage
{
    /// <summary>
    /// Holds the last StockCountControl created by Edit or Add Items, and is null until one of them
    /// runs. ReloadDataAsync and the combo box handler call LoadDataAsync on it whenever it is
    /// non-null, even after View has replaced it on screen, because View does not clear this field.
    /// </summary>
    private StockCountControl NewStockControl;

    /// <summary>
    /// Reloads clear and refill these lists in place instead of replacing them, so the grid stays
    /// bound to the same instance and the DataSource == Reports reference checks keep working.
    /// </summary>
    public BindingList<StockTakeDocument> Items = [];
    public BindingList<StockDiscrepancyReport> Reports = [];

    public StockTakingPage()
    {
        InitializeComponent();
        // Binds the progress bar's Value to this page's IsBusy property, while ReloadDataAsync
        // also writes Value directly at each step.
        progressBar1.DataBindings.Add("Value", this, "IsBusy");

        // Columns are built by hand in ReloadDataAsync and the combo box handler. With
        // auto-generation off, the grid shows only those four columns rather than one per public
        // property.
        DataGridView6.AutoGenerateColumns = false;
    }

    private async void NewStockDocToolStripButton_Click(object sender, EventArgs e)
    {
        var doc = new StockTakeDocument();

        // Every cached inventory item at the session's location (the cache holds a row per
        // location) starts with a count of 0 under the current host user.
        foreach (var x in App.Get<CachedInventoryRepository>().All.Where(x => x.Location.ID == ActivitySession.CurrentSession.Location.ID))
            doc.Items.Add(new StockItem(x, 0, ActivitySession.CurrentSession.HostUser));

        // Only one NewStocktakingPage is kept in Pages; the last one is replaced by a page for
        // the document built above.
        var page = MyApplicationContext.Pages
            .Where(x => x.GetType() == typeof(NewStocktakingPage))
            .FirstOrDefault(defaultValue: null);

        MyApplicationContext.Pages.Remove(page);
        page = new NewStocktakingPage(doc);
        MyApplicationContext.Pages.Add(page);

        // The page is added to Pages before navigation, so the dashboard is handed a page that
        // Pages already holds.
        await MyApplicationContext.Dashboard.NavigateToPageAsync(page);
    }

    private void ViewMenuItem_Click(object sender, EventArgs e)
    {
        // Reading SelectedRows[0] relies on ContextMenuStrip1_Opening, which cancels the menu when
        // no row is selected or no data source is set.
        var item = DataGridView6.SelectedRows[0].DataBoundItem;

        if (item is StockTakeDocument document)
        {
            StockViewControl stockView = new(document)
            {
                Dock = DockStyle.Fill
            };
            // The right cell holds one detail control at a time. Whatever View, Edit or Add Items
            // last put at column 1, row 0 is removed before the new control is added there. On the
            // first use, the cell is empty.
            TableLayoutPanel1.Controls.Remove(TableLayoutPanel1.GetControlFromPosition(column: 1, row: 0));
            TableLayoutPanel1.Controls.Add(stockView, column: 1, row: 0);
        }
        else if (item is StockDiscrepancyReport report)
        {
            StockReportControl reportControl = new(report)
            {
                Dock = DockStyle.Fill
            };
            TableLayoutPanel1.Controls.Remove(TableLayoutPanel1.GetControlFromPosition(column: 1, row: 0));
            TableLayoutPanel1.Controls.Add(reportControl, column: 1, row: 0);
        }
    }

    private async void DeleteStockDocMenuItem_Click(object sender, EventArgs e)
    {
        var result = MessageBox.Show("Selected Document will be Deleted! Continue", "Galrirex Says:",
            buttons: MessageBoxButtons.OKCancel);
        // Any answer other than Cancel, which here can only be OK, goes on to delete.
        if (result == DialogResult.Cancel) return;

        var item = DataGridView6.SelectedRows[0].DataBoundItem;
        if (item is StockTakeDocument document)
        {
            // The delete is awaited before the row leaves Items. If DeleteAsync throws, the
            // document stays in the grid.
            await App.Get<IStocktakeDocumentRepository>().DeleteAsync(document.ID);
            Items.Remove(document);
            MessageBox.Show("Deleted!", "Galrirex Says:");
        }
        else if (item is StockDiscrepancyReport report)
        {
            MessageBox.Show("Not Implemented Yet!", "Galrirex Says:");
        }
    }

    private async void EditMenuItem_Click(object sender, EventArgs e)
    {
        var item = DataGridView6.SelectedRows[0].DataBoundItem;

        if (item is StockTakeDocument document)
        {
            // Sets the field as well as creating the control, so later reloads refresh this editor
            // too.
            NewStockControl = new StockCountControl(document, true)
            {
                Dock = DockStyle.Fill
            };

            // Loaded before it is placed, so the control appears already filled in.
            await NewStockControl.LoadDataAsync();

            TableLayoutPanel1.Controls.Remove(TableLayoutPanel1.GetControlFromPosition(column: 1, row: 0));
            TableLayoutPanel1.Controls.Add(NewStockControl, column: 1, row: 0);
        }
        else if (item is StockDiscrepancyReport report)
        {
            MessageBox.Show("Not Implemented Yet!", "Galrirex Says:");
        }
    }

    private async void AddItemsMenuItem_Click(object sender, EventArgs e)
    {
        var item = DataGridView6.SelectedRows[0].DataBoundItem;

        if (item is StockTakeDocument document)
        {
            // Differs from Edit by using the one-argument constructor and setting AddingItems to
            // true.
            NewStockControl = new StockCountControl(document)
            {
                Dock = DockStyle.Fill,
                AddingItems = true
            };

            await NewStockControl.LoadDataAsync();

            TableLayoutPanel1.Controls.Remove(TableLayoutPanel1.GetControlFromPosition(column: 1, row: 0));
            TableLayoutPanel1.Controls.Add(NewStockControl, column: 1, row: 0);
        }
        else if (item is StockDiscrepancyReport report)
        {
            MessageBox.Show("Not Implemented Yet!", "Galrirex Says:");
        }
    }

    private void ContextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Setting Cancel does not stop the method, so the visibility of the items below is still
        // updated.
        if (DataGridView6.DataSource is null || DataGridView6.SelectedRows.Count == 0)
        {
            e.Cancel = true;
        }

        // A reference check against the Reports list. Edit and Add Items are hidden for reports
        // and shown for every other source.
        if (DataGridView6.DataSource == Reports)
        {
            AddItemsMenuItem.Visible = false;
            EditMenuItem.Visible = false;
        }
        else
        {
            AddItemsMenuItem.Visible = true;
            EditMenuItem.Visible = true;
        }
    }

    public override async Task ReloadDataAsync()
    {
        // IsBusy is cleared when this method finishes, so further reloads are skipped while one
        // is running.
        if (IsBusy) return;
        IsBusy = true;
        try
        {
            // Progress runs 0, 30, 60, 65, 95 and then 99, so this method never sets Value to 100
            // itself.
            progressBar1.Value = 0;
            if (NewStockControl is not null) await NewStockControl.LoadDataAsync();
            progressBar1.Value += 30;
            List<StockTakeDocument> documents = [];

            // The MinValue to MaxValue range fetches every document for the company. A null result
            // is treated as an empty list, so Items is then cleared and left empty.
            var documentDtos = (await App.Get<IStocktakeDocumentRepository>()
                .GetManyAsync(DateTime.MinValue, DateTime.MaxValue, App.Settings.CompanyId))
                ?? new List<global::ZaldeTro.Dranerel.dto.Stocktaking.StockTakeDocumentDTO>();

            foreach (var d in documentDtos
                .Select(d => DtoBridge.ToEntity(d))) documents.Add(d);

            progressBar1.Value += 30;
            Items.Clear();
            foreach (var stock in documents) Items.Add(stock);

            progressBar1.Value += 5;
            List<StockDiscrepancyReport> reports = [];


            // A null result from RefreshAsync is treated as an empty array, which leaves Reports
            // empty.
            var reps = await App.Get<IStockDiscrepancyReportRepository>().RefreshAsync(App.Settings.CompanyId);
            foreach (var s in (reps ?? Array.Empty<global::ZaldeTro.Dranerel.dto.Stocktaking.StockDiscrepancyReportDTO>())
                .Select(d => DtoBridge.ToEntity(d))) reports.Add(s);

            progressBar1.Value += 30;
            Reports.Clear();
            foreach (var rep in reports) Reports.Add(rep);

            progressBar1.Value += 4;

            // Columns are rebuilt on each reload that shows the document list.
            if (DataGridView6.DataSource == Reports) return;
            // Items and Reports are both refilled before this point, so the data is fresh even
            // when the method returns early while reports are shown.
            DataGridView6.Columns.Clear();
            var stockIDColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "StockIDColumn",
                HeaderText = "ID",
                DataPropertyName = "ID"
            };

            var stockDateColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "StockDateColumn",
                HeaderText = "Stock Date",
                DataPropertyName = "StockDate"
            };

            var stockTotalCostColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "StockTotalCostColumn",
                HeaderText = "Total Cost",
                DataPropertyName = "TotalValueAtCost"
            };

            var stockTotalPriceColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "StockTotalPriceColumn",
                HeaderText = "Total Price ",
                DataPropertyName = "TotalValueAtSale"
            };

            // N2 shows two decimals with group separators for the current culture, so under en-US
            // 1234.5 shows as 1,234.50.
            stockTotalCostColumn.DefaultCellStyle.Format = "N2";
            stockTotalPriceColumn.DefaultCellStyle.Format = "N2";

            DataGridView6.Columns.AddRange(stockIDColumn, stockDateColumn, stockTotalCostColumn, stockTotalPriceColumn);
            // Binds Items only when the grid has no source yet, as on the first reload. A grid
            // already showing Items keeps the same reference.
            DataGridView6.DataSource ??= Items;
        }
        finally
        {
            // Runs even when a repository call throws, so IsBusy is cleared and later reloads
            // still run.
            IsBusy = false;
        }
    }

    /// <summary>
    /// Returns false and raises nothing when Equals reports the stored and new values as equal.
    /// Otherwise it stores the value first, so handlers that read the property see the new value.
    /// </summary>
    protected override bool SetProperty<T>(T value, ref T storage, string propertyName)
    {
        if (Equals(storage, value)) return false;
        storage = value;
        NotifyPropertyChanged(propertyName);
        return true;
    }

    /// <summary>
    /// When no name is passed, CallerMemberName fills in the calling member's name, so a property
    /// setter can call this with no argument.
    /// </summary>
    protected override void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public override event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Index 0 shows documents and index 1 shows reports. Any other index only reloads
    /// NewStockControl. Unlike ReloadDataAsync, this handler neither checks nor sets IsBusy, and it
    /// does not move the progress bar.
    /// </summary>
    private async void ToolStripComboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (NewStockControl is not null) await NewStockControl.LoadDataAsync();
        if (ToolStripComboBox1.SelectedIndex == 0)
        {
            List<StockTakeDocument> documents = [];

            var ds = (await App.Get<IStocktakeDocumentRepository>()
                .GetManyAsync(DateTime.MinValue, DateTime.MaxValue, App.Settings.CompanyId)) 
                ?? new List<global::ZaldeTro.Dranerel.dto.Stocktaking.StockTakeDocumentDTO>();

            foreach (var d in ds
                .Select(d => DtoBridge.ToEntity(d))) documents.Add(d);

            var docs = documents;

            Items.Clear();
            foreach (var stock in docs) Items.Add(stock);

            DataGridView6.Columns.Clear();
            var stockIDColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "StockIDColumn",
                HeaderText = "ID",
                DataPropertyName = "ID"
            };

            var stockDateColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "StockDateColumn",
                HeaderText = "Stock Date",
                DataPropertyName = "StockDate"
            };

            var stockTotalCostColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "StockTotalCostColumn",
                HeaderText = "Total Cost",
                DataPropertyName = "TotalValueAtCost"
            };

            var stockTotalPriceColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "StockTotalPriceColumn",
                HeaderText = "Total Price ",
                DataPropertyName = "TotalValueAtSale"
            };

            stockTotalCostColumn.DefaultCellStyle.Format = "N2";
            stockTotalPriceColumn.DefaultCellStyle.Format = "N2";

            DataGridView6.Columns.AddRange(stockIDColumn, stockDateColumn, stockTotalCostColumn, stockTotalPriceColumn);
            // Assigned outright rather than with ??=, so choosing this entry switches the grid
            // back from Reports to Items.
            DataGridView6.DataSource = Items;
        }
        else if (ToolStripComboBox1.SelectedIndex == 1)
        {
            List<StockDiscrepancyReport> reports = [];

            var reps = await App.Get<IStockDiscrepancyReportRepository>().RefreshAsync(App.Settings.CompanyId);
            foreach (var r in (reps ?? Array.Empty<global::ZaldeTro.Dranerel.dto.Stocktaking.StockDiscrepancyReportDTO>())
                .Select(d => DtoBridge.ToEntity(d))) reports.Add(r);

            Reports.Clear();

            foreach (var report in reports) Reports.Add(report);

            // With AutoGenerateColumns off, DataPropertyName alone ties each new column to a
            // property of StockDiscrepancyReport.
            DataGridView6.Columns.Clear();
            var reportIDColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "ReportIDColumn",
                HeaderText = "ID",
                DataPropertyName = "ID"
            };

            var reportDateColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "ReportDateColumn",
                HeaderText = "Report Date",
                DataPropertyName = "ReportDate"
            };

            var reportCostDifferentialColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "ReportCostDifferentialColumn",
                HeaderText = "Cost Differential",
                DataPropertyName = "NetDifferenceCost"
            };

            var reportPriceDifferentialColumn = new DataGridViewColumn
            {
                CellTemplate = new DataGridViewTextBoxCell(),
                Name = "ReportPriceDifferentialColumn",
                HeaderText = "Price Differential",
                DataPropertyName = "NetDifferenceSale"
            };

            reportCostDifferentialColumn.DefaultCellStyle.Format = "N2";
            reportPriceDifferentialColumn.DefaultCellStyle.Format = "N2";


            DataGridView6.Columns.AddRange(reportIDColumn, reportDateColumn, reportCostDifferentialColumn,
                reportPriceDifferentialColumn);
            // While Reports is bound, ReloadDataAsync returns before rebuilding columns, so these
            // report columns stay in place.
            DataGridView6.DataSource = Reports;
        }
    }
}
