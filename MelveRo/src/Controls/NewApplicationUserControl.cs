/*
 * Creates a new application user or edits an existing one from a form of text boxes and a checked
 * list of business locations. The constructor fills the location list from the cached location
 * repository and then assigns User. A non-null User has its fields bound to the controls, and its
 * locations are ticked. Save checks that the two password boxes match and asks for confirmation.
 * It then either builds and saves a new user from the raw text boxes or sends the bound User as an
 * update. After either succeeds, it refreshes the cached user repository for the current company.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto;
using MelveRo.DataAccess;

namespace MelveRo.Controls
{
    public partial class NewApplicationUserControl : UserControl
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Backing field for User; it stays null while the control is in create mode, and
        /// BTNSave_Click branches on that.
        /// </summary>
        ApplicationUser? user;
        public ApplicationUser? User
        {
            get => user;
            set
            {
                // A null value leaves both the stored user and any bindings already added as they
                // were.
                if (value is null) return;
                user = value;
                // These bindings write control edits back into the user object, so the update path
                // in BTNSave_Click sends User itself rather than rereading the text boxes.
                CHKIsinactive.DataBindings.Add("Checked", User, "IsInactive");
                TXTFirstname.DataBindings.Add("Text", User, "FirstName");
                TXTOthernames.DataBindings.Add("Text", User, "OtherNames");
                TXTEmail.DataBindings.Add("Text", User, "Email");
                TXTHomeAddress.DataBindings.Add("Text", User, "Address");
                TXTPhoneNumber.DataBindings.Add("Text", User, "Phone");
                TXTCountry.DataBindings.Add("Text", User, "Country");
                TXTCity.DataBindings.Add("Text", User, "City");
                foreach (var item in user.GetLocations())
                {
                    // Finds each location of the user by equality against the items loaded in the
                    // constructor, so the list must be filled before User is set.
                    LocationsCheckedListBox.SetItemChecked(LocationsCheckedListBox.Items.IndexOf(item), true);
                }
            }
        }
        public ApplicationUser? UserCopy { get; set; }
        public NewApplicationUserControl(ApplicationUser? user =null)
        {
            InitializeComponent();
            // Must run before User is assigned below, because the User setter looks up locations
            // among these items.
            LocationsCheckedListBox.Items.AddRange(App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Base.CachedBusinessLocationRepository>().All.ToArray());
            User = user;
        }

        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void BTNCancel_Click(object sender, EventArgs e)
        {
            this.ParentForm.Close();
        }

        private async void BTNSave_Click(object sender, EventArgs e)
        {
            if (TXTPassword.Text != TXTConfirmPassword.Text)
            {
                MessageBox.Show("Passwords do not Match", "Galrirex Says:");
                return;
            }

            var dialog = MessageBox.Show("Sure?", "Galrirex Says:", MessageBoxButtons.OKCancel);
            if (dialog != DialogResult.OK)
                return;

            List<int> locationids = new List<int>();
            // With exactly one business location, that location is always assigned and the
            // checkboxes are ignored; with any other count, only the ticked items are used.
            if (App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Base.CachedBusinessLocationRepository>().All.Count == 1)
                locationids.Add(App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Base.CachedBusinessLocationRepository>().All.First().ID);
            else
            {
                // Items are cast to BusinessLocation, which holds because the list is filled only
                // from the location repository.
                foreach (BusinessLocation location in LocationsCheckedListBox.CheckedItems)
                {
                    locationids.Add(location.ID);
                }
            }

            if (User == null)
            {
                // With no bound user, the new user is built directly from the current text of each
                // box, and the host user's ID is taken from the current session.
                ApplicationUser newuser = new ApplicationUser(TXTFirstname.Text, TXTEmail.Text, TXTOthernames.Text, ActivitySession.CurrentSession.HostUser.ID)
                {
                    Address = TXTHomeAddress.Text,
                    City = TXTCity.Text,
                    Country = TXTCountry.Text,
                    Phone = TXTPhoneNumber.Text,
                    IsInactive = CHKIsinactive.Checked
                };

                try
                {

                    var result = await DataAccess.DtoBridge.SaveAndAdoptAsync(
                    App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Base.IApplicationUserRepository>(),
                    newuser,
                    TXTConfirmPassword.Text,
                    locationids,
                    DataAccess.DtoBridge.CurrentCompanyId);
                    
                    if (result.Status)
                    {
                        await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Base.CachedApplicationUserRepository>().RefreshAsync(DataAccess.DtoBridge.CurrentCompanyId);
                        // The roles editor opens in its own non-modal form for the user just
                        // saved, before the form hosting this control closes.
                        UserRolesControl rolesControl = new UserRolesControl(newuser)
                        {
                            Location = new System.Drawing.Point(0, 0)
                        };

                        Form form = new Form()
                        {
                            Height = rolesControl.Height + 25,
                            Width = rolesControl.Width,
                            Text = "Set User Roles"
                        };
                        form.Controls.Add(rolesControl);
                        form.Show();
                        this.ParentForm.Close();
                    }
                    else
                    {
                        MessageBox.Show(result.Response, "Galrirex Says: ");
                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message + ": Failed", "Galrirex Says: ");
                }
            }
            else
            {
                try
                {
                    // Only the bound User and the location IDs are sent here; the password boxes
                    // are compared but their text is not passed.
                    var result = await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Base.IApplicationUserRepository>().UpdateAsync(DataAccess.DtoBridge.ToDto(User), locationids);
                    if (result.Status)
                    {
                        await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Base.CachedApplicationUserRepository>().RefreshAsync(DataAccess.DtoBridge.CurrentCompanyId);
                        MessageBox.Show("Success!", "Galrirex Says: ");
                        this.ParentForm.Close();
                    }
                    else
                    {
                        MessageBox.Show("Failed, Try Again", "Galrirex Says: ");
                        User = null;
                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message + ": Failed", "Galrirex Says: ");
                }
            }
        }

    }
}
