/*
 * User control for picking an active client from a cached repository, either from the list or by
 * typing a search term and pressing Enter. Assigning Customer copies the client's name, balance
 * and last visit into the labels. A selection change in the combo box goes through that setter and
 * then raises CustomerChanged. ReloadData refreshes the repository before refilling the list,
 * while LoadFreshData refills from what is already cached and returns to the default client.
 */
using System.Windows.Forms;
using System;
using ZaldeTro.Dranerel.Transactions;
using System.Linq;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Base;

namespace MelveRo.Controls
{
    public partial class CustomerView : UserControl
    {
        private IClient customer;

        public IClient Customer
        {
            get { return customer; }
            set
            {
                customer = value;
                // Requires a non-null client. The balance is shown with two decimals and group
                // separators, so 1234.5 appears as "1,234.50" under an English culture.
                SelectedItemLabel.Text = customer.ToString();
                BalanceLabel.Text = customer.CurrentBalance.ToString("N2");
                LastVisitLabel.Text = customer.LastVisit;
                ItemsComboBox.Text = customer.ToString();
            }
        }

        public event EventHandler CustomerChanged;

        public void Reset_Selection()
        {
            Customer = App.Get<CachedClientRepository>().Default;
        }

        public CustomerView()
        {
            InitializeComponent();
            ItemsComboBox.KeyDown += ItemsComboBox_KeyDown;

            // Sets the field rather than the property, so the labels keep their "Loading..." text
            // until Customer is assigned.
            customer = App.Get<CachedClientRepository>().Default;
        }

        private void ItemsComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                string searchTerm = ItemsComboBox.Text.Trim();
                if (string.IsNullOrEmpty(searchTerm)) return;

                // Search all cached customers for a match
                var item = App.Get<CachedClientRepository>().All.FirstOrDefault(x =>
                    !x.IsInactive &&
                    ((x.AccountNumber?.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ?? false) ||
                     x.Name.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                     (x.Phone?.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ?? false)));

                // The match is the first active client whose account number, name or phone
                // contains the term, ignoring case. A null account number or phone counts as no
                // match. When a client is found, selecting it fires the selection handler and the
                // Enter key press is suppressed.
                if (item != null)
                {
                    ItemsComboBox.SelectedItem = item;
                    e.SuppressKeyPress = true;
                }
            }
        }

        private void ItemsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ItemsComboBox.SelectedIndex != -1)
            {
                var selected = (Client)ItemsComboBox.SelectedItem;
                if (selected != null)
                {
                    Customer = selected;
                }
            }
            // Raised on every index change, including when the selection clears to -1 and Customer
            // stays unchanged.
            CustomerChanged?.Invoke(this, new EventArgs());
        }

        private void CustomerBalanceLabel_TextChanged(object sender, EventArgs e)
        {
            BalanceLabel.Visible = decimal.Parse(BalanceLabel.Text) != 0;
        }

        public async Task ReloadData()
        {
            ItemsComboBox.Items.Clear();
            
            // Force repository to refresh its data from the database
            await App.Get<CachedClientRepository>().RefreshAsync(App.Settings.CompanyId);
            
            ItemsComboBox.Items.AddRange(App.Get<CachedClientRepository>().All.Where(x => !x.IsInactive).ToArray());
        }

        public void LoadFreshData()
        {
            ItemsComboBox.Items.Clear();
            ItemsComboBox.Items.AddRange(App.Get<CachedClientRepository>().All.Where(x => !x.IsInactive).ToArray());
            Reset_Selection();
        }
    }
}
