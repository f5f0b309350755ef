/*
 * Runs the shipped migration scripts against new, empty databases and checks what they leave
 * behind. Each test builds a connection string with its own random catalog and drives
 * MigrationRunner through a SqlConnectionFactory. It then reads the result with one-value queries
 * or through the program's repositories. The first test runs the runner twice to show that a
 * second pass adds nothing. The second test adds a history row by hand to exercise
 * SchemaCompatibilityGate.
 */
using CmamDashboard.Data;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Core;

namespace Dranerel.Tests.Schema;

/// <summary>
/// The migration scripts of MelveRo/Data/Migrations (copied beside the tests) run by the program's
/// own MigrationRunner on the SQL Server stand-in, each test on a database of its own that the runner
/// creates.
/// </summary>
public class MigrationTests
{
    /// <summary>
    /// DRANEREL_SQL overrides the server. The fallback names no catalog, because each test adds its
    /// own through NewDatabase.
    /// </summary>
    private static string Server => Environment.GetEnvironmentVariable("DRANEREL_SQL")
        ?? "Server=127.0.0.1,14330;User Id=sa;Password=StandIn#2026;Encrypt=False;TrustServerCertificate=True";

    /// <summary>
    /// Adds "schema016_" and the first 10 hex digits of a new GUID, so tests never share a
    /// database.
    /// </summary>
    private static string NewDatabase() =>
        new SqlConnectionStringBuilder(Server) { InitialCatalog = "schema016_" + Guid.NewGuid().ToString("N").Substring(0, 10) }.ConnectionString;

    /// <summary>
    /// Opens a short-lived connection per call and returns the first column of the first row.
    /// </summary>
    private static async Task<object?> ScalarAsync(string connectionString, string sql)
    {
        await using var connection = new SqlConnection(connectionString);
        await connection.OpenAsync();
        return await new SqlCommand(sql, connection).ExecuteScalarAsync();
    }

    /// <summary>
    /// Lists the .sql files copied under Data/Migrations beside the test binaries, as names sorted
    /// case-insensitively. Only the count is used here.
    /// </summary>
    private static string[] Shipped() => Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Migrations"), "*.sql")
        .Select(Path.GetFileName).OrderBy(x => x, StringComparer.OrdinalIgnoreCase).ToArray()!;

    [Fact]
    public async Task Migrations_build_an_empty_database_with_its_seed_rows_and_a_second_run_applies_nothing()
    {
        var cs = NewDatabase();
        var factory = new SqlConnectionFactory(cs);
        var runner = new MigrationRunner(factory);

        await runner.RunAsync();
        // The second run must find every script already recorded. Any script it applied again
        // would add history rows and break the count below.
        await runner.RunAsync();

        Assert.Equal(Shipped().Length, Convert.ToInt32(await ScalarAsync(cs, "select count(*) from __MigrationHistory")));
        // The seed scripts must have produced exactly 8 roles.
        Assert.Equal(8, Convert.ToInt32(await ScalarAsync(cs, "select count(*) from roles")));
        Assert.NotNull(await ScalarAsync(cs, "select object_id('backupschema.sales', 'U')"));
        Assert.Equal(LocalBootstrapStatus.NotStarted, await new SqlBootstrapRepository(factory).GetBootstrapStatus());
        Assert.NotNull(await new ClientRepository(factory).GetDefaultClientAsync(1));
        Assert.NotNull(await new SupplierRepository(factory).GetDefaultSupplierAsync(1));
        Assert.NotNull(await new ExpenseRepository(factory).GetDefaultExpenseAsync(1));
    }

    [Fact]
    public async Task The_compatibility_gate_reports_an_applied_script_this_build_does_not_ship()
    {
        var cs = NewDatabase();
        await new MigrationRunner(new SqlConnectionFactory(cs)).RunAsync();
        // A freshly migrated database records only scripts this build ships, so the gate finds
        // none ahead.
        Assert.Empty(SchemaCompatibilityGate.FindMigrationsAheadOfBuild(cs));

        // The name matches no shipped file, so it looks like a script applied by a later build.
        await ScalarAsync(cs, "insert into __MigrationHistory (ScriptName) values ('9999_from_a_newer_build.sql')");

        Assert.Equal(["9999_from_a_newer_build.sql"], SchemaCompatibilityGate.FindMigrationsAheadOfBuild(cs));
    }
}
