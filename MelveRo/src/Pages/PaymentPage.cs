/*
 * Runs the cashier's payment screen: two grids bound to the current ActivitySession's queue and
 * transaction history, a lookup box whose Button3 opens the receipt, refund or supplier payment
 * form for a scanned document code, and a panel of summary totals. The summary field holds either
 * the session itself or an ActivitySummary for today; ReloadDataAsync picks it from
 * SummaryBasisToolStripComboBox, and Update_UI writes its totals into the labels after each reload
 * and each TransactionAdded event. Queue menu actions turn a MinimalBusinessTransaction row into
 * its full sale, returns-in or purchase through minimalBusinessTransactionExtension, then open a
 * form or pay the whole balance through PaymentRouter. View and reprint from either grid go to
 * billingPage. While the page is visible in a form, Button3 becomes that form's AcceptButton, and
 * the earlier one is put back when the page hides, leaves its parent or is disposed.
 */
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using MelveRo.Controls;
using MelveRo.NonUI_Classes;
using MelveRo.Properties;

namespace MelveRo.Pages
{
    public class PaymentPage : IFensatixPage
    {
        /// <summary>
        /// Both of these are resolved from the container when the page is created. View and reprint
        /// go through this billingPage instance.
        /// </summary>
        MinimalBusinessTransactionExtension minimalBusinessTransactionExtension = App.Get<MinimalBusinessTransactionExtension>();
        BillingPage billingPage = App.Get<BillingPage>();
        /// <summary>
        /// Read only by Update_UI. It holds either ActivitySession.CurrentSession or an
        /// ActivitySummary that ReloadDataAsync built for the span from midnight to the time of
        /// that reload.
        /// </summary>
        IActivityCollection summary;
        /// <summary>
        /// The form's AcceptButton from before Button3 replaced it. It may be null when the form
        /// had none, and restoring null then leaves the form with no accept button.
        /// </summary>
        private IButtonControl? previousAcceptButton;
        /// <summary>
        /// The form Button3 was set on, kept so RestoreAcceptButton can still reach it after
        /// ParentForm has changed. Nothing sets it back to null, so later restores keep targeting
        /// this form.
        /// </summary>
        private Form? acceptButtonForm;

        /// <summary>
        /// Raised only through NotifyPropertyChanged, which SetProperty calls after it has stored a
        /// new value.
        /// </summary>
        public override event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Both grids bind straight to the session's lists and keep only the designer columns.
        /// </summary>
        public PaymentPage()
        {
            // InitializeComponent must run first, because every handler, grid and combo box
            // touched below is created there.
            InitializeComponent();
            // Showing the page makes Button3 the accept button again, and hiding it puts back the
            // earlier one.
            VisibleChanged += PaymentPage_VisibleChanged;
            // Mono keeps a page taken off the Dashboard Visible, so leaving it is seen here.
            ParentChanged += PaymentPage_VisibleChanged;
            // Disposal also restores the accept button, so the host form does not keep pointing at
            // Button3 once it is disposed.
            Disposed += PaymentPage_Disposed;
            HistoryDGV.AutoGenerateColumns = false;
            QueueDGV.AutoGenerateColumns = false;
            // The grids get the session's lists themselves as DataSource, not copies, so this page
            // never refills them row by row; a reload refreshes the session instead.
            QueueDGV.DataSource = ActivitySession.CurrentSession.Queue;
            HistoryDGV.DataSource = ActivitySession.CurrentSession.TransactionHistory;
            ActivitySession.CurrentSession.TransactionAdded += CurrentSession_TransactionAdded;
            // Index 0 makes the combo box show "Session" before any reload. ReloadDataAsync reads
            // this index to choose the basis.
            SummaryBasisToolStripComboBox.SelectedIndex = 0;

            // The session is the summary until a reload picks another basis, so Update_UI always
            // has one, and its totals follow each transaction added.
            summary = ActivitySession.CurrentSession;
        }

        /// <summary>
        /// This redraws the labels from the summary that already exists. The summary itself is
        /// chosen only in the constructor and in ReloadDataAsync.
        /// </summary>
        private void CurrentSession_TransactionAdded(object? sender, BusinessTransaction e)
        {
            Update_UI();
        }

        /// <summary>
        /// Rebuilds the caches, the queue and the summary, then redraws the totals. The IsBusy
        /// check stops a second reload from starting while one is still awaiting.
        /// </summary>
        public override async Task ReloadDataAsync()
        {
            // This early return skips the finally block, so IsBusy and Button3 stay exactly as the
            // running reload left them.
            if (IsBusy) return;

            // Button3 stays disabled while the caches refresh, so Enter cannot start a lookup
            // during the reload.
            Button3.Enabled = false;

            // Set after Button3 is disabled and before the first await, so any call that comes in
            // during an await below returns at the check above.
            IsBusy = true;

            try
            {
                // Clients and cash accounts are refreshed before the queue, because the queue is
                // refreshed after both of these awaits complete.
                await App.Get<CachedClientRepository>().RefreshAsync(App.Settings.CompanyId);
                await App.Get<CachedCashAccountRepository>().RefreshAsync(App.Settings.CompanyId);
                // The queue is refreshed on every reload, whichever summary basis is chosen below.
                await SessionBootstrapper.RefreshCashierQueueAsync();
                // Index 0 is "Session" and index 1 is "Day", in the order the combo box items are
                // added in InitializeComponent. Any other index leaves the previous summary in
                // place.
                if (SummaryBasisToolStripComboBox.SelectedIndex == 0)
                {
                    // Session basis: the session's transactions are restored first, so the totals
                    // Update_UI reads come from the restored set.
                    await SessionBootstrapper.RestoreAllTransactionsAsync(ActivitySession.CurrentSession);

                    summary = ActivitySession.CurrentSession;
                }

                else if (SummaryBasisToolStripComboBox.SelectedIndex == 1)
                {
                    // The "Day" basis asks the repository for everything from midnight to now, not
                    // only this session's transactions, and feeds each row into the summary.
                    var trans = await App.Get<ActivitySummaryRepository>().GetTransactionsAsync(DataAccess.DtoBridge.CurrentCompanyId, DateTime.Today, DateTime.Now);

                    // The summary spans midnight to now. For example, a reload at 14:30 covers
                    // 00:00 to 14:30. DateTime.Now is read again here, a moment after the query's
                    // end time was read.
                    var day = new ActivitySummary(DateTime.Today, DateTime.Now);
                    // An empty query result feeds nothing into day, and that empty summary still
                    // replaces the previous one.
                    foreach (var t in trans) SessionBootstrapper.Feed(day, t);
                    summary = day;
                }
                // The labels are redrawn only when every await above has succeeded. After a
                // failure they keep their earlier values.
                Update_UI();
            }
            catch (Exception ex)
            {
                // Every exception is caught here, so the finally block and the re-enable below
                // always run after a failed reload too.
                MessageBox.Show(ex.Message, "Galrirex Says:");
            }
            finally
            {
                // Cleared in finally, so the IsBusy guard is lifted whether the reload finished or
                // failed.
                IsBusy = false;
            }

            // This runs after the finally block, so the button comes back in both the success and
            // the failure case.
            Button3.Enabled = true;
        }

        /// <summary>
        /// Each total is formatted with N2 in the current culture, e.g. 1234.5 shows as "1,234.50"
        /// where the culture groups with commas.
        /// </summary>
        private void Update_UI()
        {
            // Setting this again keeps the queue grid on the columns from InitializeComponent,
            // even if the flag was switched on after the constructor ran.
            QueueDGV.AutoGenerateColumns = false;

            // N2 always shows two decimal places. For example, 0 shows as "0.00" and 7.1 as
            // "7.10".
            CashBalanceLabel.Text = summary.CashAtHandBalance.ToString("N2");
            BankBalanceLabel.Text = summary.CashAtBankBalance.ToString("N2");


            CashReceiptsLabel.Text = summary.TotalCashReceipts.ToString("N2");
            BankReceiptsLabel.Text = summary.TotalBankReceipts.ToString("N2");


            CashPaymentsLabel.Text = summary.TotalCashPayments.ToString("N2");
            BankPaymentsLabel.Text = summary.TotalBankPayments.ToString("N2");


            CashTransferLabel.Text = summary.TotalCashTransfer.ToString("N2");
            BankTransferLabel.Text = summary.TotalBankTransfer.ToString("N2");


            // Credits has one label only, with no cash and bank pair like the totals above.
            CreditsLabel.Text = summary.TotalCredits.ToString("N2");


            CashExpensesLabel.Text = summary.CashExpenses.ToString("N2");
            BankExpensesLabel.Text = summary.BankExpenses.ToString("N2");

            // Discounts is also a single total, and its label is the last one in Panel1.
            DiscountsLabel.Text = summary.TotalDiscounts.ToString("N2");
        }


