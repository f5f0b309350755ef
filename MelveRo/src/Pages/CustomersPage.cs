/*
 * Shows the cached customer list in CustomersDGV and, for the selected customer, one page of
 * transaction history in TransactionDGV. ReloadDataAsync refreshes the client cache, reapplies the
 * search text, recomputes the summary labels and resets the date range. LoadHistoryButton_Click
 * reads that range into the transactions field. The radio buttons and the transaction search box
 * filter that stored list without querying again. The transaction context-menu handlers branch on
 * the row's TypeName ("Sale", "Returns In", "Receipt" or "Refund") to reach the matching
 * repository, and IsBusy drives the progress bar and blocks a second reload from starting.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;
using ZaldeTro.Dranerel.Transactions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelveRo.Controls;
using MelveRo.DataAccess;
using MelveRo.NonUI_Classes;
using Client = ZaldeTro.Dranerel.Transactions.Client;
using Label = System.Windows.Forms.Label;
using RecurringSale = ZaldeTro.Dranerel.InventoryTransactions.RecurringSale;
using Sale = ZaldeTro.Dranerel.InventoryTransactions.Sale;
using SaleDto = ZaldeTro.Dranerel.dto.Transactions.Inventory.SaleDto;

namespace MelveRo.Pages
{
    public partial class CustomersPage : global::MelveRo.NonUI_Classes.IFensatixPage, ISupportPaging
    {
        #region private backing fields

        /// <summary>
        /// Created once in the constructor and passed to every SaleControl and ReturnsInControl
        /// that EditMenuItem_Click opens, so those editors all receive this one instance.
        /// </summary>
        MelveRo.Controls.CustomerView customerView;
        /// <summary>
        /// Holds the last history page loaded for a customer. The type radio buttons and the
        /// transaction search box all filter this list, so they only ever see rows from the most
        /// recent load.
        /// </summary>
        private IReadOnlyList<TransactionHistoryItem> transactions;
        

        #endregion

        #region public constructor

        public CustomersPage()
        {
            // Must run first, because the lines below set properties on grids and the progress bar
            // that it creates.
            InitializeComponent();
            
            // With auto-generation off, each grid shows only its designer columns, which are bound
            // through DataPropertyName. Without this, every public property of the bound objects
            // would add a column.
            CustomersDGV.AutoGenerateColumns = false;
            // The history grid relies on the same rule: its six columns map to TypeName, ID,
            // TotalAmount, Created, TransactionStatus and AssociatedUserName.
            this.TransactionDGV.AutoGenerateColumns = false;
            // Starting with an empty list lets the filters run before any history is loaded; they
            // produce an empty grid instead of dereferencing null.
            transactions = new List<TransactionHistoryItem>();

            

            // The initial binding goes straight to the repository's All collection.
            // ApplyCustomerFilter and the customer radio buttons replace it later.
            CustomersDGV.DataSource = App.Get<CachedClientRepository>().All;

            // Binds the bar's Visible property, by name, to this page's IsBusy property, so the
            // bar follows the busy flag set by the reload and view handlers.
            progressBar1.DataBindings.Add("Visible", this, "IsBusy");
            this.customerView = new MelveRo.Controls.CustomerView();
    }


        #endregion

        #region public overrides

        /// <summary>
        /// Refreshes the client cache for App.Settings.CompanyId, then updates the grid and the
        /// three summary labels from the cache. For cached balances of 100, -40 and 0, the total
        /// shows "60.00", the creditor count "1" and the customer count "3".
        /// </summary>
        public override async Task ReloadDataAsync()
        {
            // A call made while a reload is running returns at once; it does not wait for the
            // running reload to finish.
            if (IsBusy)
            {
                return;
            }

            // The flag is set before the try block so that the finally block clears it even when
            // the refresh throws.
            IsBusy = true;
            try
            {

                var repo = App.Get<ZaldeTro
                .Dranerel.DataAccess.Abstractions.Transactions
                .CachedClientRepository>();                    
                
                // The await resumes on the captured UI context, because every line after it sets
                // control properties.
                await repo.RefreshAsync(App.Settings.CompanyId)


                .ConfigureAwait(continueOnCapturedContext: true);

                // Runs after the refresh so the grid shows fresh data while still honouring
                // whatever is typed in the customer search box.
                ApplyCustomerFilter();

                // Sums over every cached client, not just the filtered rows; negative balances
                // reduce the total. The "N2" format gives two decimals with group separators.
                TotalBalancelabel.Text = App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions
                        .CachedClientRepository>()
                    .All.Sum(selector: x => x.CurrentBalance)
                    .ToString(format: "N2");

                // A creditor is any client whose balance is above zero. Zero and negative balances
                // are excluded, which is the same test RadioButton2 uses.
                CreditorCountlabel.Text = App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions
                        .CachedClientRepository>()
                    .All.Count(predicate: x => x.CurrentBalance > decimal.Zero)
                    .ToString();
                // Counts all cached clients, whatever the search box currently hides.
                CustomerCountlabel.Text = App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.CachedClientRepository
                        >()
                    .All.Count
                    .ToString();

                //Date control defaults
                FromDateTimePicker.Value = DateTime.Now - TimeSpan.FromDays(2);
                // Every reload resets the range to the two days ending now, since From is set just
                // above. This is the window LoadHistoryButton_Click queries until the user changes
                // the pickers.
                ToDateTimePicker.Value = DateTime.Now;
               
            }


            finally
            {
                // Cleared in finally so that a failed refresh does not leave the guard permanently
                // blocking later reloads.
                IsBusy = false;
            }
        }

        #endregion

        #region Initialization

        #endregion

        #region Backing Methods

        /// <summary>
        /// Loads history for the first selected customer over a fixed window ending now and
        /// starting two days earlier. It ignores the date pickers and passes the same 1 and 25
        /// arguments as the other history loaders.
        /// </summary>
        private async void ViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            IsBusy = true;

            if (CustomersDGV.SelectedRows.Count >= 1)
            {
                // Every source this page assigns to CustomersDGV holds Client objects, and the
                // direct cast relies on that.
                Client cst = (Client)CustomersDGV.SelectedRows[0].DataBoundItem;

                // Clearing the grid before the await keeps the previous customer's rows from
                // showing while the new page loads.
                TransactionDGV.DataSource = null;

                // Progress<T> captures the UI synchronization context when it is constructed, so
                // its callback would run on the UI thread.
                var progress = new Progress<int>(value =>
                {
                    progressBar1.Value = value;
                });

                var dt = App.Get<ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary.HistoryRepository>()
                    .GetCustomerTransactionHistoryAsync(cst.ID, 1, 25, DateTime.Now - TimeSpan.FromDays(2), DateTime.Now);



                // The result goes into both the field and the grid, so the type filters and search
                // work on exactly what is displayed.
                TransactionDGV.DataSource = transactions = await dt
                    .ConfigureAwait(continueOnCapturedContext: true);

                // A positive balance turns the label red and a negative one green. A zero balance
                // keeps whatever colour the previous customer left.
                if (cst.CurrentBalance > decimal.Zero)
                {
                    SelectedBalanceLabel.ForeColor = Color.Red;
                }
                else if (cst.CurrentBalance < decimal.Zero)
                {
                    SelectedBalanceLabel.ForeColor = Color.Green;
                }

                // Only the magnitude is shown, so a balance of -250.5 displays "250.50" and the
                // sign is carried by the colour alone.
                SelectedBalanceLabel.Text = Math
                    .Abs(value: cst.CurrentBalance)
                    .ToString(format: "N2");
                SelectedCustomerNameLabel.Text = cst.Name;

                IsBusy = false;
            }
        }

        /// <summary>
        /// CheckedChanged fires on both check and uncheck, so this handler also runs when the
        /// Creditors button takes the selection. It ignores the search box text.
        /// </summary>
        private void RadioButton1_CheckedChanged(object sender, EventArgs e)
        {
            CustomersDGV.DataSource = new BindingList<Client>(
                list:
                App.Get<CachedClientRepository>()
                    .All);
        }

        /// <summary>
        /// Copies the clients with a balance above zero into a new list and binds a BindingList
        /// over it.
        /// </summary>
        private void RadioButton2_CheckedChanged(object sender, EventArgs e)
        {
            DataGridView dataGridView1 = CustomersDGV;
            var lst = new List<Client>();
            lst.AddRange(collection: App.Get<CachedClientRepository>()
                .All.Where(predicate: x => x.CurrentBalance > decimal.Zero));
            dataGridView1.DataSource = new BindingList<Client>(
                list: lst);
        }

        private void AllRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Restores the full loaded page. Like the other type filters, it also runs when this
            // button is unchecked.
            TransactionDGV.DataSource = transactions;
        }

        private void InvoiceRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // nameof(Sale) is the compile-time string "Sale", so a row's TypeName must equal it
            // exactly.
            TransactionDGV.DataSource =
                transactions.Where(predicate: x => x.TypeName == nameof(Sale)).ToList();
        }

        private void ReceiptRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // nameof(Receipt) yields "Receipt".
            TransactionDGV.DataSource =
                transactions.Where(predicate: x => x.TypeName == nameof(Receipt)).ToList();
        }

        private void ReturnsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The literal contains a space, so it is written out instead of using nameof.
            TransactionDGV.DataSource =
                transactions.Where(predicate: x => x.TypeName == "Returns In").ToList();
        }

        /// <summary>
        /// Accepts either "type:id" or a bare number. For "Sale: 42", the type becomes "sale" and
        /// the id 42, which shows the Sale row with ID 42. Text that fits neither form, including
        /// an empty box, leaves the grid as it is.
        /// </summary>
        private void TextBox4_TextChanged(object sender, EventArgs e)
        {
            if (textBox4.Text.Contains(":"))
            {
                // Splits at the first colon, so anything after a second colon ends up in the
                // number part and fails the parse.
                var colonIndex = textBox4.Text.IndexOf(':');
                // Trimming and lower-casing let "SALE :", "Sale:" and "sale:" all select the same
                // case.
                var trType = textBox4.Text[..colonIndex].Trim().ToLower();

                // A missing or non-numeric id, as in "receipt:" or "sale:abc", stops the handler
                // without touching the grid.
                if (!int.TryParse(s: textBox4.Text[(colonIndex + 1)..].Trim(), out int id))
                {
                    return;
                }

                // Only "receipt", "sale", "returns" and "returns in" are recognised. Any other
                // prefix returns with the grid unchanged.
                switch (trType)
                {
                    case "receipt":
                        TransactionDGV.DataSource =
                            transactions.Where(predicate: x =>
                                    x.TypeName == nameof(Receipt) && x.ID == id)
                                .ToList();
                        break;
                    case "sale":
                        TransactionDGV.DataSource =
                            transactions.Where(predicate: x =>
                                    x.TypeName == nameof(Sale) && x.ID == id)
                                .ToList();
                        break;
                    case "returns":
                    case "returns in":
                        TransactionDGV.DataSource =
                            transactions.Where(predicate: x =>
                                    x.TypeName == "Returns In" && x.ID == id)
                                .ToList();
                        break;
                    default:
                        return;
                }
            }
            else
            {
                // A bare number matches rows of every type that carry that ID.
                if (int.TryParse(s: textBox4.Text, out int targetId))
                {
                    TransactionDGV.DataSource = transactions
                        .Where(predicate: x => x.ID == targetId).ToList();
                }
            }
        }

        private void TextBox3_TextChanged(object sender, EventArgs e)
        {
            ApplyCustomerFilter();
        }    
        
        /// <summary>
        /// Binds the unfiltered cache when the trimmed search text is empty. Otherwise it binds a
        /// new list of clients whose name, phone or account number contains the text (ignoring
        /// case), or whose ID equals it exactly. For "12", this matches ID 12, a name such as "Shop
        /// 12B" and any phone containing "12". A null phone or account number counts as no match.
        /// </summary>
        private void ApplyCustomerFilter()
        {

            string searchTerm = textBox3.Text.Trim();

            var clients = App.Get<CachedClientRepository>().All;

            // Clearing first makes the grid rebind even when the same All collection is reassigned
            // after a cache refresh. DataGridView ignores an assignment of the DataSource it
            // already has.
            CustomersDGV.DataSource = null;

            if (string.IsNullOrEmpty(searchTerm))
            {
                CustomersDGV.DataSource = clients;
                return;
            }

            var filtered = clients.Where(x =>
                x.Name.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                x.ID.ToString() == searchTerm ||
                (x.Phone?.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ?? false) ||
                (x.AccountNumber?.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ?? false)
            ).ToList();

            CustomersDGV.DataSource = new BindingList<Client>(filtered);
        }

        private void EditToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only the first selected row is edited.
            if (CustomersDGV.SelectedRows.Count > 0)
            {
                object dboundItem = CustomersDGV.SelectedRows[index: 0].DataBoundItem;
                if (dboundItem is Client cust)
                {                    
                    // The editor is built on the object returned by ShallowCopy, while ClientCopy
                    // holds the bound row object itself.
                    Client updatedClient = cust.ShallowCopy() as Client;

                    NewCustomerControl newCust = new NewCustomerControl(updatedClient)
                    {
                        ClientCopy = cust
                    };
                    // A form's Height and Width include its window frame, so the control's size is
                    // padded by 32 and 10 pixels.
                    Form frm = new()
                    {
                        Height = newCust.Height + 32, Width = newCust.Width + 10, Text = "Edit Customer"
                    };
                    frm.Controls.Add(value: newCust);
                    // Shown modelessly, so this handler returns at once and the page does not wait
                    // for the edit to finish.
                    frm.Show();
                }
            }
        }

        private async void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no selected customer there is nothing to confirm or delete.
            if (CustomersDGV.SelectedRows.Count <= 0)
            {
                return;
            }

            object dboundItem = CustomersDGV.SelectedRows[index: 0].DataBoundItem;
            if (dboundItem is Client client && MessageBox.Show(
                    caption: "Galrirex Says:",
                    text: $"{client.Name} Will Be Deleted! Continue?",
                    buttons: MessageBoxButtons.YesNo) ==
                DialogResult.Yes)
            {
                // Deletes by the client's ID through the cached repository, and only after the
                // user answers Yes.
                var response = await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.CachedClientRepository
                        >()
                    .DeleteAsync(id: client.ID)
                    .ConfigureAwait(continueOnCapturedContext: true);
                // The reload runs before either message, so the grid and totals already reflect
                // the outcome. If a reload is already in progress, the IsBusy guard skips this
                // one.
                await ReloadDataAsync().ConfigureAwait(continueOnCapturedContext: true);

                // A false Status produces the "Inactivated" message rather than the success text.
                if (response.Status)
                {
                    MessageBox.Show(
                        caption: "Galrirex Says:",
                        text: "Success! " + client.Name + " Deleted!");
                }
                else
                {
                    MessageBox.Show(
                        caption: "Galrirex Says:",
                        text: "Failure! " + client.Name + " Inactivated!");
                }
            }
        }

        private void AddCustomerToolStripButton_Click(object sender, EventArgs e)
        {
            // Passes null as the client, where the edit path passes a copy of an existing one.
            NewCustomerControl newCust = new(client: null);
            Form frm = new() { Height = newCust.Height + 32, Width = newCust.Width + 10 };
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.Controls.Add(value: newCust);
            frm.Show();
        }

        private void NewReceiptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CustomersDGV.SelectedRows.Count > 0)
            {
                object dboundItem = CustomersDGV.SelectedRows[index: 0].DataBoundItem;
                if (dboundItem is Client cust && MessageBox.Show(
                        caption: "Galrirex Says:",
                        text: $"Receipt for {cust.Name} Continue?",
                        buttons: MessageBoxButtons.YesNo) ==
                    DialogResult.Yes)
                {
                    // Passes null as the sale and fills the dialog.
                    NewReceiptControl newRec = new(sale: null) { Dock = DockStyle.Fill };
                    // Preselects the customer by setting the combo's SelectedValue to the
                    // customer's Name, so this depends on that combo using names as its values.
                    newRec.CustomersComboBox.SelectedValue = cust.Name;
                    using Form frm = new()
                    {
                        Height = newRec.Height + 25,
                        Width = newRec.Width,
                        Text = "New Receipt",
                        TopMost = true
                    };
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.Controls.Add(value: newRec);
                    // ShowDialog blocks until the dialog closes. A form shown this way is not
                    // disposed on close, which is why it is declared with using.
                    frm.ShowDialog();
                 }
            }
        }

        /// <summary>
        /// Opens a read-only view of the first selected history row. The row's ID goes to the
        /// repository chosen by TypeName, and DtoBridge.ToEntity converts the result. A TypeName
        /// outside the four handled values does nothing.
        /// </summary>
        private async void ViewMenuItem_Click(object sender, EventArgs e)
        {
            if (TransactionDGV.SelectedRows.Count == 0) return;
            var t = TransactionDGV.SelectedRows[index: 0].DataBoundItem;
            if (t is not TransactionHistoryItem transaction)
            {
                return;
            }

            if (transaction.TypeName == nameof(Sale))
            {
                // Sale rows are fetched from the sale repository by the row's ID.
                var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.Inventory
                        .ISaleRepository>()
                    .RetrieveAsync(id: transaction.ID)
                    .ConfigureAwait(continueOnCapturedContext: true));

                // A lookup that returns no entity shows the shared error message instead of a
                // view.
                if (itemEntity == null)
                {
                    ShowMessageBox();
                    return;
                }

                // Sale and Returns In entities use InventoryTransactionView, while Receipt and
                // Refund entities use MonetaryTransactionView.
                var invTr = new InventoryTransactionView(invTran: itemEntity)
                {
                    Dock = DockStyle.Fill
                };

                Form viewerForm = new()
                {
                    Height = invTr.Height + 32, Width = invTr.Width + 10,
                    StartPosition = FormStartPosition.CenterParent
                };


                viewerForm.Controls.Add(value: invTr);
                viewerForm.Show();
            }

            else if (transaction.TypeName == "Returns In")
            {
                var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.Inventory
                        .IReturnsInRepository>()
                    .RetrieveAsync(id: transaction.ID)
                    .ConfigureAwait(continueOnCapturedContext: true));

                if (itemEntity == null)
                {
                    ShowMessageBox();
                    return;
                }

                var invTr = new InventoryTransactionView(invTran: itemEntity)
                {
                    Dock = DockStyle.Fill
                };

                // Setting Size in one step gives the same dimensions as the Height and Width pairs
                // in the other branches.
                Form viewerForm = new()
                {
                    Size = new Size(width: invTr.Width + 10, height: invTr.Height + 32),
                    StartPosition = FormStartPosition.CenterParent
                };
                viewerForm.Controls.Add(value: invTr);

                viewerForm.Show();
            }

            else if (transaction.TypeName == nameof(Receipt))
            {
                var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.Monetary
                        .IReceiptRepository>()
                    .RetrieveAsync(id: transaction.ID)
                    .ConfigureAwait(continueOnCapturedContext: true));

                if (itemEntity == null)
                {
                    ShowMessageBox();
                    return;
                }

                var invTr = new MonetaryTransactionView(transaction: itemEntity)
                {
                    Dock = DockStyle.Fill
                };

                Form viewerForm = new()
                {
                    Height = invTr.Height + 32, Width = invTr.Width + 10,
                    StartPosition = FormStartPosition.CenterParent
                };

                viewerForm.Controls.Add(value: invTr);
                viewerForm.Show();
            }
            else if (transaction.TypeName == "Refund")
            {
                // Refund rows are fetched from the customer payment repository.
                var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.Monetary
                        .ICustomerPaymentRepository>()
                    .RetrieveAsync(id: transaction.ID)
                    .ConfigureAwait(continueOnCapturedContext: true));

                if (itemEntity is null)
                {
                    ShowMessageBox();
                    return;
                }

                MonetaryTransactionView invTr = new(transaction: itemEntity) { Dock = DockStyle.Fill };

                Form viewerForm = new()
                {
                    Height = invTr.Height + 32, Width = invTr.Width + 10,
                    StartPosition = FormStartPosition.CenterParent
                };

                viewerForm.Controls.Add(value: invTr);
                viewerForm.Show();
            }
        }

        /// <summary>
        /// This is the shared failure message for View and Reprint. EditMenuItem_Click repeats the
        /// same text inline.
        /// </summary>
        private void ShowMessageBox()
        {
            MessageBox.Show(text: "Cannot retrieve transaction", 
                caption: "Galrirex Says:");
        }

        /// <summary>
        /// Follows the same TypeName dispatch and retrieval as ViewMenuItem_Click, but passes the
        /// entity to a print helper instead of a viewer.
        /// </summary>
        private async void ReprintMenuItem1_Click(object sender, EventArgs e)
        {
            if (TransactionDGV.SelectedRows.Count == 0) return;
            var t = TransactionDGV.SelectedRows[index: 0].DataBoundItem;
            if (t is not TransactionHistoryItem transaction)
            {
                return;
            }

            if (transaction.TypeName == nameof(Sale))
            {
                var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.Inventory
                        .ISaleRepository>()
                    .RetrieveAsync(id: transaction.ID)
                    .ConfigureAwait(continueOnCapturedContext: true));

                if (itemEntity == null)
                {
                    ShowMessageBox();
                    return;
                }

                // Both inventory branches pass doNotPrintStatus: false. The monetary helper takes
                // only the transaction.
                InventoryTransactionPrintHelper ip = new(transaction: itemEntity, doNotPrintStatus: false);
                ip.Print();
            }
            else if (transaction.TypeName == "Returns In")
            {
                var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.Inventory
                        .IReturnsInRepository>()
                    .RetrieveAsync(id: transaction.ID)
                    .ConfigureAwait(continueOnCapturedContext: true));

                if (itemEntity == null)
                {
                    ShowMessageBox();
                    return;
                }

                InventoryTransactionPrintHelper ip = new InventoryTransactionPrintHelper(transaction: itemEntity, doNotPrintStatus: false);
                ip.Print();
            }
            else if (transaction.TypeName == nameof(Receipt))
            {
                var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.Monetary
                        .IReceiptRepository>()
                    .RetrieveAsync(id: transaction.ID)
                    .ConfigureAwait(continueOnCapturedContext: true));

                if (itemEntity == null)
                {
                    ShowMessageBox();
                    return;
                }

                MonetaryTransactionPrintHelper ip = new(transaction: itemEntity);
                ip.Print();
            }
            else if (transaction.TypeName == "Refund")
            {
                var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.Monetary
                        .ICustomerPaymentRepository>()
                    .RetrieveAsync(id: transaction.ID)
                    .ConfigureAwait(continueOnCapturedContext: true));

                if (itemEntity is null)
                {
                    ShowMessageBox();
                    return;
                }

                MonetaryTransactionPrintHelper ip = new(transaction: itemEntity);
                ip.Print();
            }
        }

        /// <summary>
        /// Only Sale and Returns In rows can be edited; receipts and refunds fall through both
        /// branches with no effect. The editor receives the result of DeepCopy as Transaction and
        /// the retrieved entity as TransactionCopy, with EditMode set to true.
        /// </summary>
        private async void EditMenuItem_Click(object sender, EventArgs e)
        {
            if (TransactionDGV.SelectedRows.Count == 0) return;
            var t = TransactionDGV.SelectedRows[index: 0].DataBoundItem;
            if (t is not TransactionHistoryItem transaction)
            {
                return;
            }

            if (transaction.TypeName == nameof(Sale))
            {
                var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.Inventory
                        .ISaleRepository>()
                    .RetrieveAsync(id: transaction.ID)
                    .ConfigureAwait(continueOnCapturedContext: true));

                if (itemEntity == null)
                {
                    MessageBox.Show(text: "Cannot retrieve transaction", 
                        caption: "Galrirex Says:");
                    return;
                }

                // A transaction that is no longer pending is refused before any editor is built.
                if (!itemEntity.IsPending)
                {
                    MessageBox.Show(text: "Transaction has been Processed!");
                    return;
                }

                // CustomerView = { Customer = ... } is a nested object initializer: it sets
                // Customer on the object the property already returns instead of assigning a new
                // CustomerView. In (Sale)itemEntity.DeepCopy(), the cast applies to the DeepCopy
                // result.
                var saleControl = new SaleControl(customerView: customerView, itemEntity)
                {
                    CustomerView = { Customer = ((Sale)itemEntity).Customer },
                    Transaction = (Sale)itemEntity.DeepCopy(),
                    TransactionCopy = itemEntity,
                    EditMode = true
                };
                Form frm = new()
                {
                    Height = saleControl.Height + 32, Width = saleControl.Width + 10,
                    StartPosition = FormStartPosition.CenterParent
                };

                frm.Controls.Add(value: saleControl);
                frm.Show();
            }
            else if (transaction.TypeName == "Returns In")
            {
                var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                    .Get<ZaldeTro
                        .Dranerel.DataAccess.Abstractions.Transactions.Inventory
                        .IReturnsInRepository>()
                    .RetrieveAsync(id: transaction.ID)
                    .ConfigureAwait(continueOnCapturedContext: true));

                if (itemEntity == null)
                {
                    MessageBox.Show(text: "Cannot retrieve transaction", 
                        caption: "Galrirex Says:");
                    return;
                }

                if (!itemEntity.IsPending)
                {
                    MessageBox.Show(text: "Transaction has been Processed!");
                    return;
                }

                // Same construction as the sale branch, except that the result of DeepCopy is
                // assigned without a cast.
                var returns = new ReturnsInControl(customerView: customerView, itemEntity)
                {
                    CustomerView = { Customer = ((ReturnsIn)itemEntity).Customer },
                    Transaction = itemEntity.DeepCopy(),
                    TransactionCopy = itemEntity,
                    EditMode = true
                };

                Form frm = new()
                {
                    Height = returns.Height + 32, Width = returns.Width + 10,
                    StartPosition = FormStartPosition.CenterParent
                };

                frm.Controls.Add(value: returns);
                frm.Show();
            }
        }

        /// <summary>
        /// Deletes every selected history row after one confirmation. A row whose TypeName is none
        /// of the four handled values is counted in neither total. With three rows selected, where
        /// two deletes report success and one fails, the summary reads "2 Succeeded, 1 Failed!".
        /// </summary>
        private async void DeleteMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(text: "Selected Transaction(s) Will Be Deleted! Continue?", 
                    caption: "Galrirex Says:",
                    buttons: MessageBoxButtons.YesNo) !=
                DialogResult.Yes)
            {
                return;
            }

            int succeeded = 0;
            int failed = 0;

            // The reload waits until after the loop, so the grid is not rebound while the loop is
            // still indexing SelectedRows.
            for (int i = 0; i < TransactionDGV.SelectedRows.Count; i++)
            {
                var t = TransactionDGV.SelectedRows[index: i].DataBoundItem;
                if (t is not TransactionHistoryItem transaction)
                {
                    return;
                }

                // Each type is deleted through its own repository, and the returned Status decides
                // which counter grows.
                if (transaction.TypeName == nameof(Sale))
                {
                    if ((await App
                            .Get<ZaldeTro
                                .Dranerel.DataAccess.Abstractions.Transactions.Inventory
                                .ISaleRepository>()
                            .DeleteAsync(id: transaction.ID)
                            .ConfigureAwait(continueOnCapturedContext: true))
                        .Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
                else if (transaction.TypeName == "Returns In")
                {
                    if ((await App
                            .Get<ZaldeTro
                                .Dranerel.DataAccess.Abstractions.Transactions.Inventory
                                .IReturnsInRepository>()
                            .DeleteAsync(id: transaction.ID)
                            .ConfigureAwait(continueOnCapturedContext: true))
                        .Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
                else if (transaction.TypeName == nameof(Receipt))
                {
                    if ((await App
                            .Get<ZaldeTro
                                .Dranerel.DataAccess.Abstractions.Transactions.Monetary
                                .IReceiptRepository>()
                            .DeleteAsync(id: transaction.ID)
                            .ConfigureAwait(continueOnCapturedContext: true))
                        .Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
                else if (transaction.TypeName == "Refund")
                {
                    if ((await App
                            .Get<ZaldeTro
                                .Dranerel.DataAccess.Abstractions.Transactions.Monetary
                                .ICustomerPaymentRepository>()
                            .DeleteAsync(id: transaction.ID)
                            .ConfigureAwait(continueOnCapturedContext: true))
                        .Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
            }

            // Reloads only when at least one delete succeeded. The history grid itself is not
            // refilled by this call.
            if (succeeded > 0)
            {
                await ReloadDataAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            MessageBox.Show(text: succeeded + " Succeeded, " + failed + " Failed!");
        }

        /// <summary>
        /// Pays off each selected Sale or Returns In row against the default cash account, with no
        /// confirmation prompt, and then reports the counts. The designer creates this menu item
        /// disabled.
        /// </summary>
        private async void MarkPaidMenuItem1_Click(object sender, EventArgs e)
        {
            // The cash account repository is fetched once before the loop, and its Default account
            // is read for each payment.
            var cashAccounts = App.Get<CachedCashAccountRepository>();
            int succeeded = 0;
            int failed = 0;
            for (int i = 0; i < TransactionDGV.SelectedRows.Count; i++)
            {
                var t = TransactionDGV.SelectedRows[index: i].DataBoundItem;
                if (t is not TransactionHistoryItem transaction)
                {
                    return;
                }

                if (transaction.TypeName == nameof(Sale))
                {
                    var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                        .Get<ZaldeTro
                            .Dranerel.DataAccess.Abstractions.Transactions.Inventory
                            .ISaleRepository>()
                        .RetrieveAsync(id: transaction.ID)
                        .ConfigureAwait(continueOnCapturedContext: true));
                    // A sale that cannot be retrieved counts as failed.
                    if (itemEntity == null) { failed++; continue; }
                    // The amount is the retrieved entity's Balance, and the router's Status
                    // decides which counter grows.
                    if ((await ZaldeTro.Dranerel.Application.PaymentRouter
                            .PayAsync(transaction: itemEntity, amount: itemEntity.Balance,
                                      cashAccount: cashAccounts.Default, "")
                         .ConfigureAwait(continueOnCapturedContext: true))
                        .Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
                else if (transaction.TypeName == "Returns In")
                {
                    var itemEntity = DataAccess.DtoBridge.ToEntity(await App
                        .Get<ZaldeTro
                            .Dranerel.DataAccess.Abstractions.Transactions.Inventory
                            .IReturnsInRepository>()
                        .RetrieveAsync(id: transaction.ID)
                        .ConfigureAwait(continueOnCapturedContext: true));
                    // Returns In entities that cannot be retrieved count as failed, as sales do.
                    // Their payment call additionally passes the entity's Customer.
                    if (itemEntity == null) { failed++; continue; }

                    if ((await ZaldeTro.Dranerel.Application.PaymentRouter
                            .PayAsync(transaction: itemEntity, amount: itemEntity.Balance,
                                      customer: itemEntity.Customer,
                                      cashAccount: cashAccounts.Default, "")
                         .ConfigureAwait(continueOnCapturedContext: true))
                        .Status)
                    {
                        succeeded++;
                    }
                    else
                    {
                        failed++;
                    }
                }
            }

            // Rows of types other than Sale and Returns In add to neither count.
            MessageBox.Show(text: succeeded + " Succeeded, " + failed + " Failed!");
        }

        private void CustomersDGV_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // The edit handler reads SelectedRows and never looks at the cell arguments. So a
            // double-click anywhere, even on the header row, edits the currently selected
            // customer.
            EditToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Same flow as ViewToolStripMenuItem_Click, except that the window comes from the From and
        /// To pickers.
        /// </summary>
        private async void ViewAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CustomersDGV.SelectedRows.Count >= 1)
            {
                Client cst = (Client)CustomersDGV.SelectedRows[0].DataBoundItem;

                TransactionDGV.DataSource = null;

                var progress = new Progress<int>(value =>
                {
                    progressBar1.Value = value;
                });

                var history = App.Get<ZaldeTro
                    .Dranerel.SqlDataAccess.Client.Transactions
                    .Monetary.HistoryRepository>()
                    .GetCustomerTransactionHistoryAsync(cst.ID, 1, 25, FromDateTimePicker.Value, ToDateTimePicker.Value);

                TransactionDGV.DataSource = transactions =
                    await history.ConfigureAwait(continueOnCapturedContext: true);

                if (cst.CurrentBalance > decimal.Zero)
                {
                    SelectedBalanceLabel.ForeColor = Color.Red;
                }
                else if (cst.CurrentBalance < decimal.Zero)
                {
                    SelectedBalanceLabel.ForeColor = Color.Green;
                }

                SelectedBalanceLabel.Text = Math
                    .Abs(value: cst.CurrentBalance)
                    .ToString(format: "N2");
                SelectedCustomerNameLabel.Text = cst.Name;
            }
        }

        private async void makeRecurringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (TransactionDGV.SelectedRows.Count<=0)
            {
                // An empty selection only shows a prompt; nothing is saved.
                MessageBox.Show("Select an item first!");
            }
            else
            {
                // Only a sale's history row qualifies; anything else reports "Action does not
                // apply!".
                if (TransactionDGV.SelectedRows[index: 0].DataBoundItem is TransactionHistoryItem { TypeName: nameof(Sale) } sale)
                {
                    // The record stores the sale's ID, starts active and carries the current
                    // session's host user ID.
                    RecurringSaleDto recurringSaleDto = new RecurringSaleDto()
                    {
                        SaleId = sale.ID,
                        IsActive = true,
                        AssociatedUser = ActivitySession.CurrentSession.HostUser.ID
                    };
                    // The result of SaveAsync is not inspected; "Success!" appears once the await
                    // completes without throwing.
                    await App.Get<IRecurringSaleRepository>()
                 .SaveAsync(recurringSaleDto, DtoBridge.CurrentCompanyId)
                 .ConfigureAwait(continueOnCapturedContext: true);
                    MessageBox.Show("Success!", "Galrirex Says:");
                }
                else
                {
                    MessageBox.Show("Action does not apply!", "Galrirex Says:");
                }
                }
        }

        /// <summary>
        /// Satisfies ISupportPaging by returning an already completed task. It does not change
        /// PageNumber, TotalPages or the grids.
        /// </summary>
        public Task GotoPageAsync(int newPageNumber)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Loads history for the first selected customer over the range in the From and To pickers,
        /// using the same 1 and 25 arguments as the other loaders. It then colours and fills the
        /// balance labels for that customer. With nothing selected, the click changes nothing.
        /// </summary>
        private async void LoadHistoryButton_Click(object sender, EventArgs e)
        {
            if (CustomersDGV.SelectedRows.Count >= 1)
            {
                Client cst = (Client)CustomersDGV.SelectedRows[0].DataBoundItem;

                // Clears the previous rows before the await, so the grid stays empty until the new
                // page arrives.
                TransactionDGV.DataSource = null;

                var progress = new Progress<int>(value =>
                {
                    progressBar1.Value = value;
                });

                var history = App.Get<ZaldeTro
                    .Dranerel.SqlDataAccess.Client.Transactions
                    .Monetary.HistoryRepository>()
                    .GetCustomerTransactionHistoryAsync(cst.ID, 1, 25, FromDateTimePicker.Value, ToDateTimePicker.Value);

                // The loaded page replaces the stored list, so the type filters and search now
                // work on this customer's rows.
                TransactionDGV.DataSource = transactions =
                    await history.ConfigureAwait(continueOnCapturedContext: true);

                // Positive balances show red and negative ones green, as in the other loaders. The
                // label shows the absolute value.
                if (cst.CurrentBalance > decimal.Zero)
                {
                    SelectedBalanceLabel.ForeColor = Color.Red;
                }
                else if (cst.CurrentBalance < decimal.Zero)
                {
                    SelectedBalanceLabel.ForeColor = Color.Green;
                }

                SelectedBalanceLabel.Text = Math
                    .Abs(value: cst.CurrentBalance)
                    .ToString(format: "N2");
                SelectedCustomerNameLabel.Text = cst.Name;
            }
        }

        #endregion
    }
}
