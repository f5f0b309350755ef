/*
 * Shows one cash account's history in a read-only grid, one page at a time, for the date range set
 * in two date pickers. Every load goes through CashAccountRepository.GetHistory with the account
 * ID, both dates, PageNumber and PageSize. A first-page load also recomputes TotalPages, and the
 * page buttons then move within 1 to TotalPages. A timer started by the constructor runs the first
 * load. Each load sets IsBusy around its await and reports progress to the progress bar.
 */
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;
using ZaldeTro.Dranerel.Transactions;
using MelveRo.NonUI_Classes;
using static MelveRo.NonUI_Classes.IFensatixPage;

namespace MelveRo.Controls;

public class ViewCashAccountControl : IFensatixPage, ISupportPaging
{
    public CashAccount Account { get; set; }
    public int PageSize { get; set; }
    public int PageNumber { get; set; }
    /// <summary>
    /// Decimal because it holds Math.Ceiling of a decimal quotient; GotoLast_Click converts it to
    /// int, and that conversion is exact because Ceiling leaves a whole value.
    /// </summary>
    public decimal TotalPages { get; set; }
    readonly DateTimePicker FromDatePicker;
    readonly DateTimePicker ToDatePicker;
    readonly ToolStripLabel DateLabel2;
    /// <summary>
    /// Runs the first-page load from the message loop, after the constructor has returned, rather
    /// than from inside the constructor.
    /// </summary>
    System.Windows.Forms.Timer timer1;

