using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MelveRo.Pages;

public partial class InventoryShelvesPage
{
    /// <summary>
    ///     Required designer variable.
    /// </summary>
    private IContainer components;

    internal Label Label4;
    internal Label Label3;
    internal Label Label2;
    internal Label Label1;
    internal ImageList ImageList1;
    internal TableLayoutPanel TableLayoutPanel2;
    internal DataGridView itmdgv;
    internal Label Label5;
    internal Label Label6;
    internal Label headerlabel;
    private ToolStrip toolStrip1;
    internal ToolTip ToolTip1;
    private ListBox LBXAllShelves;
    internal ContextMenuStrip ContextMenuStrip1;
    internal ToolStripMenuItem ViewMenuItem;
    internal ToolStripMenuItem PrintMenuItem1;
    internal ToolStripMenuItem EditMenuItem;
    internal ToolStripMenuItem DeleteMenuItem;
    private ToolStripMenuItem exportItemsToolStripMenuItem;
    private DataGridViewTextBoxColumn NameColumn;
    private DataGridViewTextBoxColumn BatchNoColumn;
    private DataGridViewTextBoxColumn ExpiryColumn;
    private DataGridViewTextBoxColumn QuantityColumn;
    private DataGridViewTextBoxColumn CostColumn;
    private DataGridViewTextBoxColumn PriceColumn;
    internal TableLayoutPanel tableLayoutPanel1;
    private PictureBox GotoLast;
    private PictureBox GotoNext;
    private PictureBox GotoPrevious;
    internal TextBox CurrentPageTextBox;
    private PictureBox GotoFirst;
    private Label TotalPagesLabel;
    private ToolStripButton toolStripButton5;

    /// <summary>
    ///     Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    ///     true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
            if (components is not null)
                components.Dispose();

