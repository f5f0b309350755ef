/*
 * Records a payment to a supplier, either on its own or against a Purchase. The constructor fills
 * the account and supplier combo boxes from cached repositories and then assigns Purchase, whose
 * setter shows the balance and ID and recolors the control. BTNSave_Click chooses one of four
 * paths in a fixed order: a standalone payment, a credit transaction for the purchase, paying the
 * whole balance, or paying a typed amount. Load makes Submit the hosting form's accept button, so
 * pressing Enter runs the same handler.
 */
using ZaldeTro.Dranerel.Base;
using System;
using System.Drawing;
using System.Windows.Forms;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
namespace MelveRo.Controls
{
    public partial class NewSupplierPaymentControl
    {
        private Purchase purchase;
        public Purchase Purchase
        {
            get => purchase;
            // Setting a purchase shows its balance with two decimals and its ID; null clears both
            // fields and switches to a different background color.
            set
            {
                if (value is not null)
                {
                    purchase = value;
                    TotalTextBox.Text = purchase.Balance.ToString("N2");
                    SaleIDComboBox.Text = purchase.ID.ToString();
                    BackColor = Color.MidnightBlue;
                }
                else
                {
                    purchase = null;
                    TotalTextBox.Text = string.Empty;
                    SaleIDComboBox.Text = string.Empty;
                    BackColor = Color.FromArgb(0, 64, 64);

                }
            }
        }

        public NewSupplierPaymentControl(Purchase purchase = null)
        {
            InitializeComponent();
            AccountComboBox.DataSource = App.Get<CachedCashAccountRepository>().All;
            AccountComboBox.ValueMember = "Name";
            // Must follow the DataSource and ValueMember assignments, because SelectedValue is
            // matched against each account's Name.
            AccountComboBox.SelectedValue = App.Get<CachedCashAccountRepository>().Default.Name;
            SuppliersComboBox.DataSource = App.Get<CachedSupplierRepository>().All;
            SuppliersComboBox.ValueMember = "Name";
            
            // The supplier box starts disabled. It is enabled only when there is no purchase;
            // otherwise it stays disabled with the purchase's supplier selected.
            if (purchase is null)
            {
                SuppliersComboBox.Enabled = true;
            }
            else
            {
                // locked on supplier when Transaction is a Purchase
                SuppliersComboBox.SelectedValue = purchase.Supplier.Name;
            }
            // Goes through the property setter rather than the field so the display updates. It
            // runs in both cases, so the background set by the designer is always replaced.
            Purchase = purchase;
        }
        /// <summary>
        /// Supplier CheckOut [Pay]
        /// </summary>
        private async void BTNSave_Click(object sender, EventArgs e)
        {
            // The checks run in order, so with a purchase the Credit box wins over anything typed
            // in the amount box.
            if (Purchase is null)
            {
                // No Purchase, Enter Amount
                if (decimal.TryParse(AmountTextBox.Text, out decimal amount) && amount > 0)
                {
                    // Save Transaction
                    SupplierPayment payment = new(
                        ActivitySession.CurrentSession.HostUser.ID,
                        (Supplier)SuppliersComboBox.SelectedItem,
                        (CashAccount)AccountComboBox.SelectedItem,
                        ActivitySession.CurrentSession.Location,
                        null,
                        amount,
                        "Original")
                    {
                        Explanation = ExplanationTextBox.Text
                    };

                    // Only a true Status prints the receipt and closes the form. On false, the
                    // response is shown and the form stays open for another try.
                    try
                    {
                        FensatixResponse result = await ActivitySession.CurrentSession.AddTransactionAsync(payment);
                        MessageBox.Show(result.Response, "Galrirex Says: ");
                        if (result.Status)
                        {
                            Print(payment);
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
                    // Reached when the text does not parse or is zero or negative; for example "0"
                    // and "-5" both end here.
                    MessageBox.Show("Invalid Amount!", "Galrirex Says:");
                }
            }
            else if (CreditCheckBox.Checked)
            {
                // The credit path passes only the purchase, so the typed amount, the chosen
                // account and the explanation are not used.
                try
                {
                    FensatixResponse result = await ActivitySession.CurrentSession.AddCreditTransactionAsync(Purchase);
                    MessageBox.Show(result.Response, "Galrirex Says: ");
                    if (result.Status)
                    {
                        ParentForm.Close();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + ": Failed", "Galrirex Says: ");
                }
            } // Check for Empty Amount Text Box(Pay Balance)
            else if (string.IsNullOrWhiteSpace(AmountTextBox.Text))
            {
                // An empty or whitespace amount pays Purchase.Balance in full. The form closes
                // only if PayAsync returns without throwing.
                try
                {
                    MessageBox.Show(
                        (await PaymentRouter.PayAsync(
                            Purchase,
                            Purchase.Balance,
                            (Supplier)SuppliersComboBox.SelectedItem,
                            (CashAccount)AccountComboBox.SelectedItem,
                            ExplanationTextBox.Text)).Response, "Galrirex Says:");

                    ParentForm.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Galrirex Says:");
                }

            }// Partial Money Sale
            else if (decimal.TryParse(AmountTextBox.Text, out decimal moneySaleAMount))
            {
                // Any value decimal.TryParse accepts is sent as typed, and an empty explanation is
                // passed instead of the text box contents.
                try
                {
                    MessageBox.Show(
                        (await PaymentRouter.PayAsync(
                            Purchase,
                            moneySaleAMount,
                            (Supplier)SuppliersComboBox.SelectedItem,
                            (CashAccount)AccountComboBox.SelectedItem,
                            "")).Response, "Galrirex Says: ");

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Galrirex");
                }

                // Sits outside the try, so the form closes even after an exception message.
                ParentForm.Close();
            }
            else
            {
                MessageBox.Show("Invalid Amount!", "Galrirex Says:");
            }

        }

        private void BTNCancel_Click(object sender, EventArgs e)
        {
            ParentForm.Close();
        }

        /// <summary>
        /// ParentForm is read at Load, once the control sits on a form, rather than in the
        /// constructor.
        /// </summary>
        private void NewSupplierPaymentControl_Load(object sender, EventArgs e)
        {
            ParentForm.AcceptButton = BTNSave;
        }

        /// <summary>
        /// Reads CashRegisterPrintOption: "Do not Print" skips printing, "Print 1" passes 1, "Print
        /// 2" passes 2, and any other value passes 0.
        /// </summary>
        private static void Print(SupplierPayment payment)
        {
            NonUI_Classes.MonetaryTransactionPrintHelper printHelper = new(payment);
            if (App.Settings.CashRegisterPrintOption != "Do not Print")
            {
                if (App.Settings.CashRegisterPrintOption == "Print 1")
                {
                    printHelper.Print(1);
                }
                else if (App.Settings.CashRegisterPrintOption == "Print 2")
                {
                    printHelper.Print(2);
                }
                else
                {
                    printHelper.Print(0);
                }
            }
        }
    }
}
