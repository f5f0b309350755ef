using Microsoft.Data.SqlClient;

namespace CmamDashboard.Data;

/// <summary>
/// Compares the database <c>__MigrationHistory</c> ledger against the migration
/// scripts shipped with this build to detect a code/DB downgrade: the database
/// has been migrated by a NEWER build than the one currently running.
/// </summary>
internal static class SchemaCompatibilityGate
{
    /// <summary>
    /// Returns script names that exist in <c>__MigrationHistory</c>
    /// but are not present among the files shipped with this build. Sorted
    /// descending (newest-first by migration prefix). Empty when the history
    /// table is missing (fresh DB) or every applied script is shipped here.
    /// </summary>
    public static IReadOnlyList<string> FindMigrationsAheadOfBuild(string connectionString)
    {
        var shipped = ShippedScriptNames();
        // With no shipped scripts there is nothing to compare against, so no database is reported
        // as ahead.
        if (shipped.Count == 0)
            return Array.Empty<string>();

        var ahead = new List<string>();

        try
        {
            using var connection = new SqlConnection(connectionString);
            connection.Open();

            // OBJECT_ID guard avoids false positives on a brand-new DB where
            // the migration runner hasn't run yet — that case is fine, with
            // nothing applied the set is trivially a subset of shipped.
            using var cmd = connection.CreateCommand();
            cmd.CommandTimeout = 15;
            // When the table is missing the batch returns no result set and the loop reads
            // nothing, giving an empty list.
            cmd.CommandText = @"
IF OBJECT_ID('dbo.__MigrationHistory', 'U') IS NOT NULL
    SELECT ScriptName FROM dbo.__MigrationHistory;";

            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                if (reader.IsDBNull(0)) continue;
                var name = reader.GetString(0);
                // Case-insensitive, matching how the runner records and compares filenames.
                if (!shipped.Contains(name))
                    ahead.Add(name);
            }
        }
        catch (SqlException)
        {
            // Connection trouble is the caller's problem.
            return Array.Empty<string>();
        }

        // Ascending case-insensitive sort then reverse gives newest-first for zero-padded numeric
        // prefixes.
        ahead.Sort(StringComparer.OrdinalIgnoreCase);
        ahead.Reverse();
        return ahead;
    }

    private static HashSet<string> ShippedScriptNames()
    {
        // Must resolve to the same folder MigrationRunner reads, or every applied script would
        // look ahead of the build.
        var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Migrations");
        if (!Directory.Exists(path))
            return new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        return Directory.GetFiles(path, "*.sql")
            .Select(Path.GetFileName)
            .Where(name => !string.IsNullOrEmpty(name))
            .ToHashSet(StringComparer.OrdinalIgnoreCase)!;
    }
}
