using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.InventoryTransactions;

namespace MelveRo.Controls;

/// <summary>
/// Read-only view of one stock document with its lines, the counterpart of MonetaryTransactionView.
/// Print sends it through InventoryTransactionPrintHelper.
/// </summary>
public partial class InventoryTransactionView : System.Windows.Forms.UserControl
{
    public InventoryTransaction Transaction { get; set; }

    public InventoryTransactionView(InventoryTransaction invTran)
    {
        InitializeComponent();

        Transaction = invTran;

        CompanyNameLabel.Text = App.Settings.CompanyName;
        CompanyAddressLabel.Text = App.Settings.CompanyAddress;
        CompanyPhoneLabel.Text = App.Settings.CompanyPhone;
        ReceiptFooterLabel.Text = App.Settings.ReceiptFooter;

        TransactionTypeLabel.Text = Transaction.TypeName;
        PartyNameLabel.Text = Transaction.Party?.Name;
        TransactionIDLabel.Text = Transaction.ID.ToString();
        StaffNameLabel.Text = App.Get<CachedApplicationUserRepository>().AllById.TryGetValue(Transaction.AssociatedUser, out var user) ? user.Name : string.Empty;
        TransactionDateLabel.Text = Transaction.Created.ToString("G");
        TransactionStatusLabel.Text = Transaction.TransactionStatus;
        NoteLabel.Text = Transaction.Note;
        AmountLabel.Text = Transaction.TotalAmount.ToString("N2");

        ItemsDgv.AutoGenerateColumns = false;
        ItemsDgv.DataSource = Transaction.CartItems.Select(x => new { x.Item.Name, x.Quantity, x.UnitPrice, x.TotalDiscount, x.LineTotal }).ToList();
    }

    private void CloseButton_Click(object? sender, EventArgs e)
    {
        ParentForm?.Close();
    }

    private void PrintButton_Click(object? sender, EventArgs e)
    {
        new NonUI_Classes.InventoryTransactionPrintHelper(Transaction).Print(0);
        ParentForm?.Close();
    }
}
