using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Drawing.Printing;
using MelveRo;
using MelveRo.NonUI_Classes;
using Microsoft.Extensions.DependencyInjection;
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using ZXing;

namespace Dranerel.Tests.Printing;

/// <summary>
/// A printed sale receipt or invoice carries a barcode that a reader decodes back to the code
/// the program printed ("FENSATIX-installation-prefix-id", the text PaymentPage's scanner box
/// takes). The pages are printed through the program's print helper onto 400-dpi page images.
/// Its item lines print too, read back from what the PDF printer wrote.
/// </summary>
[Collection(PrintingCollection.Name)]
public class PrintedBarcodeTests
{
    [Theory]
    [InlineData(300)] // a receipt roll: the narrow layout
    [InlineData(827)] // A4: the invoice layout
    public void SaleBarcodeReadsBackAsTheSaleCode(int paperWidth)
    {
        IBusinessLocation till = SignIn();
        var sale = new Sale(new Client("Kofi", 3), 3, till) { ID = 4521 };
        var printer = new InventoryTransactionPrintHelper(sale);
        printer.PrintDocument1.DefaultPageSettings.PaperSize = new PaperSize("Test", paperWidth, 1169);

        string code = ReadBarcode(printer.PrintDocument1);

        Assert.Equal("FENSATIX-A-INV-4521", code);
    }

    [Fact]
    public void A_receipts_long_code_prints_whole_under_its_bars()
    {
        IBusinessLocation till = SignIn();
        App.Settings.InstallationID = "3f2b9c1e-7a4d-4e8f-9b2a-5c6d7e8f9a0b";
        var printer = new InventoryTransactionPrintHelper(new Sale(new Client("Kofi", 3), 3, till) { ID = 4523 });
        printer.PrintDocument1.DefaultPageSettings.PaperSize = new PaperSize("Test", 300, 1169);
        var pages = new PageImages();
        printer.PrintDocument1.PrintController = pages;
        printer.PrintDocument1.Print();
        var page = pages.Pages.Last();
        var ink = Enumerable.Range(0, page.Height).Select(row => Enumerable.Range(0, page.Width).Where(x => page.GetPixel(x, row).GetBrightness() < 0.5f).ToList()).ToList();
        // the bars' last row repeats the twenty above it; the line of text is under it
        int bars = Enumerable.Range(20, page.Height - 20).Last(row => ink[row].Count > 0 && ink[row].SequenceEqual(ink[row - 20]));
        int left = ink[bars].Min(), right = ink[bars].Max();
        var text = ink.Skip(bars + 1).Take(40).SelectMany(row => row).ToList();
        Assert.NotEmpty(text);
        Assert.True(text.Min() >= left && text.Max() <= right, $"text {text.Min()}-{text.Max()}, bars {left}-{right}");
    }

    [Fact]
    public void A_printed_receipt_holds_its_item_lines()
    {
        IBusinessLocation till = SignIn();
        var sale = new Sale(new Client("Kofi", 3), 3, till) { ID = 4522, Note = $"Receipt {DateTime.Now.Ticks}" };
        var product = new ZaldeTro.Dranerel.Inventory.Product("Quinine tablets", 3, "General") { ID = 7 };
        sale.CartItems.Add(new CartItem(new ZaldeTro.Dranerel.Inventory.Inventory(product, 3, till, "Shelf A") { ID = 8, UnitPrice = 2.5m }, 4));

        var printer = new InventoryTransactionPrintHelper(sale);
        var printerController = printer.PrintDocument1.PrintController;
        printer.PrintDocument1.PrintController = new PageImages(); // a preview first
        printer.PrintDocument1.Print();
        printer.PrintDocument1.PrintController = printerController;
        printer.PrintDocument1.Print();

        Assert.Contains("Quinine tablets", PrintedText(sale.Note));
    }

