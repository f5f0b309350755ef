/*
 * Provides the processes and tills the sync tests run on. SyncServerFixture launches the central
 * API through a bash script on a free loopback port, with a JSON data file of its own, and kills
 * it on dispose. Till builds one till's database and service provider from the program's own
 * registration. A till must be created first, which migrates its database. It is then
 * bootstrapped, which sets CompanyId and points the static App at its services. Only then does
 * StartSync start the workers. EventuallyAsync is the polling helper that every cross-till check
 * uses.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using CmamDashboard.Data;
using MelveRo;
using MelveRo.NonUI_Classes;
using MelveRo.Sync;
using MelveRo.Sync.Feed;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace Dranerel.Tests.Sync;

/// <summary>
/// The central API's stand-in (stubs/SyncServer), started by its start script on a free port with a
/// data file of its own: one company, two locations, the users admin and clerk and a service token;
/// or, with firstStart, on the data file the start script writes at its first start.
/// </summary>
public sealed class SyncServerFixture : IDisposable
{
    public const string User = "admin";
    public const string Password = "Admin#2026";
    public const string ServiceToken = "sync-tests-service-token";
    /// <summary>A second user, who works at both locations.</summary>
    public const string Clerk = "clerk";

    private readonly string _dataFile;

    public string Url { get; }

    public SyncServerFixture(bool firstStart = false)
    {
        // Port 0 makes the system pick a free port. The listener stops at once so the server can
        // bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // A temp directory with 8 hex digits per fixture, so servers never share a data file.
        var dir = Path.Combine(Path.GetTempPath(), "synctests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        Directory.CreateDirectory(dir);
        _dataFile = Path.Combine(dir, "central.json");
        // $$ keeps single braces as JSON and interpolates only {{...}}. Passwords are stored as
        // Security.GetHashString hashes. With firstStart no file is written, and the script
        // creates its own.
        if (!firstStart) File.WriteAllText(_dataFile, $$"""
            { "companyId": 1,
              "company": { "CompanyName": "Central Office" },
              "settings": { "CompanyName": "Central Office" },
              "locations": [ { "ID": 1, "Name": "Main Store", "IsStore": true, "ContainsInventory": true, "AdministratorId": 1, "AssociatedUser": 1 },
                             { "ID": 2, "Name": "Branch", "AdministratorId": 1, "AssociatedUser": 1 } ],
              "users": [ { "ID": 1, "FirstName": "Central", "OtherNames": "Admin", "Email": "{{User}}",
                           "PasswordHash": "{{ZaldeTro.Dranerel.Base.Security.GetHashString(Password)}}", "LocationIDs": [1] },
                         { "ID": 2, "FirstName": "Till", "OtherNames": "Clerk", "Email": "{{Clerk}}",
                           "PasswordHash": "{{ZaldeTro.Dranerel.Base.Security.GetHashString(Password)}}", "LocationIDs": [1, 2] } ],
              "bearerTokens": [ "{{ServiceToken}}" ] }
            """);

        var script = RepoFile("stubs/SyncServer/start.sh");
        // Both paths are quoted so spaces in the temp or repository path survive bash.
        var start = new ProcessStartInfo("bash", $"\"{script}\" \"{_dataFile}\"")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.EnvironmentVariables["SYNC_SERVER_URL"] = Url;
        using var process = Process.Start(start)!;
        // ReadToEnd returns only once the script closes its output. The script must therefore
        // leave the server running in the background and exit.
        var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0) throw new InvalidOperationException("SyncServer did not start: " + output);
    }

    public void Dispose()
    {
        // The process id is read from a .pid file beside the data file. Kill's ArgumentException,
        // raised when no process has that id, is ignored.
        var pidFile = _dataFile + ".pid";
        if (File.Exists(pidFile) && int.TryParse(File.ReadAllText(pidFile).Trim(), out var pid))
        {
            try { Process.GetProcessById(pid).Kill(); } catch (ArgumentException) { }
        }
    }

    private static string RepoFile(string relative)
    {
        // Walks up from the binary directory until the relative path exists. If the root is
        // reached without a match, it throws.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            var path = Path.Combine(dir.FullName, relative);
            if (File.Exists(path)) return path;
        }
        throw new FileNotFoundException(relative);
    }
}

/// <summary>
/// One till: its own database on the SQL Server stand-in, migrated by MigrationRunner, and its services
/// as ServiceRegistration joins them; polling every second.
/// </summary>
internal sealed class Till : IDisposable
{
    private static string Server => Environment.GetEnvironmentVariable("DRANEREL_SQL")
        ?? "Server=127.0.0.1,14330;User Id=sa;Password=StandIn#2026;Encrypt=False;TrustServerCertificate=True";

    public IServiceProvider Services { get; private set; } = null!;
    public SyncApiConfig Config { get; private set; } = null!;
    public string ConnectionString { get; private set; } = "";
    /// <summary>
    /// Stays 1 until a bootstrap response supplies the user's company.
    /// </summary>
    public int CompanyId { get; private set; } = 1;

    public static async Task<Till> CreateAsync(SyncServerFixture server, string bearerToken = "")
    {
        // A random catalog per till, and a new SourceClientId GUID, so the two tills never share
        // either.
        var till = new Till
        {
            ConnectionString = new SqlConnectionStringBuilder(Server)
            {
                InitialCatalog = "synctill_" + Guid.NewGuid().ToString("N").Substring(0, 10)
            }.ConnectionString,
            Config = new SyncApiConfig { BaseUrl = server.Url, BearerToken = bearerToken, SourceClientId = Guid.NewGuid().ToString() },
        };
        // Workers poll every second. The feed gives up on an event after 2 attempts with no delay
        // between them, which the dead-letter test relies on.
        till.Services = ServiceRegistration.Build(
            till.ConnectionString,
            till.Config,
            new SyncOutboxWorkerOptions { BatchSize = 50, PollInterval = TimeSpan.FromSeconds(1), LeaseDuration = TimeSpan.FromSeconds(30) },
            new SyncFeedWorkerOptions { PollInterval = TimeSpan.FromSeconds(1), MaxAttempts = 2, RetryDelay = TimeSpan.Zero });
        // Migrates before returning, so the database has its schema before any repository is used.
        await till.Get<MigrationRunner>().RunAsync();
        return till;
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>The first login's bootstrap, as LoginForm runs it.</summary>
    public async Task<FensatixResponse<BootstrapLoginResponse>> BootstrapAsync(
        string user = SyncServerFixture.User, int? remoteLocationId = null)
    {
        // App is static, so the last till initialised wins. That is why tests re-point it at B
        // before B's feed must refresh caches.
        App.Initialize(Services);
        var result = await Get<BootstrapCoordinator>().BootstrapAsync(
            user, SyncServerFixture.Password, remoteLocationId, SyncFeedWorker.SourceSystem, CancellationToken.None);
        // Keeps the previous CompanyId when the response carries no user, e.g. when a location
        // must still be chosen.
        CompanyId = result.Data.User?.CompanyId ?? CompanyId;
        return result;
    }

    /// <summary>The workers as Program starts them after the login.</summary>
    public void StartSync()
    {
        Get<SyncOutboxWorker>().Start();
        Get<SyncFeedWorker>().Start(CompanyId);
    }

    public Task<int?> LocalIdAsync(string entityType, string remoteId) =>
        Get<IEntityMappingStore>().GetLocalIdAsync(entityType, remoteId, CancellationToken.None);

    public async Task<object?> ScalarAsync(string sql, params (string Name, object Value)[] parameters)
    {
        await using var connection = new SqlConnection(ConnectionString);
        await connection.OpenAsync();
        await using var command = new SqlCommand(sql, connection);
        // Each tuple becomes a SqlParameter, with its type inferred from the value.
        foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
        return await command.ExecuteScalarAsync();
    }

    /// <summary>Polls until the value is there (the workers tick every second).</summary>
    public static async Task<T> EventuallyAsync<T>(Func<Task<T>> read, Func<T, bool> done, int seconds = 45)
    {
        // Returns the last value on timeout instead of throwing, leaving the failure to the
        // caller's assert. With 45 seconds and 500 ms pauses that is about 90 reads.
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (true)
        {
            var value = await read();
            if (done(value) || DateTime.UtcNow > until) return value;
            await Task.Delay(500);
        }
    }

    public void Dispose()
    {
        // Stops both workers. The till's database is left in place.
        Get<SyncOutboxWorker>().Dispose();
        Get<SyncFeedWorker>().Dispose();
    }
}
