/*
 * Runs the count queries attached to DataCheck differences and records one result per query. Each
 * query returns the number of offending rows as a scalar.
 */
using System.Data.Common;
using System.Linq;

namespace Fensatix.Schema;

public sealed record SchemaDataCheckResult(string ObjectName, string Query, long? FailingRows, string? Error)
{
    public bool Passed => Error is null && FailingRows == 0;
}

public sealed record SchemaDataValidationReport(string DatabaseName, DateTimeOffset CheckedAtUtc, IReadOnlyList<SchemaDataCheckResult> Checks)
{
    /// <summary>
    /// An empty check list counts as passed.
    /// </summary>
    public bool Passed => Checks.All(x => x.Passed);
}

public sealed class SchemaDataValidator
{
    public async Task<SchemaDataValidationReport> ValidateAsync(DbConnection connection, SchemaComparisonReport comparison, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(comparison);

        // A closed connection is opened here; an already-open one is used as it is.
        if (connection.State != System.Data.ConnectionState.Open)
            await connection.OpenAsync(cancellationToken);

        var results = new List<SchemaDataCheckResult>();
        // Differences of any other severity, or with a blank query, are not run.
        foreach (var difference in comparison.Differences.Where(x => x.Severity == SchemaDifferenceSeverity.DataCheck && !string.IsNullOrWhiteSpace(x.DataCheckQuery)))
        {
            try
            {
                await using var command = connection.CreateCommand();
                command.CommandText = difference.DataCheckQuery;
                command.CommandTimeout = 120;
                var value = await command.ExecuteScalarAsync(cancellationToken);
                // A DBNull scalar makes Convert.ToInt64 throw, which is recorded as an error.
                results.Add(new(difference.ObjectName, difference.DataCheckQuery!, Convert.ToInt64(value), null));
            }
            catch (Exception ex)
            {
                // Any failure, including cancellation, is stored on this check and the loop goes
                // on to the next one.
                results.Add(new(difference.ObjectName, difference.DataCheckQuery!, null, ex.Message));
            }
        }
        return new(connection.Database, DateTimeOffset.UtcNow, results);
    }
}
