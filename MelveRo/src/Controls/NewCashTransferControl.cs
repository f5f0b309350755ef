using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Transactions;

namespace MelveRo.Controls
{
    /// <summary>
    /// Moves money from one cash account to another, for example a lodgement of the till's cash
    /// into the bank.
    /// </summary>
    public partial class NewCashTransferControl : UserControl
    {
        public NewCashTransferControl()
        {
            InitializeComponent();
            var accounts = App.Get<CachedCashAccountRepository>();
            FromAccountComboBox.DataSource = accounts.All.ToList();
            FromAccountComboBox.SelectedItem = accounts.Default;
            ToAccountComboBox.DataSource = accounts.All.ToList();
        }

        private async void BTNSave_Click(object sender, EventArgs e)
        {
            if (FromAccountComboBox.SelectedItem is not CashAccount from || ToAccountComboBox.SelectedItem is not CashAccount to || from.ID == to.ID)
            {
                MessageBox.Show("Select two different accounts.", "Galrirex Says:");
                return;
            }
            if (!decimal.TryParse(AmountTextBox.Text, out decimal amount) || amount <= 0)
            {
                MessageBox.Show("Invalid Amount!", "Galrirex Says:");
                return;
            }
            var transfer = new CashTransfer(ActivitySession.CurrentSession.HostUser.ID, from, to, ActivitySession.CurrentSession.Location, amount)
            {
                Explanation = ExplanationTextBox.Text
            };
            try
            {
                FensatixResponse result = await ActivitySession.CurrentSession.AddTransactionAsync(transfer);
                MessageBox.Show(result.Response, "Galrirex Says:");
                if (result.Status)
                    ParentForm?.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ": Failed", "Galrirex Says:");
            }
        }

        private void BTNCancel_Click(object sender, EventArgs e)
        {
            ParentForm?.Close();
        }
    }
}
