/*
 * Drives the live Dashboard after a login, sharing the "Shop" collection fixture, with all UI work
 * marshalled through UiThread. The first test clicks every drop-down menu item except Exit. For a
 * page it records the single IFensatixPage the dashboard then hosts; for a dialog it records the
 * new Form's first control. It then clicks the first page entry again to prove that pages are
 * cached, not rebuilt. The second test loads a fresh StockTakingPage and compares its item count
 * with a direct count in the database.
 */
using MelveRo;
using MelveRo.Controls;
using MelveRo.NonUI_Classes;
using MelveRo.Pages;
using Dranerel.Tests.Jobs;

namespace Dranerel.Tests.Start;

/// <summary>The Dashboard's menu opens every page, cart screen and dialog after a login.</summary>
[Collection("Shop")]
public class DashboardTests(Shop shop)
{
    /// <summary>
    /// Items that open a separate Form instead of a hosted page. The order asserted at the end
    /// follows the menu, not this array.
    /// </summary>
    private static readonly string[] Dialogs = ["ChangePasswordMenuItem", "NewProductMenuItem", "CloseSessionMenuItem"];

    [Fact]
    public async Task Every_menu_entry_opens_its_screen_and_a_page_is_made_once()
    {
        var dashboard = MyApplicationContext.Dashboard!;
        var (pages, again, dialogs) = await UiThread.Run(() =>
        {
            // Flattens each top-level menu into its drop-down items. OfType skips separators and
            // other non-menu entries.
            var items = dashboard.MainMenuStrip.Items.Cast<ToolStripMenuItem>()
                .SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>())
                .Where(item => item.Name != "ExitMenuItem").ToList();

            var opened = new Dictionary<string, IFensatixPage>();
            var dialogControls = new List<Control>();
            foreach (var item in items)
            {
                // Snapshots the open forms so the dialog is the one new form. Single fails if a
                // click opens none or more than one.
                var formsBefore = Application.OpenForms.Cast<Form>().ToList();
                item.PerformClick();
                if (Dialogs.Contains(item.Name))
                {
                    var form = Application.OpenForms.Cast<Form>().Except(formsBefore).Single();
                    // Keeps the dialog's first control, the user control it hosts, before the form
                    // is closed.
                    dialogControls.Add(form.Controls[0]);
                    form.Close();
                }
                else
                    opened[item.Name] = dashboard.Controls.OfType<IFensatixPage>().Single();
            }

            // Opening the first page again shows the instance made the first time.
            items.First(i => !Dialogs.Contains(i.Name)).PerformClick();
            var shownAgain = dashboard.Controls.OfType<IFensatixPage>().Single();
            dashboard.timer1.Stop();
            return (opened, shownAgain, dialogControls);
        });

        // 32 distinct instances means no two page entries share a page object.
        Assert.Equal(32, pages.Values.Distinct().Count());
        Assert.All(pages.Values, page => Assert.Contains(page, MyApplicationContext.Pages));
        // Same reference, so the second click reused the page made the first time.
        Assert.Same(pages["SaleMenuItem"], again);
        Assert.IsType<SaleControl>(pages["SaleMenuItem"]);
        Assert.IsType<SrvControl>(pages["SrvMenuItem"]);
        Assert.IsType<InventoryShelvesPage>(pages["InventoryShelvesMenuItem"]);
        // Several entries open TransactionsPage; together they cover 12 distinct TransactionType
        // values.
        Assert.Equal(12, pages.Values.OfType<TransactionsPage>().Select(p => p.TransactionType).Distinct().Count());
        Assert.Collection(dialogs,
            c => Assert.IsType<ChangePasswordControl>(c),
            c => Assert.IsType<SessionCloseControl>(c),
            c => Assert.IsType<NewProductControl>(c));
    }

    /// <summary>The stock-taking page asks for every document, from DateTime.MinValue to MaxValue.</summary>
    [Fact]
    public async Task The_stock_taking_page_loads_documents_of_the_whole_date_range()
    {
        var count = await UiThread.RunAsync(async () =>
        {
            // Built directly rather than taken from MyApplicationContext.Pages, so it loads from
            // scratch.
            var page = new StockTakingPage();
            await page.LoadDataAsync();
            return page.Items.Count;
        });

        // Counts with the same company id the page reads from App.Settings.
        var stored = await shop.ScalarAsync("select count(*) from stocktakedocument where company_id=@company",
            ("@company", App.Settings.CompanyId));
        Assert.Equal(Convert.ToInt32(stored), count);
    }
}
