using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Transactions;
using MelveRo.DataAccess;

namespace MelveRo.Controls
{
    /// <summary>
    /// Adds a customer, or edits the one passed in. When editing, the saved values are also copied
    /// onto ClientCopy, the object the customers grid shows.
    /// </summary>
    public partial class NewCustomerControl : UserControl
    {
        private readonly Client? client;

        public Client? ClientCopy { get; set; }

        public NewCustomerControl(Client? client)
        {
            InitializeComponent();
            this.client = client;
            CBXCopayer.Items.Add("None");
            CBXCopayer.Items.AddRange(App.Get<CachedCopayerRepository>().All.ToArray());
            CBXCopayer.SelectedIndex = 0;
            if (client != null)
            {
                TXTFirstName.Text = client.FirstName;
                TXTOtherNames.Text = client.OtherNames;
                TXTPhone.Text = client.Phone;
                TXTEmail.Text = client.Email;
                TXTAddress.Text = client.Address;
                TXTCity.Text = client.City;
                TXTCountry.Text = client.Country;
                NUDCreditLimit.Value = client.CreditLimit;
                NUDOpeningBalance.Value = client.OpeningBalance;
                CHKIsinactive.Checked = client.IsInactive;
                if (client.Copayer != null)
                    CBXCopayer.SelectedItem = CBXCopayer.Items.OfType<Copayer>().FirstOrDefault(x => x.ID == client.Copayer.ID) ?? CBXCopayer.Items[0];
            }
        }

        private void CopyTo(Client target)
        {
            target.FirstName = TXTFirstName.Text.Trim();
            target.OtherNames = TXTOtherNames.Text.Trim();
            target.Phone = TXTPhone.Text.Trim();
            target.Email = TXTEmail.Text.Trim();
            target.Address = TXTAddress.Text.Trim();
            target.City = TXTCity.Text.Trim();
            target.Country = TXTCountry.Text.Trim();
            target.CreditLimit = NUDCreditLimit.Value;
            target.OpeningBalance = NUDOpeningBalance.Value;
            target.IsInactive = CHKIsinactive.Checked;
            target.Copayer = CBXCopayer.SelectedItem as Copayer;
        }

        private async void BTNSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TXTFirstName.Text))
            {
                MessageBox.Show("A first name is required.", "Helper Says: ");
                return;
            }
            Client target = client ?? new Client(TXTFirstName.Text.Trim(), ActivitySession.CurrentSession.HostUser.ID, TXTOtherNames.Text.Trim());
            CopyTo(target);
            try
            {
                var repository = App.Get<CachedClientRepository>();
                var result = client == null
                    ? await repository.SaveAndAdoptAsync(target, DtoBridge.CurrentCompanyId)
                    : await repository.UpdateAsync(target.ToDto());
                if (!result.Status)
                {
                    MessageBox.Show(result.Response, "Helper Says: ");
                    return;
                }
                if (ClientCopy != null)
                    CopyTo(ClientCopy);
                await repository.RefreshAsync(DtoBridge.CurrentCompanyId);
                MessageBox.Show("Success!", "Helper Says: ");
                ParentForm?.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ": Failed", "Helper Says: ");
            }
        }

        private void BTNCancel_Click(object sender, EventArgs e)
        {
            ParentForm?.Close();
        }
    }
}