        /// <summary>
        /// Raises PropertyChanged only when the value actually changes. object.Equals treats two
        /// nulls as equal, so setting null over null returns false.
        /// </summary>
        protected override bool SetProperty<T>(T value, ref T storage, [CallerMemberName] string propertyName = "")
        {
            if (Equals(storage, value))
            {
                return false;
            }

            // The value is stored before the notification, so a PropertyChanged handler that reads
            // the property already sees the new value.
            storage = value;
            NotifyPropertyChanged(propertyName);

            return true;
        }

        protected override void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The event name comes from CallerMemberName. For example, a call inside a property
            // setter named Total reports "Total". With no subscribers, nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Blank text opens an empty receipt. A coded document opens its own form, or shows a
        /// status message and clears the box; unrecognised text stays in the box.
        /// </summary>
        private async void Button3_Click(object? sender, EventArgs e)
        {
            string text;

            // An empty or whitespace-only box opens a blank receipt rather than looking anything
            // up.
            if (string.IsNullOrWhiteSpace(TextBox1.Text))
            {
                NewReceiptControl c = new NewReceiptControl(null)
                {
                    Dock = DockStyle.Fill
                };
                using Form blankReceiptForm = new Form();
                // The form is sized from the control plus 25 extra pixels of height. For example,
                // a control 600 pixels high gives a form 625 pixels high.
                blankReceiptForm.Height = c.Height + 25;
                blankReceiptForm.Width = c.Width;
                blankReceiptForm.Text = "New Receipt";
                blankReceiptForm.StartPosition = FormStartPosition.CenterScreen;
                blankReceiptForm.TopMost = true;
                blankReceiptForm.Controls.Add(c);
                // No ControlRemoved handler is attached to this form, unlike the coded receipt
                // below. The using declaration disposes it after ShowDialog returns.
                blankReceiptForm.ShowDialog();
            }
            else
            {
                text = TextBox1.Text;
                // Only codes starting with "FENSATIX" in any letter case are looked up; any other text
                // returns silently and stays in the box.
                if (!text.ToUpper().StartsWith("FENSATIX")) return;

                try
                {
                    // The code is split on '-', with the type in the third segment and a numeric
                    // id in the fourth, e.g. "FENSATIX-A-INV-42" gives type "INV" and id 42. Fewer than
                    // four segments or a non-numeric id throws, and the catch below shows it as
                    // "Failed to Retrieve".
                    string[] parts = text.Split('-', StringSplitOptions.None);
                    // int.Parse allows surrounding whitespace and a leading sign, so a fourth
                    // segment of " 42" also gives 42. Segments after the fourth are never read, so
                    // "FENSATIX-A-INV-42-X" still gives id 42.
                    int id = int.Parse(parts[3]);
                    Sale sale;
                    NewReceiptControl receiptControl;
                    Form receiptForm;
                    // The type is compared after ToUpper, so "inv" matches too. The second segment
                    // is never checked.
                    if (parts[2].ToUpper() == "INV")
                    {
                        sale = DataAccess.DtoBridge.ToEntity(await App.Get<ISaleRepository>().RetrieveAsync(id));
                        // A missing sale and a sale that is no longer pending get the same
                        // message, and the box is cleared so the next scan starts empty.
                        if ((sale is null) || !sale.IsPending)
                        {
                            MessageBox.Show("Transaction Has Been Processed!", "Galrirex Says:");
                            TextBox1.ResetText();
                            return;
                        }

                        receiptControl = new NewReceiptControl(sale)
                        {
                            Dock = DockStyle.Fill
                        };
                        // This form is disposed through the form2 using declaration once
                        // ShowDialog returns.
                        receiptForm = new Form();
                        receiptForm.Height = receiptControl.Height + 25;
                        receiptForm.Width = receiptControl.Width;
                        receiptForm.Text = "New Receipt";
                        receiptForm.StartPosition = FormStartPosition.CenterScreen;
                        receiptForm.TopMost = true;
                        using Form form2 = receiptForm;
                        // The receipt control removes itself when it finishes, and this closes its
                        // host form. ShowDialog blocks until then, so the box is cleared only
                        // after the receipt form has closed.
                        form2.ControlRemoved += delegate
                        {
                            form2.Close();
                        };
                        form2.Controls.Add(receiptControl);
                        form2.ShowDialog();
                        TextBox1.ResetText();
                        // The return keeps control from reaching the RTI and PUR checks below.
                        return;
                    }

                    ReturnsIn returnsIn;
                    NewRefundControl refundControl;
                    Form form;
                    if (parts[2].ToUpper() == "RTI")
                    {
                        // Status decides the outcome here. AwaitingApproval and Completed are each
                        // refused with a message and the box is cleared; any other status opens
                        // the refund form.
                        returnsIn = DataAccess.DtoBridge.ToEntity(await App.Get<IReturnsInRepository>().RetrieveAsync(id));
                        // A refund is only offered once approved. Pending and Processed are both
                        // turned away here; any other status opens the refund form.
                        if ((returnsIn is not null) && (returnsIn.Status == RefundStatus.AwaitingApproval))
                        {
                            MessageBox.Show("Refund has not been Approved!", "Galrirex Says:");
                            TextBox1.ResetText();
                            return;
                        }

                        if ((returnsIn is not null) && (returnsIn.Status == RefundStatus.Completed))
                        {
                            MessageBox.Show("Refund has been Processed Already!", "Galrirex Says:");
                            TextBox1.ResetText();
                            return;
                        }

                        // When no refund is found, nothing opens, no message is shown and the box
                        // keeps its text.
                        if (returnsIn is not null)
                        {
                            refundControl = new NewRefundControl(returnsIn)
                            {
                                Dock = DockStyle.Fill
                            };
                            // No using declaration and no ControlRemoved handler are attached
                            // here. The form is not disposed by this method.
                            form = new Form();
                            form.Height = refundControl.Height + 25;
                            form.Width = refundControl.Width;
                            form.Text = "New Refund";
                            form.StartPosition = FormStartPosition.CenterScreen;
                            form.TopMost = true;
                            form.Controls.Add(refundControl);
                            // The refund form opens modeless, so this handler returns at once
                            // while the form stays open.
                            form.Show();
                            // The box is cleared right after Show returns, while the refund form
                            // may still be open.
                            TextBox1.ResetText();
                            return;
                        }
                    }
                    else
                    {
                        Purchase purchase;
                        NewSupplierPaymentControl supplierPaymentControl;
                        // This compare ignores case without ToUpper, so "pur" and "PUR" both match
                        // like the INV and RTI checks above.
                        if (parts[2].Equals("PUR", StringComparison.OrdinalIgnoreCase))
                        {
                            purchase = DataAccess.DtoBridge.ToEntity(await App.Get<IPurchaseRepository>().RetrieveAsync(id));
                            // Only a pending purchase opens the supplier payment form. Any other
                            // state shows the processed message and clears the box.
                            if (!purchase.IsPending)
                            {
                                MessageBox.Show("Transaction has been Processed!", "Galrirex Says:");
                                TextBox1.ResetText();
                                return;
                            }

                            supplierPaymentControl = new NewSupplierPaymentControl(purchase)
                            {
                                Dock = DockStyle.Fill
                            };
                            // This form is modeless and has no owner, like the refund form, so the
                            // handler clears the box and returns while the form stays open.
                            Form supplierPaymentForm = new Form();
                            supplierPaymentForm.Height = supplierPaymentControl.Height + 25;
                            supplierPaymentForm.Width = supplierPaymentControl.Width;
                            supplierPaymentForm.Text = "New Supplier Payment";
                            supplierPaymentForm.StartPosition = FormStartPosition.CenterScreen;
                            supplierPaymentForm.TopMost = true;
                            supplierPaymentForm.Controls.Add(supplierPaymentControl);
                            supplierPaymentForm.Show();
                            TextBox1.ResetText();
                            return;
                        }

                        // Any other document type ends here and leaves the text in the box.
                        Interaction.MsgBox("Only Invoices and Refunds are allowed here!", MsgBoxStyle.ApplicationModal, null);
                    }
                }
                catch (Exception ex)
                {
                    // Parse, index and repository errors all end here, and the box keeps its text
                    // so the code can be corrected. For example, "FENSATIX-A-INV" has only three
                    // segments, so reading parts[3] throws.
                    MessageBox.Show("Failed to Retrieve: " + ex.Message, "Galrirex Says:");
                }
            }
        }

