/*
 * Drives the shop's money flows: invoice payment, part payment, credit, supplier payments,
 * expenses, cash transfers and sessions. It calls the same session and repository methods and
 * WinForms controls that the dialogs use, then reads the shared "Shop" database back with raw SQL.
 * InvoiceAsync stocks a fresh item and submits an unpaid one-line sale, which most tests start
 * from. UI work runs through UiThread inside temporary forms. Windows opened by a click are found
 * by comparing Application.OpenForms before and after a posted click. The session and database are
 * shared with other tests, so totals and balances are checked as changes from a value read first.
 */
using System.ComponentModel;
using MelveRo;
using MelveRo.Controls;
using MelveRo.DataAccess;
using MelveRo.NonUI_Classes;
using MelveRo.Pages;
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Transactions;

namespace Dranerel.Tests.Jobs;

/// <summary>
/// The payment page, expenses, cash transfers, cash accounts and cashier sessions:
/// the calls the dialogs make behind their buttons (each button ends in a message box).
/// </summary>
[Collection("Shop")]
public class MoneyTests(Shop shop)
{
    /// <summary>
    /// Adds six hex characters of a Guid, so names stay distinct in the shared database across
    /// tests and runs.
    /// </summary>
    private static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N").Substring(0, 6);

    /// <summary>
    /// Reads the stored balance straight from cashacct, bypassing the cached repositories. A
    /// faulted query surfaces as an AggregateException from Result.
    /// </summary>
    private Task<decimal> BalanceAsync(int accountId) => shop.ScalarAsync("select currentbalance from cashacct where id = @id", ("@id", accountId)).ContinueWith(x => Convert.ToDecimal(x.Result));

    /// <summary>An unpaid invoice of one line, as the sale cart submits it for the cashier.</summary>
    private async Task<Sale> InvoiceAsync(decimal quantity, decimal price)
    {
        // The cache must be refreshed before AllById can return the batch that was just stocked.
        var batch = await SellingTests.StockAsync(Unique("Item"), 10, price);
        var inventory = App.Get<CachedInventoryRepository>();
        await inventory.RefreshAsync(DtoBridge.CurrentCompanyId);
        var sale = new Sale(App.Get<CachedClientRepository>().Default, shop.Session.HostUser.ID, shop.Session.Location);
        sale.CartItems.Add(new CartItem(inventory.AllById[batch], quantity));
        // A successful submit gives the sale the ID that later queries and UI lookups use.
        Assert.True((await shop.Session.AddTransactionAsync(sale)).Status);
        return sale;
    }

