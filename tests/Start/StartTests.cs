using System.Reflection;
using MelveRo;
using MelveRo.NonUI_Classes;

namespace Dranerel.Tests.Start;

/// <summary>
/// The start reads the installed appsettings.json and, over it, the site's override file; a
/// settings file it cannot read stops the start with the reason (FailStartup puts it in its box).
/// </summary>
public class StartTests : IDisposable
{
    private readonly string? savedOverride =
        File.Exists(AppPaths.MachineOverrideFile) ? File.ReadAllText(AppPaths.MachineOverrideFile) : null;

    // On the UI thread, as Program.Main reads it: MyApplicationContext's first use makes its LoginForm,
    // and a form made on a test thread would take the UI thread's place for later tests.
    private static object ReadConfig() => Dranerel.Tests.Jobs.UiThread.Run(() =>
        typeof(MyApplicationContext).GetMethod("ReadConfig", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null)!).GetAwaiter().GetResult();

    private static void WriteOverride(string json)
    {
        Directory.CreateDirectory(AppPaths.MachineConfigDirectory);
        File.WriteAllText(AppPaths.MachineOverrideFile, json);
    }

    [Fact]
    public void The_site_override_wins_over_the_installed_settings()
    {
        WriteOverride("""{ "LocalConnectionString": { "Database": "SiteDb" }, "SyncApi": { "BaseUrl": "http://127.0.0.1:5999" } }""");

        var config = ReadConfig();
        var connString = (string)config.GetType().GetField("Item1")!.GetValue(config)!;
        var syncCfg = (MelveRo.Sync.SyncApiConfig)config.GetType().GetField("Item2")!.GetValue(config)!;

        var builder = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder(connString);
        Assert.Equal("SiteDb", builder.InitialCatalog);
        Assert.Equal("127.0.0.1,14330", builder.DataSource); // not overridden: from appsettings.json
        Assert.Equal("http://127.0.0.1:5999", syncCfg.BaseUrl);
    }

    [Fact]
    public void A_broken_settings_file_stops_the_start_naming_the_file()
    {
        WriteOverride("{ \"LocalConnectionString\": ");

        var error = Assert.Throws<TargetInvocationException>(() => ReadConfig()).InnerException!;

        Assert.Contains(AppPaths.MachineOverrideFile, error.Message);
    }

    public void Dispose()
    {
        if (savedOverride == null)
            File.Delete(AppPaths.MachineOverrideFile);
        else
            File.WriteAllText(AppPaths.MachineOverrideFile, savedOverride);
    }
}