        /// <summary>
        /// TypeName must match "Sale", "Returns In" or "Purchase" exactly. Any other type does
        /// nothing.
        /// </summary>
        private async void PaymentMenuItem1_Click(object? sender, EventArgs e)
        {
            // Only the first selected row is used, even when several rows are selected.
            if (QueueDGV.SelectedRows.Count == 0) return;
            // A row whose bound item is not a MinimalBusinessTransaction is ignored, with no
            // message.
            if (!(QueueDGV.SelectedRows[0].DataBoundItem is MinimalBusinessTransaction item)) return;

            if (item.TypeName == "Sale")
            {
                // The grid row is only a summary, so the full sale is loaded before the receipt
                // control is built from it.
                var transaction = await minimalBusinessTransactionExtension.ToSaleTransactionAsync(item);
                if (transaction == null)
                {
                    MessageBox.Show("Failed to get transaction");
                    return;
                }

                // The receipt form is modal; the refund and supplier payment forms below are
                // modeless. Each form closes when its control removes itself.
                NewReceiptControl c = new NewReceiptControl(transaction)
                {
                    Dock = DockStyle.Fill
                };
                // Disposed when this branch ends, which is after ShowDialog has returned.
                using var blankReceiptForm = new Form();
                blankReceiptForm.Height = c.Height + 25;
                blankReceiptForm.Width = c.Width;
                blankReceiptForm.Text = "New Receipt";


                blankReceiptForm.TopMost = true;
                Form form2 = blankReceiptForm;
                form2.ControlRemoved += delegate { form2.Close(); };
                form2.Controls.Add(c);
                form2.ShowDialog();
            }
            else if (item.TypeName == "Returns In")
            {
                var transaction = await minimalBusinessTransactionExtension.ToReturnsInTransactionAsync(item);
                if (transaction == null)
                {
                    MessageBox.Show("Failed to get transaction");
                    return;
                }

                NewRefundControl c = new NewRefundControl(transaction)
                {
                    Dock = DockStyle.Fill
                };
                // No using declaration here: Show returns at once, so disposing the form at the
                // end of the branch would close it straight away.
                var form = new Form();
                form.Height = c.Height + 25;
                form.Width = c.Width;
                form.Text = "New Refund";
                // No StartPosition is set, unlike the forms opened from the lookup box, so this
                // form opens at the default position.
                form.TopMost = true;
                Form form2 = form;
                form2.ControlRemoved += delegate { form2.Close(); };
                form2.Controls.Add(c);
                form2.Show();
            }
            else if (item.TypeName == "Purchase")
            {
                var transaction = await minimalBusinessTransactionExtension.ToPurchaseTransactionAsync(item);
                if (transaction == null)
                {
                    MessageBox.Show("Failed to get transaction");
                    return;
                }


                NewSupplierPaymentControl c = new NewSupplierPaymentControl(transaction)
                {
                    Dock = DockStyle.Fill
                };
                var form = new Form();
                form.Height = c.Height + 25;
                form.Width = c.Width;
                form.Text = "New Supplier Payment";
                form.TopMost = true;
                Form form2 = form;
                form2.ControlRemoved += delegate { form2.Close(); };
                form2.Controls.Add(c);
                form2.Show();
            }
        }

        /// <summary>
        /// Opens a modal expense entry form. The page waits until the form closes, and the using
        /// declaration disposes it on return.
        /// </summary>
        private void PaymentToolStripButton_Click(object? sender, EventArgs e)
        {
            NewExpenseControl c = new NewExpenseControl()
            {
                Dock = DockStyle.Fill
            };
            using var form = new Form();
            form.Height = c.Height + 25;
            form.Width = c.Width;
            form.Text = "New Expense";
            Form form2 = form;
            // When the expense control removes itself, this handler closes the form, which ends
            // ShowDialog.
            form2.ControlRemoved += delegate { form2.Close(); };
            form2.Controls.Add(c);
            // form and form2 refer to the same object, so ShowDialog on either one shows the same
            // form.
            form.ShowDialog();
        }

        /// <summary>
        /// Follows the same pattern as the expense form, but hosts a cash transfer control.
        /// </summary>
        private void TransferToolStripButton_Click(object? sender, EventArgs e)
        {
            NewCashTransferControl c = new NewCashTransferControl()
            {
                Dock = DockStyle.Fill
            };
            using var form = new Form();
            form.Height = c.Height + 25;
            form.Width = c.Width;
            form.Text = "New Cash Transfer";
            Form form2 = form;
            form2.ControlRemoved += delegate { form2.Close(); };
            form2.Controls.Add(c);
            form.ShowDialog();
        }

        /// <summary>
        /// Views the first selected queue row through billingPage.
        /// </summary>
        private async void ViewMenuItem_Click(object? sender, EventArgs e)
        {
            if (QueueDGV.SelectedRows.Count == 0) return;
            if (!(QueueDGV.SelectedRows[0].DataBoundItem is MinimalBusinessTransaction item)) return;
            await billingPage.ViewTransactionAsync(item);
        }

        /// <summary>
        /// The history version of ViewMenuItem_Click. HistoryDGV has MultiSelect off, so
        /// SelectedRows holds at most one row.
        /// </summary>
        private async void ToolStripMenuItem2_Click(object? sender, EventArgs e)
        {
            if (HistoryDGV.SelectedRows.Count == 0) return;
            if (!(HistoryDGV.SelectedRows[0].DataBoundItem is MinimalBusinessTransaction item)) return;
            await billingPage.ViewTransactionAsync(item);
        }

        /// <summary>
        /// Reprints the first selected queue row through billingPage.
        /// </summary>
        private async void ReprintMenuItem1_Click(object? sender, EventArgs e)
        {
            if (QueueDGV.SelectedRows.Count == 0) return;
            if (!(QueueDGV.SelectedRows[0].DataBoundItem is MinimalBusinessTransaction item)) return;
            await billingPage.ReprintTransactionAsync(item);
        }

        /// <summary>
        /// The history version of reprint. It reads HistoryDGV and then calls the same billingPage
        /// method.
        /// </summary>
        private async void ToolStripMenuItem3_Click(object? sender, EventArgs e)
        {
            if (HistoryDGV.SelectedRows.Count == 0) return;
            if (!(HistoryDGV.SelectedRows[0].DataBoundItem is MinimalBusinessTransaction item)) return;
            await billingPage.ReprintTransactionAsync(item);
        }