    [Fact]
    public async Task A_scanned_invoice_is_paid_in_full_into_the_default_cash_account()
    {
        // Two units at 6 make the 12 that the receipt and balance assertions expect.
        var invoice = await InvoiceAsync(2, 6);
        // Another account listed first: the store's list has no order, and a balance update moves Cash last.
        var accounts = App.Get<CachedCashAccountRepository>();
        Assert.True((await accounts.SaveAndAdoptAsync(new CashAccount(Unique("Bank"), shop.Session.HostUser.ID), DtoBridge.CurrentCompanyId)).Status);
        await shop.ScalarAsync("update cashacct set currentbalance = currentbalance where acctname = 'Cash'");
        await accounts.RefreshAsync(DtoBridge.CurrentCompanyId);
        // Default must come from App.Settings.DefaultCashAccount, not from list position, since
        // the steps above put another account first.
        var till = accounts.Default;
        Assert.Equal((App.Settings.DefaultCashAccount, "Cash"), (till.ID, till.Name));
        var before = await BalanceAsync(till.ID);

        // PaymentPage reads "FENSATIX-<inst>-INV-<id>" and loads the sale; NewReceiptControl with an empty amount pays its balance.
        string code = "FENSATIX-1-INV-" + invoice.ID;
        // Splitting "FENSATIX-1-INV-42" on '-' gives FENSATIX, 1, INV, 42, so index 3 is the sale
        // ID.
        var sale = DtoBridge.ToEntity(await App.Get<ISaleRepository>().RetrieveAsync(int.Parse(code.Split('-')[3])));
        Assert.True(sale.IsPending);
        // The receipt control is hosted and shown on the UI thread, and its account box's
        // preselected item is read before the form closes.
        var account = await UiThread.Run(() =>
        {
            var form = new Form();
            var receipt = new NewReceiptControl(sale);
            form.Controls.Add(receipt);
            form.Show();
            var selected = (CashAccount)receipt.AccountComboBox.SelectedItem;
            form.Close();
            return selected;
        });
        Assert.Equal(till.ID, account.ID);
        sale.Status = InvoiceStatus.Paid;
        // Pays the whole balance, 12, into the account the receipt control picked.
        var paid = await PaymentRouter.PayAsync(sale, sale.Balance, account, "");

        Assert.True(paid.Status, paid.Response);
        Assert.Equal(12m, Convert.ToDecimal(await shop.ScalarAsync("select sum(amount) from receipt where salesid = @id", ("@id", invoice.ID))));
        Assert.Equal(before + 12m, await BalanceAsync(till.ID));
        Assert.False(DtoBridge.ToEntity(await App.Get<ISaleRepository>().RetrieveAsync(invoice.ID)).IsPending);
        Assert.DoesNotContain(shop.Session.PendingTransactions, x => x.TypeName == "Sale" && x.ID == invoice.ID);
        // The settled invoice takes no second receipt.
        Assert.False((await PaymentRouter.PayAsync(sale, 12, account, "")).Status);
        Assert.Equal(before + 12m, await BalanceAsync(till.ID));
    }

    /// <summary>The Payment page as the Dashboard shows it, reloaded (its window is closed by the caller).</summary>
    private static async Task<PaymentPage> PaymentPageAsync()
    {
        // Docked in a 1000 by 800 form and shown before the reload, as the Dashboard hosts it.
        // Callers close it through ParentForm.
        var page = new PaymentPage { Dock = DockStyle.Fill };
        var form = new Form { Width = 1000, Height = 800 };
        form.Controls.Add(page);
        form.Show();
        await page.ReloadDataAsync();
        return page;
    }

    [Fact]
    public async Task A_printed_invoice_code_typed_into_the_payment_page_opens_its_receipt()
    {
        var sale = await InvoiceAsync(1, 5);
        // the till's installation id is kept, and the code is the one the print helpers print
        Assert.Equal(App.Settings.InstallationID, (await shop.Get<FensatixSettingsRepository>().LoadSettings(DtoBridge.CurrentCompanyId)).InstallationID);
        var shown = await UiThread.RunAsync(async () =>
        {
            var page = await PaymentPageAsync();
            page.TextBox1.Text = $"FENSATIX-{App.Settings.InstallationID}-INV-{sale.ID}";
            // Returns the text of the window the click opens, which must be the New Receipt
            // dialog.
            var window = await StockScreens.ClickForMessageAsync(page.Button3);
            page.ParentForm!.Close();
            return window;
        });
        Assert.StartsWith("New Receipt", shown);
    }

    [Fact]
    public async Task Each_reprint_on_the_payment_page_prints_the_row_selected_in_its_own_grid()
    {
        var queued = await InvoiceAsync(1, 5);
        var listed = await InvoiceAsync(1, 4);
        var printed = await UiThread.RunAsync(async () =>
        {
            var page = await PaymentPageAsync();
            // Different sales are selected in the queue grid and the history grid, so each Reprint
            // item shows which grid it reads.
            Select(page.QueueDGV, queued.ID);
            Select(StockScreens.Find<DataGridView>(page, "HistoryDGV"), listed.ID);
            var ids = (await ReprintedAsync(page.ReprintMenuItem1), await ReprintedAsync(page.toolStripMenuItem3));
            page.ParentForm!.Close();
            return ids;
        });
        Assert.Equal((queued.ID, listed.ID), printed);
    }

