using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;

namespace MelveRo.Controls
{
    /// <summary>
    /// Pays a customer back for an approved return. An empty amount refunds the whole balance.
    /// </summary>
    public partial class NewRefundControl : UserControl
    {
        public ReturnsIn ReturnsIn { get; }

        public NewRefundControl(ReturnsIn returnsIn)
        {
            InitializeComponent();
            ReturnsIn = returnsIn;
            CustomerLabel.Text = returnsIn.Customer.Name;
            BalanceLabel.Text = "Balance: " + returnsIn.Balance.ToString("N2");
            AccountComboBox.DataSource = App.Get<CachedCashAccountRepository>().All;
            AccountComboBox.SelectedItem = App.Get<CachedCashAccountRepository>().Default;
        }

        private async void BTNSave_Click(object sender, EventArgs e)
        {
            decimal amount = ReturnsIn.Balance;
            if (!string.IsNullOrWhiteSpace(AmountTextBox.Text) && (!decimal.TryParse(AmountTextBox.Text, out amount) || amount <= 0))
            {
                MessageBox.Show("Invalid Amount!", "Galrirex Says:");
                return;
            }
            FensatixResponse result = await PaymentRouter.PayAsync(ReturnsIn, amount, ReturnsIn.Customer, (CashAccount)AccountComboBox.SelectedItem, ExplanationTextBox.Text);
            MessageBox.Show(result.Response, "Galrirex Says:");
            if (result.Status)
                ParentForm?.Close();
        }

        private void BTNCancel_Click(object sender, EventArgs e)
        {
            ParentForm?.Close();
        }
    }
}