    public ViewCashAccountControl(CashAccount account)
    {
        Account = account;
        PageSize = 30;
        // The start date defaults to one month before today. The end picker keeps DateTimePicker's
        // default value, the current date and time.
        FromDatePicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Value = DateTime.Today.AddMonths(-1), Width = 110 };
        ToDatePicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
        DateLabel2 = new ToolStripLabel("End Date");
        timer1 = new System.Windows.Forms.Timer { Interval = 100 };
        timer1.Tick += Load_ItemHistory;
        InitializeComponent();
        // Must come after InitializeComponent: ToolStrip2 is created there, so referencing it
        // earlier would throw. The pickers and end label are appended after the Refresh button and
        // the "Start Date" label.
        ToolStrip2.Items.AddRange(new ToolStripItem[] { new ToolStripControlHost(FromDatePicker), DateLabel2, new ToolStripControlHost(ToDatePicker) });
        ItemNameLabel.Text = account.Name;
        timer1.Start();
    }

    /// <summary>
    /// Stops the timer only after the awaited load completes.
    /// </summary>
    async void Load_ItemHistory(object sender, EventArgs e)
    {
        await GotoFirstPageAsync();
        timer1.Stop();
    }

    public async Task GotoPageAsync(int newPageNumber)
    {
        // Out-of-range requests are ignored, so Previous on page 1 and Next on the last page do
        // nothing. Until a first-page load sets TotalPages, every request is ignored.
        if (newPageNumber >= 1 && newPageNumber <= TotalPages)
        {
            IsBusy = true;
            PageNumber = newPageNumber;

            // A new Progress<int> captures the UI context, so progressBar1 is updated on the UI
            // thread while the repository reports progress.
            itmdgv.DataSource = await App.Get<CashAccountRepository>()
                .GetHistory(Account.ID, FromDatePicker.Value, ToDatePicker.Value, PageNumber, PageSize, new Progress<int>(value => progressBar1.Value = value));

            CurrentPageTextBox.Text = PageNumber.ToString();

            IsBusy = false;
        }
    }

    /// <summary>
    /// Always fetches page 1 and rebuilds the page count from it, so it is the load that must run
    /// before GotoPageAsync will accept any page.
    /// </summary>
    public async Task GotoFirstPageAsync()
    {
        IsBusy = true;

        PageNumber = 1;

        var result = await App.Get<CashAccountRepository>()
            .GetHistory(Account.ID, FromDatePicker.Value, ToDatePicker.Value, PageNumber, PageSize, new Progress<int>(value => progressBar1.Value = value));
        if (result.Rows.Count > 0)
        {
            // The first row's sno value is taken as the total row count for the whole date range,
            // not just this page.
            decimal itemCount = Convert.ToDecimal(result.Rows[0]["sno"]);
            
            // Decimal division keeps the remainder so Ceiling counts a partial last page, e.g. 45
            // rows / 20 = 2.25, giving 3 pages.
            var totalPages_ = itemCount / PageSize;
            TotalPages = Math.Ceiling(totalPages_);
        }
        else
        {
            // An empty result still reports one page, so the label reads "of 1" and page 1 stays
            // within GotoPageAsync's range check.
            TotalPages = 1;
        }
        TotalPagesLabel.Text = "of " + TotalPages;
        CurrentPageTextBox.Text = PageNumber.ToString();

        itmdgv.DataSource = result;

        IsBusy = false;
    }

    async void GotoNext_Click(object sender, EventArgs e) => await GotoPageAsync(PageNumber + 1);
    async void GotoPrevious_Click(object sender, EventArgs e) => await GotoPageAsync(PageNumber - 1);
    /// <summary>
    /// With TotalPages at 3 this requests page 3, which passes the range check.
    /// </summary>
    async void GotoLast_Click(object sender, EventArgs e) => await GotoPageAsync(Convert.ToInt32(TotalPages));
    /// <summary>
    /// Does the same work as GotoFirstPageAsync inline, so First also recounts pages for the
    /// current dates.
    /// </summary>
    async void GotoFirst_Click(object sender, EventArgs e)
    {
        IsBusy = true;

        PageNumber = 1;

        var result = await App.Get<CashAccountRepository>()
            .GetHistory(Account.ID, FromDatePicker.Value, ToDatePicker.Value, PageNumber, PageSize, new Progress<int>(value => progressBar1.Value = value));
        
        if (result.Rows.Count > 0)
        {
            decimal itemCount = Convert.ToDecimal(result.Rows[0]["sno"]);

            var totalPages_ = itemCount / PageSize;
            // Keep this page count in step with GotoFirstPageAsync.
            TotalPages = Math.Ceiling(totalPages_);
        }
        else
        {
            TotalPages = 1;
        }

        TotalPagesLabel.Text = "of " + TotalPages;
        CurrentPageTextBox.Text = PageNumber.ToString();

        itmdgv.DataSource = result;

        IsBusy = false;
    }

    /// <summary>
    /// Refresh reloads from page 1 so that changed dates also recount the pages.
    /// </summary>
    async void RefreshToolStripButton_Click(object sender, EventArgs e) => await GotoFirstPageAsync();

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            // Disposes the designer container, if one exists, before the base control.
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the grid, toolbar, progress bar and paging row, and wires the Refresh
    /// button and the four navigation PictureBoxes to their click handlers.
    /// </summary>
    void InitializeComponent()
    {
        RefreshToolStripButton = new();
        TableLayoutPanel2 = new();
        itmdgv = new();
        tableLayoutPanel1 = new();
        GotoLast = new();
        GotoNext = new();
        GotoPrevious = new();
        CurrentPageTextBox = new();
        GotoFirst = new();
        TotalPagesLabel = new();
        progressBar1 = new();
        ToolStrip2 = new();
        ToolStripSeparator3 = new();
        ToolStripLabel2 = new();
        ItemNameLabel = new();
        TableLayoutPanel2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)itmdgv).BeginInit();
        tableLayoutPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)GotoLast).BeginInit();
        ((System.ComponentModel.ISupportInitialize)GotoNext).BeginInit();
        ((System.ComponentModel.ISupportInitialize)GotoPrevious).BeginInit();
        ((System.ComponentModel.ISupportInitialize)GotoFirst).BeginInit();
        ToolStrip2.SuspendLayout();
        SuspendLayout();
        // 
        // RefreshToolStripButton
        // 
        RefreshToolStripButton.Image = (Image)MelveRo.Properties.Resources.Refresh_greyThin_16x;
        RefreshToolStripButton.ImageTransparentColor = Color.Magenta;
        RefreshToolStripButton.Name = "RefreshToolStripButton";
        RefreshToolStripButton.Padding = new Padding(10, 0, 10, 0);
        RefreshToolStripButton.Size = new Size(102, 24);
        RefreshToolStripButton.Text = "Refresh";
        RefreshToolStripButton.ToolTipText = "Refresh";
        RefreshToolStripButton.Click += RefreshToolStripButton_Click;
        // 
        // TableLayoutPanel2
        // 
        TableLayoutPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        TableLayoutPanel2.ColumnCount = 1;
        TableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 649F));
        TableLayoutPanel2.Controls.Add(itmdgv, 0, 0);
        TableLayoutPanel2.Location = new Point(61, 94);
        TableLayoutPanel2.Margin = new Padding(5, 4, 5, 4);
        TableLayoutPanel2.Name = "TableLayoutPanel2";
        TableLayoutPanel2.RowCount = 1;
        TableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 9.180327F));
        TableLayoutPanel2.Size = new Size(874, 647);
        TableLayoutPanel2.TabIndex = 125;
        // 
        // itmdgv
        // 
        itmdgv.AllowUserToAddRows = false;
        itmdgv.AllowUserToDeleteRows = false;
        itmdgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        itmdgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
        itmdgv.BackgroundColor = Color.CornflowerBlue;
        itmdgv.BorderStyle = BorderStyle.None;
        itmdgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        DataGridViewCellStyle dataGridViewCellStyle2 = new();
        dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle2.BackColor = SystemColors.Window;
        dataGridViewCellStyle2.Font = new Font("Segoe UI", 9F);
        dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
        dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
        dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
        dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
        itmdgv.DefaultCellStyle = dataGridViewCellStyle2;
        itmdgv.Dock = DockStyle.Fill;
        itmdgv.Location = new Point(5, 4);
        itmdgv.Margin = new Padding(5, 4, 5, 4);
        itmdgv.Name = "itmdgv";
        itmdgv.ReadOnly = true;
        itmdgv.RowHeadersVisible = false;
        itmdgv.RowHeadersWidth = 51;
        itmdgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        itmdgv.Size = new Size(864, 639);
        itmdgv.TabIndex = 3;
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        tableLayoutPanel1.ColumnCount = 6;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
        tableLayoutPanel1.Controls.Add(GotoLast, 5, 0);
        tableLayoutPanel1.Controls.Add(GotoNext, 4, 0);
        tableLayoutPanel1.Controls.Add(GotoPrevious, 1, 0);
        tableLayoutPanel1.Controls.Add(CurrentPageTextBox, 2, 0);
        tableLayoutPanel1.Controls.Add(GotoFirst, 0, 0);
        tableLayoutPanel1.Controls.Add(TotalPagesLabel, 3, 0);
        tableLayoutPanel1.Location = new Point(618, 748);
        tableLayoutPanel1.Margin = new Padding(5, 4, 5, 4);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 1;
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel1.Size = new Size(312, 31);
        tableLayoutPanel1.TabIndex = 127;
        // 
        // GotoLast
        // 
        GotoLast.Dock = DockStyle.Fill;
        GotoLast.Image = Properties.Resources.GoToLast_16x;
        GotoLast.Location = new Point(265, 4);
        GotoLast.Margin = new Padding(3, 4, 3, 4);
        GotoLast.Name = "GotoLast";
        GotoLast.Size = new Size(44, 23);
        GotoLast.TabIndex = 11;
        GotoLast.TabStop = false;
        GotoLast.Click += GotoLast_Click;
        // 
        // GotoNext
        // 
        GotoNext.Dock = DockStyle.Fill;
        GotoNext.Image = Properties.Resources.Next_16x;
        GotoNext.Location = new Point(219, 4);
        GotoNext.Margin = new Padding(3, 4, 3, 4);
        GotoNext.Name = "GotoNext";
        GotoNext.Size = new Size(40, 23);
        GotoNext.TabIndex = 10;
        GotoNext.TabStop = false;
        GotoNext.Click += GotoNext_Click;
        // 
        // GotoPrevious
        // 
        GotoPrevious.Dock = DockStyle.Fill;
        GotoPrevious.Image = Properties.Resources.Previous_16x;
        GotoPrevious.Location = new Point(49, 4);
        GotoPrevious.Margin = new Padding(3, 4, 3, 4);
        GotoPrevious.Name = "GotoPrevious";
        GotoPrevious.Size = new Size(40, 23);
        GotoPrevious.TabIndex = 9;
        GotoPrevious.TabStop = false;
        GotoPrevious.Click += GotoPrevious_Click;
        // 
        // CurrentPageTextBox
        // 
        CurrentPageTextBox.BorderStyle = BorderStyle.None;
        CurrentPageTextBox.Dock = DockStyle.Fill;
        CurrentPageTextBox.Enabled = false;
        CurrentPageTextBox.Font = new Font("Microsoft Sans Serif", 10F);
        CurrentPageTextBox.Location = new Point(92, 4);
        CurrentPageTextBox.Margin = new Padding(0, 4, 0, 0);
        CurrentPageTextBox.Name = "CurrentPageTextBox";
        CurrentPageTextBox.Size = new Size(46, 19);
        CurrentPageTextBox.TabIndex = 6;
        // 
        // GotoFirst
        // 
        GotoFirst.Dock = DockStyle.Fill;
        GotoFirst.Image = Properties.Resources.GoToFirst_16x;
        GotoFirst.Location = new Point(3, 4);
        GotoFirst.Margin = new Padding(3, 4, 3, 4);
        GotoFirst.Name = "GotoFirst";
        GotoFirst.Size = new Size(40, 23);
        GotoFirst.TabIndex = 8;
        GotoFirst.TabStop = false;
        GotoFirst.Click += GotoFirst_Click;
        // 
        // TotalPagesLabel
        // 
        TotalPagesLabel.AutoSize = true;
        TotalPagesLabel.Dock = DockStyle.Fill;
        TotalPagesLabel.Font = new Font("Segoe UI", 10F);
        TotalPagesLabel.Location = new Point(141, 0);
        TotalPagesLabel.Name = "TotalPagesLabel";
        TotalPagesLabel.Size = new Size(72, 31);
        TotalPagesLabel.TabIndex = 12;
        TotalPagesLabel.Text = "of 1";
        // 
        // progressBar1
        // 
        progressBar1.Dock = DockStyle.Top;
        progressBar1.Location = new Point(0, 27);
        progressBar1.Margin = new Padding(3, 4, 3, 4);
        progressBar1.Name = "progressBar1";
        progressBar1.Size = new Size(1000, 7);
        progressBar1.Style = ProgressBarStyle.Continuous;
        progressBar1.TabIndex = 126;
        // 
        // ToolStrip2
        // 
        ToolStrip2.ImageScalingSize = new Size(20, 20);
        ToolStrip2.Items.AddRange(new ToolStripItem[] { ToolStripSeparator3, RefreshToolStripButton, ToolStripLabel2 });
        ToolStrip2.Location = new Point(0, 0);
        ToolStrip2.Name = "ToolStrip2";
        ToolStrip2.Size = new Size(1000, 27);
        ToolStrip2.TabIndex = 128;
        ToolStrip2.Text = "ToolStrip2";
        // 
        // ToolStripSeparator3
        // 
        ToolStripSeparator3.Name = "ToolStripSeparator3";
        ToolStripSeparator3.Size = new Size(6, 27);
        // 
        // ToolStripLabel2
        // 
        ToolStripLabel2.Name = "ToolStripLabel2";
        ToolStripLabel2.Size = new Size(76, 24);
        ToolStripLabel2.Text = "Start Date";
        // 
        // ItemNameLabel
        // 
        ItemNameLabel.AutoSize = true;
        ItemNameLabel.Font = new Font("Segoe UI", 18F, FontStyle.Bold);

        ItemNameLabel.Location = new Point(25, 42);
        ItemNameLabel.Name = "ItemNameLabel";
        ItemNameLabel.Size = new Size(101, 41);
        ItemNameLabel.TabIndex = 101;
        ItemNameLabel.Text = "Name";
        // 
        // ViewCashAccountControl
        // 
        AutoScaleDimensions = new SizeF(8F, 20F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.RoyalBlue;
        Controls.Add(TableLayoutPanel2);
        Controls.Add(tableLayoutPanel1);
        Controls.Add(progressBar1);
        Controls.Add(ToolStrip2);
        Controls.Add(ItemNameLabel);

        Name = "ViewCashAccountControl";
        Size = new Size(1000, 787);
        TableLayoutPanel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)itmdgv).EndInit();
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)GotoLast).EndInit();
        ((System.ComponentModel.ISupportInitialize)GotoNext).EndInit();
        ((System.ComponentModel.ISupportInitialize)GotoPrevious).EndInit();
        ((System.ComponentModel.ISupportInitialize)GotoFirst).EndInit();
        ToolStrip2.ResumeLayout(false);
        ToolStrip2.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    System.ComponentModel.IContainer components;
    internal ToolStripButton RefreshToolStripButton;
    internal TableLayoutPanel TableLayoutPanel2;
    /// <summary>
    /// Its DataSource is replaced by each load with the DataTable-like result whose rows are read
    /// by index and column name.
    /// </summary>
    internal DataGridView itmdgv;
    internal TableLayoutPanel tableLayoutPanel1;
    PictureBox GotoLast;
    PictureBox GotoNext;
    PictureBox GotoPrevious;
    internal TextBox CurrentPageTextBox;
    PictureBox GotoFirst;
    Label TotalPagesLabel;
    ProgressBar progressBar1;
    internal ToolStrip ToolStrip2;
    internal ToolStripSeparator ToolStripSeparator3;
    internal ToolStripLabel ToolStripLabel2;
    Label ItemNameLabel;
}
