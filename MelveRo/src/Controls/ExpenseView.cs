/*
 * User control for choosing an expense from the cached expense repository and showing its name and
 * balance. A combo box selection change feeds the Expense setter. The name label also follows the
 * combo box text through a data binding. The control selects the repository default on load and
 * after each reload.
 */
using System.Windows.Forms;
using ZaldeTro.Dranerel.Transactions;
using System.Linq;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Application;

namespace MelveRo.Controls
{
    public partial class ExpenseView : UserControl
    {
        private Expense expense;

        public Expense Expense
        {
            get { return expense; }
            set
            {
                expense = value;
                // A null expense, as when nothing is selected, is stored but leaves the labels
                // showing their previous text.
                if (expense == null)
                {
                    return;
                }
                SelectedItemLabel.Text = expense.ToString();

                BalanceLabel.Text = expense.CurrentBalance.ToString("N2");
            }
        }

        public void Reset_Selection()
        {
            ItemsComboBox.SelectedItem = App.Get<CachedExpenseRepository>().Default;
        }

        public ExpenseView()
        {
            InitializeComponent();

            if (MelveRo.Properties.Settings.Default.HideCustomerHistory)
            {
                Controls.Remove(HistoryDGV);
                // When history is hidden, the grid is removed and the control shrinks by 130
                // pixels to close the gap.
                Height -= 130;
            }

            // Add data bindings.
            SelectedItemLabel.DataBindings.Add("Text", this.ItemsComboBox, "Text");
        }

        private void ExpenseView_Load(object sender, System.EventArgs e)
        {
            Reset_Selection();
        }

        private void ComboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Expense = (Expense)ItemsComboBox.SelectedItem;
        }

        private void BalanceLabel_TextChanged(object sender, System.EventArgs e)
        {
            // The label is shown only for a nonzero balance; the value is parsed back from the
            // text the setter wrote.
            BalanceLabel.Visible = decimal.Parse(BalanceLabel.Text) != 0;
        }

        private void HistoryDGV_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if ((sender is DataGridView) && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                ContextMenuStrip1.Show(Control.MousePosition);
            }
        }

        public async Task ReloadData()
        {
            // Force repository to refresh its data from the database
            await App.Get<CachedExpenseRepository>().RefreshAsync(App.Settings.CompanyId);

            // The list is cleared only after the refresh completes, and it is refilled with every
            // cached expense, unfiltered.
            ItemsComboBox.Items.Clear();
            ItemsComboBox.Items.AddRange(App.Get<CachedExpenseRepository>().All.ToArray());
            Reset_Selection();
        }
    }
}
