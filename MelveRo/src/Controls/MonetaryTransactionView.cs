/*
 * Shows one monetary transaction as a receipt-style panel. The constructor fills the header and
 * footer labels from application settings, then fills the body from the transaction and its party.
 * The party's address and phone come from whichever concrete transaction type it is; a type not
 * matched below keeps the designer's placeholder text. Both buttons end by closing the form that
 * hosts the control.
 */
using System;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Transactions;

namespace MelveRo.Controls;

public partial class MonetaryTransactionView : System.Windows.Forms.UserControl
{
    public MonetaryTransaction Transaction { get; set; }

    public MonetaryTransactionView(MonetaryTransaction transaction)
    {
        // Must run first, because the labels assigned below are only created here.
        InitializeComponent();

        Transaction = transaction;

        CompanyAffiliationLabel.Text = App.Settings.CompanyAffiliation;
        CompanyNameLabel.Text = App.Settings.CompanyName;
        CompanyAddressLabel.Text = App.Settings.CompanyAddress;
        CompanyPhoneLabel.Text = App.Settings.CompanyPhone;
        ReceiptFooterLabel.Text = App.Settings.ReceiptFooter;

        TransactionTypeLabel.Text = Transaction.TypeName;
        PartyNameLabel.Text = Transaction.Party.Name;
        TransactionIDLabel.Text = Transaction.ID.ToString();
        // Looks up the staff name in the cached user repository's AllById, keyed by the
        // transaction's associated user.
        StaffNameLabel.Text = App.Get<CachedApplicationUserRepository>().AllById[Transaction.AssociatedUser].Name;
        TransactionDateLabel.Text = Transaction.Created.ToString("G");
        AmountLabel.Text = Transaction.TotalAmount.ToString("N2");
        Explanationlabel.Text = Transaction.Explanation;
        AccountLabel.Text = Transaction.Account.Name;
        TransactionStatusLabel.Text = Transaction.TransactionStatus;

        if (Transaction is Receipt receipt)
        {
            PartyAddressLabel.Text = receipt.Customer.Address;
            PartyPhoneLabel.Text = receipt.Customer.Phone;
        }
        else if (Transaction is CustomerPayment customerPayment)
        {
            PartyAddressLabel.Text = customerPayment.Customer.Address;
            PartyPhoneLabel.Text = customerPayment.Customer.Phone;
        }
        else if (Transaction is SupplierPayment supplierPayment)
        {
            PartyAddressLabel.Text = supplierPayment.Supplier.Address;
            PartyPhoneLabel.Text = supplierPayment.Supplier.Phone;

        }
        else if (Transaction is ExpensePayment || Transaction is CashTransfer)
        {
            // Expense payments and cash transfers have no party contact details, so both labels
            // are blanked rather than left showing the placeholders.
            PartyAddressLabel.Text = ""; // nothing
            PartyPhoneLabel.Text = ""; // nothing
        }
    }
        #region " Control Events"
    private void Button2_Click(object sender, EventArgs e)
    {
        ParentForm.Close();
    }

    private void Button1_Click(object sender, EventArgs e)
    {
        new NonUI_Classes.MonetaryTransactionPrintHelper(Transaction).Print(0);
        // ParentForm must be set, so the control has to be hosted on a form.
        ParentForm.Close();
    }
    #endregion
}
