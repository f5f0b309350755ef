/*
 * A WinForms control that lets the operator pick an application user and check role names, then
 * sends those roles through the user repository. The constructor fills the combo box from the
 * cached users and the role list from an enum, then binds the combo's selection to the given
 * User's Name. Save gathers the checked names, picks the selected user or falls back to User,
 * converts it to a DTO and awaits the role change. Cancel closes the hosting form without saving.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelveRo.Controls
{
    public class UserRolesControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox CBXUsers;
        private System.Windows.Forms.CheckedListBox LBXRoles;
        private System.Windows.Forms.Button BTNSave;
        private System.Windows.Forms.Button BTNCancel;

        /// <summary>
        /// User to change roles of.
        /// </summary>
        public ApplicationUser User { get; set; }

        public UserRolesControl(ApplicationUser user)
        {
            InitializeComponent();

            // A new list copies the cached users, so the combo box binds to its own snapshot.
            CBXUsers.DataSource = new List<ApplicationUser>(App.Get<CachedApplicationUserRepository>().All);
            // With ValueMember set to Name, SelectedValue is a user's Name, and the binding below
            // matches it against User.Name to preselect an entry.
            CBXUsers.ValueMember = "Name";

            // The enum member names become the role strings sent on save. No box starts checked.
            LBXRoles.Items.AddRange(Enum.GetNames(typeof(AvailableRoles)));

            User = user;
            // This must run after User is assigned, because the binding reads the initial selected
            // Name from this instance.
            CBXUsers.DataBindings.Add("SelectedValue", User, "Name", false, DataSourceUpdateMode.Never);
        }

        private async void BTNSave_Click(object sender, EventArgs e)
        {
            // Checked role names are gathered in list order. With none checked, an empty array is
            // sent.
            var roles = Array.Empty<string>();
            foreach (var role in LBXRoles.CheckedItems)
            {
                roles = [.. roles, (string)role];
            }

            try
            {
                // If SelectedItem is not an ApplicationUser, such as null, the constructor's User
                // is sent instead.
                await App.Get<IApplicationUserRepository>().ChangeRolesAsync(MelveRo.DataAccess.DtoBridge.ToDto(CBXUsers.SelectedItem as ApplicationUser ?? User), roles);
                MessageBox.Show("Success!", "Kelvo Says: ");
                // The form closes only on success. On failure the message shows and the form stays
                // open for editing.
                ParentForm.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ": Failed", "Kelvo Says: ");
            }
        }

        private void BTNCancel_Click(object sender, EventArgs e)
        {
            ParentForm.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Click handlers are wired here, so the buttons respond only after this method has
        /// run.
        /// </summary>
        private void InitializeComponent()
        {
            CBXUsers = new System.Windows.Forms.ComboBox();
            LBXRoles = new System.Windows.Forms.CheckedListBox();
            BTNSave = new System.Windows.Forms.Button();
            BTNCancel = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // CBXUsers
            // 
            CBXUsers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CBXUsers.FormattingEnabled = true;
            CBXUsers.Location = new System.Drawing.Point(23, 47);
            CBXUsers.Name = "CBXUsers";
            CBXUsers.Size = new System.Drawing.Size(342, 23);
            CBXUsers.TabIndex = 0;
            // 
            // LBXRoles
            // 
            LBXRoles.FormattingEnabled = true;
            LBXRoles.Location = new System.Drawing.Point(231, 76);
            LBXRoles.Name = "LBXRoles";
            LBXRoles.Size = new System.Drawing.Size(134, 148);
            LBXRoles.TabIndex = 1;
            // 
            // BTNSave
            // 
            BTNSave.Location = new System.Drawing.Point(150, 201);
            BTNSave.Name = "BTNSave";
            BTNSave.Size = new System.Drawing.Size(75, 23);
            BTNSave.TabIndex = 2;
            BTNSave.Text = "Save";
            BTNSave.UseVisualStyleBackColor = true;
            BTNSave.Click += new System.EventHandler(BTNSave_Click);
            // 
            // BTNCancel
            // 
            BTNCancel.Location = new System.Drawing.Point(23, 201);
            BTNCancel.Name = "BTNCancel";
            BTNCancel.Size = new System.Drawing.Size(75, 23);
            BTNCancel.TabIndex = 3;
            BTNCancel.Text = "Cancel";
            BTNCancel.UseVisualStyleBackColor = true;
            BTNCancel.Click += new System.EventHandler(BTNCancel_Click);
            // 
            // UserRolesControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(BTNCancel);
            Controls.Add(BTNSave);
            Controls.Add(LBXRoles);
            Controls.Add(CBXUsers);
            Name = "UserRolesControl";
            Size = new System.Drawing.Size(390, 248);
            ResumeLayout(false);
        }
    }
}
