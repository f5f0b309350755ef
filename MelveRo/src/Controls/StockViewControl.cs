/*
 * Displays one stock-taking document inside a Windows Forms user control and lets the user act on
 * it. The constructor copies the document's header values into labels and binds two grids to empty
 * binding lists. The Load handler then fills those lists with wrappers around the document's items
 * and participants. Command buttons use repositories resolved through App.Get to reset or
 * overwrite the current location's inventory balances, or to generate a discrepancy report shown
 * in a new window. Printing runs through PrintDocument1: BeginPrint resets the page counters, and
 * each PrintPage call draws the header on page one, then item rows resumed from the previous page,
 * then the total.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.Stocktaking;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MelveRo.DataAccess;
using Screen = System.Windows.Forms.Screen;


namespace MelveRo.Controls
{
    /// <summary>
    /// The designer attribute ties this class to the Windows Forms designer, which owns
    /// InitializeComponent and the control fields it creates.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class StockViewControl : UserControl
    {
        private int mRow;

        /// <summary>
        /// The document being shown; set once in the constructor. Printing reads items and totals
        /// straight from it rather than from the grids, so edits to the grid wrappers would not
        /// reach the printout.
        /// </summary>
        public StockTakeDocument StockDocument;

        //UserControl overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            // Dispose frees the designer's component container only on an explicit dispose. The
            // finally block makes sure the base class is disposed even if that step throws.
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        internal TableLayoutPanel TableLayoutPanel1;
        internal TableLayoutPanel CommandsPanel;
        internal DataGridView ItemsDataGridView;
        internal Panel BasicInfoPanel;
        internal DataGridView ParticipantsDataGridView;
        internal Label TotalPriceLabel;
        internal Label Label11;
        internal Label TotalCostLabel;
        internal Label Label9;
        internal Label CreatedByLabel;
        internal Label Label7;
        internal Label DocDateLabel;
        internal Label Label5;
        internal Label StockDateLabel;
        internal Label Label3;
        internal Label IDNoLabel;
        internal Label Label1;
        internal Button NewReportButton;
        internal Button UpdateQuantitiesButton;
        internal Button EditButton;
        internal Button ResetQuantitiesButton;
        internal Button DeleteButton;
        internal PrintDialog PrintDialog1;
        internal PrintDocument PrintDocument1;
        internal PrintPreviewDialog PrintPreviewDialog1;
        internal Button PrintButton;
        /// <summary>
        /// Tells PrintPage to draw the column header row before the next item row. It starts true,
        /// is cleared after the first header, and is set again whenever a page overflows.
        /// </summary>
        private bool newpage = true;
        /// <summary>
        /// One-based number of the page being drawn. Page 1 gets the company header, and on wide
        /// paper the number is printed in the top-left corner.
        /// </summary>
        private int mPageNumber = 1;

        /// <summary>
        /// One-based serial of the next item to print. It persists across PrintPage calls, so a new
        /// page resumes at item index serialno - 1.
        /// </summary>
        private int serialno = 1;


        /// <summary>
        /// Both binding lists are bound to their grids in the constructor while still empty. Rows
        /// appear in the grids as the Load handler adds wrappers, because BindingList raises change
        /// notifications on Add.
        /// </summary>
        public BindingList<BindableStockItem> Items = new BindingList<BindableStockItem>();
        public BindingList<BindableParticipant> Participants = new BindingList<BindableParticipant>();

        /// <summary>
        /// InitializeComponent must run first, because the grids and labels used below are only
        /// created there. The labels take their values from the document once and are not refreshed
        /// later.
        /// </summary>
        public StockViewControl(StockTakeDocument stockTakeDoc)
        {
            InitializeComponent();
            StockDocument = stockTakeDoc;
            ParticipantsDataGridView.DataSource = Participants;
            ItemsDataGridView.DataSource = Items;

            // All six labels are filled from the document before the control is shown. Any later
            // change to StockDocument is not reflected in them.
            IDNoLabel.Text = StockDocument.ID.ToString();
            StockDateLabel.Text = stockTakeDoc.StockDate.ToLongDateString();
            DocDateLabel.Text = stockTakeDoc.DocumentDate.ToLongDateString();
            CreatedByLabel.Text = stockTakeDoc.CreatedBy.Name;
            TotalCostLabel.Text = stockTakeDoc.TotalValueAtCost.ToString();
            TotalPriceLabel.Text = stockTakeDoc.TotalValueAtSale.ToString();
            
        }

        /// <summary>
        /// Wraps each stock item and participant of the document in its bindable type and appends
        /// it to the bound lists. If Load fires a second time, duplicate rows are added, since the
        /// lists are never cleared here.
        /// </summary>
        private void StockViewControl_Load(object sender, EventArgs e)
        {
            foreach (StockItem item in StockDocument.Items)
            {
                Items.Add(new(item));
            }

            foreach (var participant in StockDocument.Participants)
            {
                Participants.Add(new(participant));
            }
        }

        /// <summary>
        /// After an OK confirmation, asks the repository to reset balances for the session's
        /// current location; the stock document itself plays no part in this call. Cancel does
        /// nothing.
        /// </summary>
        private async void ResetQuantitiesButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Sure?", "Galrirex Says:", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {

                var serviceResult = await App.Get<IStocktakeDocumentRepository>().ResetInventoryLocationBalancesAsync(ActivitySession.CurrentSession.Location.ID);
                // The pattern "is true" treats any status other than true as failure, so only an
                // explicit success shows the success message.
                if (serviceResult.Status is true)
                {
                    MessageBox.Show("Success!", "Galrirex Says:");
                }
                else
                {
                    MessageBox.Show("failed, try again!", "Galrirex Says:");
                }
            }

        }

        /// <summary>
        /// After confirmation, sends both this document's ID and the current session location's ID
        /// to the repository, which applies the counted balances to that location. The outcome is
        /// reported the same way as the reset.
        /// </summary>
        private async void UpdateInventoryBalancesButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Sure?", "Galrirex Says:", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                
                // The location comes from ActivitySession.CurrentSession, not from the document.
                // The balances are therefore written to whichever location the session currently
                // holds.
                var serviceResult = await App.Get<IStocktakeDocumentRepository>().ApplyStockBalancesToInventoryLocationAsync(StockDocument.ID, ActivitySession.CurrentSession.Location.ID);
                if (serviceResult.Status is true)
                {
                    MessageBox.Show("Success!", "Galrirex Says:");
                }
                else
                {
                    MessageBox.Show("failed, try again!", "Galrirex Says:");
                }
            }
        }

        /// <summary>
        /// Converts the document to a DTO, has the repository generate a new discrepancy report
        /// from it, and converts the result back to an entity. The report is then hosted in a
        /// StockReportControl inside a new window.
        /// </summary>
        private async void NewReportButton_Click(object sender, EventArgs e)
        {
            StockDiscrepancyReport report =
                DtoBridge.ToEntity(await App.Get<IStockDiscrepancyReportRepository>()
                .GenerateNewReportAsync(DtoBridge.ToDto(StockDocument)));

            // The report control fills its form. The form is sized 40 larger than the control in
            // each direction, so a 600 by 400 control gets a 640 by 440 form. Show is non-modal,
            // so this control stays usable while the report is open.
            var reportControl = new StockReportControl(report)
            {
                Dock = DockStyle.Fill,
                
            };
            var form = new Form
            {
                Size = new(reportControl.Width + 40, reportControl.Height + 40),
                StartPosition = FormStartPosition.CenterScreen,
                ShowIcon = false,
                Text = "Stock Discrepancy Report",
                BackColor = Color.LightSkyBlue
            };
            form.Controls.Add(reportControl);
            form.Show();
        }

        /// <summary>
        /// Draws one printed page and is called repeatedly while HasMorePages is true. It depends
        /// on the newpage, mPageNumber and serialno fields, which PrintDocument1_BeginPrint resets
        /// before the first page.
        /// </summary>
        private void PrintDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            MelveRo.NonUI_Classes.PrinterPage.UseHundredthsOfAnInch(sender, e);
            Margins margins = new();
            // The default page width, truncated to int, decides the layout. Exactly 283 gets fixed
            // small margins, and widths above 283 get the wide layout with extra columns.
            int PaperSize = (int)PrintDocument1.DefaultPageSettings.PaperSize.Width;
            // At width 283 no page number is drawn, and the margins are 10 left and right and 30
            // top and bottom. Any other width uses the document's default margins and prints the
            // page number at the origin.
            if (PaperSize == 283)
            {
                margins = new Margins()
                {
                    Left = 10,
                    Top = 30,
                    Bottom = 30,
                    Right = 10
                };
            }
            else
            {
                margins = PrintDocument1.DefaultPageSettings.Margins;
                using (var font = new Font("arial", 8))
                    e.Graphics?.DrawString(mPageNumber.ToString(), font, Brushes.Black, 0, 0);
            }

            Font HeaderFont = ItemsDataGridView.Font;
            Font ReportTitleFont = new("Microsoft YaHei", 12, FontStyle.Bold);
            Font ItemHeaderFont = new("Microsoft YaHei", 8, FontStyle.Bold);
            // The usable row width, which the item-name column absorbs. At width 283 this is 283 -
            // 10 - 10 = 263, so the name column is 263 - 140 = 123 wide.
            int CellWidth = PaperSize - margins.Left - margins.Right;
            // NoClip with ellipsis trimming lets a long item name be shortened with an ellipsis
            // inside its cell. LineAlignment centers text vertically in the 20-high cells.
            StringFormat fmt = new(StringFormatFlags.NoClip)
            {
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter
            };
            int x = 0;
            int y = margins.Top;
            int ys = 0;
            // Only the first page carries the company block, title and document details; later
            // pages start their table straight at the top margin.
            if (mPageNumber == 1)
            {
                var texts = new[]
                {
                    "ID No.: " + StockDocument.ID.ToString(),
                    "DATE ENTERED: " + StockDocument.DocumentDate.ToLongDateString(),
                    "STOCK TAKING DATE: " + StockDocument.StockDate.ToLongDateString(),
                    "SUPERVISOR: " + StockDocument.CreatedBy.Name
                };

                // Each centered line sits at half of the paper width minus the measured text
                // width. For example, paper 850 wide and text 250 wide start at 300. The line's
                // measured height is then added to y.
                e.Graphics?.DrawString(App.Settings.CompanyAffiliation, ItemHeaderFont, Brushes.Black, Convert.ToSingle(PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyAffiliation, ItemHeaderFont).Width) / 2, Convert.ToSingle(y));
                y += TextRenderer.MeasureText(App.Settings.CompanyAffiliation, ItemHeaderFont).Height;

                // Prints the company name  
                e.Graphics?.DrawString(App.Settings.CompanyName, ReportTitleFont, Brushes.Black, Convert.ToSingle(PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyName, ReportTitleFont).Width) / 2, Convert.ToSingle(y));
                y += TextRenderer.MeasureText(App.Settings.CompanyName, ReportTitleFont).Height;

                // Prints physical address
                e.Graphics?.DrawString(App.Settings.CompanyAddress, ItemHeaderFont, Brushes.Black, Convert.ToSingle(PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyAddress, ItemHeaderFont).Width) / 2, Convert.ToSingle(y));
                y += TextRenderer.MeasureText(App.Settings.CompanyAddress, ItemHeaderFont).Height;

                // Prints contact info  
                e.Graphics?.DrawString(App.Settings.CompanyPhone, ItemHeaderFont, Brushes.Black, Convert.ToSingle(PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyPhone, ItemHeaderFont).Width) / 2, Convert.ToSingle(y));
                y += TextRenderer.MeasureText(App.Settings.CompanyPhone, ItemHeaderFont).Height;

                var strReportTitle = "STOCK TAKING";
                e.Graphics?.DrawString(strReportTitle, ReportTitleFont, Brushes.Black, Convert.ToSingle(PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(strReportTitle, ReportTitleFont).Width) / 2, Convert.ToSingle(y));
                y += TextRenderer.MeasureText(strReportTitle, ReportTitleFont).Height;
                // Adds 10 units of space between the report title and the document detail lines.
                y += 10;
                // The detail lines are drawn left-aligned, 20 units inside the left margin, one
                // below another by their measured heights.
                for (int i = 0, loopTo = texts.Count() - 1; i <= loopTo; i++)
                {
                    e.Graphics?.DrawString(texts[i], HeaderFont, Brushes.Black, 20 + margins.Left, y);
                    y += TextRenderer.MeasureText(texts[i], HeaderFont).Height;
                }

                y += 10;
            }
            else
            {
                y = margins.Top;
            }

            mPageNumber += 1;
            // With no items, the table is skipped entirely and only the total line is drawn.
            if (StockDocument.Items.Count > 0)
            {
                if (newpage)
                {
                    // Draws the seven header cells left to right. A cell is skipped, without
                    // advancing left, when the paper is too narrow for it or when expiry is not
                    // shown. On width 283 only Item Name, Quantity and Total appear.
                    int left = margins.Left + 10;
                    for (int cels = 0, loopTo1 = 6; cels <= loopTo1; cels++)
                    {
                        fmt.Alignment = StringAlignment.Near;
                        var _sl = new Rectangle(left, y, 40, 20);
                        // On wide paper the fixed columns add up to 40+70+60+60+60+80 = 370, so
                        // the name column takes CellWidth - 370 and the row fills CellWidth. On
                        // narrow paper, Quantity 40 plus Total 80 plus 20 spare gives the 140.
                        var _itm = new Rectangle(left, y, PaperSize > 283 ? CellWidth - 370 : CellWidth - 140, 20);
                        var _un = new Rectangle(left, y, 70, 20);
                        var _exp = new Rectangle(left, y, 60, 20);
                        var _qty = new Rectangle(left, y, PaperSize > 283 ? 60 : 40, 20);
                        var _pr = new Rectangle(left, y, 60, 20);
                        var _tp = new Rectangle(left, y, 80, 20);
                        switch (cels)
                        {
                            case 0:
                                {
                                    if (PaperSize > 283)
                                    {
                                        left += _sl.Width;
                                        e.Graphics?.FillRectangle(Brushes.LightGray, _sl);
                                        e.Graphics?.DrawRectangle(Pens.Black, _sl);
                                        e.Graphics?.DrawString("S/No", HeaderFont, Brushes.Black, _sl, fmt);
                                    }

                                    break;
                                }
                            case 1:
                                {
                                    left += _itm.Width;
                                    e.Graphics?.FillRectangle(Brushes.LightGray, _itm);
                                    e.Graphics?.DrawRectangle(Pens.Black, _itm);
                                    e.Graphics?.DrawString("Item Name", HeaderFont, Brushes.Black, _itm, fmt);
                                    break;
                                }
                            case 2:
                                {
                                    if (PaperSize > 283)
                                    {
                                        left += _un.Width;
                                        e.Graphics?.FillRectangle(Brushes.LightGray, _un);
                                        e.Graphics?.DrawRectangle(Pens.Black, _un);
                                        e.Graphics?.DrawString("Unit of sale", HeaderFont, Brushes.Black, _un, fmt);
                                    }

                                    break;
                                }

                            case 3:
                                {
                                    // The Expiry column is printed only when expired items may not
                                    // be sold and the paper is wide.
                                    if (!App.Settings.SellExpiredItem && PaperSize > 283)
                                    {
                                        left += _exp.Width;
                                        e.Graphics?.FillRectangle(Brushes.LightGray, _exp);
                                        e.Graphics?.DrawRectangle(Pens.Black, _exp);
                                        e.Graphics?.DrawString("Expiry", HeaderFont, Brushes.Black, _exp, fmt);
                                    }

                                    break;
                                }

                            case 4:
                                {
                                    left += _qty.Width;
                                    e.Graphics?.FillRectangle(Brushes.LightGray, _qty);
                                    e.Graphics?.DrawRectangle(Pens.Black, _qty);
                                    e.Graphics?.DrawString("Quantity", HeaderFont, Brushes.Black, _qty, fmt);
                                    break;
                                }

                            case 5:
                                {
                                    if (PaperSize > 283)
                                    {
                                        left += _pr.Width;
                                        e.Graphics?.FillRectangle(Brushes.LightGray, _pr);
                                        e.Graphics?.DrawRectangle(Pens.Black, _pr);
                                        e.Graphics?.DrawString("Unit Price", HeaderFont, Brushes.Black, _pr, fmt);
                                    }

                                    break;
                                }
                            case 6:
                                {
                                    left += _tp.Width;
                                    e.Graphics?.FillRectangle(Brushes.LightGray, _tp);
                                    e.Graphics?.DrawRectangle(Pens.Black, _tp);
                                    e.Graphics?.DrawString("Total", HeaderFont, Brushes.Black, _tp, fmt);
                                    break;
                                }
                        }
                    }

                    // Moves below the 20-high header row before the first item row.
                    y += 20;
                }

                newpage = false;
                // Starts at index serialno - 1, so the first page begins at item 0 and a continued
                // page picks up the first row that did not fit.
                for (int i = serialno - 1, loopTo2 = StockDocument.Items.Count - 1; i <= loopTo2; i++)
                {
                    int left = margins.Left + 10;
                    // x holds the row height: it is 0 until a cell is processed and 20 afterwards.
                    // The "y += x" step below therefore advances exactly one row.
                    x = 0;
                    for (int cels = 0, loopTo3 = 6; cels <= loopTo3; cels++)
                    {
                        // All seven rectangles are built at the current left position on every
                        // pass, but only the one matching cels is drawn and added to left. This
                        // keeps the cells contiguous even when columns are skipped.
                        var _sl = new Rectangle(left, y, 40, 20);
                        var _itm = new Rectangle(left, y, PaperSize > 283 ? CellWidth - 370 : CellWidth - 140, 20);
                        var _un = new Rectangle(left, y, 70, 20);
                        var _exp = new Rectangle(left, y, 60, 20);
                        var _qty = new Rectangle(left, y, PaperSize > 283 ? 60 : 40, 20);
                        var _pr = new Rectangle(left, y, 60, 20);
                        var _tp = new Rectangle(left, y, 80, 20);
                        switch (cels)
                        {
                            case 0:
                                {
                                    if (PaperSize > 283)
                                    {
                                        left += _sl.Width;
                                        e.Graphics?.DrawRectangle(Pens.Black, _sl);
                                        // The serial printed is serialno rather than i + 1. The
                                        // two stay equal because both advance once per item.
                                        e.Graphics?.DrawString(serialno.ToString(), HeaderFont, Brushes.Black, _sl, fmt);
                                    }

                                    break;
                                }

                            case 1:
                                {
                                    left += _itm.Width;
                                    e.Graphics?.DrawRectangle(Pens.Black, _itm);
                                    e.Graphics?.DrawString(StockDocument.Items[i].InventoryItem.Name, HeaderFont, Brushes.Black, _itm, fmt);
                                    break;
                                }
                            case 2:
                                {
                                    if (PaperSize > 283)
                                    {
                                        left += _un.Width;
                                        e.Graphics?.DrawRectangle(Pens.Black, _un);
                                        e.Graphics?.DrawString(StockDocument.Items[i].InventoryItem.UnitOfSale, HeaderFont, Brushes.Black, _un, fmt);
                                    }

                                    break;
                                }

                            case 3:
                                {
                                    if (!App.Settings.SellExpiredItem && PaperSize > 283)
                                    {
                                        left += _exp.Width;
                                        e.Graphics?.DrawRectangle(Pens.Black, _exp);
                                        // Expiry is shown as abbreviated month and two-digit year,
                                        // for example "Mar, 25".
                                        e.Graphics?.DrawString(StockDocument.Items[i].ExpiryDate.ToString("MMM, yy"), HeaderFont, Brushes.Black, _exp, fmt);
                                    }

                                    break;
                                }

                            case 4:
                                {
                                    left += _qty.Width;
                                    e.Graphics?.DrawRectangle(Pens.Black, _qty);
                                    e.Graphics?.DrawString(StockDocument.Items[i].Quantity.ToString(), HeaderFont, Brushes.Black, _qty, fmt);
                                    break;
                                }

                            case 5:
                                {
                                    if (PaperSize > 283)
                                    {
                                        left += _pr.Width;
                                        e.Graphics?.DrawRectangle(Pens.Black, _pr);
                                        e.Graphics?.DrawString(StockDocument.Items[i].SellingPrice.ToString(), HeaderFont, Brushes.Black, _pr, fmt);
                                    }

                                    break;
                                }

                            case 6:
                                {
                                    left += _tp.Width;
                                    e.Graphics?.DrawRectangle(Pens.Black, _tp);
                                    // FormatNumber from Visual Basic applies grouping separators
                                    // and the default decimal places to the line total.
                                    e.Graphics?.DrawString(Strings.FormatNumber(StockDocument.Items[i].TotalPrice), HeaderFont, Brushes.Black, _tp, fmt);
                                    break;
                                }
                        }

                        x = 20;
                    }
                    serialno += 1;
                    fmt.Alignment = StringAlignment.Near;
                    y += x;
                    // Breaks the page when another 20-high row would pass the bottom margin bound.
                    // Setting newpage makes the next page start with a header row, and returning
                    // skips the total so that it prints only after the last item.
                    if (y + x > e.MarginBounds.Bottom)
                    {
                        e.HasMorePages = true;
                        newpage = true;
                        return;
                    }
                }
            }

            // Reached only after every item is printed, or when there are none. The sale-value
            // total is centered across the paper width the same way as the page-one header.
            e.Graphics?.DrawString("TOTAL AMOUNT: " + StockDocument.TotalValueAtSale.ToString(), ItemHeaderFont, Brushes.Black, Convert.ToSingle(PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText("TOTAL AMOUNT: " + StockDocument.TotalValueAtSale.ToString(), ItemHeaderFont).Width) / 2, Convert.ToSingle(y));
            y += TextRenderer.MeasureText("TOTAL AMOUNT: " + StockDocument.TotalValueAtSale.ToString(), ItemHeaderFont).Height;
        }

        /// <summary>
        /// Runs once before the first page of each print job and resets every counter that
        /// PrintPage advances. Without it, a second print would resume mid-list and lose the
        /// first-page header.
        /// </summary>
        private void PrintDocument1_BeginPrint(object sender, PrintEventArgs e)
        {
            mRow = 0;
            newpage = true;
            mPageNumber = 1;
            serialno = 1;
            // Also resets the preview dialog to show the first page at 100 percent zoom.
            PrintPreviewDialog1.PrintPreviewControl.StartPage = 0;
            PrintPreviewDialog1.PrintPreviewControl.Zoom = 1d;
        }

        /// <summary>
        /// PrintDialog1 is attached to PrintDocument1 by the designer, so the printer chosen in the
        /// dialog applies to the job. Print then raises BeginPrint and one PrintPage call per page.
        /// </summary>
        private void PrintButton_Click(object sender, EventArgs e)
        {
            if (PrintDialog1.ShowDialog() == DialogResult.OK)
            {
                PrintDocument1.Print();

            }
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Not implemented yet!", "Galrirex says:");
        }

        private void EditButton_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Not implemented yet!", "Galrirex says:");
        }

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(StockViewControl));
            TableLayoutPanel1 = new TableLayoutPanel();
            CommandsPanel = new TableLayoutPanel();
            PrintButton = new Button();
            DeleteButton = new Button();
            NewReportButton = new Button();
            UpdateQuantitiesButton = new Button();
            EditButton = new Button();
            ResetQuantitiesButton = new Button();
            ItemsDataGridView = new DataGridView();
            BasicInfoPanel = new Panel();
            TotalPriceLabel = new Label();
            Label11 = new Label();
            TotalCostLabel = new Label();
            Label9 = new Label();
            CreatedByLabel = new Label();
            Label7 = new Label();
            DocDateLabel = new Label();
            Label5 = new Label();
            StockDateLabel = new Label();
            Label3 = new Label();
            IDNoLabel = new Label();
            Label1 = new Label();
            ParticipantsDataGridView = new DataGridView();
            PrintDialog1 = new PrintDialog();
            PrintDocument1 = new PrintDocument();
            PrintPreviewDialog1 = new PrintPreviewDialog();
            TableLayoutPanel1.SuspendLayout();
            CommandsPanel.SuspendLayout();
            ((ISupportInitialize)ItemsDataGridView).BeginInit();
            BasicInfoPanel.SuspendLayout();
            ((ISupportInitialize)ParticipantsDataGridView).BeginInit();
            SuspendLayout();
            // 
            // TableLayoutPanel1
            // 
            TableLayoutPanel1.ColumnCount = 3;
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            TableLayoutPanel1.Controls.Add(CommandsPanel, 0, 1);
            TableLayoutPanel1.Controls.Add(ItemsDataGridView, 2, 0);
            TableLayoutPanel1.Controls.Add(BasicInfoPanel, 0, 0);
            TableLayoutPanel1.Controls.Add(ParticipantsDataGridView, 1, 0);
            TableLayoutPanel1.Dock = DockStyle.Fill;
            TableLayoutPanel1.Location = new Point(0, 0);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.RowCount = 2;
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 100F));
            TableLayoutPanel1.Size = new Size(500, 530);
            TableLayoutPanel1.TabIndex = 0;
            // 
            // CommandsPanel
            // 
            CommandsPanel.ColumnCount = 4;
            TableLayoutPanel1.SetColumnSpan(CommandsPanel, 3);
            CommandsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            CommandsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            CommandsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            CommandsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            CommandsPanel.Controls.Add(PrintButton, 2, 1);
            CommandsPanel.Controls.Add(DeleteButton, 1, 1);
            CommandsPanel.Controls.Add(NewReportButton, 3, 0);
            CommandsPanel.Controls.Add(UpdateQuantitiesButton, 0, 2);
            CommandsPanel.Controls.Add(EditButton, 0, 1);
            CommandsPanel.Controls.Add(ResetQuantitiesButton, 0, 0);
            CommandsPanel.Dock = DockStyle.Fill;
            CommandsPanel.Location = new Point(3, 433);
            CommandsPanel.Name = "CommandsPanel";
            CommandsPanel.RowCount = 2;
            CommandsPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.333332F));
            CommandsPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.333332F));
            CommandsPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.333332F));
            CommandsPanel.Size = new Size(494, 94);
            CommandsPanel.TabIndex = 0;
            // 
            // PrintButton
            // 
            PrintButton.Dock = DockStyle.Fill;
            PrintButton.Location = new Point(249, 34);
            PrintButton.Name = "PrintButton";
            PrintButton.Size = new Size(117, 25);
            PrintButton.TabIndex = 5;
            PrintButton.Text = "Print this";
            PrintButton.UseVisualStyleBackColor = true;
            PrintButton.Click += new EventHandler(PrintButton_Click);
            // 
            // DeleteButton
            // 
            DeleteButton.Dock = DockStyle.Fill;
            DeleteButton.Location = new Point(126, 34);
            DeleteButton.Name = "DeleteButton";
            DeleteButton.Size = new Size(117, 25);
            DeleteButton.TabIndex = 4;
            DeleteButton.Text = "Delete this";
            DeleteButton.UseVisualStyleBackColor = true;
            DeleteButton.Click += new EventHandler(DeleteButton_Click);
            // 
            // NewReportButton
            // 
            NewReportButton.Dock = DockStyle.Fill;
            NewReportButton.Location = new Point(372, 3);
            NewReportButton.Name = "NewReportButton";
            CommandsPanel.SetRowSpan(NewReportButton, 3);
            NewReportButton.Size = new Size(119, 88);
            NewReportButton.TabIndex = 3;
            NewReportButton.Text = "New Report";
            NewReportButton.UseVisualStyleBackColor = true;
            NewReportButton.Click += new EventHandler(NewReportButton_Click);
            // 
            // UpdateQuantitiesButton
            // 
            CommandsPanel.SetColumnSpan(UpdateQuantitiesButton, 3);
            UpdateQuantitiesButton.Dock = DockStyle.Fill;
            UpdateQuantitiesButton.Location = new Point(3, 65);
            UpdateQuantitiesButton.Name = "UpdateQuantitiesButton";
            UpdateQuantitiesButton.Size = new Size(363, 26);
            UpdateQuantitiesButton.TabIndex = 2;
            UpdateQuantitiesButton.Text = "Update Inventory with Stock Balances";
            UpdateQuantitiesButton.UseVisualStyleBackColor = true;
            UpdateQuantitiesButton.Click += new EventHandler(UpdateInventoryBalancesButton_Click);
            // 
            // EditButton
            // 
            EditButton.Dock = DockStyle.Fill;
            EditButton.Location = new Point(3, 34);
            EditButton.Name = "EditButton";
            EditButton.Size = new Size(117, 25);
            EditButton.TabIndex = 1;
            EditButton.Text = "Edit this";
            EditButton.UseVisualStyleBackColor = true;
            EditButton.Click += new EventHandler(EditButton_Click);
            // 
            // ResetQuantitiesButton
            // 
            CommandsPanel.SetColumnSpan(ResetQuantitiesButton, 3);
            ResetQuantitiesButton.Dock = DockStyle.Fill;
            ResetQuantitiesButton.Location = new Point(3, 3);
            ResetQuantitiesButton.Name = "ResetQuantitiesButton";
            ResetQuantitiesButton.Size = new Size(363, 25);
            ResetQuantitiesButton.TabIndex = 0;
            ResetQuantitiesButton.Text = "Reset Inventory Balances (Admin)";
            ResetQuantitiesButton.UseVisualStyleBackColor = true;
            ResetQuantitiesButton.Click += new EventHandler(ResetQuantitiesButton_Click);
            // 
            // ItemsDataGridView
            // 
            ItemsDataGridView.AllowUserToAddRows = false;
            ItemsDataGridView.AllowUserToDeleteRows = false;
            ItemsDataGridView.BackgroundColor = SystemColors.ActiveCaption;
            ItemsDataGridView.BorderStyle = BorderStyle.None;
            ItemsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            ItemsDataGridView.Dock = DockStyle.Fill;
            ItemsDataGridView.Location = new Point(303, 3);
            ItemsDataGridView.Name = "ItemsDataGridView";
            ItemsDataGridView.ReadOnly = true;
            ItemsDataGridView.RowHeadersVisible = false;
            ItemsDataGridView.Size = new Size(194, 424);
            ItemsDataGridView.TabIndex = 1;
            // 
            // BasicInfoPanel
            // 
            BasicInfoPanel.Controls.Add(TotalPriceLabel);
            BasicInfoPanel.Controls.Add(Label11);
            BasicInfoPanel.Controls.Add(TotalCostLabel);
            BasicInfoPanel.Controls.Add(Label9);
            BasicInfoPanel.Controls.Add(CreatedByLabel);
            BasicInfoPanel.Controls.Add(Label7);
            BasicInfoPanel.Controls.Add(DocDateLabel);
            BasicInfoPanel.Controls.Add(Label5);
            BasicInfoPanel.Controls.Add(StockDateLabel);
            BasicInfoPanel.Controls.Add(Label3);
            BasicInfoPanel.Controls.Add(IDNoLabel);
            BasicInfoPanel.Controls.Add(Label1);
            BasicInfoPanel.Dock = DockStyle.Fill;
            BasicInfoPanel.Location = new Point(3, 3);
            BasicInfoPanel.Name = "BasicInfoPanel";
            BasicInfoPanel.Size = new Size(144, 424);
            BasicInfoPanel.TabIndex = 2;
            // 
            // TotalPriceLabel
            // 
            TotalPriceLabel.AutoSize = true;
            TotalPriceLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            TotalPriceLabel.Location = new Point(3, 324);
            TotalPriceLabel.Name = "TotalPriceLabel";
            TotalPriceLabel.Size = new Size(50, 15);
            TotalPriceLabel.TabIndex = 11;
            TotalPriceLabel.Text = "Label12";
            // 
            // Label11
            // 
            Label11.AutoSize = true;
            Label11.Location = new Point(3, 300);
            Label11.Name = "Label11";
            Label11.Size = new Size(107, 15);
            Label11.TabIndex = 10;
            Label11.Text = "Total Price of Items";
            // 
            // TotalCostLabel
            // 
            TotalCostLabel.AutoSize = true;
            TotalCostLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            TotalCostLabel.Location = new Point(0, 268);
            TotalCostLabel.Name = "TotalCostLabel";
            TotalCostLabel.Size = new Size(50, 15);
            TotalCostLabel.TabIndex = 9;
            TotalCostLabel.Text = "Label10";
            // 
            // Label9
            // 
            Label9.AutoSize = true;
            Label9.Location = new Point(0, 244);
            Label9.Name = "Label9";
            Label9.Size = new Size(105, 15);
            Label9.TabIndex = 8;
            Label9.Text = "Total Cost of Items";
            // 
            // CreatedByLabel
            // 
            CreatedByLabel.AutoSize = true;
            CreatedByLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            CreatedByLabel.Location = new Point(3, 213);
            CreatedByLabel.Name = "CreatedByLabel";
            CreatedByLabel.Size = new Size(43, 15);
            CreatedByLabel.TabIndex = 7;
            CreatedByLabel.Text = "Label8";
            // 
            // Label7
            // 
            Label7.AutoSize = true;
            Label7.Location = new Point(3, 189);
            Label7.Name = "Label7";
            Label7.Size = new Size(66, 15);
            Label7.TabIndex = 6;
            Label7.Text = "Initiated By";
            // 
            // DocDateLabel
            // 
            DocDateLabel.AutoSize = true;
            DocDateLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            DocDateLabel.Location = new Point(3, 159);
            DocDateLabel.Name = "DocDateLabel";
            DocDateLabel.Size = new Size(43, 15);
            DocDateLabel.TabIndex = 5;
            DocDateLabel.Text = "Label6";
            // 
            // Label5
            // 
            Label5.AutoSize = true;
            Label5.Location = new Point(3, 135);
            Label5.Name = "Label5";
            Label5.Size = new Size(74, 15);
            Label5.TabIndex = 4;
            Label5.Text = "Date Entered";
            // 
            // StockDateLabel
            // 
            StockDateLabel.AutoSize = true;
            StockDateLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            StockDateLabel.Location = new Point(3, 106);
            StockDateLabel.Name = "StockDateLabel";
            StockDateLabel.Size = new Size(43, 15);
            StockDateLabel.TabIndex = 3;
            StockDateLabel.Text = "Label4";
            // 
            // Label3
            // 
            Label3.AutoSize = true;
            Label3.Location = new Point(3, 82);
            Label3.Name = "Label3";
            Label3.Size = new Size(100, 15);
            Label3.TabIndex = 2;
            Label3.Text = "Stock Taking Date";
            // 
            // IDNoLabel
            // 
            IDNoLabel.AutoSize = true;
            IDNoLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            IDNoLabel.Location = new Point(3, 55);
            IDNoLabel.Name = "IDNoLabel";
            IDNoLabel.Size = new Size(43, 15);
            IDNoLabel.TabIndex = 1;
            IDNoLabel.Text = "Label2";
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.Location = new Point(3, 31);
            Label1.Name = "Label1";
            Label1.Size = new Size(65, 15);
            Label1.TabIndex = 0;
            Label1.Text = "ID Number";
            // 
            // ParticipantsDataGridView
            // 
            ParticipantsDataGridView.AllowUserToAddRows = false;
            ParticipantsDataGridView.AllowUserToDeleteRows = false;
            ParticipantsDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            ParticipantsDataGridView.BackgroundColor = SystemColors.ActiveCaption;
            ParticipantsDataGridView.BorderStyle = BorderStyle.None;
            ParticipantsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            ParticipantsDataGridView.Dock = DockStyle.Fill;
            ParticipantsDataGridView.Location = new Point(153, 3);
            ParticipantsDataGridView.Name = "ParticipantsDataGridView";
            ParticipantsDataGridView.ReadOnly = true;
            ParticipantsDataGridView.RowHeadersVisible = false;
            ParticipantsDataGridView.Size = new Size(144, 424);
            ParticipantsDataGridView.TabIndex = 3;
            // 
            // PrintDialog1
            // 
            PrintDialog1.Document = PrintDocument1;
            PrintDialog1.UseEXDialog = true;
            // 
            // PrintDocument1
            // 
            PrintDocument1.BeginPrint += new PrintEventHandler(PrintDocument1_BeginPrint);
            PrintDocument1.PrintPage += new PrintPageEventHandler(PrintDocument1_PrintPage);
            // 
            // PrintPreviewDialog1
            // 
            PrintPreviewDialog1.AutoScrollMargin = new Size(0, 0);
            PrintPreviewDialog1.AutoScrollMinSize = new Size(0, 0);
            PrintPreviewDialog1.ClientSize = new Size(400, 300);
            PrintPreviewDialog1.Document = PrintDocument1;
            PrintPreviewDialog1.Enabled = true;
            PrintPreviewDialog1.Icon = (Icon)resources.GetObject("PrintPreviewDialog1.Icon");
            PrintPreviewDialog1.Name = "PrintPreviewDialog1";
            PrintPreviewDialog1.Visible = false;
            // 
            // StockViewControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(TableLayoutPanel1);
            Name = "StockViewControl";
            Size = new Size(500, 530);
            Load += new EventHandler(StockViewControl_Load);
            TableLayoutPanel1.ResumeLayout(false);
            CommandsPanel.ResumeLayout(false);
            ((ISupportInitialize)ItemsDataGridView).EndInit();
            BasicInfoPanel.ResumeLayout(false);
            BasicInfoPanel.PerformLayout();
            ((ISupportInitialize)ParticipantsDataGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
