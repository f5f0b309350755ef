/*
 * Drives user administration and settings against a shared shop session. Repositories create
 * users, assign roles and locations and change passwords, while the users page, the new-user
 * control and the settings page are built on the UI thread and checked against the same data.
 * NewUserAsync gives each test its own user with a unique email tied to the session's location.
 * SaveAsync clicks a Save button and answers the dialogs it raises. Tests that change shared
 * settings or the current principal restore them in finally blocks, so later tests in the
 * collection see the original values.
 */
using MelveRo;
using MelveRo.Controls;
using MelveRo.DataAccess;
using MelveRo.Pages;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;

namespace Dranerel.Tests.Jobs;

/// <summary>Users and security, and settings.</summary>
[Collection("Shop")]
public class AccessTests(Shop shop)
{
    /// <summary>
    /// Spaces are removed from the unique tag so the email is one token. The user is saved with
    /// only the session's location and the current company.
    /// </summary>
    private async Task<ApplicationUser> NewUserAsync(string password)
    {
        var email = KStock.Unique("user").Replace(" ", "") + "@shop.test";
        var user = new ApplicationUser("Abena", email, "Clerk", shop.Session.HostUser.ID);
        var saved = await shop.Get<IApplicationUserRepository>().SaveAndAdoptAsync(user, password, new List<int> { shop.Session.Location.ID }, DtoBridge.CurrentCompanyId);
        // On failure the repository's Response text becomes the assertion message.
        Assert.True(saved.Status, saved.Response);
        return user;
    }

    [Fact]
    public async Task a_new_user_gets_roles_and_locations_shows_on_the_page_and_changes_their_password()
    {
        var users = shop.Get<IApplicationUserRepository>();
        var user = await NewUserAsync("First#1");
        Assert.True((await users.ChangeRolesAsync(user.ToDto(), new[] { "Admin" })).Status);
        var branch = shop.Get<CachedBusinessLocationRepository>().All.Single(x => x.Name == "Branch");
        // Adds the Branch location alongside the session's, so the user ends up with two.
        Assert.True((await users.UpdateAsync(user.ToDto(), new List<int> { shop.Session.Location.ID, branch.ID })).Status);

        await UiThread.RunAsync(async () =>
        {
            var page = new UsersAndSecurityPage();
            await page.ReloadDataAsync();
            // Grid rows are bound to ApplicationUser objects, so rows are matched by ID.
            Assert.Contains(page.DGVUsers.Rows.Cast<DataGridViewRow>(), r => ((ApplicationUser)r.DataBoundItem).ID == user.ID);
            Assert.Equal(user.ID, new UserRolesControl(shop.Get<CachedApplicationUserRepository>().AllById[user.ID]).User.ID);
        });

        // Login returns a DTO, which is mapped back to an entity so that roles and locations can
        // be checked.
        var loggedIn = ApplicationUserDtoMapperFromDto(await users.GetUserByUsernameAndPassword(user.Email, "First#1", null));
        Assert.True(loggedIn.IsInRole("Admin"));
        // Both lists are sorted, so only the set of locations is compared.
        Assert.Equal(new[] { shop.Session.Location.ID, branch.ID }.OrderBy(x => x), loggedIn.LocationIDs.OrderBy(x => x));

        // ChangePasswordControl's call
        Assert.True((await users.ChangePassCodeAsync(loggedIn.ToDto(), "First#1", "Second#2")).Status);
        // The old password stops working at once.
        Assert.Null(await users.GetUserByUsernameAndPassword(user.Email, "First#1", null));
        Assert.NotNull(await users.GetUserByUsernameAndPassword(user.Email, "Second#2", null));
    }

    /// <summary>Clicks Save, answers OK to its "Sure?" and returns the text of the window it shows next.</summary>
    private static async Task<string> SaveAsync(Button save)
    {
        // The forms open before the click let MessageAsync tell which window the click opens.
        var before = Application.OpenForms.Cast<Form>().ToList();
        // BeginInvoke queues the click, so this method can go on to wait for the confirmation
        // rather than being stuck inside the modal dialog.
        save.BeginInvoke(new Action(save.PerformClick));
        await StockScreens.MessageAsync(before, DialogResult.OK);
        // The open forms are listed again, so the window found now is the one shown after the
        // confirmation.
        return await StockScreens.MessageAsync(Application.OpenForms.Cast<Form>().ToList());
    }

    [Fact]
    public async Task the_new_user_form_saves_after_a_refused_name()
    {
        var email = KStock.Unique("form").Replace(" ", "") + "@shop.test";
        await UiThread.RunAsync(async () =>
        {
            var control = new NewApplicationUserControl(null);
            var host = new Form();
            host.Controls.Add(control);
            host.Show();
            control.TXTEmail.Text = email;
            control.TXTPassword.Text = control.TXTConfirmPassword.Text = "Form#1";
            // First name is still empty, so the first save is refused.
            Assert.Contains("Invalid name!", await SaveAsync(control.BTNSave));
            control.TXTFirstname.Text = "Kojo";
            // After a successful save the control moves on to role assignment.
            Assert.Contains("Set User Roles", await SaveAsync(control.BTNSave));
            // the users page and the roles box list it at once
            Assert.Contains(App.Get<CachedApplicationUserRepository>().All, x => x.Email == email);
        });
        // The password typed into the form works for login.
        Assert.Equal("Kojo", (await shop.Get<IApplicationUserRepository>().GetUserByUsernameAndPassword(email, "Form#1", null))?.FirstName);
    }

