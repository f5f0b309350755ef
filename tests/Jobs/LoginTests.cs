/*
 * Checks the login that the shared "Shop" fixture has already made: the session's host user and
 * location, and that the Dashboard's location box lists that location. A second test checks that
 * the user repository's password lookup refuses a wrong password.
 */
using MelveRo;
using Dranerel.Tests.Sync;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;

namespace Dranerel.Tests.Jobs;

/// <summary>A user logs in at a location, the activity session opens and the Dashboard shows.</summary>
[Collection("Shop")]
public class LoginTests(Shop shop)
{
    [Fact]
    public void Login_opens_the_session_at_the_users_location_and_shows_the_dashboard()
    {
        Assert.Equal(SyncServerFixture.User, shop.Session.HostUser.Email);
        Assert.Equal("Main Store", shop.Session.Location.Name);
        Assert.Contains(shop.Session.Location, MyApplicationContext.Dashboard!.LocationToolStripComboBox.Items.Cast<object>());
    }

    [Fact]
    public async Task A_wrong_password_is_refused()
    {
        var users = shop.Get<IApplicationUserRepository>();
        // A wrong password must give null. The same call with the right password must give a user,
        // so the null is not caused by the lookup always failing.
        Assert.Null(await users.GetUserByUsernameAndPassword(SyncServerFixture.User, "not-the-password", null));
        Assert.NotNull(await users.GetUserByUsernameAndPassword(SyncServerFixture.User, SyncServerFixture.Password, null));
    }
}
