using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using Fensatix.Schema;

namespace CmamDashboard.Data;

/// <summary>
/// Runs numbered SQL migration scripts in order against the dashboard database.
/// Each script is wrapped in a transaction; applied scripts are tracked in
/// __MigrationHistory so nothing is ever applied twice.
/// Scripts are read from Data/Migrations/*.sql next to the executable.
/// </summary>
public partial class MigrationRunner
{
    private readonly ISqlConnectionFactory _factory;
    private readonly string _migrationsPath;

    public MigrationRunner(ISqlConnectionFactory factory)
    {
        _factory = factory;
        // Resolve relative to the executable so it works from any working directory
        _migrationsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Migrations");
    }

    public async Task RunAsync()
    {
        await EnsureDatabaseExistsAsync();

        await using var connection = _factory.Create();
        await connection.OpenAsync();

        await EnsureMigrationHistoryAsync(connection);
        var applied = await GetAppliedMigrationsAsync(connection);

        // Ordinal, case-insensitive filename order decides run order, so numeric prefixes need
        // equal zero padding: "10_x.sql" sorts before "9_y.sql".
        var pending = Directory
            .GetFiles(_migrationsPath, "*.sql")
            .OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase)
            .Where(f => !applied.Contains(Path.GetFileName(f)))
            .ToList();

        // With no pending scripts, nothing beyond the history table check touches the database.
        if (pending.Count == 0) return;

        // Scripts run one after another on a single connection; the first failure rethrows and
        // stops the loop, so later scripts stay pending until the next start.
        foreach (var scriptPath in pending)
        {
            var scriptName = Path.GetFileName(scriptPath);
            await ApplyScriptAsync(connection, scriptPath, scriptName);
        }
    }

    /// <summary>
    /// Inspect the live database catalog and return a Fensatix.Schema snapshot of it.
    /// Pass <paramref name="schemas"/> to restrict to specific schemas.
    /// </summary>
    public async Task<SchemaSnapshot> InspectSchemaAsync(
        IEnumerable<string>? schemas = null,
        CancellationToken cancellationToken = default)
    {
        await using var connection = _factory.Create();
        return await new SqlServerSchemaInspector().InspectAsync(connection, schemas, cancellationToken);
    }

    /// <summary>
    /// Compare a canonical schema snapshot against the live database and return a
    /// structured report.
    /// </summary>
    public async Task<SchemaComparisonReport> CompareSchemaAsync(
        SchemaSnapshot canonicalSchema,
        IEnumerable<string>? schemas = null,
        CancellationToken cancellationToken = default)
    {
        var liveSchema = await InspectSchemaAsync(schemas, cancellationToken);
        return new SchemaComparer().Compare(canonicalSchema, liveSchema);
    }

    public SqlConnection CreateMaster(string _connectionString)
    {
        var builder = new SqlConnectionStringBuilder(_connectionString) { InitialCatalog = "master" };
        return new SqlConnection(builder.ConnectionString);
    }

    /// <summary>
    /// Connects to master and creates the application database if it does not exist yet.
    /// Safe to call on every startup — no-op if the database already exists.
    /// </summary>
    private async Task EnsureDatabaseExistsAsync()
    {
        try
        {
            // Only the connection string is read here; the connection itself is never opened.
            var appConnectionString = _factory.Create().ConnectionString;
            var builder = new SqlConnectionStringBuilder(appConnectionString);
            var databaseName = builder.InitialCatalog;

            // The target database may not exist yet, so the check runs against master with the
            // same server and credentials.
            await using var master = CreateMaster(appConnectionString);
            await master.OpenAsync();

            // Check existence before creating.
            var checkCmd = new SqlCommand(
                "SELECT COUNT(1) FROM sys.databases WHERE name = @name", master);
            checkCmd.Parameters.AddWithValue("@name", databaseName);
            var exists = Convert.ToInt32(await checkCmd.ExecuteScalarAsync()) > 0;

            if (!exists)
            {
                // A name cannot be passed as a parameter to CREATE DATABASE, so it is
                // bracket-quoted and any "]" is doubled, e.g. "a]b" becomes "[a]]b]".
                var cmd = new SqlCommand($"CREATE DATABASE [{databaseName.Replace("]", "]]")}]", master);
                await cmd.ExecuteNonQueryAsync();
                // The pool keeps the failed login of an earlier open (the schema gate's) and would
                // report the new database as missing; start it afresh.
                SqlConnection.ClearPool(_factory.Create());
            }
        }
        catch (Exception)
        {
            // Silently swallowed — if the DB cannot be created, the next DAL call
            // will surface the real connection error.
        }
    }

    private static async Task EnsureMigrationHistoryAsync(SqlConnection connection)
    {
        // The IF guard makes this safe to run on every start; the UNIQUE ScriptName column rejects
        // a second history row for the same script.
        const string sql = """
            IF OBJECT_ID('dbo.__MigrationHistory', 'U') IS NULL
            CREATE TABLE __MigrationHistory (
                Id         INT           IDENTITY(1,1) PRIMARY KEY,
                ScriptName NVARCHAR(200) NOT NULL UNIQUE,
                AppliedAt  DATETIME2     NOT NULL DEFAULT GETUTCDATE()
            );
            """;

        var cmd = new SqlCommand(sql, connection);
        await cmd.ExecuteNonQueryAsync();
    }

    private static async Task<HashSet<string>> GetAppliedMigrationsAsync(SqlConnection connection)
    {
        // Case-insensitive to match the filename comparison in RunAsync.
        var applied = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        await using var cmd = new SqlCommand("SELECT ScriptName FROM __MigrationHistory", connection);
        await using var reader = await cmd.ExecuteReaderAsync();

        while (await reader.ReadAsync())
            applied.Add(reader.GetString(0));

        return applied;
    }

    private async Task ApplyScriptAsync(SqlConnection connection, string scriptPath, string scriptName)
    {
        var sql = await File.ReadAllTextAsync(scriptPath);

        // Split on GO batch separators that appear on their own line
        var batches = GoBatchSeparator().Split(sql)
            .Where(b => !string.IsNullOrWhiteSpace(b))
            .ToList();

        // All batches and the history insert share one transaction, so a script is either fully
        // applied and recorded or rolled back and retried next start.
        await using var transaction = await connection.BeginTransactionAsync();
        var tx = transaction as SqlTransaction
            ?? throw new InvalidOperationException("Failed to begin transaction.");

        try
        {
            foreach (var batch in batches)
            {
                var cmd = new SqlCommand(batch, connection, tx);
                // Seconds per batch; long data migrations need more than the default.
                cmd.CommandTimeout = 120;
                await cmd.ExecuteNonQueryAsync();
            }

            // Record this script as applied
            var historyCmd = new SqlCommand(
                "INSERT INTO __MigrationHistory (ScriptName) VALUES (@name)", connection, tx);
            historyCmd.Parameters.AddWithValue("@name", scriptName);
            await historyCmd.ExecuteNonQueryAsync();

            await transaction.CommitAsync();
        }
        catch (Exception)
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Multiline makes ^ and $ match at each line, so "GO" inside a longer line or statement is not
    /// a separator.
    /// </summary>
    private static readonly Regex GoBatchSeparatorRegex = new(@"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
    private static Regex GoBatchSeparator() => GoBatchSeparatorRegex;
}