        base.Dispose(disposing);
    }

    #region !Windows Form Designer generated code

    /// <summary>
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        Label4 = new Label();
        Label3 = new Label();
        Label2 = new Label();
        Label1 = new Label();
        ImageList1 = new ImageList(components);
        Label5 = new Label();
        Label6 = new Label();
        itmdgv = new DataGridView();
        NameColumn = new DataGridViewTextBoxColumn();
        BatchNoColumn = new DataGridViewTextBoxColumn();
        ExpiryColumn = new DataGridViewTextBoxColumn();
        QuantityColumn = new DataGridViewTextBoxColumn();
        CostColumn = new DataGridViewTextBoxColumn();
        PriceColumn = new DataGridViewTextBoxColumn();
        headerlabel = new Label();
        TableLayoutPanel2 = new TableLayoutPanel();
        LBXAllShelves = new ListBox();
        ContextMenuStrip1 = new ContextMenuStrip(components);
        ViewMenuItem = new ToolStripMenuItem();
        PrintMenuItem1 = new ToolStripMenuItem();
        EditMenuItem = new ToolStripMenuItem();
        DeleteMenuItem = new ToolStripMenuItem();
        exportItemsToolStripMenuItem = new ToolStripMenuItem();
        toolStrip1 = new ToolStrip();
        toolStripButton5 = new ToolStripButton();
        ToolTip1 = new ToolTip(components);
        tableLayoutPanel1 = new TableLayoutPanel();
        GotoLast = new PictureBox();
        GotoNext = new PictureBox();
        GotoPrevious = new PictureBox();
        CurrentPageTextBox = new TextBox();
        GotoFirst = new PictureBox();
        TotalPagesLabel = new Label();
        ((ISupportInitialize)itmdgv).BeginInit();
        TableLayoutPanel2.SuspendLayout();
        ContextMenuStrip1.SuspendLayout();
        toolStrip1.SuspendLayout();
        tableLayoutPanel1.SuspendLayout();
        ((ISupportInitialize)GotoLast).BeginInit();
        ((ISupportInitialize)GotoNext).BeginInit();
        ((ISupportInitialize)GotoPrevious).BeginInit();
        ((ISupportInitialize)GotoFirst).BeginInit();
        SuspendLayout();
        // 
        // Label4
        // 
        Label4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        Label4.AutoSize = true;
        Label4.Font = new Font("Gadugi", 10.25F, FontStyle.Bold);
        Label4.ForeColor = Color.White;
        Label4.Location = new Point(255, 625);
        Label4.Margin = new Padding(5, 0, 5, 0);
        Label4.Name = "Label4";
        Label4.Size = new Size(45, 21);
        Label4.TabIndex = 87;
        Label4.Text = "0.00";
        // 
        // Label3
        // 
        Label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        Label3.AutoSize = true;
        Label3.Font = new Font("Gadugi", 9F);
        Label3.ForeColor = Color.White;
        Label3.Location = new Point(728, 600);
        Label3.Margin = new Padding(5, 0, 5, 0);
        Label3.Name = "Label3";
        Label3.Size = new Size(118, 19);
        Label3.TabIndex = 86;
        Label3.Text = "Average Markup";
        // 
        // Label2
        // 
        Label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        Label2.AutoSize = true;
        Label2.Font = new Font("Gadugi", 9F);
        Label2.ForeColor = Color.White;
        Label2.Location = new Point(72, 596);
        Label2.Margin = new Padding(5, 0, 5, 0);
        Label2.Name = "Label2";
        Label2.Size = new Size(131, 19);
        Label2.TabIndex = 85;
        Label2.Text = "Total value at Sale";
        // 
        // Label1
        // 
        Label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        Label1.AutoSize = true;
        Label1.Font = new Font("Gadugi", 9F);
        Label1.ForeColor = Color.White;
        Label1.Location = new Point(73, 628);
        Label1.Margin = new Padding(5, 0, 5, 0);
        Label1.Name = "Label1";
        Label1.Size = new Size(130, 19);
        Label1.TabIndex = 84;
        Label1.Text = "Total value at cost";
        // 
        // ImageList1
        // 
        ImageList1.ColorDepth = ColorDepth.Depth8Bit;
        ImageList1.ImageSize = new Size(16, 16);
        ImageList1.TransparentColor = Color.Transparent;
        // 
        // Label5
        // 
        Label5.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        Label5.AutoSize = true;
        Label5.Font = new Font("Gadugi", 10.25F, FontStyle.Bold);
        Label5.ForeColor = Color.White;
        Label5.Location = new Point(255, 593);
        Label5.Margin = new Padding(5, 0, 5, 0);
        Label5.Name = "Label5";
        Label5.Size = new Size(45, 21);
        Label5.TabIndex = 88;
        Label5.Text = "0.00";
        // 
        // Label6
        // 
        Label6.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        Label6.AutoSize = true;
        Label6.Font = new Font("Gadugi", 10.25F, FontStyle.Bold);
        Label6.ForeColor = Color.White;
        Label6.Location = new Point(845, 600);
        Label6.Margin = new Padding(5, 0, 5, 0);
        Label6.Name = "Label6";
        Label6.Size = new Size(45, 21);
        Label6.TabIndex = 89;
        Label6.Text = "0.00";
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
        itmdgv.Columns.AddRange(new DataGridViewColumn[]
        {
            NameColumn,
            BatchNoColumn,
            ExpiryColumn,
            QuantityColumn,
            CostColumn,
            PriceColumn
        });
        TableLayoutPanel2.SetColumnSpan(itmdgv, 2);
        itmdgv.Dock = DockStyle.Fill;
        itmdgv.Location = new Point(187, 4);
        itmdgv.Margin = new Padding(5, 4, 5, 4);
        itmdgv.Name = "itmdgv";
        itmdgv.ReadOnly = true;
        itmdgv.RowHeadersVisible = false;
        itmdgv.RowHeadersWidth = 51;
        itmdgv.RowTemplate.Height = 25;
        itmdgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        itmdgv.Size = new Size(720, 456);
        itmdgv.TabIndex = 3;
        // 
        // NameColumn
        // 
        NameColumn.DataPropertyName = "Name";
        NameColumn.FillWeight = 150F;
        NameColumn.HeaderText = "Name";
        NameColumn.MinimumWidth = 6;
        NameColumn.Name = "NameColumn";
        NameColumn.ReadOnly = true;
        // 
        // BatchNoColumn
        // 
        BatchNoColumn.DataPropertyName = "BatchNo";
        BatchNoColumn.HeaderText = "Batch No";
        BatchNoColumn.MinimumWidth = 6;
        BatchNoColumn.Name = "BatchNoColumn";
        BatchNoColumn.ReadOnly = true;
        // 
        // ExpiryColumn
        // 
        ExpiryColumn.DataPropertyName = "ExpiryDate";
        ExpiryColumn.HeaderText = "Exp Date";
        ExpiryColumn.MinimumWidth = 6;
        ExpiryColumn.Name = "ExpiryColumn";
        ExpiryColumn.ReadOnly = true;
        // 
        // QuantityColumn
        // 
        QuantityColumn.DataPropertyName = "QuantityOnHand";
        QuantityColumn.HeaderText = "Quantity";
        QuantityColumn.MinimumWidth = 6;
        QuantityColumn.Name = "QuantityColumn";
        QuantityColumn.ReadOnly = true;
        // 
        // CostColumn
        // 
        CostColumn.DataPropertyName = "UnitCost";
        CostColumn.HeaderText = "Cost";
        CostColumn.MinimumWidth = 6;
        CostColumn.Name = "CostColumn";
        CostColumn.ReadOnly = true;
        // 
        // PriceColumn
        // 
        PriceColumn.DataPropertyName = "UnitPrice";
        PriceColumn.HeaderText = "Price";
        PriceColumn.MinimumWidth = 6;
        PriceColumn.Name = "PriceColumn";
        PriceColumn.ReadOnly = true;
        // 
        // headerlabel
        // 
        headerlabel.AutoSize = true;
        headerlabel.Font = new Font("Gadugi", 24F);
        headerlabel.ForeColor = Color.White;
        headerlabel.Location = new Point(16, 65);
        headerlabel.Margin = new Padding(5, 0, 5, 0);
        headerlabel.Name = "headerlabel";
        headerlabel.Size = new Size(330, 47);
        headerlabel.TabIndex = 82;
        headerlabel.Text = "Inventory Shelves";
        // 
        // TableLayoutPanel2
        // 
        TableLayoutPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        TableLayoutPanel2.ColumnCount = 3;
        TableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
        TableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
        TableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
        TableLayoutPanel2.Controls.Add(LBXAllShelves, 0, 0);
        TableLayoutPanel2.Controls.Add(itmdgv, 1, 0);
        TableLayoutPanel2.Location = new Point(16, 123);
        TableLayoutPanel2.Margin = new Padding(5, 4, 5, 4);
        TableLayoutPanel2.Name = "TableLayoutPanel2";
        TableLayoutPanel2.RowCount = 1;
        TableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        TableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 464F));
        TableLayoutPanel2.Size = new Size(912, 464);
        TableLayoutPanel2.TabIndex = 83;
        // 
        // LBXAllShelves
        // 
        LBXAllShelves.ContextMenuStrip = ContextMenuStrip1;
        LBXAllShelves.Dock = DockStyle.Fill;
        LBXAllShelves.FormattingEnabled = true;
        LBXAllShelves.Location = new Point(3, 4);
        LBXAllShelves.Margin = new Padding(3, 4, 3, 4);
        LBXAllShelves.Name = "LBXAllShelves";
        LBXAllShelves.Size = new Size(176, 456);
        LBXAllShelves.TabIndex = 5;
        LBXAllShelves.SelectedIndexChanged += LBXAllShelves_SelectedIndexChanged;
        // 
        // ContextMenuStrip1
        // 
        ContextMenuStrip1.ImageScalingSize = new Size(20, 20);
        ContextMenuStrip1.Items.AddRange(new ToolStripItem[]
        {
            ViewMenuItem, PrintMenuItem1, EditMenuItem, DeleteMenuItem, exportItemsToolStripMenuItem
        });
        ContextMenuStrip1.Name = "ContextMenuStrip1";
        ContextMenuStrip1.Size = new Size(166, 134);
        // 
        // ViewMenuItem
        // 
        ViewMenuItem.Image = Properties.Resources.View_16x;
        ViewMenuItem.Name = "ViewMenuItem";
        ViewMenuItem.Size = new Size(165, 26);
        ViewMenuItem.Text = "View";
        // 
        // PrintMenuItem1
        // 
        PrintMenuItem1.Image = Properties.Resources.Print_16x;
        PrintMenuItem1.Name = "PrintMenuItem1";
        PrintMenuItem1.Size = new Size(165, 26);
        PrintMenuItem1.Text = "Print Items";
        // 
        // EditMenuItem
        // 
        EditMenuItem.Image = Properties.Resources.Edit_16x;
        EditMenuItem.Name = "EditMenuItem";
        EditMenuItem.Size = new Size(165, 26);
        EditMenuItem.Text = "Edit";
        // 
        // DeleteMenuItem
        // 
        DeleteMenuItem.Image = Properties.Resources.Cancel_7x_16x;
        DeleteMenuItem.Name = "DeleteMenuItem";
        DeleteMenuItem.Size = new Size(165, 26);
        DeleteMenuItem.Text = "Delete";
        // 
        // exportItemsToolStripMenuItem
        // 
        exportItemsToolStripMenuItem.Image = Properties.Resources.Export_16x;
        exportItemsToolStripMenuItem.Name = "exportItemsToolStripMenuItem";
        exportItemsToolStripMenuItem.Size = new Size(165, 26);
        exportItemsToolStripMenuItem.Text = "Export Items";
        // 
        // toolStrip1
        // 
        toolStrip1.ImageScalingSize = new Size(20, 20);
        toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButton5 });
        toolStrip1.Location = new Point(0, 0);
        toolStrip1.Name = "toolStrip1";
        toolStrip1.Padding = new Padding(0, 35, 1, 0);
        toolStrip1.Size = new Size(933, 62);
        toolStrip1.TabIndex = 91;
        toolStrip1.Text = "toolStrip1";
        // 
        // toolStripButton5
        // 
        toolStripButton5.DisplayStyle = ToolStripItemDisplayStyle.Image;
        toolStripButton5.Image = Properties.Resources.Print_16x;
        toolStripButton5.ImageTransparentColor = Color.Magenta;
        toolStripButton5.Name = "toolStripButton5";
        toolStripButton5.Size = new Size(29, 24);
        toolStripButton5.Text = "toolStripButton5";
        toolStripButton5.Click += PrintAllItemsButton_Click;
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
        tableLayoutPanel1.Location = new Point(406, 600);
        tableLayoutPanel1.Margin = new Padding(5, 4, 5, 4);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 1;
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel1.Size = new Size(312, 31);
        tableLayoutPanel1.TabIndex = 96;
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
        // InventoryShelvesPage
        // 
        AutoScaleDimensions = new SizeF(8F, 20F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(tableLayoutPanel1);
        Controls.Add(Label4);
        Controls.Add(Label3);
        Controls.Add(Label2);
        Controls.Add(Label1);
        Controls.Add(Label5);
        Controls.Add(Label6);
        Controls.Add(headerlabel);
        Controls.Add(TableLayoutPanel2);
        Controls.Add(toolStrip1);
        Margin = new Padding(3, 4, 3, 4);
        Name = "InventoryShelvesPage";
        Size = new Size(933, 652);
        ((ISupportInitialize)itmdgv).EndInit();
        TableLayoutPanel2.ResumeLayout(false);
        ContextMenuStrip1.ResumeLayout(false);
        toolStrip1.ResumeLayout(false);
        toolStrip1.PerformLayout();
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ((ISupportInitialize)GotoLast).EndInit();
        ((ISupportInitialize)GotoNext).EndInit();
        ((ISupportInitialize)GotoPrevious).EndInit();
        ((ISupportInitialize)GotoFirst).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
