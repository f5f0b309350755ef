/*
 * Prints or previews a single receipt-style page for a monetary transaction. The constructor takes
 * the party address and phone from the transaction's runtime type and wires BeginPrint and
 * PrintPage on a private PrintDocument. Print and Preview both drive that document, so every run
 * goes through the same two handlers. BeginPrint resets the page counter to 1. PrintPage draws the
 * centred header, the transaction and party lines, the total, the footer and a Code 128 barcode,
 * moving a running y position down after each item.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using MelveRo.Properties;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.MonetaryTransactions;

namespace MelveRo.NonUI_Classes
{
    public class MonetaryTransactionPrintHelper
    {


        /// <summary>
        /// Replaced on each dialog-based Print call, so it holds the last dialog shown, or null
        /// before any.
        /// </summary>
        public PrintDialog PrintDialog1;
        private readonly PrintDocument PrintDocument1;
        public PrintPreviewDialog PrintPreviewDialog1;
        /// <summary>
        /// Page counter shared by the handlers. BeginPrint resets it to 1, PrintPage reads it to
        /// choose the header and to print the page number on wide paper, then increments it.
        /// </summary>
        int mPageNumber = 1;

        /// <summary>
        /// These stay empty unless the constructor finds a receipt, a customer payment or a
        /// supplier payment. Being readonly, they keep those values even if Transaction is later
        /// replaced.
        /// </summary>
        readonly string partyAddress = "";
        readonly string partyPhone = "";


        public MonetaryTransaction Transaction { get; set; }


        public MonetaryTransactionPrintHelper(MonetaryTransaction transaction)
        {
            Transaction = transaction;

            PrintDocument1 = new PrintDocument();

            // Both handlers must be attached before any Print or Preview, because PrintPage
            // produces all the drawn content.
            PrintDocument1.BeginPrint += new PrintEventHandler(this.PrintDocument1_BeginPrint);
            PrintDocument1.PrintPage += new PrintPageEventHandler(this.PrintDocument1_PrintPage);


          
            // The type checks run in order and the first match wins; expense payments, cash
            // transfers and any other type leave both fields empty.
            if (Transaction is Receipt receipt)
            {
                partyAddress = receipt.Customer.Address;
                partyPhone = receipt.Customer.Phone;

            }
            else if (Transaction is CustomerPayment customerPayment)
            {
                partyAddress = customerPayment.Customer.Address;
                partyPhone = customerPayment.Customer.Phone;
            }
            else if (Transaction is SupplierPayment supplierPayment)
            {
                partyAddress = supplierPayment.Supplier.Address;
                partyPhone = supplierPayment.Supplier.Phone;
            }
            else if (Transaction is ExpensePayment || Transaction is CashTransfer)
            {
                partyAddress = "";
                partyPhone = "";
            }
        }

       /// <summary>
       /// Draws one page. It never sets e.HasMorePages, so the document ends after this page.
       /// </summary>
       private void PrintDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            PrinterPage.UseHundredthsOfAnInch(sender, e);

            Font normalFont = new Font("arial", 8);
            Font moreBigFont = new Font("Microsoft YaHei", 12, FontStyle.Bold);
            Font boldCompanyFont = new Font("Microsoft Sans Serif", 9, FontStyle.Bold);
            Font boldAddressFont = new Font("Microsoft Sans Serif", 12, FontStyle.Bold);
            Font boldTransactionStatusFont = new Font("Rockwell Extra Bold", 16, FontStyle.Bold);
            Font boldTotalFont = new Font("Impact", 24, FontStyle.Bold);

            Margins margins;
            // PaperSize.Width is in hundredths of an inch, so a value below 400 means paper under
            // 4 inches wide, e.g. 80 mm roll paper at about 315. Such paper gets fixed narrow
            // margins and no page number. Wider paper uses the document's default margins and
            // prints the page number at the top-left corner.
            if (PrintDocument1.DefaultPageSettings.PaperSize.Width < 400)
            {
                margins = new Margins() { Left = 10, Top = 30, Bottom = 30, Right = 10 };
            }
            else
            {
                margins = PrintDocument1.DefaultPageSettings.Margins;
                using (Font pageNoFont = new Font("arial", 8))
                {
                    e.Graphics?.DrawString(mPageNumber.ToString(), pageNoFont, Brushes.Black, 0, 0);
                }
            }

            StringFormat str_format = new StringFormat(StringFormatFlags.LineLimit);
            str_format.LineAlignment = StringAlignment.Center;
            str_format.Trimming = StringTrimming.EllipsisWord;


            // Every block below draws at yCurrentPos and then moves it down by the measured text
            // height, so the order of the statements is the top-to-bottom order on paper.
            int yCurrentPos = margins.Top;
            // The header block is drawn only on the first page; later pages restart at the top
            // margin with just the total, footer and barcode.
            if (mPageNumber == 1)
            {
                // Created uses the "G" pattern, a general date with long time in the current
                // culture. The user name comes from the cached user repository, keyed by
                // AssociatedUser.
                string[] transactionProps =
                [
                   Transaction.ID.ToString(),
                   Transaction.Created.ToString("G"),
                   App.Get<CachedApplicationUserRepository>().AllById[Transaction.AssociatedUser].Name
                ];

                string[] transactionParty =
                [
                    Transaction.Party.Name,
                    partyAddress,
                    partyPhone
                ];

                // Each centred line uses x = (paper width - text width) / 2 with integer division,
                // e.g. 300-wide paper and 120-wide text give x = 90. Blank settings are skipped,
                // so they leave no gap.
                if (!String.IsNullOrWhiteSpace(App.Settings.CompanyName))
                {
                    e.Graphics?.DrawString(App.Settings.CompanyName, normalFont, Brushes.Black, ((PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyName, normalFont).Width) / 2), yCurrentPos);
                    yCurrentPos += TextRenderer.MeasureText(App.Settings.CompanyName, normalFont).Height;

                }

                if (!String.IsNullOrWhiteSpace(ActivitySession.CurrentSession.Location.Name))
                {
                    e.Graphics?.DrawString(ActivitySession.CurrentSession.Location.Name, moreBigFont, Brushes.Black, ((PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(ActivitySession.CurrentSession.Location.Name, moreBigFont).Width) / 2), yCurrentPos);
                    yCurrentPos += TextRenderer.MeasureText(ActivitySession.CurrentSession.Location.Name, moreBigFont).Height;

                }

                if (!String.IsNullOrWhiteSpace(App.Settings.CompanyAddress))
                {
                    e.Graphics?.DrawString(App.Settings.CompanyAddress, boldCompanyFont, Brushes.Black, ((PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyAddress, boldCompanyFont).Width) / 2), yCurrentPos);
                    yCurrentPos += TextRenderer.MeasureText(App.Settings.CompanyAddress, boldCompanyFont).Height;

                }

                if (!String.IsNullOrWhiteSpace(App.Settings.CompanyPhone))
                {
                    e.Graphics?.DrawString(App.Settings.CompanyPhone, boldCompanyFont, Brushes.Black, ((PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.CompanyPhone, boldCompanyFont).Width) / 2), yCurrentPos);
                    yCurrentPos += TextRenderer.MeasureText(App.Settings.CompanyPhone, boldCompanyFont).Height;
                }

                if (!String.IsNullOrWhiteSpace(Transaction.TypeName))
                {
                    e.Graphics?.DrawString(Transaction.TypeName, boldAddressFont, Brushes.Black, ((PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(Transaction.TypeName, boldAddressFont).Width) / 2), yCurrentPos);
                    yCurrentPos += TextRenderer.MeasureText(Transaction.TypeName, boldAddressFont).Height;
                }

                if (!String.IsNullOrWhiteSpace(Transaction.TransactionStatus))
                {
                    e.Graphics?.DrawString(Transaction.TransactionStatus, boldTransactionStatusFont, Brushes.Black, ((PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(Transaction.TransactionStatus, boldTransactionStatusFont).Width) / 2), yCurrentPos);
                    yCurrentPos += TextRenderer.MeasureText(Transaction.TransactionStatus, boldTransactionStatusFont).Height;
                }


                // Fixed 10-unit gaps separate the title block, the transaction details, the party
                // details and the explanation. These lists are left-aligned 20 units inside the
                // left margin and have no blank checks.
                yCurrentPos += 10;
                for (int i = 0; i < transactionProps.Length; i++)
                {
                    e.Graphics?.DrawString(transactionProps[i], normalFont, Brushes.Black, 20 + margins.Left, yCurrentPos);
                    yCurrentPos += TextRenderer.MeasureText(transactionProps[i], normalFont).Height;
                }


                yCurrentPos += 10;
                for (int i = 0; i < transactionParty.Length; i++)
                {
                    e.Graphics?.DrawString(transactionParty[i], normalFont, Brushes.Black, 20 + margins.Left, yCurrentPos);
                    yCurrentPos += TextRenderer.MeasureText(transactionParty[i], normalFont).Height;
                }

                yCurrentPos += 10;

                e.Graphics?.DrawString(Transaction.Explanation, normalFont, Brushes.Black, margins.Left + 20, yCurrentPos); yCurrentPos += TextRenderer.MeasureText(Transaction.Explanation, normalFont).Height;
                yCurrentPos += 10;
            }
            else
            {
                yCurrentPos = margins.Top;
            }

            mPageNumber++;
            if (!String.IsNullOrWhiteSpace( Transaction.TotalAmount.ToString()))
            {
                // The total is skipped when its text equals zero formatted with "N2" in the
                // current culture, such as "0.00". Any other text is centred in the large font.
                if (Transaction.TotalAmount.ToString() != 0.ToString("N2"))
                {
                    e.Graphics?.DrawString(Transaction.TotalAmount.ToString(), boldTotalFont, Brushes.Black, ((PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText( Transaction.TotalAmount.ToString(), boldTotalFont).Width) / 2), yCurrentPos); yCurrentPos += TextRenderer.MeasureText(Transaction.TotalAmount.ToString(), boldTotalFont).Height;

                }
            }

            if (!String.IsNullOrWhiteSpace(App.Settings.ReceiptFooter))
            {
                e.Graphics?.DrawString(App.Settings.ReceiptFooter, normalFont, Brushes.Black, ((PrintDocument1.DefaultPageSettings.PaperSize.Width - TextRenderer.MeasureText(App.Settings.ReceiptFooter, normalFont).Width) / 2), yCurrentPos); yCurrentPos += TextRenderer.MeasureText(App.Settings.ReceiptFooter, normalFont).Height;
            }

            // The barcode settings are rebuilt on every page draw, so changed settings or
            // transaction data show up on the next print or preview.
            Spire.Barcode.BarcodeSettings bs = new();
            bs.Type = Spire.Barcode.BarCodeType.Code128;
            // The barcode text reads "FENSATIX-<installation>-<type prefix>-<transaction id>".
            bs.Data = "FENSATIX-" + App.Settings.InstallationID + "-" + Transaction.TypeInfo.Prefix + "-" + Transaction.ID.ToString();
            bs.Code128SetMode = Spire.Barcode.Code128SetMode.SetQuestionMarkC;

            Spire.Barcode.BarCodeGenerator barCodeGenerator = new Spire.Barcode.BarCodeGenerator(bs);
            // The barcode is scaled into a fixed 200 by 40 box centred across the paper: on
            // 850-wide paper, x = (850 - 200) / 2 = 325.
            int X = (PrintDocument1.DefaultPageSettings.PaperSize.Width - 200) / 2;
            e.Graphics?.DrawImage(barCodeGenerator.GenerateImage(), X, yCurrentPos, 200, 40);
        }


        /// <summary>
        /// Runs at the start of each print job, including preview rendering, so a repeated print or
        /// preview starts again with the first-page header.
        /// </summary>
        private void PrintDocument1_BeginPrint(object sender, PrintEventArgs e)
        {
            mPageNumber = 1;
        }

        /// <summary>
        /// A positive count prints straight away with the document's current printer settings and
        /// no dialog. Zero (the default) or a negative count shows the print dialog and prints only
        /// on OK.
        /// </summary>
        public void Print(short copies = 0)
        {

            if (copies > 0)
            {
                // The copy count stays on the document's settings, so it carries into later
                // prints.
                PrintDocument1.PrinterSettings.Copies = copies;
                PrintDocument1.Print();

            }
            else
            {
                PrintDialog1 = new PrintDialog();

                PrintDialog1.AllowSomePages = true;
                // The dialog edits the document's own printer settings, so the choices made here
                // apply to the Print call below.
                PrintDialog1.Document = PrintDocument1;
                PrintDialog1.UseEXDialog = true;


                if (PrintDialog1.ShowDialog() == DialogResult.OK)
                {
                    PrintDocument1.Print();
                }
            }       

        }

        /// <summary>
        /// Opens a modal preview at 100 percent zoom from the first page. The preview renders by
        /// running the same BeginPrint and PrintPage handlers.
        /// </summary>
        public void Preview()
        {

            // A new dialog is built on every call, with a fixed 400 by 300 client area.
            PrintPreviewDialog1 = new PrintPreviewDialog();

            PrintPreviewDialog1.AutoScrollMargin = new Size(0, 0);
            PrintPreviewDialog1.AutoScrollMinSize = new Size(0, 0);
            PrintPreviewDialog1.ClientSize = new Size(400, 300);

            PrintPreviewDialog1.Document = PrintDocument1;
            PrintPreviewDialog1.Enabled = true;
            PrintPreviewDialog1.Name = "PrintPreviewDialog1";
            PrintPreviewDialog1.Visible = false;

            PrintPreviewDialog1.Visible = false;

            PrintPreviewDialog1.PrintPreviewControl.StartPage = 0;
            PrintPreviewDialog1.PrintPreviewControl.Zoom = 1;
            PrintPreviewDialog1.ShowDialog();

        }

    }



}