    [Fact]
    public async Task Mark_as_paid_settles_each_selected_queued_bill_and_mark_all_every_listed_one()
    {
        // Four separate bills at 3, 4, 5 and 6, split into two pairs below.
        var sales = new[] { await InvoiceAsync(1, 3), await InvoiceAsync(1, 4), await InvoiceAsync(1, 5), await InvoiceAsync(1, 6) };
        await UiThread.RunAsync(async () =>
        {
            var page = await PaymentPageAsync();
            // The queue grid lists only this test's bills (the shared session's queue holds other tests' too).
            void List(params Sale[] listed) => page.QueueDGV.DataSource = new BindingList<MinimalBusinessTransaction>(shop.Session.Queue.Where(x => x.TypeName == "Sale" && listed.Any(s => s.ID == x.ID)).ToList());
            async Task Click(ToolStripItem item)
            {
                var before = Application.OpenForms.Cast<Form>().ToList();
                // Posting the click lets this method go on waiting while a modal message box from
                // the handler is open. MessageAsync then watches for forms not in the snapshot.
                SynchronizationContext.Current!.Post(_ => item.PerformClick(), null);
                await StockScreens.MessageAsync(before);
            }
            // The first pair is settled through their selection; in the second pair only sales[3]
            // is selected, so Mark all must also settle sales[2].
            List(sales[0], sales[1]);
            page.QueueDGV.SelectAll();
            await Click(page.MarkPaidMenuItem1);
            List(sales[2], sales[3]);
            Select(page.QueueDGV, sales[3].ID);
            await Click(page.MarkAllPaidMenuItem1);
            page.ParentForm!.Close();
        });
        foreach (var sale in sales)
            Assert.Equal((int)InvoiceStatus.Paid, Convert.ToInt32(await shop.ScalarAsync("select invoicestatus from sales where id = @id", ("@id", sale.ID))));
    }

    private static void Select(DataGridView grid, int saleId)
    {
        grid.ClearSelection();
        // First throws if the sale is not bound to any row, which fails the test loudly.
        grid.Rows.Cast<DataGridViewRow>().First(r => r.DataBoundItem is MinimalBusinessTransaction { TypeName: "Sale" } t && t.ID == saleId).Selected = true;
    }

    /// <summary>Clicks a Reprint and returns the ID of the sale its print dialog prints (0: none opened); the dialog is cancelled.</summary>
    private static async Task<int> ReprintedAsync(ToolStripItem reprint)
    {
        var before = Application.OpenForms.Cast<Form>().ToList();
        SynchronizationContext.Current!.Post(_ => reprint.PerformClick(), null);
        Form? dialog = null;
        // Polls every 50 ms up to 200 times, about ten seconds, for a form that was not open
        // before the click.
        for (int i = 0; i < 200 && dialog == null; i++)
        {
            await Task.Delay(50);
            dialog = Application.OpenForms.Cast<Form>().Except(before).FirstOrDefault();
        }
        if (dialog == null) return 0;
        // Mono's dialog window keeps its PrintDialog as "owner"; the document's PrintPage handler is the print helper.
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        // Both reads use private fields through reflection. Target is the object behind the
        // PrintPage handler (the last one if several are subscribed), and its Transaction is the
        // sale being printed.
        var document = ((PrintDialog)dialog.GetType().GetField("owner", flags)!.GetValue(dialog)!).Document;
        var print = (Delegate)typeof(System.Drawing.Printing.PrintDocument).GetField("PrintPage", flags)!.GetValue(document)!;
        dialog.Close();
        return ((InventoryTransactionPrintHelper)print.Target!).Transaction.ID;
    }

