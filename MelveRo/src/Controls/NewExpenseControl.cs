using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Transactions;

namespace MelveRo.Controls
{
    /// <summary>
    /// Records a payment against an expense account out of a cash account.
    /// </summary>
    public partial class NewExpenseControl : UserControl
    {
        public NewExpenseControl()
        {
            InitializeComponent();
            ExpenseComboBox.DataSource = App.Get<CachedExpenseRepository>().All;
            AccountComboBox.DataSource = App.Get<CachedCashAccountRepository>().All;
            AccountComboBox.SelectedItem = App.Get<CachedCashAccountRepository>().Default;
        }

        private async void BTNSave_Click(object sender, EventArgs e)
        {
            if (ExpenseComboBox.SelectedItem is not Expense expense || !decimal.TryParse(AmountTextBox.Text, out decimal amount) || amount <= 0)
            {
                MessageBox.Show("Select an expense and enter a valid amount.", "Galrirex Says:");
                return;
            }
            FensatixResponse result = await PaymentRouter.PayAsync(amount, expense, (CashAccount)AccountComboBox.SelectedItem, ExplanationTextBox.Text);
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
