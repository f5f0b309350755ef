using System.Runtime.Serialization;
using MelveRo;
using Dranerel.Tests.Sync;
using ZaldeTro.Dranerel.Base;

namespace Dranerel.Tests.Jobs;

/// <summary>
/// A till that a user has logged in to, the way the program does it: its own database migrated by
/// MigrationRunner, bootstrapped at the first location of the central API's stand-in (on the data file
/// its first start writes), then LoginForm's normal login, which opens the activity session and shows
/// the Dashboard. A process can set the thread principal only once, so every job test shares this one
/// login (collection "Shop").
/// </summary>
public sealed class Shop : IAsyncLifetime
{
    private readonly SyncServerFixture server = new(firstStart: true);

    internal Till Till { get; private set; } = null!;

    public ActivitySession Session => ActivitySession.CurrentSession;

    public async Task InitializeAsync()
    {
        Till = await Till.CreateAsync(server);
        await Till.BootstrapAsync(remoteLocationId: 1);
        // Program.Main's context, without its start-up (the till's services stand in for what it reads).
        var context = (MyApplicationContext)FormatterServices.GetUninitializedObject(typeof(MyApplicationContext));
        context.openForms = new List<Form>();
        Program.applicationContext = context;
        await UiThread.RunAsync(async () =>
        {
            var login = new LoginForm();
            login.UsernameTextBox.Text = SyncServerFixture.User;
            login.PasswordTextBox.Text = SyncServerFixture.Password;
            await login.RunNormalLoginAsync(new Progress<int>(), new Progress<string>());
        });
        if (MyApplicationContext.Dashboard == null)
            throw new InvalidOperationException("The login did not reach the Dashboard.");
    }

    public T Get<T>() where T : notnull => Till.Get<T>();

    public Task<object?> ScalarAsync(string sql, params (string Name, object Value)[] parameters) => Till.ScalarAsync(sql, parameters);

    public Task DisposeAsync()
    {
        Till.Dispose();
        server.Dispose();
        return Task.CompletedTask;
    }
}

[CollectionDefinition("Shop")]
public sealed class ShopCollection : ICollectionFixture<Shop>
{
}