    [Fact]
    public async Task The_payment_pages_summary_shows_the_sessions_cash_receipts()
    {
        var sale = await InvoiceAsync(1, 7);
        sale.Status = InvoiceStatus.Paid;
        Assert.True((await PaymentRouter.PayAsync(sale, 7, App.Get<CachedCashAccountRepository>().Default, "")).Status);
        // The expected figure is the sum of this session's receipts on accounts whose accttype is
        // 0. The label must show that sum in N2 format under the current culture.
        var receipts = Convert.ToDecimal(await shop.ScalarAsync("select sum(r.amount) from receipt r join cashacct a on a.id = r.acctid where r.sessionid = @s and a.accttype = 0", ("@s", shop.Session.ID)));

        var shown = await UiThread.RunAsync(async () =>
        {
            var page = await PaymentPageAsync();
            var text = page.CashReceiptsLabel.Text;
            page.ParentForm!.Close();
            return text;
        });

        Assert.Equal(receipts.ToString("N2"), shown);
    }

    [Fact]
    public async Task A_part_payment_leaves_the_rest_of_the_invoice_on_credit()
    {
        // Five units at 4 make an invoice of 20; the receipt pays 8, leaving 12 on credit.
        var sale = await InvoiceAsync(5, 4);
        var receipt = new Receipt(shop.Session.HostUser.ID, sale.Customer, App.Get<CachedCashAccountRepository>().Default, shop.Session.Location, sale, 8);
        sale.Status = InvoiceStatus.Credit; // NewReceiptControl's "Credit" box with an amount
        var credits = shop.Session.TotalCredits;

        var result = await shop.Session.AddPartPaidPartCreditTransactionAsync(sale, receipt);

        Assert.True(result.Status, result.Response);
        Assert.Equal(1, Convert.ToInt32(await shop.ScalarAsync("select invoicestatus from sales where id = @id", ("@id", sale.ID))));
        Assert.Equal(8m, Convert.ToDecimal(await shop.ScalarAsync("select amountpaid from sales where id = @id", ("@id", sale.ID))));
        // Session credits grow by the unpaid rest, 20 - 8 = 12.
        Assert.Equal(credits + 12m, shop.Session.TotalCredits);
    }

    [Fact]
    public async Task A_vat_invoice_paid_in_full_can_be_stored_again()
    {
        var batch = await SellingTests.StockAsync(Unique("Tonic"), 10, 100);
        var inventory = App.Get<CachedInventoryRepository>();
        await inventory.RefreshAsync(DtoBridge.CurrentCompanyId);
        var stock = inventory.AllById[batch];
        // VAT is set only on the cached stock object, which is the object the cart line is built
        // from.
        stock.Vatable = true;
        stock.VatRate = 0.16m;
        var sale = new Sale(App.Get<CachedClientRepository>().Default, shop.Session.HostUser.ID, shop.Session.Location);
        sale.CartItems.Add(new CartItem(stock, 1));
        Assert.True((await shop.Session.AddTransactionAsync(sale)).Status);
        Assert.True((await PaymentRouter.PayAsync(sale, sale.Balance, App.Get<CachedCashAccountRepository>().Default, "")).Status);

        // Cast to the concrete SQL repository for its RetrieveAsync and UpdateAsync.
        var sales = (ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory.SaleRepository)App.Get<ISaleRepository>();
        var stored = (await sales.RetrieveAsync(sale.ID))!;
        Assert.Equal(120m, stored.AmountPaid); // 100 and its VAT of 20 (16, rounded to the next ten)

        // Re-saves the stored sale unchanged, with the same object as both arguments, and must
        // succeed.
        var saved = await sales.UpdateAsync(stored, stored);
        Assert.True(saved.Status, saved.Response);
    }

    [Fact]
    public async Task A_sale_put_on_credit_is_queued_for_sync_in_its_credited_state()
    {
        var sale = await InvoiceAsync(2, 5);

        // What the session's AddCreditTransactionAsync sends for a sale.
        Assert.True((await App.Get<ISaleRepository>().MarkAsCreditAsync(DtoBridge.ToDto(sale), shop.Session.ID)).Status);

        // The newest outbox row for this sale, ordered by id, holds the payload just queued. Its
        // "after" state must carry the Credit status.
        var payload = (string)(await shop.ScalarAsync("select top 1 payload_json from sync_outbox where entity_type = 'sale' and local_entity_id = @id order by id desc", ("@id", sale.ID)))!;
        Assert.Equal((int)InvoiceStatus.Credit, System.Text.Json.JsonDocument.Parse(payload).RootElement.GetProperty("after").GetProperty("Status").GetInt32());
    }