    [Fact]
    public void A_printed_invoice_puts_its_text_where_its_code_does_with_all_its_columns_on_the_page()
    {
        IBusinessLocation till = SignIn();
        var sale = new Sale(new Client("Kofi", 3), 3, till) { ID = 4524, Note = $"Invoice{DateTime.Now.Ticks}" };
        foreach (var (id, name) in new[] { (7, "Quinine"), (9, "Gauze") })
            sale.CartItems.Add(new CartItem(new ZaldeTro.Dranerel.Inventory.Inventory(new ZaldeTro.Dranerel.Inventory.Product(name, 3, "General") { ID = id }, 3, till, "Shelf A") { ID = id + 1, UnitPrice = 2.5m }, 4));
        var printer = new InventoryTransactionPrintHelper(sale);
        printer.PrintDocument1.DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169);

        printer.PrintDocument1.Print();

        var words = Regex.Matches(PrintedText(sale.Note, "-bbox"), "<word xMin=\"([0-9.]+)\" yMin=\"[0-9.]+\" xMax=\"([0-9.]+)\"[^>]*>([^<]*)</word>").Cast<Match>()
            .Select(m => (Left: double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), Right: double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), Text: m.Groups[3].Value)).ToList();
        // The header's first cell starts 10 hundredths of an inch inside the left margin: 0.72 points each.
        double sNo = 0.72 * (printer.PrintDocument1.DefaultPageSettings.Margins.Left + 10);
        Assert.InRange(words.Single(w => w.Text == "S/No").Left, sNo - 1, sNo + 2);
        Assert.Contains(words, w => w.Text == "Price");
        Assert.Contains(words, w => w.Text == "Total");
        Assert.All(words, w => Assert.True(w.Right < 827 * 0.72, $"{w.Text} ends at {w.Right}"));
    }

    /// <summary>
    /// The text of the PDF that the CUPS PDF printer (tests/run.sh) wrote for the print holding the note; options go to
    /// pdftotext, and with -bbox, which lists words one by one, the note has to be a single word.
    /// </summary>
    private static string PrintedText(string note, string options = "")
    {
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        for (int i = 0; i < 300; i++, Thread.Sleep(200))
            foreach (var pdf in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").Where(f => File.GetLastWriteTime(f) > DateTime.Now.AddMinutes(-2)) : [])
            {
                var pdftotext = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", $"{options} \"{pdf}\" -") { RedirectStandardOutput = true, UseShellExecute = false })!;
                var text = pdftotext.StandardOutput.ReadToEnd();
                if (text.Contains(note)) return text;
            }
        return "(no print found)";
    }

    /// <summary>What login leaves for the print helpers: the settings, the session and the cached users.</summary>
    private static IBusinessLocation SignIn()
    {
        var cashier = new ApplicationUser("Ama", "ama@example.test") { ID = 3 };
        var till = new BusinessLocation("Head Office", cashier, 3, 1);
        ActivitySession.SetCurrentSession(new ActivitySession(cashier, till));
        var users = new CachedApplicationUserRepository(null!);
        users.AllById[cashier.ID] = cashier;
        App.Initialize(new ServiceCollection().AddSingleton(users).BuildServiceProvider());
        App.Settings = new FensatixSettings(1) { InstallationID = "A" };
        return till;
    }

    /// <summary>Prints the document and decodes the Code 128 barcode on its last page.</summary>
    private static string ReadBarcode(PrintDocument document)
    {
        var pages = new PageImages();
        document.PrintController = pages;
        document.Print();
        var reader = new BarcodeReader { Options = { TryHarder = true, PossibleFormats = new[] { BarcodeFormat.CODE_128 } } };
        return reader.Decode(pages.Pages.Last())?.Text ?? "(no barcode read)";
    }

    /// <summary>Prints each page onto a white 400-dpi bitmap in place of a printer, as a preview does.</summary>
    private sealed class PageImages : PrintController
    {
        private const float Scale = 4;

        public List<Bitmap> Pages { get; } = new();

        public override bool IsPreview => true;

        public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            var page = new Bitmap((int)(e.PageBounds.Width * Scale), (int)(e.PageBounds.Height * Scale));
            Pages.Add(page);
            Graphics graphics = Graphics.FromImage(page);
            graphics.Clear(Color.White);
            graphics.ScaleTransform(Scale, Scale);
            return graphics;
        }

        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
        {
            e.Graphics?.Dispose();
        }
    }
}
