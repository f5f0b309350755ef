/*
 * Checks SQL Server script syntax by splitting it into GO-separated batches and sending each batch
 * while parse-only mode is on, so statements are parsed but not run. VerifyAsync switches the mode
 * on, runs each batch through ExecuteAsync, records a numbered pass or fail per batch, then
 * switches the mode off; the report passes only if every batch did.
 */
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace Fensatix.Schema;

/// <summary>
/// Validates SQL Server T-SQL syntax with parser-only execution.
/// It does not execute schema changes.
/// </summary>
public sealed partial class SqlServerRepairPackageVerifier
{
    public async Task<SqlPackageVerificationReport> VerifyAsync(
        DbConnection connection,
        string sql,
        CancellationToken cancellationToken = default)
    {
        if (connection.State != ConnectionState.Open)
            await connection.OpenAsync(cancellationToken);

        // Splits on lines holding only GO in any case, with optional whitespace; blank pieces are
        // dropped, so batch numbers count only non-empty batches.
        var batches = GoBatchSeparator()
            .Split(sql)
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .ToArray();

        var results = new List<SqlBatchVerificationResult>();

        // The setting lasts for the session, so later commands on this connection are parsed, not
        // executed.
        await ExecuteAsync(connection, "SET PARSEONLY ON;", cancellationToken);

        try
        {
            for (var i = 0; i < batches.Length; i++)
            {
                try
                {
                    await ExecuteAsync(connection, batches[i], cancellationToken);

                    results.Add(new SqlBatchVerificationResult(i + 1, true, null));
                }
                catch (Exception ex)
                {
                    // A failing batch keeps the server's message and does not stop the remaining
                    // batches.
                    results.Add(new SqlBatchVerificationResult(i + 1, false, ex.Message));
                }
            }
        }
        finally
        {
            // Runs even on failure so the connection is not left in parse-only mode.
            await ExecuteAsync(connection, "SET PARSEONLY OFF;", cancellationToken);
        }

        return new SqlPackageVerificationReport(
            connection.Database,
            DateTimeOffset.UtcNow,
            results);
    }

    private static async Task ExecuteAsync(
        DbConnection connection,
        string sql,
        CancellationToken cancellationToken)
    {
        await using var command = connection.CreateCommand();

        command.CommandText = sql;
        command.CommandTimeout = 120;

        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    private static partial Regex GoBatchSeparator() => new(
        @"^\s*GO\s*$",
        RegexOptions.Multiline | RegexOptions.IgnoreCase);
    private static partial Regex GoBatchSeparator();
}
