/*
 * Lays out a list of inventory items as a bordered table on a PrintDocument, and either prints it
 * or shows it in a preview. The constructor copies the items and hooks BeginPrint and PrintPage,
 * so Print and Preview both render through the same handlers. BeginPrint resets the page, row and
 * header state before each pass. Each PrintPage call draws the company header on page one only, a
 * grey column-header row whenever newpage is set, and then rows from serialno onward until the
 * bottom margin, asking for another page if rows remain. After the last row it draws an optional
 * value summary and a Code128 barcode.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.Inventory;
using System.Drawing;
using System.Drawing.Printing;

namespace MelveRo.NonUI_Classes;

public class PrintInventoryModel
{

    /// <summary>
    /// Created by Print only when it is called with a copy count of zero or less; it stays null
    /// until then.
    /// </summary>
    public PrintDialog PrintDialog1;
    public PrintDocument PrintDocument1;
    /// <summary>
    /// Created by Preview each time it is called.
    /// </summary>
    public PrintPreviewDialog PrintPreviewDialog1;
    /// <summary>
    /// True when the next page must start with the column-header row. BeginPrint sets it, and so
    /// does every page that runs out of room.
    /// </summary>
    private bool newpage = true;
    /// <summary>
    /// 1-based number of the page being drawn. Page 1 alone gets the company header, and the full
    /// layout prints this number in the top-left corner.
    /// </summary>
    private int mPageNumber = 1;
    /// <summary>
    /// 1-based number of the next item to print. It doubles as an index (serialno - 1) into
    /// itemsToPrint, so a continuation page resumes exactly where the previous page stopped.
    /// </summary>
    private int serialno = 1;
    private List<Inventory> itemsToPrint = new();
    private string heading;
    private bool showSummary;

    /// <summary>
    /// ToList takes the items into a list once, so every page and every print or preview pass reads
    /// the same rows.
    /// </summary>
    public PrintInventoryModel(IEnumerable<Inventory> items,string heading,bool showSummary = true)
    {
        itemsToPrint = items.ToList();
        PrintDocument1 = new PrintDocument();
        this.heading = heading;
        this.showSummary = showSummary;
        PrintDocument1.BeginPrint += PrintDocument1_BeginPrint;
        PrintDocument1.PrintPage += PrintDocument1_PrintPage;
    }
    void PrintDocument1_PrintPage(object sender, PrintPageEventArgs e)
    {
        PrinterPage.UseHundredthsOfAnInch(sender, e);
       
        var _normalFont = new Font("arial", 8);
        var _headerFont = new Font("Microsoft YaHei", 12, FontStyle.Bold);
        var _headerFont2 = new Font("Microsoft Sans Serif", 9, FontStyle.Bold);
        var _headerFont3 = new Font("Microsoft Sans Serif", 12, FontStyle.Bold);
        var _headerFont4 = new Font("Rockwell Extra Bold",16 , FontStyle.Bold);

        // Paper width as PaperSize reports it, in hundredths of an inch. It chooses the layout:
        // below 400 (four inches) the page gets fixed narrow margins and no page number, and at
        // 400 or less the table drops its secondary columns.
        var ps = PrintDocument1.DefaultPageSettings.PaperSize.Width;

        Margins margins;
        if (ps<400)
        {
            margins = new Margins
            {
                Left = 10,
                Top = 30,
                Bottom = 30,
                Right = 10
            };
        }
        else
        {
            // The full layout uses the document's default margins and stamps the page number at
            // the top-left corner (0, 0), outside those margins.
            margins = PrintDocument1.DefaultPageSettings.Margins;

            //Print the Page Number...
            using (var font = new Font("arial", 8))
            {
                e.Graphics?.DrawString(mPageNumber.ToString(), font,
               Brushes.Black, 0, 0);
            }
        }

        // Printable width between the margins. For example, an 850-wide page with the default 100
        // margins on each side gives 650.
        int PageWidth = ps - margins.Left - margins.Right;
        var format = new StringFormat(StringFormatFlags.LineLimit | StringFormatFlags.NoClip);
        format.LineAlignment = StringAlignment.Center;
        format.Trimming = StringTrimming.EllipsisCharacter;

        // Running y position for the next element. Each block drawn below adds its measured height
        // to it.
        int topOfForm = margins.Top;
        // The cast throws InvalidCastException if the current session location does not implement
        // INamedBusinessObject.
        var channel = (INamedBusinessObject)ActivitySession.CurrentSession.Location;
       

        if (mPageNumber == 1)
        {
            // The affiliation line and the location name are printed for every location except one
            // named "head office", compared ignoring case.
            if (!string.Equals(channel.Name, "head office", StringComparison.OrdinalIgnoreCase))
            {
                // Each header line is centred on the full paper width, not on the margins. With
                // paper 850 wide and text 250 wide, x = (850 - 250) / 2 = 300.
                e.Graphics?.DrawString(App.Settings.CompanyAffiliation, _normalFont, Brushes.Black,
                    (PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyAffiliation, _normalFont).Width) / 2,
                    topOfForm);
                topOfForm += TextRenderer.MeasureText(App.Settings.CompanyAffiliation, _normalFont).Height;

                e.Graphics?.DrawString(channel.Name, _normalFont, Brushes.Black,
                    (PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(channel.Name, _normalFont).Width) / 2,
                    topOfForm);
                topOfForm += TextRenderer.MeasureText(channel.Name, _normalFont).Height;
            }
          
            if (!string.IsNullOrWhiteSpace(App.Settings.CompanyName))
            {
                e.Graphics?.DrawString(App.Settings.CompanyName, _headerFont, Brushes.Black,
               (PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyName, _headerFont).Width) / 2,
               topOfForm);
                topOfForm += TextRenderer.MeasureText(App.Settings.CompanyName, _headerFont).Height;
            }

            if (!string.IsNullOrWhiteSpace(App.Settings.CompanyAddress))
            {
                e.Graphics?.DrawString(App.Settings.CompanyAddress, _headerFont2, Brushes.Black,
               (PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyAddress, _headerFont2).Width) / 2,
               topOfForm);
                topOfForm += TextRenderer.MeasureText(App.Settings.CompanyAddress, _headerFont2).Height;
            }

            if (!string.IsNullOrWhiteSpace(App.Settings.CompanyPhone))
            {
                e.Graphics?.DrawString(App.Settings.CompanyPhone, _headerFont2, Brushes.Black,
              (PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyPhone, _headerFont2).Width) / 2,
              topOfForm);
                topOfForm += TextRenderer.MeasureText(App.Settings.CompanyPhone, _headerFont2).Height;
            }
           
            e.Graphics?.DrawString(heading, _headerFont3, Brushes.Black,
              (PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(heading, _headerFont3).Width) / 2,
              topOfForm);
            topOfForm += TextRenderer.MeasureText(heading, _headerFont3).Height;

            e.Graphics?.DrawString($"as at {DateTime.Now:g}", _headerFont3, Brushes.Black,
                (PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText($"as at {DateTime.Now:g}", _headerFont3).Width) / 2,
                topOfForm);
            topOfForm += TextRenderer.MeasureText($"as at {DateTime.Now:g}", _headerFont3).Height;

            // Leaves a 10-unit gap between the header block and the table.
            topOfForm += 10;
        }
        else
        {
            topOfForm = margins.Top;
        }

        // The counter is advanced here, before the rows are drawn, so the next PrintPage call sees
        // the next page's number.
        mPageNumber++;
        if (newpage)
        {
            // Columns sit side by side. x starts 10 in from the left margin and grows by the width
            // of each column actually drawn, so skipped columns leave no gap.
            var x = margins.Left+10;
            // Seven column slots. The narrow layout (ps <= 400) skips S/No, Unit of sale, Expiry
            // and Cost, leaving Name, Quantity and Price. Expiry is also skipped whenever
            // SellExpiredItem is on.
            for (var k = 0; k <= 6; k++)
            {
              
                format.Alignment = StringAlignment.Near;
                Rectangle recSeq = new Rectangle(x, topOfForm, 40, 20);
                // Name takes the width that is left. In the full layout the fixed columns add up
                // to 40+70+60+60+60+80 = 370, so a PageWidth of 650 gives a 280-wide name column.
                var recName = new Rectangle(x, topOfForm, ps > 400 ? (PageWidth - 370) : (PageWidth - 140), 20);
                Rectangle recUnitofSale = new Rectangle(x, topOfForm, 70, 20);
                Rectangle recExpiry = new Rectangle(x, topOfForm, 60, 20);
                var recQty = new Rectangle(x, topOfForm, ps > 400 ? 60 : 40, 20);
                Rectangle recCost = new Rectangle(x, topOfForm, 60, 20);
                var recPrice = new Rectangle(x, topOfForm, 80, 20);
               

                switch (k)
                {
                    case 0:
                        // Inside the for loop, continue skips to the next k without moving x, so
                        // the skipped column takes no space.
                        if (ps <= 400) continue;
                        x += recSeq.Width;
                        e.Graphics?.FillRectangle(Brushes.LightGray, recSeq);
                        e.Graphics?.DrawRectangle(Pens.Black, recSeq);
                        e.Graphics?.DrawString("S/No", _normalFont, Brushes.Black, recSeq, format);
                        break;
                    case 1:
                        x += recName.Width;
                        e.Graphics?.FillRectangle(Brushes.LightGray, recName);
                        e.Graphics?.DrawRectangle(Pens.Black, recName);
                        e.Graphics?.DrawString("Item Name", _normalFont, Brushes.Black, recName, format);
                        break;
                    case 2:
                        if (ps <= 400) continue;
                        x += recUnitofSale.Width;
                        e.Graphics?.FillRectangle(Brushes.LightGray, recUnitofSale);
                        e.Graphics?.DrawRectangle(Pens.Black, recUnitofSale);
                        e.Graphics?.DrawString("Unit of sale", _normalFont, Brushes.Black, recUnitofSale, format);
                        break;
                    case 3:
                        if (App.Settings.SellExpiredItem) continue;
                        if (ps <= 400) continue;
                        x += recExpiry.Width;
                        e.Graphics?.FillRectangle(Brushes.LightGray, recExpiry);
                        e.Graphics?.DrawRectangle(Pens.Black, recExpiry);
                        e.Graphics?.DrawString("Expiry", _normalFont, Brushes.Black, recExpiry, format);
                        break;
                    case 4:
                        x += recQty.Width;
                        e.Graphics?.FillRectangle(Brushes.LightGray, recQty);
                        e.Graphics?.DrawRectangle(Pens.Black, recQty);
                        e.Graphics?.DrawString("Quantity", _normalFont, Brushes.Black, recQty, format);
                        break;
                    case 5:
                        if (ps <= 400) continue;
                        x += recCost.Width;
                        e.Graphics?.FillRectangle(Brushes.LightGray, recCost);
                        e.Graphics?.DrawRectangle(Pens.Black, recCost);
                        e.Graphics?.DrawString("Cost", _normalFont, Brushes.Black, recCost, format);
                        break;
                    case 6:
                        x += recPrice.Width;
                        e.Graphics?.FillRectangle(Brushes.LightGray, recPrice);
                        e.Graphics?.DrawRectangle(Pens.Black, recPrice);
                        e.Graphics?.DrawString("Price", _normalFont, Brushes.Black, recPrice, format);
                        break;
                    default:
                        continue;
                }
            }
            // Moves below the 20-high header row before the first item row.
            topOfForm += 20;
        }

        //We have to reset when printing more than one page after newpage has been set to true for the new page
        newpage = false;

        // Starting at serialno - 1 lets a continuation page pick up the first item not yet
        // printed. If page one printed items 1 to 40, serialno is 41 and this loop starts at index
        // 40.
        for (var i = serialno-1; i <= itemsToPrint.Count - 1; i++)
        {
            var x = margins.Left + 10;
            // Row height, set to 20 once the cells are drawn. It is used both to advance topOfForm
            // and to look ahead for the next row.
            int w = 0;

            for (var k = 0; k <= 6; k++)
            {
               

                Rectangle recSeq = new Rectangle(x, topOfForm, 40, 20);
                var recName = new Rectangle(x, topOfForm, ps > 400 ? (PageWidth - 370) : (PageWidth - 140), 20);
                Rectangle recUnitofSale = new Rectangle(x, topOfForm, 70, 20);
                Rectangle recExpiry = new Rectangle(x, topOfForm, 60, 20);
                var recQty = new Rectangle(x, topOfForm, ps > 400 ? 60 : 40, 20);
                Rectangle recCost = new Rectangle(x, topOfForm, 60, 20);
                var recPrice = new Rectangle(x, topOfForm, 80, 20);
               
                

                // The conditions mirror the header switch, so each cell falls under its heading at
                // the same x.
                switch (k)
                {
                    case 0:
                        if (ps > 400)
                        {
                            x += recSeq.Width;
                            e.Graphics?.DrawRectangle(Pens.Black, recSeq);
                            e.Graphics?.DrawString($"{serialno}", _normalFont, Brushes.Black, recSeq, format);
                        }
                        break;
                    case 1:
                        x += recName.Width;
                        e.Graphics?.DrawRectangle(Pens.Black, recName);
                        e.Graphics?.DrawString(itemsToPrint[i].Name, _normalFont, Brushes.Black, recName,
                            format);
                        break;
                    case 2:
                        if (ps > 400)
                        {
                            x += recUnitofSale.Width;
                            e.Graphics?.DrawRectangle(Pens.Black, recUnitofSale);
                            // A null UnitOfSale prints as an empty cell.
                            e.Graphics?.DrawString(itemsToPrint[i].UnitOfSale??"", _normalFont, Brushes.Black, recUnitofSale, format);
                        }
                        break;
                    case 3:
                        if (!App.Settings.SellExpiredItem)
                        {
                            if (ps > 400)
                            {
                                x += recExpiry.Width;
                                e.Graphics?.DrawRectangle(Pens.Black, recExpiry);
                                // The expiry date prints as a short month and two-digit year, e.g.
                                // "Mar, 25".
                                e.Graphics?.DrawString(itemsToPrint[i].ExpiryDate.ToString("MMM, yy"), _normalFont, Brushes.Black, recExpiry, format);
                            }
                        }
                        break;
                    case 4:
                        x += recQty.Width;
                        e.Graphics?.DrawRectangle(Pens.Black, recQty);
                        e.Graphics?.DrawString(itemsToPrint[i].QuantityOnHand.ToString(), _normalFont, Brushes.Black, recQty, format);
                        break;
                    case 5:
                        if (ps > 400)
                        {
                            x += recCost.Width;
                            e.Graphics?.DrawRectangle(Pens.Black, recCost);
                            // N2 gives two decimals with group separators, e.g. 1234.5 becomes
                            // "1,234.50".
                            e.Graphics?.DrawString(itemsToPrint[i].UnitCost.ToString("N2"), _normalFont, Brushes.Black, recCost, format);
                        }
                        break;
                    case 6:
                        x += recPrice.Width;
                        e.Graphics?.DrawRectangle(Pens.Black, recPrice);
                        e.Graphics?.DrawString(itemsToPrint[i].UnitPrice.ToString("N2"), _normalFont, Brushes.Black, recPrice, format);
                        break;

                }
                w = 20;
            }

            // Advanced before the page check, so the item just drawn is not repeated on the next
            // page.
            serialno++;


            format.Alignment = StringAlignment.Near;
            topOfForm += w;

            //Check whether the current page settings allow more lines to fit.
            //We'll detect this by checking if the next print would be
            //beyond the lower page boundary.

            if (topOfForm + w > e.MarginBounds.Bottom)
            {
                //This informs the print controller that
                //there are more pages to print.

                e.HasMorePages = true;
                // The next page must draw the column headers again.
                newpage = true;
                // Leaving here keeps the summary and barcode for the final page. If the last item
                // is what fills a page, the next page draws only the header row, the summary and
                // the barcode.
                return;
            }
        }

        // These figures come from the application's InventoryCache, not from itemsToPrint, so they
        // describe the cached inventory totals whatever subset is listed.
        if (showSummary)
        {
            string[] summary =
            {
            $"Value at Cost: {App.Get<InventoryCache>().InventoryValueAtCost:N2}",
            $"Value at Sale: {App.Get<InventoryCache>().InventoryValueAtSale:N2}",
            $"Average Markup: {App.Get<InventoryCache>().AverageMarkup:N2}%"
        };
            foreach (var s in summary)
            {
                if (string.IsNullOrWhiteSpace(s)) continue;
                if (s == 0.ToString("N2")) continue;
                // Each summary line is centred like the page header and moves topOfForm down by
                // its own measured height.
                e.Graphics?.DrawString(s, _headerFont3, Brushes.Black,
               (PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(s, _headerFont3).Width) / 2,
               topOfForm);
                topOfForm += TextRenderer.MeasureText(s, _headerFont3).Height;
            }
            
        }
        // The barcode goes below the table or summary on the last page. Its data joins fixed text,
        // the installation ID and the current tick count, so each generated code differs.
        var bg = new Spire.Barcode.BarCodeGenerator(new Spire.Barcode.BarcodeSettings
        {
            Type = Spire.Barcode.BarCodeType.Code128,
            Data = $"FENSATIX-{App.Settings.InstallationID}-PLT-{DateTime.Now.Ticks}",
            Code128SetMode = Spire.Barcode.Code128SetMode.BestMode
        });

        // Centres the 200-wide, 40-high barcode image on the paper. With paper 850 wide, x = (850
        // - 200) / 2 = 325.
        var centre = (PrintDocument1.DefaultPageSettings.PaperSize.Width - 200) / 2;
        e.Graphics?.DrawImage(bg.GenerateImage(), centre, topOfForm,200,40);
    }
    /// <summary>
    /// Runs at the start of every print or preview pass. Without this reset, a second pass would
    /// start at the old serialno and page number, skip the first page's header, and could print no
    /// rows at all.
    /// </summary>
    void PrintDocument1_BeginPrint(object sender, PrintEventArgs e)
    {
        newpage = true;
        mPageNumber = 1;
        serialno = 1;
    }

    /// <summary>
    /// A positive count prints straight to the document's current printer with that many copies.
    /// Zero or less opens a print dialog instead.
    /// </summary>
    public void Print(short copies)
    {
        if (copies > 0)
        {
            PrintDocument1.PrinterSettings.Copies = copies;
            PrintDocument1.Print();

        }
        else
        {
            // The dialog is bound to PrintDocument1, so the printer, pages and copies chosen in it
            // are written into that document's PrinterSettings before Print runs.
            PrintDialog1 = new PrintDialog
            {
                AllowSomePages = true, // Enable "Pages" option (See PrinterSettings docs)
                Document = PrintDocument1, // Printer settings and capabilities come from this document
                UseEXDialog = true // Enable the new 'Explorer' style dialog (supports copies, collation, etc)
            };

            // Let the user print
            if (PrintDialog1.ShowDialog() == DialogResult.OK)
            {
                // Print!
                PrintDocument1.Print();

                // Tidy up
                PrintDocument1.Dispose();
            }
        }
    }

    /// <summary>
    /// The preview renders by running the same BeginPrint and PrintPage pass as a real print, so it
    /// shows exactly the pages that would be printed.
    /// </summary>
    public void Preview()
    {
        
        // printPreviewDialog1
       PrintPreviewDialog1 = new PrintPreviewDialog
        {
            AutoScrollMargin = new Size(0, 0),
            AutoScrollMinSize = new Size(0, 0),
            ClientSize = new Size(400, 300),
            Document = PrintDocument1,
            Enabled = true,
            Name = "PrintPreviewDialog1",
            Visible = false
        };


        PrintPreviewDialog1.Visible = false;
        // Opens on the first page at 100% zoom.
        PrintPreviewDialog1.PrintPreviewControl.StartPage = 0;
        PrintPreviewDialog1.PrintPreviewControl.Zoom = 1;
        PrintPreviewDialog1.ShowDialog();
    }
}
