/*
 * Lets the signed-in user change their password. Proceed checks that the two new entries match and
 * asks for confirmation, then sends the old and new passwords to the user repository and closes
 * the hosting form on success. Cancel closes the form with no change.
 */
using System;
using System.Windows.Forms;
using ZaldeTro.Dranerel.Base;
using MelveRo.DataAccess;

namespace MelveRo.Controls
{
    public partial class ChangePasswordControl : UserControl
    {
        public ChangePasswordControl()
        {
            InitializeComponent();
        }

        private async void BTNProceed_Click(object sender, EventArgs e)
        {
            // A mismatch stops before any prompt or repository call.
            if (TXTNewPassword.Text != TXTConfirmPassword.Text)
            {
                MessageBox.Show("Passwords do not Match", "Galrirex Says:");
                return;
            }
            if (MessageBox.Show("Sure?", "Galrirex Says:", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // The current user comes from the thread's principal; when none is set, the change
                // stops with a failure message.
                var applicationUser = (ApplicationUser)System.Threading.Thread.CurrentPrincipal;
                if (applicationUser == null)
                {
                    MessageBox.Show("Failed", "Galrirex Says:");
                    return;
                }

                // The confirm text is sent as the new password; the match check above makes it
                // equal to TXTNewPassword.
                var response = await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Base.IApplicationUserRepository>()
                    .ChangePassCodeAsync(applicationUser.ToDto(), TXTOldPassword.Text, TXTConfirmPassword.Text);
                if (response.Status == true)
                {
                    MessageBox.Show("Success", "Galrirex Says:");
                    ParentForm.Close();
                }
                else
                {
                    MessageBox.Show("Failed", "Galrirex Says:");
                }
            }
        }

        private void BTNCancel_Click(object sender, EventArgs e)
        {
            ParentForm.Close();
        }
    }
}