        /// <summary>
        /// Each item is paid its full Balance into the default cash account with an empty note.
        /// Sales pass no party, refunds pass the customer and purchases pass the supplier.
        /// </summary>
        private async void MarkPaidMenuItem1_Click(object? sender, EventArgs e)
        {
            // The same repository instance supplies Default as the receiving account for every
            // item in this run.
            CachedCashAccountRepository cashAccountApiRepository = App.Get<CachedCashAccountRepository>();
            // Rows whose TypeName matches none of the three branches add to neither count. For
            // example, two sales that both pay plus one unmatched row show "2 Succeeded, 0
            // Failed!".
            int succeeded = 0;
            int failed = 0;

            // Taken before paying: a settled item leaves the queue, and its row leaves the grid.
            var selected = QueueDGV.SelectedRows.Cast<DataGridViewRow>().Select(x => x.DataBoundItem).ToList();
            // Items are paid one after another, and each payment is awaited before the next item
            // is loaded.
            for (int i = 0; i < selected.Count; i++)
            {
                // An item that is not a MinimalBusinessTransaction ends the loop and skips the
                // count message, even if earlier items were already paid.
                if (!(selected[i] is MinimalBusinessTransaction item)) return;
                if (item.TypeName == "Sale")
                {
                    var transaction = await minimalBusinessTransactionExtension.ToSaleTransactionAsync(item);
                    if (transaction == null)
                    {
                        // A transaction that cannot be loaded ends the whole run, so the count
                        // message below is not shown for the items already paid.
                        MessageBox.Show("Failed to get transaction");
                        return;
                    }


                    if ((await PaymentRouter.PayAsync(transaction, transaction.Balance, cashAccountApiRepository.Default, "")).Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
                else if (item.TypeName == "Returns In")
                {
                    var transaction = await minimalBusinessTransactionExtension.ToReturnsInTransactionAsync(item);
                    if (transaction == null)
                    {
                        MessageBox.Show("Failed to get transaction");
                        return;
                    }

                    if ((await PaymentRouter.PayAsync(transaction, transaction.Balance, transaction.Customer, cashAccountApiRepository.Default, "")).Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
                else if (item.TypeName == "Purchase")
                {
                    var transaction = await minimalBusinessTransactionExtension.ToPurchaseTransactionAsync(item);
                    if (transaction == null)
                    {
                        MessageBox.Show("Failed to get transaction");
                        return;
                    }


                    if ((await PaymentRouter.PayAsync(transaction, transaction.Balance, transaction.Supplier, cashAccountApiRepository.Default, "")).Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
            }

            // The counts reflect only the Status returned by PayAsync.
            MessageBox.Show($"{succeeded} Succeeded, {failed} Failed!");
        }

        /// <summary>
        /// Uses the same per-type payment as MarkPaidMenuItem1_Click, but over every row in
        /// QueueDGV instead of the selected rows.
        /// </summary>
        private async void MarkAllPaidMenuItem1_Click(object? sender, EventArgs e)
        {
            CachedCashAccountRepository cashAccountApiRepository = App.Get<CachedCashAccountRepository>();
            int succeeded = 0;
            int failed = 0;
            // ToList copies the bound items up front, and the loop then walks this copy rather
            // than QueueDGV.Rows.
            var queued = QueueDGV.Rows.Cast<DataGridViewRow>().Select(x => x.DataBoundItem).ToList();
            for (int i2 = 0; i2 < queued.Count; i2++)
            {
                // An item that is not a MinimalBusinessTransaction ends the run here, and no count
                // message is shown.
                if (!(queued[i2] is MinimalBusinessTransaction item)) return;
                if (item.TypeName == "Sale")
                {
                    var transaction = await minimalBusinessTransactionExtension.ToSaleTransactionAsync(item);
                    if (transaction == null)
                    {
                        MessageBox.Show("Failed to get transaction");
                        // A transaction that cannot be loaded ends the whole run, and the count
                        // message is not shown.
                        return;
                    }


                    if ((await PaymentRouter.PayAsync(transaction, transaction.Balance, cashAccountApiRepository.Default, "")).Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
                else if (item.TypeName == "Returns In")
                {
                    var transaction = await minimalBusinessTransactionExtension.ToReturnsInTransactionAsync(item);
                    if (transaction == null)
                    {
                        MessageBox.Show("Failed to get transaction");
                        return;
                    }

                    if ((await PaymentRouter.PayAsync(transaction, transaction.Balance, transaction.Customer, cashAccountApiRepository.Default, "")).Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
                else if (item.TypeName == "Purchase")
                {
                    var transaction = await minimalBusinessTransactionExtension.ToPurchaseTransactionAsync(item);
                    if (transaction == null)
                    {
                        MessageBox.Show("Failed to get transaction");
                        return;
                    }


                    if ((await PaymentRouter.PayAsync(transaction, transaction.Balance, transaction.Supplier, cashAccountApiRepository.Default, "")).Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
            }

            // For example, four queued items where three payments return true and one returns
            // false show "3 Succeeded, 1 Failed!".
            MessageBox.Show($"{succeeded} Succeeded, {failed} Failed!");
        }

        /// <summary>
        /// Load covers the first time the page is shown, when ParentForm may not have existed yet
        /// at construction.
        /// </summary>
        private void PaymentPage_Load(object sender, EventArgs e)
        {
            SetAcceptButtonIfActive();
        }

        private void PaymentPage_VisibleChanged(object? sender, EventArgs e)
        {
            // Both tests are needed: a page can stay Visible after it leaves its parent, and in
            // that case the accept button is restored.
            if (Visible && Parent != null)
            {
                SetAcceptButtonIfActive();
            }
            else
            {
                RestoreAcceptButton();
            }
        }

        private void PaymentPage_Disposed(object? sender, EventArgs e)
        {
            RestoreAcceptButton();
        }

        /// <summary>
        /// While the page is visible inside a form, Enter triggers Button3. The previous accept
        /// button is saved only when it is not already Button3, so repeated calls never save
        /// Button3 over the real one.
        /// </summary>
        private void SetAcceptButtonIfActive()
        {
            if (ParentForm == null || !Visible)
            {
                return;
            }

            if (ParentForm.AcceptButton != Button3)
            {
                // These three are assigned together, so acceptButtonForm always names the form
                // that previousAcceptButton came from.
                previousAcceptButton = ParentForm.AcceptButton;
                ParentForm.AcceptButton = Button3;
                acceptButtonForm = ParentForm;
            }
        }

        /// <summary>
        /// The saved button is put back only while Button3 is still the accept button, so one set
        /// later by another page is left alone. It goes back on the form Button3 was set on, which
        /// a page taken off it no longer has as ParentForm; left there, Enter in the next page
        /// would activate the removed Button3.
        /// </summary>
        private void RestoreAcceptButton()
        {
            // This stays null until SetAcceptButtonIfActive has set Button3 on some form, so
            // hiding or disposing the page before then changes nothing.
            if (acceptButtonForm == null)
            {
                return;
            }

            if (acceptButtonForm.AcceptButton == Button3)
            {
                acceptButtonForm.AcceptButton = previousAcceptButton;
            }
        }

        /// <summary>
        /// Builds a modeless settings window whose controls bind straight to App.Settings.
        /// </summary>
        private void ToolStripButton1_Click(object? sender, EventArgs e)
        {
            // This is the left inset shared by every control in the settings form. The cancel
            // button sits 200 pixels further right.
            short padding = 30;

            // The form is shown modeless and is not disposed here, so it lives until the user
            // closes it.
            var settingsForm = new Form
            {
                Name = "SettingsForm",
                ShowIcon = false,
                Text = "Settings",
                Size = new Size(350, 450)
            };

            // Checkbox for Show History Panel
            var showHistoryPanelCheckBox = new CheckBox { Text = "Show History Panel", Location = new Point(padding, 20) };
            // The bindings write into App.Settings as the controls validate, so Cancel only skips
            // the database save. It does not undo values already pushed into App.Settings.
            showHistoryPanelCheckBox.DataBindings.Add(new Binding("Checked", App.Settings, "ShowHistoryPanel"));

            // Checkbox for Show Queue Panel
            var showQueuePanelCheckBox = new CheckBox { Text = "Show Queue Panel", Location = new Point(padding, 60) };
            showQueuePanelCheckBox.DataBindings.Add(new Binding("Checked", App.Settings, "ShowQueuePanel"));

            // Checkbox for Show Expiry Hotlist
            var showExpiryHotlistCheckBox = new CheckBox { Text = "Show Expiry Hotlist", Location = new Point(padding, 100) };
            showExpiryHotlistCheckBox.DataBindings.Add(new Binding("Checked", App.Settings, "ShowExpiryHotlist"));

            // Checkbox for Show OS Tracker
            var showOsTrackerCheckBox = new CheckBox { Text = "Show OS Tracker", Location = new Point(padding, 140) };
            showOsTrackerCheckBox.DataBindings.Add(new Binding("Checked", App.Settings, "ShowOSTrackerPanel"));

            var SalesPrintingToolStripComboBox = new ComboBox { Location = new Point(padding, 200) };
            SalesPrintingToolStripComboBox.Items.AddRange(new object[] { "Custom", "Print 1", "Print 2", "Do not Print" });
            // The binding uses SelectedItem, so SalesPrintOption must hold one of these four exact
            // strings or no item is selected.
            SalesPrintingToolStripComboBox.DataBindings.Add(new Binding("SelectedItem", App.Settings, "SalesPrintOption"));
            SalesPrintingToolStripComboBox.BringToFront();

            var printOpt = new Label { Text = "Print Options", Location = new Point(padding, 180) };

            // Save Button
            var saveButton = new Button
            {
                AutoSize = true,
                Text = "Save Changes",
                Location = new Point(padding, 300)
            };

            var cancelButton = new Button
            {
                AutoSize = true,
                Text = "Cancel",
                Location = new Point(padding + 200, 300)
            };

            // Cancel only closes the form. It writes nothing to storage and does not reset
            // App.Settings.
            cancelButton.Click += (_, _) => settingsForm.Close();

            // The handler is async, so the form closes only after SaveAsync completes and the
            // success box is dismissed.
            saveButton.Click += async (_, _) =>
            {
                // Only this call writes the settings to storage, under the current company id.
                await App.Get<FensatixSettingsRepository>().SaveAsync(DataAccess.DtoBridge.ToDto(App.Settings), DataAccess.DtoBridge.CurrentCompanyId);
                Interaction.MsgBox("Success", MsgBoxStyle.ApplicationModal);
                settingsForm.Close();
            };

            // Add controls to form
            settingsForm.Controls.AddRange(new Control[] { showHistoryPanelCheckBox, showQueuePanelCheckBox, showExpiryHotlistCheckBox, showOsTrackerCheckBox, SalesPrintingToolStripComboBox, printOpt, saveButton, cancelButton });
            // Each click on ToolStripButton1 builds a new form, so several settings windows can be
            // open at once, all bound to the same App.Settings.
            settingsForm.Show();
        }

        /// <summary>
        /// Binding and formatting errors in the history grid are swallowed instead of being raised
        /// as dialogs.
        /// </summary>
        private void HistoryDGV_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }

        /// <summary>
        /// Every cell is shown through ToString, so amounts use the default numeric format, not the
        /// N2 used on the labels. Null values stay null.
        /// </summary>
        private void HistoryDGV_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            e.Value = e.Value?.ToString();
        }

        private void QueueDGV_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Same as the history grid: Balance is shown through ToString, not N2. For example, a
            // decimal 12.5 shows as "12.5".
            e.Value = e.Value?.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip and both context menus, so disposing it releases them
            // with the page.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        internal ToolStripButton TransferToolStripButton;
        internal ToolStripButton PaymentToolStripButton;
        internal ToolStrip ToolStrip1;
        internal ToolStripButton ToolStripButton1;
        internal LinkLabel BankTransferLabel;
        internal LinkLabel CashTransferLabel;
        internal Label Label18;
        internal DataGridView QueueDGV;
        internal TableLayoutPanel TableLayoutPanel1;
        internal TableLayoutPanel TableLayoutPanel2;
        /// <summary>
        /// The lookup button beside TextBox1. SetAcceptButtonIfActive also makes it the form's
        /// AcceptButton, so Enter in the box starts a lookup.
        /// </summary>
        internal Button Button3;
        internal TextBox TextBox1;
        internal Panel Panel1;
        internal LinkLabel BankExpensesLabel;
        internal LinkLabel BankPaymentsLabel;
        internal LinkLabel BankReceiptsLabel;
        internal LinkLabel BankBalanceLabel;
        internal LinkLabel CashBalanceLabel;
        internal LinkLabel CashExpensesLabel;
        internal Label Label10;
        internal LinkLabel CreditsLabel;
        internal Label Label8;
        internal LinkLabel CashPaymentsLabel;
        internal Label Label6;
        internal LinkLabel CashReceiptsLabel;
        internal Label Label4;
        internal Label Label3;
        internal Label Label2;
        internal ToolStripMenuItem MarkAllPaidMenuItem1;
        internal ToolTip ToolTip1;
        internal ContextMenuStrip QueueMenuStrip;
        internal ToolStripMenuItem PaymentMenuItem1;
        internal ToolStripMenuItem ViewMenuItem;
        internal ToolStripMenuItem ReprintMenuItem1;
        internal ToolStripMenuItem MarkPaidMenuItem1;
        private DataGridView HistoryDGV;
        internal ContextMenuStrip HistoryMenuStrip;
        internal ToolStripMenuItem toolStripMenuItem2;
        internal ToolStripMenuItem toolStripMenuItem3;
        private ToolStripLabel toolStripLabel1;
        /// <summary>
        /// The items are "Session" then "Day". ReloadDataAsync branches on the selected index, so
        /// reordering the items changes which basis each index means.
        /// </summary>
        private ToolStripComboBox SummaryBasisToolStripComboBox;
        internal LinkLabel DiscountsLabel;
        internal Label label1;
        private DataGridViewTextBoxColumn QTypeColumn;
        private DataGridViewTextBoxColumn QIDColumn;
        private DataGridViewTextBoxColumn QPartyColumn;
        private DataGridViewTextBoxColumn QAmountColumn;
        private DataGridViewTextBoxColumn HTypeColumn;
        private DataGridViewTextBoxColumn HIDColumn;
        private DataGridViewTextBoxColumn HPartyColumn;
        private DataGridViewTextBoxColumn HAmountColumn;

        /// <summary>
        /// The queue amount column binds to Balance while the history amount column binds to
        /// TotalAmount. Both grids use these DataPropertyName values, so the bound items need
        /// properties with these names.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            TransferToolStripButton = new ToolStripButton();
            PaymentToolStripButton = new ToolStripButton();
            ToolStrip1 = new ToolStrip();
            ToolStripButton1 = new ToolStripButton();
            toolStripLabel1 = new ToolStripLabel();
            SummaryBasisToolStripComboBox = new ToolStripComboBox();
            BankTransferLabel = new LinkLabel();
            CashTransferLabel = new LinkLabel();
            Label18 = new Label();
            QueueDGV = new DataGridView();
            QTypeColumn = new DataGridViewTextBoxColumn();
            QIDColumn = new DataGridViewTextBoxColumn();
            QPartyColumn = new DataGridViewTextBoxColumn();
            QAmountColumn = new DataGridViewTextBoxColumn();
            QueueMenuStrip = new ContextMenuStrip(components);
            PaymentMenuItem1 = new ToolStripMenuItem();
            ViewMenuItem = new ToolStripMenuItem();
            ReprintMenuItem1 = new ToolStripMenuItem();
            MarkPaidMenuItem1 = new ToolStripMenuItem();
            MarkAllPaidMenuItem1 = new ToolStripMenuItem();
            Panel1 = new Panel();
            DiscountsLabel = new LinkLabel();
            label1 = new Label();
            BankExpensesLabel = new LinkLabel();
            BankPaymentsLabel = new LinkLabel();
            BankReceiptsLabel = new LinkLabel();
            BankBalanceLabel = new LinkLabel();
            CashBalanceLabel = new LinkLabel();
            CashExpensesLabel = new LinkLabel();
            Label10 = new Label();
            CreditsLabel = new LinkLabel();
            Label8 = new Label();
            CashPaymentsLabel = new LinkLabel();
            Label6 = new Label();
            CashReceiptsLabel = new LinkLabel();
            Label4 = new Label();
            Label3 = new Label();
            Label2 = new Label();
            TextBox1 = new TextBox();
            TableLayoutPanel2 = new TableLayoutPanel();
            Button3 = new Button();
            ToolTip1 = new ToolTip(components);
            TableLayoutPanel1 = new TableLayoutPanel();
            HistoryDGV = new DataGridView();
            HistoryMenuStrip = new ContextMenuStrip(components);
            toolStripMenuItem2 = new ToolStripMenuItem();
            toolStripMenuItem3 = new ToolStripMenuItem();
            HTypeColumn = new DataGridViewTextBoxColumn();
            HIDColumn = new DataGridViewTextBoxColumn();
            HPartyColumn = new DataGridViewTextBoxColumn();
            HAmountColumn = new DataGridViewTextBoxColumn();
            ToolStrip1.SuspendLayout();
            ((ISupportInitialize)QueueDGV).BeginInit();
            QueueMenuStrip.SuspendLayout();
            Panel1.SuspendLayout();
            TableLayoutPanel2.SuspendLayout();
            TableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)HistoryDGV).BeginInit();
            HistoryMenuStrip.SuspendLayout();
            SuspendLayout();
            // 
            // TransferToolStripButton
            // 
            TransferToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            TransferToolStripButton.Image = Resources.GoToWorkItem_16x;
            TransferToolStripButton.ImageTransparentColor = Color.Magenta;
            TransferToolStripButton.Name = "TransferToolStripButton";
            TransferToolStripButton.Padding = new Padding(10, 0, 10, 0);
            TransferToolStripButton.Size = new Size(44, 25);
            TransferToolStripButton.Text = "ToolStripButton2";
            TransferToolStripButton.ToolTipText = "Transfer";
            TransferToolStripButton.Click += TransferToolStripButton_Click;
            // 
            // PaymentToolStripButton
            // 
            PaymentToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            PaymentToolStripButton.Image = Resources.MoneyEditor_16x;
            PaymentToolStripButton.ImageTransparentColor = Color.Magenta;
            PaymentToolStripButton.Name = "PaymentToolStripButton";
            PaymentToolStripButton.Padding = new Padding(10, 0, 10, 0);
            PaymentToolStripButton.Size = new Size(44, 25);
            PaymentToolStripButton.Text = "ToolStripButton1";
            PaymentToolStripButton.ToolTipText = "Payment";
            PaymentToolStripButton.Click += PaymentToolStripButton_Click;
            // 
            // ToolStrip1
            // 
            ToolStrip1.ImageScalingSize = new Size(20, 20);
            ToolStrip1.Items.AddRange(new ToolStripItem[] { PaymentToolStripButton, TransferToolStripButton, ToolStripButton1, toolStripLabel1, SummaryBasisToolStripComboBox });
            ToolStrip1.Location = new Point(0, 0);
            ToolStrip1.Name = "ToolStrip1";
            ToolStrip1.Padding = new Padding(0, 35, 1, 0);
            ToolStrip1.Size = new Size(933, 63);
            ToolStrip1.TabIndex = 13;
            ToolStrip1.Text = "ToolStrip1";
            // 
            // ToolStripButton1
            // 
            ToolStripButton1.Image = Resources.Print_16x;
            ToolStripButton1.ImageTransparentColor = Color.Magenta;
            ToolStripButton1.Name = "ToolStripButton1";
            ToolStripButton1.Size = new Size(119, 25);
            ToolStripButton1.Text = "Print Options";
            ToolStripButton1.Click += ToolStripButton1_Click;
            // 
            // toolStripLabel1
            // 
            toolStripLabel1.Name = "toolStripLabel1";
            toolStripLabel1.Size = new Size(111, 25);
            toolStripLabel1.Text = "Summary Basis:";
            // 
            // SummaryBasisToolStripComboBox
            // 
            SummaryBasisToolStripComboBox.Items.AddRange(new object[] { "Session", "Day" });
            SummaryBasisToolStripComboBox.Name = "SummaryBasisToolStripComboBox";
            SummaryBasisToolStripComboBox.Size = new Size(138, 28);
            // 
            // BankTransferLabel
            // 
            BankTransferLabel.AutoSize = true;
            BankTransferLabel.Font = new Font("Impact", 9f);
            BankTransferLabel.ForeColor = Color.MediumOrchid;
            BankTransferLabel.Location = new Point(135, 323);
            BankTransferLabel.Margin = new Padding(5, 0, 5, 0);
            BankTransferLabel.Name = "BankTransferLabel";
            BankTransferLabel.Size = new Size(66, 19);
            BankTransferLabel.TabIndex = 17;
            BankTransferLabel.TabStop = true;
            BankTransferLabel.Text = "loading...";
            // 
            // CashTransferLabel
            // 
            CashTransferLabel.AutoSize = true;
            CashTransferLabel.Font = new Font("Impact", 18f, FontStyle.Bold);
            CashTransferLabel.Location = new Point(21, 341);
            CashTransferLabel.Margin = new Padding(5, 0, 5, 0);
            CashTransferLabel.Name = "CashTransferLabel";
            CashTransferLabel.Size = new Size(139, 37);
            CashTransferLabel.TabIndex = 16;
            CashTransferLabel.TabStop = true;
            CashTransferLabel.Text = "loading...";
            // 
            // Label18
            // 
            Label18.AutoSize = true;
            Label18.Location = new Point(21, 321);
            Label18.Margin = new Padding(5, 0, 5, 0);
            Label18.Name = "Label18";
            Label18.Size = new Size(67, 20);
            Label18.TabIndex = 15;
            Label18.Text = "Transfers";
            // 
            // QueueDGV
            // 
            QueueDGV.AllowUserToAddRows = false;
            QueueDGV.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = Color.LightSteelBlue;
            QueueDGV.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            QueueDGV.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            QueueDGV.BackgroundColor = Color.LightSteelBlue;
            QueueDGV.BorderStyle = BorderStyle.None;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 9.25f);
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            QueueDGV.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            QueueDGV.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            QueueDGV.Columns.AddRange(new DataGridViewColumn[] { QTypeColumn, QIDColumn, QPartyColumn, QAmountColumn });
            QueueDGV.ContextMenuStrip = QueueMenuStrip;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Window;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25f);
            dataGridViewCellStyle3.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            QueueDGV.DefaultCellStyle = dataGridViewCellStyle3;
            QueueDGV.Dock = DockStyle.Fill;
            QueueDGV.Location = new Point(238, 75);
            QueueDGV.Margin = new Padding(3, 4, 3, 4);
            QueueDGV.Name = "QueueDGV";
            QueueDGV.ReadOnly = true;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = SystemColors.Control;
            dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25f);
            dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            QueueDGV.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            QueueDGV.RowHeadersVisible = false;
            QueueDGV.RowHeadersWidth = 51;
            QueueDGV.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            QueueDGV.Size = new Size(224, 704);
            QueueDGV.TabIndex = 2;
            QueueDGV.CellFormatting += QueueDGV_CellFormatting;
            // 
            // QTypeColumn
            // 
            QTypeColumn.DataPropertyName = "TypeName";
            QTypeColumn.HeaderText = "Type";
            QTypeColumn.MinimumWidth = 6;
            QTypeColumn.Name = "QTypeColumn";
            QTypeColumn.ReadOnly = true;
            // 
            // QIDColumn
            // 
            QIDColumn.DataPropertyName = "ID";
            QIDColumn.HeaderText = "ID";
            QIDColumn.MinimumWidth = 6;
            QIDColumn.Name = "QIDColumn";
            QIDColumn.ReadOnly = true;
            // 
            // QPartyColumn
            // 
            QPartyColumn.DataPropertyName = "PartyName";
            QPartyColumn.FillWeight = 150f;
            QPartyColumn.HeaderText = "Party";
            QPartyColumn.MinimumWidth = 6;
            QPartyColumn.Name = "QPartyColumn";
            QPartyColumn.ReadOnly = true;
            // 
            // QAmountColumn
            // 
            QAmountColumn.DataPropertyName = "Balance";
            QAmountColumn.HeaderText = "Amount";
            QAmountColumn.MinimumWidth = 6;
            QAmountColumn.Name = "QAmountColumn";
            QAmountColumn.ReadOnly = true;
            // 
            // QueueMenuStrip
            // 
            QueueMenuStrip.ImageScalingSize = new Size(20, 20);
            QueueMenuStrip.Items.AddRange(new ToolStripItem[] { PaymentMenuItem1, ViewMenuItem, ReprintMenuItem1, MarkPaidMenuItem1, MarkAllPaidMenuItem1 });
            QueueMenuStrip.Name = "ContextMenuStrip1";
            QueueMenuStrip.RenderMode = ToolStripRenderMode.System;
            QueueMenuStrip.Size = new Size(186, 124);
            // 
            // PaymentMenuItem1
            // 
            PaymentMenuItem1.Name = "PaymentMenuItem1";
            PaymentMenuItem1.Size = new Size(185, 24);
            PaymentMenuItem1.Text = "Payment";
            PaymentMenuItem1.Click += PaymentMenuItem1_Click;
            // 
            // ViewMenuItem
            // 
            ViewMenuItem.Name = "ViewMenuItem";
            ViewMenuItem.Size = new Size(185, 24);
            ViewMenuItem.Text = "View";
            ViewMenuItem.Click += ViewMenuItem_Click;
            // 
            // ReprintMenuItem1
            // 
            ReprintMenuItem1.Name = "ReprintMenuItem1";
            ReprintMenuItem1.Size = new Size(185, 24);
            ReprintMenuItem1.Text = "Reprint";
            ReprintMenuItem1.Click += ReprintMenuItem1_Click;
            // 
            // MarkPaidMenuItem1
            // 
            MarkPaidMenuItem1.Name = "MarkPaidMenuItem1";
            MarkPaidMenuItem1.Size = new Size(185, 24);
            MarkPaidMenuItem1.Text = "Mark as Paid";
            MarkPaidMenuItem1.Click += MarkPaidMenuItem1_Click;
            // 
            // MarkAllPaidMenuItem1
            // 
            MarkAllPaidMenuItem1.Name = "MarkAllPaidMenuItem1";
            MarkAllPaidMenuItem1.Size = new Size(185, 24);
            MarkAllPaidMenuItem1.Text = "Mark All As Paid";
            MarkAllPaidMenuItem1.Click += MarkAllPaidMenuItem1_Click;
            // 
            // Panel1
            // 
            Panel1.BackColor = Color.LightSteelBlue;
            TableLayoutPanel2.SetColumnSpan(Panel1, 2);
            Panel1.Controls.Add(DiscountsLabel);
            Panel1.Controls.Add(label1);
            Panel1.Controls.Add(BankTransferLabel);
            Panel1.Controls.Add(CashTransferLabel);
            Panel1.Controls.Add(Label18);
            Panel1.Controls.Add(BankExpensesLabel);
            Panel1.Controls.Add(BankPaymentsLabel);
            Panel1.Controls.Add(BankReceiptsLabel);
            Panel1.Controls.Add(BankBalanceLabel);
            Panel1.Controls.Add(CashBalanceLabel);
            Panel1.Controls.Add(CashExpensesLabel);
            Panel1.Controls.Add(Label10);
            Panel1.Controls.Add(CreditsLabel);
            Panel1.Controls.Add(Label8);
            Panel1.Controls.Add(CashPaymentsLabel);
            Panel1.Controls.Add(Label6);
            Panel1.Controls.Add(CashReceiptsLabel);
            Panel1.Controls.Add(Label4);
            Panel1.Controls.Add(Label3);
            Panel1.Controls.Add(Label2);
            Panel1.Dock = DockStyle.Fill;
            Panel1.Location = new Point(14, 55);
            Panel1.Margin = new Padding(14, 16, 14, 16);
            Panel1.Name = "Panel1";
            Panel1.Size = new Size(192, 633);
            Panel1.TabIndex = 43;
            // 
            // DiscountsLabel
            // 
            DiscountsLabel.AutoSize = true;
            DiscountsLabel.Font = new Font("Impact", 18f, FontStyle.Bold);
            DiscountsLabel.ForeColor = Color.Red;
            DiscountsLabel.Location = new Point(27, 568);
            DiscountsLabel.Margin = new Padding(5, 0, 5, 0);
            DiscountsLabel.Name = "DiscountsLabel";
            DiscountsLabel.Size = new Size(139, 37);
            DiscountsLabel.TabIndex = 19;
            DiscountsLabel.TabStop = true;
            DiscountsLabel.Text = "loading...";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(27, 543);
            label1.Margin = new Padding(5, 0, 5, 0);
            label1.Name = "label1";
            label1.Size = new Size(73, 20);
            label1.TabIndex = 18;
            label1.Text = "Discounts";
            // 
            // BankExpensesLabel
            // 
            BankExpensesLabel.AutoSize = true;
            BankExpensesLabel.Font = new Font("Impact", 9f);
            BankExpensesLabel.ForeColor = Color.MediumOrchid;
            BankExpensesLabel.Location = new Point(135, 464);
            BankExpensesLabel.Margin = new Padding(5, 0, 5, 0);
            BankExpensesLabel.Name = "BankExpensesLabel";
            BankExpensesLabel.Size = new Size(66, 19);
            BankExpensesLabel.TabIndex = 14;
            BankExpensesLabel.TabStop = true;
            BankExpensesLabel.Text = "loading...";
            // 
            // BankPaymentsLabel
            // 
            BankPaymentsLabel.AutoSize = true;
            BankPaymentsLabel.Font = new Font("Impact", 9f);
            BankPaymentsLabel.ForeColor = Color.MediumOrchid;
            BankPaymentsLabel.Location = new Point(135, 244);
            BankPaymentsLabel.Margin = new Padding(5, 0, 5, 0);
            BankPaymentsLabel.Name = "BankPaymentsLabel";
            BankPaymentsLabel.Size = new Size(66, 19);
            BankPaymentsLabel.TabIndex = 13;
            BankPaymentsLabel.TabStop = true;
            BankPaymentsLabel.Text = "loading...";
            // 
            // BankReceiptsLabel
            // 
            BankReceiptsLabel.AutoSize = true;
            BankReceiptsLabel.Font = new Font("Impact", 9f);
            BankReceiptsLabel.ForeColor = Color.MediumOrchid;
            BankReceiptsLabel.Location = new Point(135, 169);
            BankReceiptsLabel.Margin = new Padding(5, 0, 5, 0);
            BankReceiptsLabel.Name = "BankReceiptsLabel";
            BankReceiptsLabel.Size = new Size(66, 19);
            BankReceiptsLabel.TabIndex = 12;
            BankReceiptsLabel.TabStop = true;
            BankReceiptsLabel.Text = "loading...";
            // 
            // BankBalanceLabel
            // 
            BankBalanceLabel.AutoSize = true;
            BankBalanceLabel.Font = new Font("Impact", 9f);
            BankBalanceLabel.ForeColor = Color.MediumOrchid;
            BankBalanceLabel.Location = new Point(135, 73);
            BankBalanceLabel.Margin = new Padding(5, 0, 5, 0);
            BankBalanceLabel.Name = "BankBalanceLabel";
            BankBalanceLabel.Size = new Size(66, 19);
            BankBalanceLabel.TabIndex = 11;
            BankBalanceLabel.TabStop = true;
            BankBalanceLabel.Text = "loading...";
            // 
            // CashBalanceLabel
            // 
            CashBalanceLabel.AutoSize = true;
            CashBalanceLabel.Font = new Font("Impact", 24f, FontStyle.Bold);
            CashBalanceLabel.Location = new Point(22, 87);
            CashBalanceLabel.Margin = new Padding(5, 0, 5, 0);
            CashBalanceLabel.Name = "CashBalanceLabel";
            CashBalanceLabel.Size = new Size(176, 48);
            CashBalanceLabel.TabIndex = 10;
            CashBalanceLabel.TabStop = true;
            CashBalanceLabel.Text = "loading...";
            // 
            // CashExpensesLabel
            // 
            CashExpensesLabel.AutoSize = true;
            CashExpensesLabel.Font = new Font("Impact", 18f, FontStyle.Bold);
            CashExpensesLabel.ForeColor = Color.Red;
            CashExpensesLabel.Location = new Point(24, 492);
            CashExpensesLabel.Margin = new Padding(5, 0, 5, 0);
            CashExpensesLabel.Name = "CashExpensesLabel";
            CashExpensesLabel.Size = new Size(139, 37);
            CashExpensesLabel.TabIndex = 9;
            CashExpensesLabel.TabStop = true;
            CashExpensesLabel.Text = "loading...";
            // 
            // Label10
            // 
            Label10.AutoSize = true;
            Label10.Location = new Point(24, 467);
            Label10.Margin = new Padding(5, 0, 5, 0);
            Label10.Name = "Label10";
            Label10.Size = new Size(69, 20);
            Label10.TabIndex = 8;
            Label10.Text = "Expenses";
            // 
            // CreditsLabel
            // 
            CreditsLabel.AutoSize = true;
            CreditsLabel.Font = new Font("Impact", 18f, FontStyle.Bold);
            CreditsLabel.Location = new Point(22, 412);
            CreditsLabel.Margin = new Padding(5, 0, 5, 0);
            CreditsLabel.Name = "CreditsLabel";
            CreditsLabel.Size = new Size(139, 37);
            CreditsLabel.TabIndex = 7;
            CreditsLabel.TabStop = true;
            CreditsLabel.Text = "loading...";
            // 
            // Label8
            // 
            Label8.AutoSize = true;
            Label8.Location = new Point(27, 392);
            Label8.Margin = new Padding(5, 0, 5, 0);
            Label8.Name = "Label8";
            Label8.Size = new Size(55, 20);
            Label8.TabIndex = 6;
            Label8.Text = "Credits";
            // 
            // CashPaymentsLabel
            // 
            CashPaymentsLabel.AutoSize = true;
            CashPaymentsLabel.Font = new Font("Impact", 18f, FontStyle.Bold);
            CashPaymentsLabel.Location = new Point(17, 267);
            CashPaymentsLabel.Margin = new Padding(5, 0, 5, 0);
            CashPaymentsLabel.Name = "CashPaymentsLabel";
            CashPaymentsLabel.Size = new Size(139, 37);
            CashPaymentsLabel.TabIndex = 5;
            CashPaymentsLabel.TabStop = true;
            CashPaymentsLabel.Text = "loading...";
            // 
            // Label6
            // 
            Label6.AutoSize = true;
            Label6.Location = new Point(17, 247);
            Label6.Margin = new Padding(5, 0, 5, 0);
            Label6.Name = "Label6";
            Label6.Size = new Size(71, 20);
            Label6.TabIndex = 4;
            Label6.Text = "Payments";
            // 
            // CashReceiptsLabel
            // 
            CashReceiptsLabel.AutoSize = true;
            CashReceiptsLabel.Font = new Font("Impact", 18f, FontStyle.Bold);
            CashReceiptsLabel.Location = new Point(17, 192);
            CashReceiptsLabel.Margin = new Padding(5, 0, 5, 0);
            CashReceiptsLabel.Name = "CashReceiptsLabel";
            CashReceiptsLabel.Size = new Size(139, 37);
            CashReceiptsLabel.TabIndex = 3;
            CashReceiptsLabel.TabStop = true;
            CashReceiptsLabel.Text = "loading...";
            // 
            // Label4
            // 
            Label4.AutoSize = true;
            Label4.Location = new Point(17, 172);
            Label4.Margin = new Padding(5, 0, 5, 0);
            Label4.Name = "Label4";
            Label4.Size = new Size(65, 20);
            Label4.TabIndex = 2;
            Label4.Text = "Receipts";
            // 
            // Label3
            // 
            Label3.AutoSize = true;
            Label3.Location = new Point(17, 67);
            Label3.Margin = new Padding(5, 0, 5, 0);
            Label3.Name = "Label3";
            Label3.Size = new Size(67, 20);
            Label3.TabIndex = 1;
            Label3.Text = "Balances";
            // 
            // Label2
            // 
            Label2.AutoSize = true;
            Label2.Location = new Point(17, 17);
            Label2.Margin = new Padding(5, 0, 5, 0);
            Label2.Name = "Label2";
            Label2.Size = new Size(49, 20);
            Label2.TabIndex = 0;
            Label2.Text = "Today";
            // 
            // TextBox1
            // 
            TextBox1.Dock = DockStyle.Fill;
            TextBox1.Font = new Font("Microsoft Sans Serif", 10f);
            TextBox1.Location = new Point(5, 4);
            TextBox1.Margin = new Padding(5, 4, 5, 4);
            TextBox1.Name = "TextBox1";
            TextBox1.Size = new Size(144, 26);
            TextBox1.TabIndex = 2;
            // 
            // TableLayoutPanel2
            // 
            TableLayoutPanel2.ColumnCount = 2;
            TableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            TableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 66f));
            TableLayoutPanel2.Controls.Add(Button3, 1, 0);
            TableLayoutPanel2.Controls.Add(TextBox1, 0, 0);
            TableLayoutPanel2.Controls.Add(Panel1, 0, 1);
            TableLayoutPanel2.Dock = DockStyle.Fill;
            TableLayoutPanel2.Location = new Point(470, 75);
            TableLayoutPanel2.Margin = new Padding(5, 4, 5, 4);
            TableLayoutPanel2.Name = "TableLayoutPanel2";
            TableLayoutPanel2.RowCount = 2;
            TableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 39f));
            TableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            TableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 27f));
            TableLayoutPanel2.Size = new Size(220, 704);
            TableLayoutPanel2.TabIndex = 3;
            // 
            // Button3
            // 
            Button3.Dock = DockStyle.Fill;
            Button3.Image = Resources.Add_16x;
            Button3.Location = new Point(154, 0);
            Button3.Margin = new Padding(0);
            Button3.Name = "Button3";
            Button3.Size = new Size(66, 39);
            Button3.TabIndex = 1;
            Button3.UseVisualStyleBackColor = true;
            Button3.Click += Button3_Click;
            // 
            // TableLayoutPanel1
            // 
            TableLayoutPanel1.BackColor = Color.FromArgb(0, 64, 64);
            TableLayoutPanel1.ColumnCount = 4;
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            TableLayoutPanel1.Controls.Add(TableLayoutPanel2, 2, 0);
            TableLayoutPanel1.Controls.Add(QueueDGV, 1, 0);
            TableLayoutPanel1.Controls.Add(HistoryDGV, 0, 0);
            TableLayoutPanel1.Dock = DockStyle.Fill;
            TableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            TableLayoutPanel1.Location = new Point(0, 0);
            TableLayoutPanel1.Margin = new Padding(5, 4, 5, 4);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.Padding = new Padding(5, 71, 5, 4);
            TableLayoutPanel1.RowCount = 1;
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            TableLayoutPanel1.Size = new Size(933, 787);
            TableLayoutPanel1.TabIndex = 12;
            // 
            // HistoryDGV
            // 
            HistoryDGV.AllowUserToAddRows = false;
            HistoryDGV.AllowUserToDeleteRows = false;
            dataGridViewCellStyle5.BackColor = Color.LightSteelBlue;
            HistoryDGV.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
            HistoryDGV.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            HistoryDGV.BackgroundColor = Color.LightSteelBlue;
            HistoryDGV.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            HistoryDGV.Columns.AddRange(new DataGridViewColumn[] { HTypeColumn, HIDColumn, HPartyColumn, HAmountColumn });
            HistoryDGV.ContextMenuStrip = HistoryMenuStrip;
            HistoryDGV.Dock = DockStyle.Fill;
            HistoryDGV.Location = new Point(8, 75);
            HistoryDGV.Margin = new Padding(3, 4, 3, 4);
            HistoryDGV.MultiSelect = false;
            HistoryDGV.Name = "HistoryDGV";
            HistoryDGV.ReadOnly = true;
            HistoryDGV.RowHeadersVisible = false;
            HistoryDGV.RowHeadersWidth = 51;
            HistoryDGV.RowTemplate.Height = 25;
            HistoryDGV.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            HistoryDGV.Size = new Size(224, 704);
            HistoryDGV.TabIndex = 44;
            HistoryDGV.CellFormatting += HistoryDGV_CellFormatting;
            HistoryDGV.DataError += HistoryDGV_DataError;
            // 
            // HistoryMenuStrip
            // 
            HistoryMenuStrip.ImageScalingSize = new Size(20, 20);
            HistoryMenuStrip.Items.AddRange(new ToolStripItem[] { toolStripMenuItem2, toolStripMenuItem3 });
            HistoryMenuStrip.Name = "ContextMenuStrip1";
            HistoryMenuStrip.RenderMode = ToolStripRenderMode.System;
            HistoryMenuStrip.Size = new Size(127, 52);
            // 
            // toolStripMenuItem2
            // 
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            toolStripMenuItem2.Size = new Size(126, 24);
            toolStripMenuItem2.Text = "View";
            toolStripMenuItem2.Click += ToolStripMenuItem2_Click;
            // 
            // toolStripMenuItem3
            // 
            toolStripMenuItem3.Name = "toolStripMenuItem3";
            toolStripMenuItem3.Size = new Size(126, 24);
            toolStripMenuItem3.Text = "Reprint";
            toolStripMenuItem3.Click += ToolStripMenuItem3_Click;
            // 
            // HTypeColumn
            // 
            HTypeColumn.DataPropertyName = "TypeName";
            HTypeColumn.HeaderText = "Type";
            HTypeColumn.MinimumWidth = 6;
            HTypeColumn.Name = "HTypeColumn";
            HTypeColumn.ReadOnly = true;
            // 
            // HIDColumn
            // 
            HIDColumn.DataPropertyName = "ID";
            HIDColumn.HeaderText = "ID";
            HIDColumn.MinimumWidth = 6;
            HIDColumn.Name = "HIDColumn";
            HIDColumn.ReadOnly = true;
            // 
            // HPartyColumn
            // 
            HPartyColumn.DataPropertyName = "PartyName";
            HPartyColumn.FillWeight = 150f;
            HPartyColumn.HeaderText = "Party";
            HPartyColumn.MinimumWidth = 6;
            HPartyColumn.Name = "HPartyColumn";
            HPartyColumn.ReadOnly = true;
            // 
            // HAmountColumn
            // 
            HAmountColumn.DataPropertyName = "TotalAmount";
            HAmountColumn.HeaderText = "Amount";
            HAmountColumn.MinimumWidth = 6;
            HAmountColumn.Name = "HAmountColumn";
            HAmountColumn.ReadOnly = true;
            // 
            // PaymentPage
            // 
            AutoScaleDimensions = new SizeF(8f, 20f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ToolStrip1);
            Controls.Add(TableLayoutPanel1);
            Margin = new Padding(3, 4, 3, 4);
            Name = "PaymentPage";
            Size = new Size(933, 787);
            Load += PaymentPage_Load;
            ToolStrip1.ResumeLayout(false);
            ToolStrip1.PerformLayout();
            ((ISupportInitialize)QueueDGV).EndInit();
            QueueMenuStrip.ResumeLayout(false);
            Panel1.ResumeLayout(false);
            Panel1.PerformLayout();
            TableLayoutPanel2.ResumeLayout(false);
            TableLayoutPanel2.PerformLayout();
            TableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)HistoryDGV).EndInit();
            HistoryMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
