/*
 * Lets a user create or edit a cash account. The type combo is filled from the CashAccountType
 * names, and assigning Account data-binds the name, description, number, opening balance and
 * inactive controls to that object. Save either builds a new CashAccount from the controls and
 * saves it through the cached repository for the current company, or sends the already-edited
 * bound account as a DTO through UpdateAsync. After a failed create, ClearAccount drops the
 * bindings and the field so the next Save starts a fresh account.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.Transactions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MelveRo.DataAccess;

namespace MelveRo.Controls
{
    public partial class NewAccountControl : UserControl
    {
        /// <summary>
        /// Passing an existing account opens the control for editing. With null, the controls start
        /// empty and Save creates a new account.
        /// </summary>
        public NewAccountControl(CashAccount account = null)
        {
            InitializeComponent();
            CBXType.Items.AddRange(Enum.GetNames(typeof(CashAccountType)));
            Account = account;
            if (Account != null)
            {
                // AccountType is not data-bound, so the combo is selected by its enum name.
                // IndexOf returns -1 when the name is absent, which leaves nothing selected.
                CBXType.SelectedIndex = CBXType.Items.IndexOf(Account.AccountType.ToString());
            }
        }

        public CashAccount Account
        {
            get => account;
            set
            {
                // A null value is ignored, leaving the current account and its bindings in place;
                // ClearAccount resets the backing field directly instead.
                if (value != null)
                {
                    account = value;


                    // These bindings write control edits back into the account object, which is
                    // what the update path later sends.
                    TXTName.DataBindings.Add("Text", Account, "Name");
                    TXTDescription.DataBindings.Add("Text", Account, "Description");
                    TXTAccountNumber.DataBindings.Add("Text", Account, "AccountNumber");
                    NUDOpeningBalance.DataBindings.Add("Value", Account, "OpeningBalance");
                    CHKIsinactive.DataBindings.Add("Checked", Account, "IsInactive");
                }
            }
        }
        public Product? ProductCopy { get; set; }
        private CashAccount account;

        private async void BTNSave_Click(object sender, EventArgs e)
        {
            // Rejects empty or unmatched combo text before either path calls Enum.Parse on it.
            if (!Enum.TryParse<CashAccountType>(CBXType.Text, out _))
            {
                MessageBox.Show("Choose an account type", "Helper Says: ");
                return;
            }
            if (Account == null)
            {
                // Assigning through the property binds the controls to the new object, so later
                // edits flow into it.
                Account = new CashAccount(TXTName.Text, ActivitySession.CurrentSession.HostUser.ID, TXTAccountNumber.Text, TXTDescription.Text)
                {
                    AccountType = (CashAccountType)Enum.Parse(typeof(CashAccountType), CBXType.Text),
                    OpeningBalance = NUDOpeningBalance.Value,
                    IsInactive = CHKIsinactive.Checked
                };
                try
                {
                    var result = await App.Get<CachedCashAccountRepository>()
                        .SaveAndAdoptAsync(Account, MelveRo.DataAccess.DtoBridge.CurrentCompanyId);
                    if (result.Status)
                    {
                        MessageBox.Show("Success!", "Helper Says: ");
                    } else
                    {
                        MessageBox.Show("Failed, Try Again", "Helper Says: ");
                        // Unbinds and forgets the account so the next Save takes the create path
                        // again.
                        ClearAccount();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + ": Failed", "Helper Says: ");
                    ClearAccount();
                }
            }
            else
            {
                // The type is the only field copied by hand; the other values arrived through the
                // bindings.
                Account.AccountType = (CashAccountType)Enum.Parse(typeof(CashAccountType), CBXType.Text);
                try
                {
                    var result = await App.Get<CachedCashAccountRepository>().UpdateAsync(Account.ToDto());
                    if (result.Status)
                    {
                        MessageBox.Show("Success!", "Helper Says: ");
                    } else
                    {
                        MessageBox.Show("Failed, Try Again", "Helper Says: ");
                        Account = null;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + ": Failed", "Helper Says: ");
                }
            }
        }

        private void ClearAccount()
        {
            TXTName.DataBindings.Clear();
            TXTDescription.DataBindings.Clear();
            TXTAccountNumber.DataBindings.Clear();
            NUDOpeningBalance.DataBindings.Clear();
            CHKIsinactive.DataBindings.Clear();
            account = null;
        }

        private void BTNCancel_Click(object sender, EventArgs e)
        {
            // Closes the hosting form, so the control must be placed on one.
            ParentForm.Close();
        }
    }
}
