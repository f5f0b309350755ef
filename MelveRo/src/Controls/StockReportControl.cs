/*
 * Shows a stock discrepancy report beside its summary, saves it while it has no ID, and prints it
 * page by page through PrintDocument1. The constructor fills the labels and binds the grid to
 * Items. The Load handler wraps each report item into Items, which both the grid and the printout
 * read. Printing keeps its place in fields that BeginPrint resets. Each PrintPage call draws the
 * company header only on page one, column headings whenever a page starts, then rows from serialno
 * until the page fills. The net cost and price differences follow the last row.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using System.Linq;
using Microsoft.VisualBasic;
using MelveRo.DataAccess;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
namespace MelveRo.Controls
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class StockReportControl : UserControl
    {
        /// <summary>
        /// The report shown and printed; the labels are filled from it only in the constructor, so
        /// assigning another report later does not refresh them.
        /// </summary>
        public ZaldeTro.Dranerel.Stocktaking.StockDiscrepancyReport StockReportDocument;

        /// <summary>
        /// Rows for both the grid and the printout; PrintPage indexes it by serialno, so its order
        /// is the printed order.
        /// </summary>
        public System.ComponentModel.BindingList<BindableStockReportItem> Items = new System.ComponentModel.BindingList<BindableStockReportItem>();

        public StockReportControl(ZaldeTro.Dranerel.Stocktaking.StockDiscrepancyReport stockReportDoc)
        {
            InitializeComponent();
            StockReportDocument = stockReportDoc;
            ItemsDataGridView.DataSource = Items;
            IDNoLabel.Text = stockReportDoc.ID.ToString();
            StockDateLabel.Text = stockReportDoc.StockTake.StockDate.ToLongDateString();
            DocDateLabel.Text = stockReportDoc.ReportDate.ToLongDateString();
            // The net amounts are formatted by FormatNumber with its default settings, and the
            // dates with the current culture's long date pattern.
            TotalCostLabel.Text = Strings.FormatNumber(stockReportDoc.NetDifferenceCost);
            TotalPriceLabel.Text = Strings.FormatNumber(stockReportDoc.NetDifferenceSale);
        }

        /// <summary>
        /// Items is filled here rather than in the constructor, so until Load runs the grid and any
        /// printout have no rows, only the totals.
        /// </summary>
        private void StockReportControl_Load(object sender, EventArgs e)
        {
            foreach (var di in StockReportDocument.ReportItems)
                Items.Add(new BindableStockReportItem(di));
        }

        private async void Button3_Click(object sender, EventArgs e)
        {
            // Only a report without a positive ID is sent; for one that already has an ID the
            // button does nothing and shows no message.
            if (StockReportDocument.ID <= 0)
            {
                await DtoBridge.SaveAndAdoptAsync(
                    App.Get<IStockDiscrepancyReportRepository>(),
                    StockReportDocument,
                    DtoBridge.CurrentCompanyId);

                MessageBox.Show("Saved!", "Galrirex Says:");
            }
        }

        int mRow;

        private bool newpage = true;
        private int mPageNumber = 1;
        private int serialno = 1;

        private void PrintDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            MelveRo.NonUI_Classes.PrinterPage.UseHundredthsOfAnInch(sender, e);
            var margins = new System.Drawing.Printing.Margins();
            // PaperSize.Width is in hundredths of an inch; every later width test splits on the
            // same value as the check below.
            int paperWidth = PrintDocument1.DefaultPageSettings.PaperSize.Width;

            // The narrow layout uses fixed 10/30 margins, prints no page number, and drops the
            // S/No, Expected and Value@Cost columns.
            if (paperWidth == 283) // Assume it's a thermal printer
            {
                margins = new System.Drawing.Printing.Margins()
                {
                    Left = 10,
                    Top = 30,
                    Bottom = 30,
                    Right = 10
                };
            }
            else
            {
                // Wider paper uses the document's default margins, and the page number goes at
                // 0,0, outside those margins.
                margins = PrintDocument1.DefaultPageSettings.Margins;
                using (var fnt = new System.Drawing.Font("arial", 8.0F))
                    e.Graphics.DrawString(mPageNumber.ToString(), fnt, System.Drawing.Brushes.Black, 0, 0);
            }

            var myFont = ItemsDataGridView.Font;
            var titleFont = new System.Drawing.Font("Microsoft YaHei", 12, System.Drawing.FontStyle.Bold);
            var detailFont = new System.Drawing.Font("Microsoft YaHei", 8, System.Drawing.FontStyle.Bold);
            // Usable width between the margins; for example, paper 850 wide with 100 on each side
            // gives 650.
            int pageWidth = paperWidth - margins.Left - margins.Right;
            // LineLimit shows only whole lines, so a long name is cut with an ellipsis, and the
            // text is centred vertically in its 20-high cell.
            var sf = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.LineLimit | System.Drawing.StringFormatFlags.NoClip)
            {
                LineAlignment = System.Drawing.StringAlignment.Center,
                Trimming = System.Drawing.StringTrimming.EllipsisCharacter
            };
            int top = margins.Top;
            int rowHeight = 0;
            // The company and report header appear only on page one, because mPageNumber has
            // already been raised when any later page is printed.
            if (mPageNumber == 1)
            {
                var headerDetail = new[] { "ID No.: " + this.StockReportDocument.ID.ToString(),
                "DATE ENTERED: " + this.StockReportDocument.ReportDate.ToLongDateString(),
                "STOCK TAKING DATE: " + StockReportDocument.StockTake.StockDate.ToLongDateString(),
                "SUPERVISOR: " + StockReportDocument.StockTake.CreatedBy.Name};
                // Each header line is centred on the full paper width rather than between the
                // margins: x = (paper width − text width) / 2, so text 250 wide on paper 850
                // starts at 300.
                e.Graphics.DrawString(App.Settings.CompanyAffiliation, detailFont, System.Drawing.Brushes.Black, (PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyAffiliation, detailFont).Width) / 2.0f, top);
                top += TextRenderer.MeasureText(App.Settings.CompanyAffiliation, detailFont).Height;
                e.Graphics.DrawString(App.Settings.CompanyName, titleFont, System.Drawing.Brushes.Black, (PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyName, titleFont).Width) / 2.0f, top);
                top += TextRenderer.MeasureText(App.Settings.CompanyName, titleFont).Height;
                e.Graphics.DrawString(App.Settings.CompanyAddress, detailFont, System.Drawing.Brushes.Black, (PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyAddress, detailFont).Width) / 2.0f, top);
                top += TextRenderer.MeasureText(App.Settings.CompanyAddress, detailFont).Height;
                e.Graphics.DrawString(App.Settings.CompanyPhone, detailFont, System.Drawing.Brushes.Black, (PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyPhone, detailFont).Width) / 2.0f, top);
                top += TextRenderer.MeasureText(App.Settings.CompanyPhone, detailFont).Height;
                e.Graphics.DrawString("STOCK DISCREPANCY REPORT", titleFont, System.Drawing.Brushes.Black, (PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText("STOCK DISCREPANCY REPORT", titleFont).Width) / 2.0f, top);
                top += TextRenderer.MeasureText("STOCK DISCREPANCY REPORT", titleFont).Height;
                top += 10;
                // The detail lines sit 20 in from the left margin, each one moving top down by its
                // measured height.
                var loopTo = headerDetail.Count() - 1;
                for (int i = 0; i <= loopTo; i++)
                {
                    e.Graphics.DrawString(headerDetail[i], myFont, System.Drawing.Brushes.Black, 20 + margins.Left, top);
                    top += TextRenderer.MeasureText(headerDetail[i], myFont).Height;
                }

                top += 10;
            }
            else
            {
                // Later pages start their table right at the top margin.
                top = margins.Top;
            }

            // Raised after the page number has been drawn, so page one shows 1 and the next call
            // draws 2 and skips the header block.
            mPageNumber += 1;
            // With no items, the headings and rows are skipped and the page carries only the
            // header and the totals.
            if (Items.Count > 0)
            {
                // newpage is true at the start of a run and after every page break, so each page's
                // table begins with a heading row.
                if (newpage)
                {
                    int left = margins.Left + 10;
                    // Seven columns in order; a case moves left only when it draws, so columns
                    // skipped on narrow paper leave no gap.
                    for (int j = 0, loopTo1 = 6; j <= loopTo1; j++)
                    {
                        sf.Alignment = System.Drawing.StringAlignment.Near;
                        var snrect = new System.Drawing.Rectangle(left, top, 40, 20);
                        // On wide paper the other six columns total 40+70+60+60+60+80 = 370, so
                        // the row fills pageWidth; a pageWidth of 650 gives a 280-wide name
                        // column. On narrow paper it is pageWidth − 140.
                        var nrect = new System.Drawing.Rectangle(left, top, paperWidth > 283 ? pageWidth - 370 : pageWidth - 140, 20);
                        var drect = new System.Drawing.Rectangle(left, top, 70, 20);
                        var crect = new System.Drawing.Rectangle(left, top, 60, 20);
                        // The Discrepancy column is 60 wide on wide paper and 40 on narrow paper,
                        // in both headings and rows.
                        var prect = new System.Drawing.Rectangle(left, top, paperWidth > 283 ? 60 : 40, 20);
                        var erect = new System.Drawing.Rectangle(left, top, 60, 20);
                        var frect = new System.Drawing.Rectangle(left, top, 80, 20);
                        switch (j)
                        {
                            case 0: // srno heading
                                {
                                    // On narrow paper, break leaves left unchanged, so the name
                                    // column starts at the row's left edge.
                                    if (paperWidth <= 283)
                                    {
                                        break;
                                    }

                                    left += snrect.Width;
                                    e.Graphics.FillRectangle(System.Drawing.Brushes.LightGray, snrect);
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, snrect);
                                    e.Graphics.DrawString("S/No", myFont, System.Drawing.Brushes.Black, snrect, sf);
                                    break;
                                }

                            case 1: // name
                                {
                                    left += nrect.Width;
                                    e.Graphics.FillRectangle(System.Drawing.Brushes.LightGray, nrect);
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, nrect);
                                    e.Graphics.DrawString("Item Name", myFont, System.Drawing.Brushes.Black, nrect, sf);
                                    break;
                                }

                            case 2:
                                {
                                    if (paperWidth <= 283)
                                    {
                                        break;
                                    }

                                    left += drect.Width;
                                    e.Graphics.FillRectangle(System.Drawing.Brushes.LightGray, drect);
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, drect);
                                    e.Graphics.DrawString("Expected", myFont, System.Drawing.Brushes.Black, drect, sf);
                                    break;
                                }

                            case 3:
                                {
                                    left += crect.Width;
                                    e.Graphics.FillRectangle(System.Drawing.Brushes.LightGray, crect);
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, crect);
                                    e.Graphics.DrawString("Actual", myFont, System.Drawing.Brushes.Black, crect, sf);
                                    break;
                                }

                            case 4:
                                {
                                    left += prect.Width;
                                    e.Graphics.FillRectangle(System.Drawing.Brushes.LightGray, prect);
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, prect);
                                    e.Graphics.DrawString("Discrepancy", myFont, System.Drawing.Brushes.Black, prect, sf);
                                    break;
                                }

                            case 5:
                                {
                                    if (paperWidth <= 283)
                                    {
                                        break;
                                    }

                                    left += erect.Width;
                                    e.Graphics.FillRectangle(System.Drawing.Brushes.LightGray, erect);
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, erect);
                                    e.Graphics.DrawString("Value@Cost", myFont, System.Drawing.Brushes.Black, erect, sf);
                                    break;
                                }

                            case 6:
                                {
                                    left += frect.Width;
                                    e.Graphics.FillRectangle(System.Drawing.Brushes.LightGray, frect);
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, frect);
                                    e.Graphics.DrawString("Value@Price", myFont, System.Drawing.Brushes.Black, frect, sf);
                                    break;
                                }
                        }
                    }

                    // The heading row is 20 high, the same as a data row.
                    top += 20;
                }

                // Cleared so that only a page break turns headings on again.
                newpage = false;
                var loopTo2 = Items.Count - 1;
                // serialno holds the 1-based number of the next row to print, so resuming at
                // serialno − 1 continues where the last page stopped; after rows 1–30 it holds 31
                // and the next page starts at index 30.
                for (int i = serialno - 1; i <= loopTo2; i++)
                {
                    int left = margins.Left + 10;
                    rowHeight = 0;
                    for (int j = 0, loopTo3 = 6; j <= loopTo3; j++)
                    {
                        // The cells use the same widths as the headings, so each value sits under
                        // its heading.
                        var srrect = new System.Drawing.Rectangle(left, top, 40, 20);
                        var nrect = new System.Drawing.Rectangle(left, top, paperWidth > 283 ? pageWidth - 370 : pageWidth - 140, 20);
                        var daterect = new System.Drawing.Rectangle(left, top, 70, 20);
                        var digitrect = new System.Drawing.Rectangle(left, top, 60, 20);
                        var drect = new System.Drawing.Rectangle(left, top, paperWidth > 283 ? 60 : 40, 20);
                        var qtyrect = new System.Drawing.Rectangle(left, top, 60, 20);
                        var totalrect = new System.Drawing.Rectangle(left, top, 80, 20);
                        switch (j)
                        {
                            case 0:
                                {
                                    if (paperWidth > 283)
                                    {
                                        left += srrect.Width;
                                        e.Graphics.DrawRectangle(System.Drawing.Pens.Black, srrect);
                                        // The serial number printed equals i + 1, because serialno
                                        // and i advance together.
                                        e.Graphics.DrawString(serialno.ToString(), myFont, System.Drawing.Brushes.Black, srrect, sf);
                                    }

                                    break;
                                }

                            case 1:
                                {
                                    left += nrect.Width;
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, nrect);
                                    e.Graphics.DrawString(Items[i].Name, myFont, System.Drawing.Brushes.Black, nrect, sf);
                                    break;
                                }

                            case 2:
                                {
                                    if (paperWidth > 283)
                                    {
                                        left += daterect.Width;
                                        e.Graphics.DrawRectangle(System.Drawing.Pens.Black, daterect);
                                        e.Graphics.DrawString(Items[i].Expected.ToString(), myFont, System.Drawing.Brushes.Black, daterect, sf);
                                    }

                                    break;
                                }

                            case 3:
                                {
                                    left += digitrect.Width;
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, digitrect);
                                    e.Graphics.DrawString(Items[i].Actual.ToString(), myFont, System.Drawing.Brushes.Black, digitrect, sf);
                                    break;
                                }

                            case 4:
                                {
                                    left += drect.Width;
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, drect);
                                    e.Graphics.DrawString(Items[i].Discrepancy.ToString(), myFont, System.Drawing.Brushes.Black, drect, sf);
                                    break;
                                }

                            case 5:
                                {
                                    if (paperWidth > 283)
                                    {
                                        left += qtyrect.Width;
                                        e.Graphics.DrawRectangle(System.Drawing.Pens.Black, qtyrect);
                                        e.Graphics.DrawString(Items[i].ValueAtCost.ToString(), myFont, System.Drawing.Brushes.Black, qtyrect, sf);
                                    }

                                    break;
                                }

                            case 6:
                                {
                                    left += totalrect.Width;
                                    e.Graphics.DrawRectangle(System.Drawing.Pens.Black, totalrect);
                                    // Value@Price goes through FormatNumber, while the other
                                    // numbers use plain ToString.
                                    e.Graphics.DrawString(Strings.FormatNumber(Items[i].ValueAtPrice), myFont, System.Drawing.Brushes.Black, totalrect, sf);
                                    break;
                                }
                        }

                        // Rows have a fixed height of 20, set on every column pass.
                        rowHeight = 20;
                    }

                    serialno += 1;
                    sf.Alignment = System.Drawing.StringAlignment.Near;
                    top += rowHeight;
                    // After moving down one row, the page ends if another row would pass
                    // MarginBounds.Bottom; with a bottom of 1000 and top at 990, 990 + 20 = 1010
                    // breaks. The return skips the totals, so they appear only after the last row.
                    // If the last row fills a page, the next page carries just the headings and
                    // the totals.
                    if (top + rowHeight > e.MarginBounds.Bottom)
                    {
                        e.HasMorePages = true;
                        newpage = true;
                        return;
                    }                    
                }
            }

            // Both totals are centred on the paper width in the title font, one under the other.
            e.Graphics.DrawString("NET DIFFERENCE IN COST: " + Strings.FormatNumber(StockReportDocument.NetDifferenceCost), titleFont, System.Drawing.Brushes.Black, (PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText("NET DIFFERENCE IN COST: " + Strings.FormatNumber(StockReportDocument.NetDifferenceCost), titleFont).Width) / 2f, top);
            top += TextRenderer.MeasureText("NET DIFFERENCE IN COST: " + Strings.FormatNumber(StockReportDocument.NetDifferenceCost), titleFont).Height;
            e.Graphics.DrawString("NET DIFFERENCE IN PRICE: " + Strings.FormatNumber(StockReportDocument.NetDifferenceSale), titleFont, System.Drawing.Brushes.Black, (PrintDocument1.PrinterSettings.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText("NET DIFFERENCE IN PRICE: " + Strings.FormatNumber(StockReportDocument.NetDifferenceSale), titleFont).Width) / 2f, top);
            top += TextRenderer.MeasureText("NET DIFFERENCE IN PRICE: " + Strings.FormatNumber(StockReportDocument.NetDifferenceSale), titleFont).Height;
        }

        /// <summary>
        /// Resets the paging fields so every print run or preview starts at page one, row one, with
        /// headings. Without this a second run would start past the last row. The preview is set to
        /// its first page at full size.
        /// </summary>
        private void PrintDocument1_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            mRow = 0;
            newpage = true;
            mPageNumber = 1;
            serialno = 1;
            PrintPreviewDialog1.PrintPreviewControl.StartPage = 0;
            PrintPreviewDialog1.PrintPreviewControl.Zoom = 1.0d;
        }

        /// <summary>
        /// Print raises BeginPrint and then PrintPage once for each page the handler asks for.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            if (PrintDialog1.ShowDialog() == DialogResult.OK)
                PrintDocument1.Print();
        }

        /// <summary>
        /// components is disposed only when disposing, and the finally block still runs
        /// base.Dispose if that throws.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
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

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.
        // Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(StockReportControl));
            this.BasicInfoPanel = new System.Windows.Forms.Panel();
            this.TotalPriceLabel = new System.Windows.Forms.Label();
            this.Label11 = new System.Windows.Forms.Label();
            this.TotalCostLabel = new System.Windows.Forms.Label();
            this.Label9 = new System.Windows.Forms.Label();
            this.DocDateLabel = new System.Windows.Forms.Label();
            this.Label5 = new System.Windows.Forms.Label();
            this.StockDateLabel = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.IDNoLabel = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.ItemsDataGridView = new System.Windows.Forms.DataGridView();
            this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.Button3 = new System.Windows.Forms.Button();
            this.Button1 = new System.Windows.Forms.Button();
            this.PrintDocument1 = new System.Drawing.Printing.PrintDocument();
            this.PrintPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
            this.PrintDialog1 = new System.Windows.Forms.PrintDialog();
            this.BasicInfoPanel.SuspendLayout();
            (this.ItemsDataGridView as System.ComponentModel.ISupportInitialize).BeginInit();
            this.TableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BasicInfoPanel
            // 
            this.BasicInfoPanel.Controls.Add(this.TotalPriceLabel);
            this.BasicInfoPanel.Controls.Add(this.Label11);
            this.BasicInfoPanel.Controls.Add(this.TotalCostLabel);
            this.BasicInfoPanel.Controls.Add(this.Label9);
            this.BasicInfoPanel.Controls.Add(this.DocDateLabel);
            this.BasicInfoPanel.Controls.Add(this.Label5);
            this.BasicInfoPanel.Controls.Add(this.StockDateLabel);
            this.BasicInfoPanel.Controls.Add(this.Label3);
            this.BasicInfoPanel.Controls.Add(this.IDNoLabel);
            this.BasicInfoPanel.Controls.Add(this.Label1);
            this.BasicInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BasicInfoPanel.Location = new System.Drawing.Point(3, 3);
            this.BasicInfoPanel.Name = "BasicInfoPanel";
            this.BasicInfoPanel.Size = new System.Drawing.Size(144, 424);
            this.BasicInfoPanel.TabIndex = 2;
            // 
            // TotalPriceLabel
            // 
            this.TotalPriceLabel.AutoSize = true;
            this.TotalPriceLabel.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Bold);
            this.TotalPriceLabel.Location = new System.Drawing.Point(6, 270);
            this.TotalPriceLabel.Name = "TotalPriceLabel";
            this.TotalPriceLabel.Size = new System.Drawing.Size(50, 15);
            this.TotalPriceLabel.TabIndex = 11;
            this.TotalPriceLabel.Text = "Label12";
            // 
            // Label11
            // 
            this.Label11.AutoSize = true;
            this.Label11.Location = new System.Drawing.Point(6, 246);
            this.Label11.Name = "Label11";
            this.Label11.Size = new System.Drawing.Size(138, 15);
            this.Label11.TabIndex = 10;
            this.Label11.Text = "Net Discrepancy by Price";
            // 
            // TotalCostLabel
            // 
            this.TotalCostLabel.AutoSize = true;
            this.TotalCostLabel.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Bold);
            this.TotalCostLabel.Location = new System.Drawing.Point(3, 214);
            this.TotalCostLabel.Name = "TotalCostLabel";
            this.TotalCostLabel.Size = new System.Drawing.Size(50, 15);
            this.TotalCostLabel.TabIndex = 9;
            this.TotalCostLabel.Text = "Label10";
            // 
            // Label9
            // 
            this.Label9.AutoSize = true;
            this.Label9.Location = new System.Drawing.Point(3, 190);
            this.Label9.Name = "Label9";
            this.Label9.Size = new System.Drawing.Size(136, 15);
            this.Label9.TabIndex = 8;
            this.Label9.Text = "Net Discrepancy by Cost";
            // 
            // DocDateLabel
            // 
            this.DocDateLabel.AutoSize = true;
            this.DocDateLabel.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Bold);
            this.DocDateLabel.Location = new System.Drawing.Point(3, 159);
            this.DocDateLabel.Name = "DocDateLabel";
            this.DocDateLabel.Size = new System.Drawing.Size(43, 15);
            this.DocDateLabel.TabIndex = 5;
            this.DocDateLabel.Text = "Label6";
            // 
            // Label5
            // 
            this.Label5.AutoSize = true;
            this.Label5.Location = new System.Drawing.Point(3, 135);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(69, 15);
            this.Label5.TabIndex = 4;
            this.Label5.Text = "Report Date";
            // 
            // StockDateLabel
            // 
            this.StockDateLabel.AutoSize = true;
            this.StockDateLabel.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Bold);
            this.StockDateLabel.Location = new System.Drawing.Point(3, 106);
            this.StockDateLabel.Name = "StockDateLabel";
            this.StockDateLabel.Size = new System.Drawing.Size(43, 15);
            this.StockDateLabel.TabIndex = 3;
            this.StockDateLabel.Text = "Label4";
            // 
            // Label3
            // 
            this.Label3.AutoSize = true;
            this.Label3.Location = new System.Drawing.Point(3, 82);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(100, 15);
            this.Label3.TabIndex = 2;
            this.Label3.Text = "Stock Taking Date";
            // 
            // IDNoLabel
            // 
            this.IDNoLabel.AutoSize = true;
            this.IDNoLabel.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Bold);
            this.IDNoLabel.Location = new System.Drawing.Point(3, 55);
            this.IDNoLabel.Name = "IDNoLabel";
            this.IDNoLabel.Size = new System.Drawing.Size(43, 15);
            this.IDNoLabel.TabIndex = 1;
            this.IDNoLabel.Text = "Label2";
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(3, 31);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(65, 15);
            this.Label1.TabIndex = 0;
            this.Label1.Text = "ID Number";
            // 
            // ItemsDataGridView
            // 
            this.ItemsDataGridView.AllowUserToAddRows = false;
            this.ItemsDataGridView.AllowUserToDeleteRows = false;
            this.ItemsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ItemsDataGridView.BackgroundColor = System.Drawing.SystemColors.ActiveCaption;
            this.ItemsDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ItemsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TableLayoutPanel1.SetColumnSpan(this.ItemsDataGridView, 2);
            this.ItemsDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItemsDataGridView.Location = new System.Drawing.Point(153, 3);
            this.ItemsDataGridView.Name = "ItemsDataGridView";
            this.ItemsDataGridView.ReadOnly = true;
            this.ItemsDataGridView.RowHeadersVisible = false;
            this.ItemsDataGridView.Size = new System.Drawing.Size(344, 424);
            this.ItemsDataGridView.TabIndex = 1;
            // 
            // TableLayoutPanel1
            // 
            this.TableLayoutPanel1.ColumnCount = 3;
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30.0f));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40.0f));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30.0f));
            this.TableLayoutPanel1.Controls.Add(this.Button3, 0, 1);
            this.TableLayoutPanel1.Controls.Add(this.ItemsDataGridView, 1, 0);
            this.TableLayoutPanel1.Controls.Add(this.BasicInfoPanel, 0, 0);
            this.TableLayoutPanel1.Controls.Add(this.Button1, 1, 1);
            this.TableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            this.TableLayoutPanel1.RowCount = 2;
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100.0f));
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100.0f));
            this.TableLayoutPanel1.Size = new System.Drawing.Size(500, 530);
            this.TableLayoutPanel1.TabIndex = 1;
            // 
            // Button3
            // 
            this.TableLayoutPanel1.SetColumnSpan(this.Button3, 2);
            this.Button3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Button3.Location = new System.Drawing.Point(3, 433);
            this.Button3.Name = "Button3";
            this.Button3.Size = new System.Drawing.Size(344, 94);
            this.Button3.TabIndex = 5;
            this.Button3.Text = "Save";
            this.Button3.UseVisualStyleBackColor = true;
            this.Button3.Click += new System.EventHandler(Button3_Click);
            // 
            // Button1
            // 
            this.Button1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Button1.Location = new System.Drawing.Point(353, 433);
            this.Button1.Name = "Button1";
            this.Button1.Size = new System.Drawing.Size(144, 94);
            this.Button1.TabIndex = 3;
            this.Button1.Text = "Print";
            this.Button1.UseVisualStyleBackColor = true;
            this.Button1.Click += new System.EventHandler(Button1_Click);
            // 
            // PrintDocument1
            // 
            this.PrintDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(PrintDocument1_BeginPrint);
            this.PrintDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(PrintDocument1_PrintPage);
            // 
            // PrintPreviewDialog1
            // 
            this.PrintPreviewDialog1.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.PrintPreviewDialog1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.PrintPreviewDialog1.ClientSize = new System.Drawing.Size(400, 300);
            this.PrintPreviewDialog1.Document = this.PrintDocument1;
            this.PrintPreviewDialog1.Enabled = true;
            this.PrintPreviewDialog1.Icon = (System.Drawing.Icon)resources.GetObject("PrintPreviewDialog1.Icon");
            this.PrintPreviewDialog1.Name = "PrintPreviewDialog1";
            this.PrintPreviewDialog1.Visible = false;
            // 
            // PrintDialog1
            // 
            this.PrintDialog1.Document = this.PrintDocument1;
            this.PrintDialog1.UseEXDialog = true;
            // 
            // StockReportControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7.0f, 15.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TableLayoutPanel1);
            this.Name = "StockReportControl";
            this.Size = new System.Drawing.Size(500, 530);
            this.Load += new System.EventHandler(StockReportControl_Load);
            this.BasicInfoPanel.ResumeLayout(false);
            this.BasicInfoPanel.PerformLayout();
            (this.ItemsDataGridView as System.ComponentModel.ISupportInitialize).EndInit();
            this.TableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Controls created in InitializeComponent; the constructor, Load and print code use them
        /// only after it has run.
        /// </summary>
        internal System.Windows.Forms.Panel BasicInfoPanel;
        internal System.Windows.Forms.Label TotalPriceLabel;
        internal System.Windows.Forms.Label Label11;
        internal System.Windows.Forms.Label TotalCostLabel;
        internal System.Windows.Forms.Label Label9;
        internal System.Windows.Forms.Label DocDateLabel;
        internal System.Windows.Forms.Label Label5;
        internal System.Windows.Forms.Label StockDateLabel;
        internal System.Windows.Forms.Label Label3;
        internal System.Windows.Forms.Label IDNoLabel;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.DataGridView ItemsDataGridView;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;
        internal System.Windows.Forms.Button Button1;
        internal System.Windows.Forms.Button Button3;
        internal System.Drawing.Printing.PrintDocument PrintDocument1;
        internal System.Windows.Forms.PrintPreviewDialog PrintPreviewDialog1;
        internal System.Windows.Forms.PrintDialog PrintDialog1;
    }
}