    [Fact]
    public async Task a_user_opens_for_editing_with_their_locations_ticked()
    {
        var user = await NewUserAsync("Edit#1");
        var users = shop.Get<CachedApplicationUserRepository>();
        // The refresh loads the new user into the cache before the control reads it.
        await users.RefreshAsync(DtoBridge.CurrentCompanyId);
        // The control gets a shallow copy of the cached user, and only the session's location
        // should be ticked.
        var ticked = await UiThread.Run(() => StockScreens.Find<CheckedListBox>(new NewApplicationUserControl(users.AllById[user.ID].ShallowCopy()), "LocationsCheckedListBox")
            .CheckedItems.Cast<BusinessLocation>().Select(x => x.ID).ToList());
        Assert.Equal(new[] { shop.Session.Location.ID }, ticked);
    }

    [Fact]
    public async Task an_edited_user_shows_on_the_users_page_at_once()
    {
        var user = await NewUserAsync("Edit#2");
        await UiThread.RunAsync(async () =>
        {
            var page = new UsersAndSecurityPage();
            using var host = new Form();
            host.Controls.Add(page);
            host.Show();
            await page.ReloadDataAsync();
            page.DGVUsers.ClearSelection();
            // Exactly one row is selected, so Edit opens that user.
            page.DGVUsers.Rows.Cast<DataGridViewRow>().Single(r => ((ApplicationUser)r.DataBoundItem).ID == user.ID).Selected = true;
            page.EditMenuItem.PerformClick();
            // The edit control is taken from the last open form.
            var control = Application.OpenForms.Cast<Form>().Last().Controls.OfType<NewApplicationUserControl>().Single();
            control.TXTFirstname.Text = "Yaw";
            // WriteValue pushes the text into the bound user at once.
            control.TXTFirstname.DataBindings["Text"].WriteValue();
            Assert.Contains("Success", await SaveAsync(control.BTNSave));
            // The first cell shows first and last name together, and the edit must appear without
            // a reload.
            Assert.Equal("Yaw Clerk", page.DGVUsers.Rows.Cast<DataGridViewRow>().Single(r => ((ApplicationUser)r.DataBoundItem).ID == user.ID).Cells[0].Value);
        });
    }

    [Fact]
    public async Task the_settings_are_locked_for_the_logged_in_user_without_an_admin_role()
    {
        // A copy of the host user gets only the Sales and Cashier roles, so it lacks Admin.
        var clerk = ((ApplicationUser)shop.Session.HostUser).ShallowCopy();
        clerk.SetUserRoles(new[] { "Sales", "Cashier" });
        var locked = await UiThread.Run(() =>
        {
            // The principal is swapped on the UI thread, where the page is built, and restored
            // afterwards.
            var previous = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = clerk;
            try { return !new SettingsPage().EnableDiscountCheckBox.Enabled; }
            finally { Thread.CurrentPrincipal = previous; }
        });
        Assert.True(locked);
    }

    private static ApplicationUser ApplicationUserDtoMapperFromDto(ApplicationUserDTO dto) => ZaldeTro.Dranerel.DtoMapper.ApplicationUserDtoMapper.FromDto(dto);

    [Fact]
    public async Task A_password_change_with_the_wrong_old_password_is_refused()
    {
        var users = shop.Get<IApplicationUserRepository>();
        var user = await NewUserAsync("Keep#1");
        // A wrong old password gives a false status, and the stored password still works.
        Assert.False((await users.ChangePassCodeAsync(user.ToDto(), "wrong", "Other#2")).Status);
        Assert.NotNull(await users.GetUserByUsernameAndPassword(user.Email, "Keep#1", null));
    }

    [Fact]
    public async Task settings_changed_on_the_page_are_saved_and_read_back_at_the_next_login()
    {
        var repository = shop.Get<FensatixSettingsRepository>();
        // The current settings and the company name are captured first, so that finally can
        // restore both.
        var before = DtoBridge.ToDto(App.Settings);
        var companies = shop.Get<CompanyInfoRepository>();
        var company = await companies.GetCompanyInfo(DtoBridge.CurrentCompanyId);
        var companyName = company.CompanyName;
        try
        {
            await UiThread.RunAsync(async () =>
            {
                var page = new SettingsPage();
                using var form = new Form();
                form.Controls.Add(page);
                form.Show();
                await page.ReloadDataAsync();
                // The checkbox is flipped and written through its binding, while the shortage
                // limit is set directly on the settings object.
                page.EnableDiscountCheckBox.Checked = !App.Settings.EnableDiscount;
                page.EnableDiscountCheckBox.DataBindings["Checked"].WriteValue();
                App.Settings.MaxAllowableShortage = 25m;
            });
            var wanted = !before.EnableDiscount;
            Assert.Equal(wanted, App.Settings.EnableDiscount);
            Assert.True((await repository.SaveAsync(DtoBridge.ToDto(App.Settings), DtoBridge.CurrentCompanyId)).Status);
            // the company profile is kept apart from the feature settings, and read back with them
            company.CompanyName = "Kente Pharmacy";
            Assert.True((await companies.UpdateCompanyInfo(company, DtoBridge.CurrentCompanyId)).Status);

            // Loading settings brings back the company name as well, although it was saved through
            // CompanyInfoRepository.
            var loaded = DtoBridge.ToEntity(await repository.LoadSettings(DtoBridge.CurrentCompanyId));
            Assert.Equal(wanted, loaded.EnableDiscount);
            Assert.Equal("Kente Pharmacy", loaded.CompanyName);
            Assert.Equal(25m, loaded.MaxAllowableShortage);
        }
        finally
        {
            // Restores the stored settings, the company name and the in-memory settings even when
            // an assertion failed.
            await repository.SaveAsync(before, DtoBridge.CurrentCompanyId);
            company.CompanyName = companyName;
            await companies.UpdateCompanyInfo(company, DtoBridge.CurrentCompanyId);
            App.Settings = DtoBridge.ToEntity(before);
        }
    }
}
