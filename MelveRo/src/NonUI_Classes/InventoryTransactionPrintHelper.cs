/*
 * Prints one inventory transaction (a sale, purchase, return, transfer or purchase order) as a
 * receipt or invoice through a WinForms PrintDocument. The constructor stores the transaction and
 * reads optional payment and service lines from a text file. It also takes the party's address,
 * phone and amount paid from the concrete transaction type, and wires the BeginPrint and PrintPage
 * handlers. Callers then use Print or Preview, which raise BeginPrint to reset the page, item and
 * header cursors, followed by one PrintPage call per page. PrintPage draws a header on page one,
 * then a table whose columns depend on paper width, then totals, footer and barcode after the last
 * item, resuming across pages through the shared serialno cursor. A second page-drawing method
 * with the same signature draws a different invoice layout from the same state.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using Spire.Barcode;
using System.Drawing.Printing;


namespace MelveRo.NonUI_Classes
{
    /// <summary>
    /// One instance serves one transaction; the page cursors below live on the instance, so a print
    /// job is driven entirely by the events raised on PrintDocument1.
    /// </summary>
    public class InventoryTransactionPrintHelper
    {
        /// <summary>
        /// Null until Print shows the dialog; Print assigns a new dialog each time it takes the
        /// dialog path.
        /// </summary>
        public PrintDialog PrintDialog1;
        /// <summary>
        /// Created in the constructor and shared by Print and Preview; both page routines read its
        /// DefaultPageSettings for paper width.
        /// </summary>
        public PrintDocument PrintDocument1;
        /// <summary>
        /// Assigned a new dialog on each Preview call.
        /// </summary>
        public PrintPreviewDialog PrintPreviewDialog1;
        /// <summary>
        /// Read on every page, but the constructor's party lookup uses the value passed in, so
        /// assigning a different transaction later keeps partyAddress, partyPhone and amountPaid
        /// from the first one.
        /// </summary>
        public InventoryTransaction Transaction { get; set; }

        /// <summary>
        /// True when the next page must start with column headers; set by BeginPrint and by every
        /// page-break return, cleared once headers are drawn.
        /// </summary>
        private bool newpage = true;
        /// <summary>
        /// Number of the next page to draw; 1 selects the company and party header. Each page call
        /// increments it and BeginPrint resets it.
        /// </summary>
        private int mPageNumber = 1;
        /// <summary>
        /// One-based number of the next cart item; it is both the S/No printed and the resume point
        /// (index serialno - 1) when a page break returns early.
        /// </summary>
        private int serialno = 1;
        private bool doNotPrintStatus;
        private string[] paymentInfo = Array.Empty<string>();
        private string[] services = Array.Empty<string>();
        /// <summary>
        /// Set by the constructor for the six matched transaction types; stays null for any other
        /// type.
        /// </summary>
        private string? partyAddress;
        private string? partyPhone;
        /// <summary>
        /// Stays zero for transfers, purchase orders and unmatched types, since only sales,
        /// purchases and both return types supply AmountPaid.
        /// </summary>
        private decimal amountPaid;


        public InventoryTransactionPrintHelper(InventoryTransaction transaction, bool doNotPrintStatus = false)
        {
            this.Transaction = transaction;
            this.doNotPrintStatus = doNotPrintStatus;
            // The handlers are attached once here; BeginPrint fires before the first PrintPage of
            // each job, so every job starts at page 1, item 1.
            PrintDocument1 = new PrintDocument();
            PrintDocument1.BeginPrint += PrintDocument1_BeginPrint;
            PrintDocument1.PrintPage += PrintDocument1_PrintPage;

            // The path is relative to the working directory. When the file exists it must have at
            // least seven lines, since indexes 5 and 6 are read directly.
            if (File.Exists("invoiceNumber.txt"))
            {
                var invoice = File.ReadLines("invoiceNumber.txt").ToArray();
                paymentInfo = invoice[5].Split(';');
                services = invoice[6].Split(';');
            }

            // Contact details follow the type: customers for sales and incoming returns, suppliers
            // for purchases, outgoing returns and purchase orders, and the destination location
            // for transfers.
            if (Transaction is Sale sale)
            {
                partyAddress = sale.Customer.Address;
                partyPhone = sale.Customer.Phone;
                amountPaid = sale.AmountPaid;
            }

            else if (Transaction is Purchase purchase)
            {
                partyAddress = purchase.Supplier.Address;
                partyPhone = purchase.Supplier.Phone;
                amountPaid = purchase.AmountPaid;
            }
            else if (Transaction is ReturnsIn saleReturn)
            {
                partyAddress = saleReturn.Customer.Address;
                partyPhone = saleReturn.Customer.Phone;
                amountPaid = saleReturn.AmountPaid;
            }
            else if (Transaction is ReturnsOut purchaseReturn)
            {
                partyAddress = purchaseReturn.Supplier.Address;
                partyPhone = purchaseReturn.Supplier.Phone;
                amountPaid = purchaseReturn.AmountPaid;
            }
            else if (Transaction is InventoryTransfer transfer)
            {
                // A transfer has no payment, so amountPaid keeps its default of zero.
                partyAddress = transfer.ToLocation.Address;
                partyPhone = transfer.ToLocation.Phone;
            }
            else if (Transaction is PurchaseOrder order)
            {
                partyAddress = order.Supplier.Address;
                partyPhone = order.Supplier.Phone;
            }
        }

        /// <summary>
        /// Called once per page. Page one gets the full header, and any page following a break gets
        /// column headers. Rows continue from serialno, and only the call that finishes the item
        /// list without a break draws the totals, footer, barcode and closing line.
        /// </summary>
        private void PrintDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            PrinterPage.UseHundredthsOfAnInch(sender, e);
            if (e.Graphics == null) return;
            Graphics graphics = e.Graphics;
            Font printFont = new("arial", 8);
            Font companyNameFont = new("Microsoft YaHei", 12, FontStyle.Bold);
            Font midCondensed = new("Microsoft Sans Serif", 9, FontStyle.Bold);
            Font largeBoldFont = new("Microsoft Sans Serif", 12, FontStyle.Bold);
            Font largebold = new("Rockwell Extra Bold", 16, FontStyle.Bold);
            // PaperSize.Width is in hundredths of an inch, so 400 is four inches; narrower paper
            // is laid out as a roll receipt.
            int pageWidth = PrintDocument1.DefaultPageSettings.PaperSize.Width;
            Margins margins;
            // The margin test uses < 400 but the column tests use <= 400, so paper exactly 400
            // wide gets the default margins and page number together with the four-column narrow
            // table.
            if(pageWidth < 400)
            {
                margins = new() { Bottom = 30, Top = 30, Left = 10, Right = 10 };
            }
            else
            {
                // Only the wide layout prints a page number, drawn at the page origin.
                margins = PrintDocument1.DefaultPageSettings.Margins;

                using (Font pageFont = new("arial", 8))
                {
                    graphics.DrawString(mPageNumber.ToString(), pageFont, Brushes.Black, 0, 0);
                }
            }

            // Example: 300-wide paper with the 10/10 narrow margins gives usablewidth 280.
            int usablewidth = pageWidth - margins.Left - margins.Right;
            // Centred, single-line and unclipped; returnValue uses it for the stacked header
            // lines.
            StringFormat centerFormat = new()
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Near,
                Trimming = StringTrimming.None,
                FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip
            };
            // reference is the running y position; every block below adds its own height to it, so
            // the order of the blocks is the order on paper.
            int reference = margins.Top;

            // Left-aligned, vertically centred and unclipped; used for the table headers and
            // cells.
            StringFormat format2 = new(StringFormatFlags.NoClip)
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.None
            };

            // Draws text centred across the usable width at the current y, then advances reference
            // by the measured height. It captures reference, so successive calls stack lines
            // downward.
            void returnValue(string text5, Font font)
            {
                RectangleF rect = new(margins.Left, reference, usablewidth, 0);
                // Measuring at the column width with the same format gives the height DrawString
                // will occupy, so the next line starts right under it.
                SizeF textSize = graphics.MeasureString(text5, font, (int)rect.Width, centerFormat);
                rect.Height = textSize.Height;
                graphics.DrawString(text5, font, Brushes.Black, rect, centerFormat);

                // Convert.ToInt32 rounds, so a measured height of 13.8 moves reference by 14.
                reference += Convert.ToInt32(textSize.Height);
            }

            // The company and party header appears only on the first page. mPageNumber is bumped
            // right after this block, so later pages put the table at the top margin.
            if (mPageNumber == 1)
            {
                // The ID, the creation time in general format, and the name of the user keyed by
                // AssociatedUser in the cached user repository.
                string[] invoiceDetails = new string[] { Transaction.ID.ToString(), Transaction.Created.ToString("G"), App.Get<CachedApplicationUserRepository>().AllById[Transaction.AssociatedUser!]!.Name };
                // partyAddress and partyPhone come from the constructor and are null for unmatched
                // transaction types.
                string[] partyDetails = new string[] { Transaction.Party.Name, partyAddress!, partyPhone! };

                // Any location whose name is not head office (compared ignoring case) prints the
                // affiliation and its own name above the company name.
                if (!string.Equals(ActivitySession.CurrentSession.Location.Name, "head office", StringComparison.OrdinalIgnoreCase))
                {
                    returnValue(App.Settings.CompanyAffiliation, printFont);
                    returnValue(ActivitySession.CurrentSession.Location.Name, printFont);
                }

                // Each company and transaction line is drawn only when it has visible text, so
                // blank settings take no vertical space.
                if (!string.IsNullOrWhiteSpace(App.Settings.CompanyName))
                {
                    returnValue(App.Settings.CompanyName, companyNameFont);
                }

                if (!string.IsNullOrWhiteSpace(App.Settings.CompanyAddress))
                {
                    returnValue(App.Settings.CompanyAddress, midCondensed);
                }

                if (!string.IsNullOrWhiteSpace(App.Settings.CompanyPhone))
                {
                    returnValue(App.Settings.CompanyPhone, midCondensed);

                }
                if (!string.IsNullOrWhiteSpace(Transaction.TypeName))
                {
                    returnValue(Transaction.TypeName, largeBoldFont);
                }
                if (!string.IsNullOrWhiteSpace(Transaction.TransactionStatus))
                {
                    returnValue(Transaction.TransactionStatus, largebold);
                }
                // Fixed 10-unit gaps separate the title block, invoice details, party details and
                // note.
                reference += 10;

                // These lines are left-aligned 20 units inside the margin, one measured line each.
                foreach (string s in invoiceDetails)
                {
                    SizeF tSize = graphics.MeasureString(s, printFont);
                    graphics.DrawString(s, printFont, Brushes.Black, margins.Left + 20f, reference);
                    reference += Convert.ToInt32(tSize.Height);
                }

                reference += 10;

                foreach (string s in partyDetails)
                {
                    SizeF tSize = graphics.MeasureString(s, printFont);
                    graphics.DrawString(s, printFont, Brushes.Black, margins.Left + 20f, reference);
                    reference += Convert.ToInt32(tSize.Height);
                }

                reference += 10;
                // The note follows the party lines after a gap, and its measured height moves
                // reference down before the table.
                SizeF size1 = graphics.MeasureString(Transaction.Note, printFont);

                graphics.DrawString(Transaction.Note, printFont, Brushes.Black, margins.Left + 20f, reference);

                reference += Convert.ToInt32(size1.Height);
                reference += 10;
            }
            else
            {
                // Continuation pages start the table at the top margin.
                reference = margins.Top;
            } 
            mPageNumber += 1;


            // Column headers go on the first page and on each page after a break, because
            // BeginPrint and the break path are what set newpage.
            if (newpage)
            {
                // The table starts 10 units inside the left margin in both layouts.
                int curXCord = margins.Left + 10;
                // Narrow paper keeps four columns, Qty, Item Name, Price and Total, dropping S/No,
                // unit of sale, expiry and unit price.
                if(pageWidth <= 400)
                {
                    format2.Alignment = StringAlignment.Near;
                    Rectangle r6 = new(curXCord, reference, 40, 20);
                    curXCord += r6.Width;
                    graphics.FillRectangle(Brushes.LightGray, r6);
                    graphics.DrawRectangle(Pens.Black, r6);
                    graphics.DrawString("Qty", printFont, Brushes.Black, r6, format2);

                    // The name column gets what is left. With usablewidth 280 it is 280 - 190 =
                    // 90, so 40+90+50+80 = 260 units, starting at x = 20 and ending at 280, 10
                    // inside the right margin.
                    Rectangle r77 = new(curXCord, reference, usablewidth - 190, 20);
                    curXCord += r77.Width;
                    graphics.FillRectangle(Brushes.LightGray, r77);
                    graphics.DrawRectangle(Pens.Black, r77);
                    graphics.DrawString("Item Name", printFont, Brushes.Black, r77, format2);

                    Rectangle r66 = new(curXCord, reference, 50, 20);
                    curXCord += r66.Width;
                    graphics.FillRectangle(Brushes.LightGray, r66);
                    graphics.DrawRectangle(Pens.Black, r66);
                    graphics.DrawString("Price", printFont, Brushes.Black, r66, format2);

                    Rectangle r7 = new(curXCord, reference, 80, 20);
                    graphics.FillRectangle(Brushes.LightGray, r7);
                    graphics.DrawRectangle(Pens.Black, r7);
                    graphics.DrawString("Total", printFont, Brushes.Black, r7, format2);
                }
                else
                {
                    // On wide paper, each header slot advances curXCord by its own width, and the
                    // rectangles are rebuilt on every pass from the updated x.
                    for (int i = 0; i <= 7; i++)
                    {
                        format2.Alignment = StringAlignment.Near;
                        Rectangle r1 = new(curXCord, reference, 40, 20);
                        Rectangle r2 = new(curXCord, reference, pageWidth > 400 ? usablewidth - 370 : usablewidth - 140, 20); // for item name
                        Rectangle r3 = new(curXCord, reference, 70, 20);
                        Rectangle r4 = new(curXCord, reference, 60, 20);
                        Rectangle r5 = new(curXCord, reference, pageWidth > 400 ? 60 : 40, 20);
                        Rectangle r6 = new(curXCord, reference, 60, 20);
                        Rectangle r66 = new(curXCord, reference, pageWidth > 400 ? 80 : 50, 20);
                        Rectangle r7 = new(curXCord, reference, 80, 20);
                        switch (i)
                        {
                            case 0:
                                if (pageWidth <= 400) continue;
                                curXCord += r1.Width;

                                graphics.FillRectangle(Brushes.LightGray, r1);
                                graphics.DrawRectangle(Pens.Black, r1);
                                graphics.DrawString("S/No", printFont, Brushes.Black, r1, format2);
                                break;
                            case 1:
                                curXCord += r2.Width;
                                graphics.FillRectangle(Brushes.LightGray, r2);
                                graphics.DrawRectangle(Pens.Black, r2);
                                graphics.DrawString("Item Name", printFont, Brushes.Black, r2, format2);
                                break;
                            case 2:
                                if (pageWidth <= 400) continue;
                                curXCord += r3.Width;

                                graphics.FillRectangle(Brushes.LightGray, r3);
                                graphics.DrawRectangle(Pens.Black, r3);
                                graphics.DrawString("Unit of sale", printFont, Brushes.Black, r3, format2);
                                break;
                            case 3:
                                // The Expiry header is always drawn on wide paper, because the
                                // row cells below write an expiry value in column 3 in every case.
                                if (pageWidth <= 400) continue;
                                curXCord += r4.Width;

                                graphics.FillRectangle(Brushes.LightGray, r4);
                                graphics.DrawRectangle(Pens.Black, r4);
                                graphics.DrawString("Expiry", printFont, Brushes.Black, r4, format2);
                                break;
                            case 4:
                                curXCord += r5.Width;

                                graphics.FillRectangle(Brushes.LightGray, r5);
                                graphics.DrawRectangle(Pens.Black, r5);
                                graphics.DrawString("Quantity", printFont, Brushes.Black, r5, format2);
                                break;
                            case 5:
                                if (pageWidth <= 400) continue;
                                curXCord += r6.Width;

                                graphics.FillRectangle(Brushes.LightGray, r6);
                                graphics.DrawRectangle(Pens.Black, r6);
                                graphics.DrawString("Unit Price", printFont, Brushes.Black, r6, format2);
                                break;
                            case 6:
                                curXCord += r66.Width;

                                graphics.FillRectangle(Brushes.LightGray, r66);
                                graphics.DrawRectangle(Pens.Black, r66);
                                graphics.DrawString("Total", printFont, Brushes.Black, r66, format2);
                                break;
                            case 7:
                                if(pageWidth <= 400)
                                {
                                    curXCord += r7.Width;
                                    graphics.FillRectangle(Brushes.LightGray, r7);
                                    graphics.DrawRectangle(Pens.Black, r7);
                                    graphics.DrawString("Total", printFont, Brushes.Black, r7, format2);
                                }
                                break;
                        }
                    }
                }
                // The header row is 20 high in both layouts.
                reference += 20;
            }
            // Cleared so that further calls draw headers only when a page break sets it again.
            newpage = false;

            // These widths must match the header rectangles above. On wide paper 40+70+60+60+60+80
            // = 370 plus the name column adds up to exactly usablewidth; the narrow widths add up
            // to usablewidth - 20.
            int[] columnwidths = [];
            if(pageWidth > 400)
            {
                columnwidths = [40, usablewidth - 370, 70, 60, 60, 60, 80];
            }
            else
            {
                columnwidths = [40, usablewidth - 190, 50, 80];
            }

            // Starts at the first unprinted item; after a break serialno already points one past
            // the last drawn row.
            for (int i = (serialno - 1); i < Transaction.CartItems.Count; i++)
            {
                int xCord = margins.Left + 10;
                // Each row is at least 20 high and grows to fit its tallest wrapped cell.
                float rowHeight = 20F;
                if (pageWidth > 400)
                {
                    // This first pass only measures each cell at its column width, so every cell
                    // in the row can share the tallest height. The texts built here must match the
                    // ones in the drawing pass below.
                    for (int j = 0; j < 7; j++)
                    {
                        // Purchases show unit cost and total cost; every other type shows unit
                        // price and line total.
                        string text1 = j switch
                        {
                            0 => serialno.ToString(),
                            1 => Transaction.CartItems[i].Item.Name,
                            2 => Transaction.CartItems[i].Item.UnitOfSale,
                            3 => Transaction.CartItems[i].Item.ExpiryDate.ToString("MM/yyyy"),
                            4 => Transaction.CartItems[i].Quantity.ToString(),
                            5 => Transaction is Purchase ? Transaction.CartItems[i].UnitCost.ToString("N2") : Transaction.CartItems[i].UnitPrice.ToString("N2"),
                            6 => Transaction is Purchase ? Transaction.CartItems[i].TotalCost.ToString("N2") : Transaction.CartItems[i].LineTotal.ToString("N2"),
                            _ => "",
                        };
                        // Example: a name that wraps to a measured 26.7 raises rowHeight to 26.7,
                        // and the int cast when drawing makes every cell in the row 26 high.
                        rowHeight = Math.Max(rowHeight, graphics.MeasureString(text1, printFont, columnwidths[j], format2).Height);
                    }
                }
                else
                {
                    for (int j = 0; j <= 3; j++)
                    {
                        // The narrow row uses the same cost or price choice as the wide one, with
                        // quantity first.
                        string text1 = j switch
                        {
                            0 => Transaction.CartItems[i].Quantity.ToString(),
                            1 => Transaction.CartItems[i].Item.Name,
                            2 => Transaction is Purchase ? Transaction.CartItems[i].UnitCost.ToString("N2") : Transaction.CartItems[i].UnitPrice.ToString("N2"),
                            3 => Transaction is Purchase ? Transaction.CartItems[i].TotalCost.ToString("N2") : Transaction.CartItems[i].LineTotal.ToString("N2"),
                            _ => "",
                        };
                        rowHeight = Math.Max(rowHeight, graphics.MeasureString(text1, printFont, columnwidths[j], format2).Height);
                    }
                }
                
                
                // The second pass draws each bordered cell at the shared height and moves x by the
                // column width.
                if (pageWidth > 400)
                {
                    for (int j = 0; j < 7; j++)
                    {
                        string text1 = j switch
                        {
                            0 => serialno.ToString(),
                            1 => Transaction.CartItems[i].Item.Name,
                            2 => Transaction.CartItems[i].Item.UnitOfSale,
                            3 => Transaction.CartItems[i].Item.ExpiryDate.ToString("MM/yyyy"),
                            4 => Transaction.CartItems[i].Quantity.ToString(),
                            5 => Transaction is Purchase ? Transaction.CartItems[i].UnitCost.ToString("N2") : Transaction.CartItems[i].UnitPrice.ToString("N2"),
                            6 => Transaction is Purchase ? Transaction.CartItems[i].TotalCost.ToString("N2") : Transaction.CartItems[i].LineTotal.ToString("N2"),
                            _ => "",
                        };
                        // The cast truncates the shared height, and the same truncated value later
                        // advances reference.
                        Rectangle rect = new(xCord, reference, columnwidths[j], (int)rowHeight);
                        graphics.DrawRectangle(Pens.Black, rect);
                        graphics.DrawString(text1, printFont, Brushes.Black, rect, format2);
                        xCord += columnwidths[j];
                    }
                }
                else
                {
                    for (int j = 0; j <= 3; j++)
                    {
                        string text1 = j switch
                        {
                            0 => Transaction.CartItems[i].Quantity.ToString(),
                            1 => Transaction.CartItems[i].Item.Name,
                            2 => Transaction is Purchase ? Transaction.CartItems[i].UnitCost.ToString("N2") : Transaction.CartItems[i].UnitPrice.ToString("N2"),
                            3 => Transaction is Purchase ? Transaction.CartItems[i].TotalCost.ToString("N2") : Transaction.CartItems[i].LineTotal.ToString("N2"),
                            _ => "",
                        };
                        Rectangle rect = new(xCord, reference, columnwidths[j], (int)rowHeight);
                        graphics.DrawRectangle(Pens.Black, rect);
                        graphics.DrawString(text1, printFont, Brushes.Black, rect, format2);
                        xCord += columnwidths[j];
                    }
                }

                // Advanced before the break check, so the row just drawn is not printed again on
                // the next page.
                serialno += 1;
                reference += (int)rowHeight;
                // Room for the next row is estimated from this row's height. MarginBounds comes
                // from the page settings, not from the local narrow margins. HasMorePages asks for
                // another PrintPage call, which redraws headers and continues this loop; if the
                // break follows the last item, that page holds only headers and the totals.
                if((reference + rowHeight) > e.MarginBounds.Bottom)
                {
                    e.HasMorePages = true;
                    newpage = true;
                    return;
                }

            }

            // Narrow receipts add a total-quantity cell under Qty. Without 20 units of room the
            // page breaks first; the next call skips the row loop, since serialno is past the last
            // item, and tests again.
            if(pageWidth <= 400)
            {
                if ((reference + 20) > e.MarginBounds.Bottom)
                {
                    e.HasMorePages = true;
                    newpage = true;
                    return;
                }
                // The sum covers all cart items, not just those on this page.
                var totalQuantity = Transaction.CartItems.Sum(item => item.Quantity);
                Rectangle rectangle = new Rectangle(margins.Left + 10, reference, columnwidths[0], 20);
                graphics.DrawRectangle(Pens.Black, rectangle);
                graphics.DrawString(totalQuantity.ToString(), printFont, Brushes.Black, rectangle, format2);
                reference += rectangle.Height;
            }

            // These are the base lines; sales and incoming returns may rewrite or extend this
            // array below.
            string[] totals = [
                "Total: " + Transaction.TotalAmount.ToString("N2"),
                "Amount Paid: " + amountPaid.ToString("N2")
            ];

            if(Transaction is Sale saleTransaction)
            {
                // Copayer lines are added only when the sale reports a positive copayer charge.
                decimal charges = saleTransaction.GetCopayerCharges();
                if (charges > decimal.Zero)
                {
                    // Example: TotalAmount 80 and charges 20 give Gross sale: 100.00, Customer
                    // charge: 80.00, Amount Paid, Copayer charge: 20.00, in that order, since
                    // Prepend puts the gross line first and Append puts the copayer charge last.
                    totals[0] = "Customer charge: " + saleTransaction.TotalAmount.ToString("N2");
                    totals = [.. totals.Prepend("Gross sale: " + (saleTransaction.TotalAmount + charges).ToString("N2")).Append("Copayer charge: " + charges.ToString("N2"))];

                    // Takes the distinct non-null copayer ids in the cart and keeps only ids found
                    // in the cached copayer repository; their names join with commas into one
                    // line.
                    var copayerNames = saleTransaction.CartItems.Select(x => x.AppliedCopayerId)
                        .Where(x => x != null).Select(x => x!.Value).Distinct().ToArray()
                        .Where(id => App.Get<CachedCopayerRepository>().AllById.ContainsKey(id)).Select(id => App.Get<CachedCopayerRepository>().AllById[id].Name).ToArray();

                    if(copayerNames.Length != 0)
                    {
                        totals = [.. totals.Append("Copayer: " + string.Join(", ", copayerNames))];
                    }
                }
                // The balance appears only when the setting is on, the balance is positive, and
                // the customer is not the client repository's default client.
                if (App.Settings.ShowCustomerBalanceOnReceipt && saleTransaction.Customer.CurrentBalance > decimal.Zero 
                    && saleTransaction.Customer.ID != App.Get<CachedClientRepository>().Default.ID)
                {
                    totals = [.. totals.Append("Balance: " + saleTransaction.Customer.CurrentBalance.ToString("N2"))];
                }
            }
            else if(Transaction is ReturnsIn returnsIn)
            {
                // Incoming returns get the same balance rule as sales but no copayer lines.
                if (App.Settings.ShowCustomerBalanceOnReceipt && returnsIn.Customer.CurrentBalance > decimal.Zero
                    && returnsIn.Customer.ID != App.Get<CachedClientRepository>().Default.ID)
                {
                    totals = [.. totals.Append("Balance: " + returnsIn.Customer.CurrentBalance.ToString("N2"))];
                }
            }

            // Each line is centred on the full paper width, ignoring margins, in the large bold
            // font, and moves reference by its measured height.
            for (int i = 0; i < totals.Length; i++)
            {
                if (!string.IsNullOrWhiteSpace(totals[i]) && totals[i] != 0.ToString("N2"))
                {
                    graphics.DrawString(totals[i], largeBoldFont, Brushes.Black, (PrintDocument1.DefaultPageSettings.PaperSize.Width - graphics.MeasureString(totals[i], largeBoldFont).Width) / 2, reference);

                    reference += Convert.ToInt32(graphics.MeasureString(totals[i], largeBoldFont).Height);
                }
            } 

            // The optional footer is centred the same way, in the small font.
            if (!string.IsNullOrWhiteSpace(App.Settings.ReceiptFooter))
            {
                graphics.DrawString(App.Settings.ReceiptFooter, printFont, Brushes.Black, (PrintDocument1.DefaultPageSettings.PaperSize.Width - graphics.MeasureString(App.Settings.ReceiptFooter, printFont).Width) / 2, reference);

                reference += Convert.ToInt32(graphics.MeasureString(App.Settings.ReceiptFooter, printFont).Height);
            }

            // Code 128 barcode whose data joins a fixed tag, the installation ID, the transaction
            // type prefix and the ID with hyphens.
            BarcodeSettings settings =  new()
            {
                Type = BarCodeType.Code128,
                Data = $"FENSATIX-{App.Settings.InstallationID}-{Transaction.TypeInfo.Prefix}-{Transaction.ID}"
            };
            settings.Code128SetMode = Code128SetMode.DynamicSet;
            BarCodeGenerator generator = new(settings);
            // The barcode image is scaled to 200 by 40 and centred on the paper; reference moves
            // 50, leaving 10 units above the closing line.
            int pos = (PrintDocument1.DefaultPageSettings.PaperSize.Width - 200) / 2;
            graphics.DrawImage(generator.GenerateImage(), pos, reference, 200, 40);
            reference += 50;
            // A fixed closing line, centred through returnValue.
            returnValue("receipts.example", printFont);


        }
        /// <summary>
        /// Alternative invoice layout with accent bands, side-by-side BILL TO and INVOICE DETAILS
        /// columns, a five-column table, and payment and service lists. It shares newpage,
        /// mPageNumber and serialno with PrintDocument1_PrintPage and breaks pages the same way,
        /// but uses fixed 30-unit margins and fixed 20-unit rows.
        /// </summary>
        private void PrintDrDorratiaDesign(object sender, PrintPageEventArgs e)
        {
            if (e.Graphics == null) return;
            Graphics graphics = e.Graphics;

            Font printFont = new("calibri", 8);
            Font boldFont = new("calibri", 8, FontStyle.Bold);
            Font henceforthLogo = new("Showcard Gothic", 10, FontStyle.Regular);
            Font midCondensed = new("Microsoft Sans Serif", 9, FontStyle.Regular);
            Font largeBoldFont = new("Microsoft Sans Serif", 12, FontStyle.Bold);
            Font largebold = new("Rockwell Extra Bold", 16, FontStyle.Bold);

            // The margins are fixed regardless of paper size; the page-break test still uses
            // e.MarginBounds from the page settings.
            Margins margins = new(30, 30, 30, 30);

            int pageWidth = PrintDocument1.DefaultPageSettings.PaperSize.Width;
            using (Font pageFont = new("arial", 8))
            {
                graphics.DrawString(mPageNumber.ToString(), pageFont, Brushes.Black, 0, 0);
                // Example: 850-wide paper gives usablewidth 790.
                int usablewidth = pageWidth - margins.Left - margins.Right;
                // NoWrap with ellipsis trimming keeps every cell on one line and cuts long text
                // with an ellipsis, which is what lets rows stay a fixed 20 high.
                StringFormat boundingFormat = new(StringFormatFlags.NoWrap | StringFormatFlags.NoClip)
                {
                    LineAlignment = StringAlignment.Center,
                    Trimming = StringTrimming.EllipsisCharacter
                };
                int reference = margins.Top;

                // Accent colour for the bands and header cells; the pen outlines the header cells
                // in the same colour.
                SolidBrush areaOrbColor = new(Color.FromArgb(120, 198, 220));
                Pen pen = new(areaOrbColor);

                if(mPageNumber == 1)
                {
                    // A 10-high accent band at the top, then a 65-high grey box behind the company
                    // block.
                    graphics.FillRectangle(areaOrbColor, new Rectangle(margins.Left, margins.Top, usablewidth, 10));
                    reference += 10;
                    graphics.FillRectangle(Brushes.LightGray, new Rectangle(margins.Left, reference, usablewidth, 65));

                    // The due date is filled only for sales; for other types the label prints with
                    // nothing after it. Address and phone appear only when the party is a Client.
                    string[] invoiceDetails = { $"Invoice Number: {Transaction.ID}", $"Invoice Date: {Transaction.Created.ToString("G")}", $"Due Date: {(Transaction as Sale)?.DueDate.ToString()}" };
                    string[] partyDetails = { $"Name: {Transaction.Party.Name}", $"Address: {(Transaction.Party as Client)?.Address}", $"Phone: {(Transaction.Party as Client)?.Phone}" };
                                        if (!string.IsNullOrWhiteSpace(App.Settings.CompanyName))
                    {
                        graphics.DrawString(App.Settings.CompanyName, henceforthLogo, Brushes.SteelBlue, margins.Left + 3, reference);
                        reference += Convert.ToInt32(graphics.MeasureString(App.Settings.CompanyName, henceforthLogo).Height);
                    }

                    if (!string.IsNullOrWhiteSpace(App.Settings.CompanyAddress))
                    {
                        // Address and phone end at x = usablewidth, measured from the page edge.
                        // On 850-wide paper that is 790, while the right margin is at 820.
                        graphics.DrawString(App.Settings.CompanyAddress, midCondensed, Brushes.Black, usablewidth - graphics.MeasureString(App.Settings.CompanyAddress, midCondensed).Width, reference);
                        reference += Convert.ToInt32(graphics.MeasureString(App.Settings.CompanyAddress, midCondensed).Height);
                    }
                    if (!string.IsNullOrWhiteSpace(App.Settings.CompanyPhone))
                    {
                        graphics.DrawString(App.Settings.CompanyPhone, midCondensed, Brushes.Black, usablewidth - graphics.MeasureString(App.Settings.CompanyPhone, midCondensed).Width, reference);
                        reference += Convert.ToInt32(graphics.MeasureString(App.Settings.CompanyPhone, midCondensed).Height);
                    }

                    reference += 20;
                    // Saves the y where the two side-by-side columns start, so the invoice column
                    // can begin at the same height.
                    int tempReference = reference;
                    graphics.DrawString("BILL TO", boldFont, Brushes.Black, 20 + margins.Left, reference);
                    // The underline runs 200 units along the bottom of the header's measured
                    // height.
                    graphics.DrawLine(new Pen(Brushes.Black), new Point(20 + margins.Left, reference + Convert.ToInt32(graphics.MeasureString("BILL TO", boldFont).Height)), new Point(220 + margins.Left, reference + Convert.ToInt32(graphics.MeasureString("BILL TO", boldFont).Height)));
                    reference += Convert.ToInt32(graphics.MeasureString("BILL TO", boldFont).Height);
                    
                    for (int i = 0; i < partyDetails.Length; i++)
                    {
                        graphics.DrawString(partyDetails[i], printFont, Brushes.Black, 20 + margins.Left, reference);
                        reference += Convert.ToInt32(graphics.MeasureString(partyDetails[i], printFont).Height);
                        
                    }

                    // Returns to the saved top so INVOICE DETAILS sits beside BILL TO. reference
                    // then ends at the bottom of the invoice column, which like the bill-to column
                    // has a header and three lines.
                    reference = tempReference;

                    // This column starts 50 units right of the middle of the usable width, and its
                    // underline runs 150 units.
                    graphics.DrawString("INVOICE DETAILS", boldFont, Brushes.Black, (usablewidth / 2) + 50, reference);
                    graphics.DrawLine(new Pen(Brushes.Black), new Point((usablewidth / 2) + 50, reference + Convert.ToInt32(graphics.MeasureString("INVOICE DETAILS", boldFont).Height)), new Point((usablewidth / 2) + 200, reference + Convert.ToInt32(graphics.MeasureString("INVOICE DETAILS", boldFont).Height)));
                    reference += Convert.ToInt32(graphics.MeasureString("INVOICE DETAILS", boldFont).Height);

                    for (int i = 0; i < invoiceDetails.Length; i++)
                    {
                        graphics.DrawString(invoiceDetails[i], printFont, Brushes.Black, (usablewidth / 2) + 50, reference);
                        reference += Convert.ToInt32(graphics.MeasureString(invoiceDetails[i], printFont).Height);
                    }

                    reference += 20;


                }
                else
                {
                    reference = margins.Top;
                }
                mPageNumber += 1;

                // Headers S/No, Description, Rate, Quantity and Total in white on the accent
                // colour. The widths 40, usablewidth - 230, 70, 60 and 60 add up to usablewidth,
                // so the table runs from the left margin to the right margin.
                if (newpage)
                {
                    int cx = margins.Left;
                    for (int i = 0; i <= 4; i++)
                    {
                        boundingFormat.Alignment = StringAlignment.Near;
                        Rectangle r1 = new(cx, reference, 40, 20);
                        Rectangle r2 = new(cx, reference, usablewidth - 230, 20);
                        Rectangle r3 = new(cx, reference, 70, 20);
                        Rectangle r4 = new(cx, reference, 60, 20);
                        Rectangle r5 = new(cx, reference, 60, 20);
                        switch (i)
                        {
                            case 0:
                                cx += r1.Width;

                                graphics.FillRectangle(areaOrbColor, r1);
                                graphics.DrawRectangle(pen, r1);
                                graphics.DrawString("S/No", printFont, Brushes.White, r1, boundingFormat);
                                break;
                            case 1:
                                cx += r2.Width;

                                graphics.FillRectangle(areaOrbColor, r2);
                                graphics.DrawRectangle(pen, r2);
                                graphics.DrawString("Description", printFont, Brushes.White, r2, boundingFormat);
                                break;
                            case 2:
                                cx += r3.Width;

                                graphics.FillRectangle(areaOrbColor, r3);
                                graphics.DrawRectangle(pen, r3);
                                graphics.DrawString("Rate", printFont, Brushes.White, r3, boundingFormat);
                                break;
                            case 3:
                                cx += r4.Width;

                                graphics.FillRectangle(areaOrbColor, r4);
                                graphics.DrawRectangle(pen, r4);
                                graphics.DrawString("Quantity", printFont, Brushes.White, r4, boundingFormat);
                                break;
                            case 4:
                                cx += r5.Width;

                                graphics.FillRectangle(areaOrbColor, r5);
                                graphics.DrawRectangle(pen, r5);
                                graphics.DrawString("Total", printFont, Brushes.White, r5, boundingFormat);
                                break;
                        }
                    }
                    reference += 20;
                }

                newpage = false;

                // Resumes at index serialno - 1, as in the other layout.
                for (int i = (serialno - 1); i < Transaction.CartItems.Count; i++)
                {
                    int xCord = margins.Left;
                    // gap becomes 20 in the column loop and serves as the fixed row height, both
                    // for advancing and for the break test.
                    int gap = 0;


                    for (int j = 0; j <= 4; j++)
                    {
                        Rectangle r1 = new(xCord, reference, 40, 20);
                        Rectangle r2 = new(xCord, reference, usablewidth - 230, 20);
                        Rectangle r3 = new(xCord, reference, 70, 20);
                        Rectangle r4 = new(xCord, reference, 60, 20);
                        Rectangle r5 = new(xCord, reference, 60, 20);

                        switch (j)
                        {
                            case 0:
                                xCord += r1.Width;
                                graphics.DrawRectangle(Pens.Black, r1);
                                graphics.DrawString(serialno.ToString(), printFont, Brushes.Black, r1, boundingFormat);
                                break;
                            case 1:
                                xCord += r2.Width;
                                graphics.DrawRectangle(Pens.Black, r2);
                                graphics.DrawString(Transaction.CartItems[i].Item.Name, printFont, Brushes.Black, r2, boundingFormat);
                                break;
                            case 2:
                                xCord += r3.Width;
                                graphics.DrawRectangle(Pens.Black, r3);
                                // Rate and total use UnitPrice and LineTotal for every transaction
                                // type, including purchases.
                                graphics.DrawString(Transaction.CartItems[i].UnitPrice.ToString("N2"), printFont, Brushes.Black, r3, boundingFormat);
                                break;
                            case 3:
                                xCord += r4.Width;
                                graphics.DrawRectangle(Pens.Black, r4);
                                graphics.DrawString(Transaction.CartItems[i].Quantity.ToString(), printFont, Brushes.Black, r4, boundingFormat);
                                break;
                            case 4:
                                xCord += r5.Width;
                                graphics.DrawRectangle(Pens.Black, r5);
                                graphics.DrawString(Transaction.CartItems[i].LineTotal.ToString("N2"), printFont, Brushes.Black, r5, boundingFormat);
                                break;
                        }
                        gap = 20;
                    }

                    // Counted before the break check so the next page starts on the following
                    // item.
                    serialno += 1;
                    boundingFormat.Alignment = StringAlignment.Near;
                    reference += gap;
                    // Breaks when one more 20-high row would pass MarginBounds.Bottom.
                    if(reference + gap > e.MarginBounds.Bottom)
                    {
                        e.HasMorePages = true;
                        newpage = true;
                        return;
                    }
                    
                }
                reference += 10;
                // Totals are right-aligned at usablewidth, while payment info and services start
                // at this same y on the left.
                int tempPosition = reference;

                // Three labelled lines, each drawn so it ends at x = usablewidth.
                string[] totals = [
                $"Subtotal: {Transaction.TotalAmount.ToString("N2")}",
                $"Discount: {Transaction.Discount.ToString("N2")}",
                $"Total: {Transaction.TotalAmount.ToString("N2")}"
                ];

                for (int i = 0; i < totals.Length; i++)
                {
                    if (!string.IsNullOrWhiteSpace(totals[i]) && totals[i] != 0.ToString("N2"))
                    {
                        graphics.DrawString(totals[i], boldFont, Brushes.Black, usablewidth - graphics.MeasureString(totals[i], boldFont).Width, reference);

                        reference += Convert.ToInt32(graphics.MeasureString(totals[i], boldFont).Height);
                    }
                }

                reference = tempPosition;

                // Back at the saved y, the left-hand lists begin with their bold headings.
                graphics.DrawString("PAYMENT INFO", boldFont, Brushes.Black, margins.Left + 3, reference);
                reference += Convert.ToInt32(graphics.MeasureString("PAYMENT INFO", boldFont).Height);
                // These entries come from the file line split on ';'. Blank pieces are skipped, so
                // a trailing ';' adds nothing.
                for (int i = 0; i < paymentInfo.Length; i++)
                {
                    if (!string.IsNullOrWhiteSpace(paymentInfo[i]) && paymentInfo[i] != 0.ToString("N2"))
                    {
                        graphics.DrawString(paymentInfo[i], printFont, Brushes.Black, margins.Left + 3, reference);

                        reference += Convert.ToInt32(graphics.MeasureString(paymentInfo[i], printFont).Height);
                    }

                }

                reference += 10;
                graphics.DrawString("SERVICES", boldFont, Brushes.Black, margins.Left + 3, reference);
                reference += Convert.ToInt32(graphics.MeasureString("SERVICES", boldFont).Height);

                // Service lines follow the same skipping rule as payment info.
                for (int i = 0; i < services.Length; i++)
                {
                    if (!string.IsNullOrWhiteSpace(services[i]) && services[i] != 0.ToString("N2"))
                    {
                        graphics.DrawString(services[i], printFont, Brushes.Black, margins.Left + 3, reference);

                        reference += Convert.ToInt32(graphics.MeasureString(services[i], printFont).Height);
                    }

                }

                // A closing accent band under the services list.
                graphics.FillRectangle(areaOrbColor, new Rectangle(margins.Left, reference, usablewidth, 10));
            }
        }

        /// <summary>
        /// Runs before the first page of each print or preview render, so repeated Print and
        /// Preview calls each start again at page 1, item 1, with headers.
        /// </summary>
        private void PrintDocument1_BeginPrint(object sender, PrintEventArgs e)
        {
            newpage = true;
            mPageNumber = 1;
            serialno = 1;
        }
        /// <summary>
        /// Initialize print dialog and call either printpreview or print
        /// </summary>
        /// <param name="sizingOption">the number of copies; 0 opens the print dialog</param>
        public void Print(short sizingOption = 0)
        {
            // A positive count prints that many copies straight to the current printer with no
            // dialog.
            if(sizingOption > 0)
            {
                PrintDocument1.PrinterSettings.Copies = sizingOption;
                PrintDocument1.Print();
            }
            else
            {
                // AllowSomePages lets the user choose a page range, and UseEXDialog selects the
                // newer Windows print dialog.
                PrintDialog1 = new PrintDialog() { AllowSomePages = true, Document = PrintDocument1, UseEXDialog = true };
                if (PrintDialog1.ShowDialog() == DialogResult.OK)
                {
                    PrintDocument1.Print();
                    // The document is disposed only after a print from the dialog; the
                    // direct-print path leaves it undisposed.
                    PrintDocument1.Dispose();
                }
            }
            
        }

        /// <summary>
        /// Shows a modal preview of PrintDocument1. Rendering the preview runs BeginPrint and
        /// PrintPage just as printing does.
        /// </summary>
        public void Preview()
        {
            PrintPreviewDialog1 = new PrintPreviewDialog()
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
            // Opens on the first page at 100 percent zoom.
            PrintPreviewDialog1.PrintPreviewControl.StartPage = 0;
            PrintPreviewDialog1.PrintPreviewControl.Zoom = 1;
            PrintPreviewDialog1.ShowDialog();
        }
    }
}
