using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Transactions;
using MelveRo.DataAccess;

namespace MelveRo.Controls
{
    /// <summary>
    /// Adds a copayer (insurer), or edits the one passed in. When editing, the saved values are
    /// also copied onto CopayerCopy, the object the copayers grid shows.
    /// </summary>
    public partial class NewCopayerControl : UserControl
    {
        private readonly Copayer? copayer;

        public Copayer? CopayerCopy { get; set; }

        public NewCopayerControl(Copayer? copayer)
        {
            InitializeComponent();
            this.copayer = copayer;
            if (copayer != null)
            {
                TXTName.Text = copayer.Name;
                TXTContact.Text = copayer.Contact;
                TXTPhone.Text = copayer.Phone;
                TXTEmail.Text = copayer.Email;
                TXTAddress.Text = copayer.Address;
                NUDOpeningBalance.Value = copayer.OpeningBalance;
                CHKIsinactive.Checked = copayer.IsInactive;
            }
        }

        private void CopyTo(Copayer target)
        {
            target.Name = TXTName.Text.Trim();
            target.Contact = TXTContact.Text.Trim();
            target.Phone = TXTPhone.Text.Trim();
            target.Email = TXTEmail.Text.Trim();
            target.Address = TXTAddress.Text.Trim();
            target.OpeningBalance = NUDOpeningBalance.Value;
            target.IsInactive = CHKIsinactive.Checked;
        }

        private async void BTNSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TXTName.Text))
            {
                MessageBox.Show("A name is required.", "Helper Says: ");
                return;
            }
            Copayer target = copayer ?? new Copayer(TXTName.Text.Trim(), NUDOpeningBalance.Value, ActivitySession.CurrentSession.HostUser.ID);
            CopyTo(target);
            try
            {
                var repository = App.Get<CachedCopayerRepository>();
                var result = copayer == null
                    ? await repository.SaveAndAdoptAsync(target, DtoBridge.CurrentCompanyId)
                    : await repository.UpdateAsync(target.ToDto());
                if (!result.Status)
                {
                    MessageBox.Show(result.Response, "Helper Says: ");
                    return;
                }
                if (CopayerCopy != null)
                    CopyTo(CopayerCopy);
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