    [Fact]
    public async Task The_billing_page_opens_a_queued_bill_in_its_view()
    {
        var sale = await InvoiceAsync(1, 3);
        // A submitted sale appears in the session's history, which is what the billing page is
        // given.
        var item = shop.Session.TransactionHistory.First(x => x.TypeName == "Sale" && x.ID == sale.ID);

        var shown = await UiThread.RunAsync(async () =>
        {
            await App.Get<BillingPage>().ViewTransactionAsync(item);
            // The view is looked for on the most recently opened form.
            var form = Application.OpenForms.Cast<Form>().Last();
            var view = form.Controls.OfType<InventoryTransactionView>().SingleOrDefault();
            form.Close();
            return view != null;
        });

        Assert.True(shown);
    }

    [Fact]
    public async Task A_supplier_is_paid_out_of_a_cash_account()
    {
        var till = App.Get<CachedCashAccountRepository>().Default;
        var supplier = App.Get<CachedSupplierRepository>().Default;
        var before = await BalanceAsync(till.ID);
        // NewSupplierPaymentControl without a purchase: a payment on account.
        var payment = new SupplierPayment(shop.Session.HostUser.ID, supplier, till, shop.Session.Location, null, 25, "Original");

        var result = await shop.Session.AddTransactionAsync(payment);

        Assert.True(result.Status, result.Response);
        Assert.Equal(25m, Convert.ToDecimal(await shop.ScalarAsync("select amount from payment where id = @id and suppid = @s", ("@id", payment.ID), ("@s", supplier.ID))));
        // Paying a supplier lowers the till's stored balance by the same 25.
        Assert.Equal(before - 25m, await BalanceAsync(till.ID));
    }

    [Fact]
    public async Task An_expense_is_paid_and_counted_in_the_session()
    {
        var till = App.Get<CachedCashAccountRepository>().Default;
        var expenses = shop.Session.CashExpenses;
        // Reads the expense and account that NewExpenseControl preselects, so the payment below
        // uses the dialog's defaults.
        var (expense, account) = await UiThread.Run(() =>
        {
            var form = new Form();
            var control = new NewExpenseControl();
            form.Controls.Add(control);
            form.Show();
            var picked = ((Expense)control.ExpenseComboBox.SelectedItem, (CashAccount)control.AccountComboBox.SelectedItem);
            form.Close();
            return picked;
        });

        var result = await PaymentRouter.PayAsync(40, expense, account, "Fuel");

        Assert.True(result.Status, result.Response);
        Assert.Equal(40m, Convert.ToDecimal(await shop.ScalarAsync("select top 1 amount from payment where expenseid = @e order by id desc", ("@e", expense.ID))));
        // The session's cash expenses rise by the 40 paid.
        Assert.Equal(expenses + 40m, shop.Session.CashExpenses);
        Assert.Equal(till.ID, account.ID);
    }

