/*
 * Records a payment, either as a standalone receipt for a chosen customer or against a given sale,
 * then prints according to the cash-register print setting and closes the host form. Assigning
 * Sale fills the total and invoice fields and switches the background color, and the constructor
 * binds the account and customer lists from cached repositories. The save handler picks a session
 * or PaymentRouter call from whether a sale is attached, the Credit box and the amount text. It
 * shows each response message, prints and closes only when the response Status is true, and shows
 * any exception as a message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.InventoryTransactions;

using Client = ZaldeTro.Dranerel.Transactions.Client;
using Transactions = ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using CashAccount = ZaldeTro.Dranerel.Transactions.CashAccount;
using IClient = ZaldeTro.Dranerel.Transactions.IClient;
using InventoryTransactionPrintHelper = MelveRo.NonUI_Classes.InventoryTransactionPrintHelper;
using MonetaryTransactionPrintHelper = MelveRo.NonUI_Classes.MonetaryTransactionPrintHelper;

namespace MelveRo.Controls
{
    public partial class NewReceiptControl
    {
        /// <summary>
        /// Backing field for Sale; null means the control is in standalone-receipt mode.
        /// </summary>
        private Sale sale;

        public Sale Sale
        {
            get { return sale; }
            // A non-null value shows the balance with two decimals and culture group separators
            // (1234.5 becomes "1,234.50" in an English culture). Null clears both fields and
            // restores the designer's teal background.
            set
            {
                if (value is not null)
                {
                    sale = value;
                    SaleTotalTextBox.Text = sale.Balance.ToString("N2");
                    SaleIDComboBox.Text = sale.ID.ToString();
                    BackColor = Color.MidnightBlue;
                }
                else
                {
                    sale = null;
                    SaleTotalTextBox.Text = string.Empty;
                    SaleIDComboBox.Text = string.Empty;
                    BackColor = Color.FromArgb(0, 64, 64);
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run first so the combo boxes exist before binding. ValueMember
        /// "Name" lets SelectedValue pick items by their Name, which is how the default account and
        /// the sale's customer get preselected.
        /// </summary>
        public NewReceiptControl(Sale sale = null)
        {
            InitializeComponent();
            AccountComboBox.DataSource = App.Get<Transactions.CachedCashAccountRepository>().All;
            AccountComboBox.ValueMember = "Name";
            AccountComboBox.SelectedValue = App.Get<Transactions.CachedCashAccountRepository>().Default.Name;

            CustomersComboBox.DataSource = App.Get<Transactions.CachedClientRepository>().All;
            CustomersComboBox.ValueMember = "Name";
            // The designer leaves the customer box disabled, so a customer can only be chosen when
            // no sale is given; otherwise it just shows the sale's customer.
            if (sale is null)
            {
                CustomersComboBox.Enabled = true;
            }
            else
            {
                CustomersComboBox.SelectedValue = sale.Customer.Name;
            }

            // Assigned through the property, not the field, so the setter also fills the text
            // boxes and sets the color.
            Sale = sale;
        }

        /// <summary>
        /// async void, as an event handler must be. Awaiting the session calls keeps the UI thread
        /// free while a transaction is saved.
        /// </summary>
        private async void BTNSave_Click(object sender, EventArgs e)
        {
            if (Sale is null)
            {
                // The amount must parse and be above zero; "0", "-5" or empty text all end at the
                // Invalid Amount message.
                if (decimal.TryParse(AmountTextBox.Text, out decimal amount) && amount > 0)
                {
                    // No sale is attached, so the customer and cash account come straight from the
                    // combo boxes' selected items.
                    var receipt = new Receipt(ActivitySession.CurrentSession.HostUser.ID, (Client)CustomersComboBox.SelectedItem, (CashAccount)AccountComboBox.SelectedItem, ActivitySession.CurrentSession.Location, (ISale)null, amount)
                    { Explanation = ExplanationTextBox.Text };

                    try
                    {
                        FensatixResponse response = await ActivitySession.CurrentSession.AddTransactionAsync(receipt);
                        MessageBox.Show(response.Response, "Galrirex Says: ");
                        if (response.Status)
                        {
                            Print(receipt);
                            // The form closes only on a successful response, so after a failure
                            // the user can correct the input and submit again.
                            ParentForm.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message + ": Failed", "Galrirex Says: ");
                    }
                }
                else
                {
                    MessageBox.Show("Invalid Amount!", "Galrirex Says:");
                }
            }
            else
            {
                // With Credit checked, a positive amount records a part-paid, part-credit
                // transaction; anything else puts the whole sale on credit.
                if (CreditCheckBox.Checked)
                {
                    if (decimal.TryParse(AmountTextBox.Text, out decimal amount) && amount > 0)
                    {
                        var receipt = new Receipt(ActivitySession.CurrentSession.HostUser.ID, Sale.Customer, (CashAccount)AccountComboBox.SelectedItem, ActivitySession.CurrentSession.Location, Sale, amount)
                        { Explanation = ExplanationTextBox.Text };
                        // The status is changed on the Sale object before the session call is
                        // made.
                        Sale.Status = InvoiceStatus.Credit;
                        try
                        {
                            FensatixResponse response = await ActivitySession.CurrentSession.AddPartPaidPartCreditTransactionAsync(Sale, receipt);
                            MessageBox.Show(response.Response, "Galrirex Says: ");
                            if (response.Status)
                            {
                                Print(Sale);
                                ParentForm.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message + ": Failed", "Galrirex Says: ");
                        }
                    }
                    else
                    {
                        // Reached when the amount is empty, zero, negative or not a number, e.g.
                        // "abc"; no receipt is built, and the whole sale goes to credit.
                        try
                        {
                            FensatixResponse response = await ActivitySession.CurrentSession.AddCreditTransactionAsync(Sale);
                            MessageBox.Show(response.Response, "Galrirex Says: ");
                            if (response.Status)
                            {
                                Print(Sale);
                                ParentForm.Close();
                            }

                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message + ": Failed", "Galrirex Says: ");
                        }
                    }
                }
                else if (string.IsNullOrWhiteSpace(AmountTextBox.Text))
                {
                    Sale.Status = InvoiceStatus.Paid;
                    try
                    {
                        FensatixResponse response = await ZaldeTro.Dranerel.Application.PaymentRouter.PayAsync(Sale, Sale.Balance, (CashAccount)AccountComboBox.SelectedItem, ExplanationTextBox.Text);
                        MessageBox.Show(response.Response, "Galrirex Says: ");
                        if (response.Status)
                        {
                            Print(Sale);
                            ParentForm.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Galrirex Says:");
                    }
                }
                else if (decimal.TryParse(AmountTextBox.Text, out decimal amount) && amount > 0)
                {
                    try
                    {
                        FensatixResponse response = await ZaldeTro.Dranerel.Application.PaymentRouter.PayAsync(Sale, amount, (CashAccount)AccountComboBox.SelectedItem, ExplanationTextBox.Text);
                        MessageBox.Show(response.Response, "Galrirex Says: ");
                        if (response.Status)
                        {
                            Print(Sale);
                            ParentForm.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Galrirex Says:");
                    }
                }
                else
                {
                    MessageBox.Show("Invalid Amount!", "Galrirex Says:");
                }
            }
        }

        private void BTNCancel_Click(object sender, EventArgs e)
        {
            ParentForm.Close();
        }

        /// <summary>
        /// AcceptButton is set at Load rather than in the constructor because ParentForm is
        /// available only once the control is on a form; Enter then triggers Submit.
        /// </summary>
        private void NewReceiptControl_Load(object sender, EventArgs e)
        {
            ParentForm.AcceptButton = BTNSave;
        }
        /// <summary>
        /// Any setting other than "Do not Print" prints: "Print 1" passes 1, "Print 2" passes 2,
        /// and any other value passes 0. The helper is created even when nothing is printed.
        /// </summary>
        private static void Print(Sale sale)
        {
            var helper = new InventoryTransactionPrintHelper(sale, false);
            if (App.Settings.CashRegisterPrintOption != "Do not Print")
            {
                if (App.Settings.CashRegisterPrintOption == "Print 1")
                {
                    helper.Print(1);
                }
                else if (App.Settings.CashRegisterPrintOption == "Print 2")
                {
                    helper.Print(2);
                }
                else
                {
                    helper.Print(0);
                }
            }
        }
        /// <summary>
        /// Same option handling as the sale overload, but for a standalone receipt through the
        /// monetary print helper.
        /// </summary>
        private static void Print(Receipt receipt)
        {
            var helper = new MonetaryTransactionPrintHelper(receipt);
            if (App.Settings.CashRegisterPrintOption != "Do not Print")
            {
                if (App.Settings.CashRegisterPrintOption == "Print 1")
                {
                    helper.Print(1);
                }
                else if (App.Settings.CashRegisterPrintOption == "Print 2")
                {
                    helper.Print(2);
                }
                else
                {
                    helper.Print(0);
                }
            }
        }
    }
}
