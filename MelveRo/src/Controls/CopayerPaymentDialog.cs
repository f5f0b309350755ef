using ZaldeTro.Dranerel.Transactions;

namespace MelveRo.Controls
{
    /// <summary>
    /// Asks for a copayer payment: the amount, whether it is a deposit or a settlement, the payment
    /// reference and a note. OK is given only when the amount and reference are filled in.
    /// </summary>
    public partial class CopayerPaymentDialog : Form
    {
        public decimal Amount => NUDAmount.Value;

        public string AdjustmentType => CBXAdjustmentType.Text;

        public string ReferenceNumber => TXTReference.Text.Trim();

        public string? Notes => string.IsNullOrWhiteSpace(TXTNotes.Text) ? null : TXTNotes.Text.Trim();

        public CopayerPaymentDialog(Copayer copayer)
        {
            InitializeComponent();
            Text = "Payment from " + copayer.Name;
            CopayerLabel.Text = copayer.Name + " (balance " + copayer.CurrentBalance.ToString("N2") + ")";
            CBXAdjustmentType.Items.AddRange(new object[] { "Deposit", "Settlement" });
            CBXAdjustmentType.SelectedIndex = 0;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = BTNSave;
            CancelButton = BTNCancel;
        }

        private void BTNSave_Click(object sender, EventArgs e)
        {
            if (Amount <= 0 || ReferenceNumber.Length == 0)
            {
                MessageBox.Show("Enter an amount and the payment reference.", "Helper Says: ");
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void BTNCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