    [Fact]
    public async Task A_new_cash_account_takes_a_transfer_and_shows_it_in_its_paged_history()
    {
        var accounts = App.Get<CachedCashAccountRepository>();
        var till = accounts.Default;
        // NewAccountControl's save, then AccountingPage's reload.
        var bank = new CashAccount(Unique("Bank"), shop.Session.HostUser.ID) { AccountType = CashAccountType.CashAtBank, OpeningBalance = 100 };
        Assert.True((await accounts.SaveAndAdoptAsync(bank, DtoBridge.CurrentCompanyId)).Status);
        await accounts.RefreshAsync(DtoBridge.CurrentCompanyId);
        // The bank account is taken again from the refreshed cache, so the transfer uses the
        // cached instance.
        bank = accounts.AllById[bank.ID];
        var tillBefore = await BalanceAsync(till.ID);

        // NewCashTransferControl's save: a lodgement of 30 from the till into the bank.
        var transfer = new CashTransfer(shop.Session.HostUser.ID, accounts.AllById[till.ID], bank, shop.Session.Location, 30) { Explanation = "Lodgement" };
        var result = await shop.Session.AddTransactionAsync(transfer);
        Assert.True(result.Status, result.Response);
        Assert.Equal(tillBefore - 30m, await BalanceAsync(till.ID));
        Assert.Equal(130m, await BalanceAsync(bank.ID)); // the opening balance of 100, then the transfer in

        var (rows, pages, second) = await UiThread.RunAsync(async () =>
        {
            // With one row per page, the account's two history rows fill two pages, and the
            // newest, the transfer, comes first.
            var view = new ViewCashAccountControl(bank) { PageSize = 1 };
            await view.GotoFirstPageAsync();
            var first = ((System.Data.DataTable)view.itmdgv.DataSource).Rows.Cast<System.Data.DataRow>().Select(r => (string)r["Transaction"]).ToList();
            await view.GotoPageAsync(2);
            var next = ((System.Data.DataTable)view.itmdgv.DataSource).Rows.Cast<System.Data.DataRow>().Select(r => (string)r["Transaction"]).ToList();
            return (first, view.TotalPages, next);
        });

        Assert.Equal(new[] { "Transfer In" }, rows);
        Assert.Equal(2m, pages);
        Assert.Equal(new[] { "Opening Balance" }, second);

        // The closing ticket's "Bank to Cash Transfers" line shows the session's bank transfers.
        var line = await UiThread.Run(() =>
        {
            using var close = new SessionCloseControl(shop.Session);
            close.TotalBankTransfersCheckBox.Checked = true;
            // The ticket's lines are read from the control's private totals list after the
            // checkbox is ticked.
            var totals = (List<TicketSummaryLine>)typeof(SessionCloseControl).GetField("totals", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(close)!;
            return totals.Single(x => x.LineName == "TotalBankTransfers").LineValue;
        });
        // The two session totals differ, so a line equal to the bank total cannot be showing the
        // cash total.
        Assert.NotEqual(shop.Session.TotalCashTransfer, shop.Session.TotalBankTransfer);
        Assert.Equal(shop.Session.TotalBankTransfer, line);
    }

    [Fact]
    public async Task The_sessions_page_lists_the_open_session_with_its_transactions()
    {
        var sales = shop.Session.TotalSales;
        var sale = await InvoiceAsync(1, 9);
        // Submitting the unpaid invoice of 9 already adds 9 to the session's sales total.
        Assert.Equal(sales + 9m, shop.Session.TotalSales);

        var listed = await UiThread.RunAsync(async () =>
        {
            var page = new SessionsPage();
            await page.ReloadDataAsync();
            // The page lists sessions as an ActivitySession array, and the one with the fixture's
            // session ID is picked from it.
            return ((ActivitySession[])page.DGVOpenSessions.DataSource).Single(x => x.ID == shop.Session.ID);
        });
        // SessionsPage's "View": the session's transactions restored from the database.
        await SessionBootstrapper.RestoreAllTransactionsAsync(listed);

        // The restored history holds the sale with its total of 9, and the unpaid sale is still
        // pending.
        Assert.Contains(listed.TransactionHistory, x => x.TypeName == "Sale" && x.ID == sale.ID && x.TotalAmount == 9m);
        Assert.Contains(listed.PendingTransactions, x => x.TypeName == "Sale" && x.ID == sale.ID);
        // The close control is built for the restored session and disposed at once on the UI
        // thread, and must not throw.
        await UiThread.Run(() => { new SessionCloseControl(listed).Dispose(); return true; });
    }
}
