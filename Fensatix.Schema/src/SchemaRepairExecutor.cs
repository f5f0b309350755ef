/*
 * Runs a generated repair package against an open database connection, one step at a time, and
 * returns an audit of what happened. ExecuteAsync first checks every SQL hash and any prior audit,
 * then confirms that the connection is on the package's target database. It walks the steps in
 * Sequence order and runs each executable step in its own transaction, after an optional
 * precondition count. It stops at the first failure. A returned audit can be passed back as
 * previousAudit, which makes the next run skip the steps that are already done.
 */
using System.Security.Cryptography;
using System.Text;
namespace Fensatix.Schema;

/// <summary>
/// When a run stops on a failure, Steps ends with that Failed entry, and any later package steps
/// have no entry at all.
/// </summary>
public sealed record SchemaRepairExecutionAudit(
    string TargetDatabase,
    DateTimeOffset StartedAtUtc,
    DateTimeOffset FinishedAtUtc,
    string PackageSha256,
    bool Succeeded,
    IReadOnlyList<SchemaRepairStepResult> Steps);

public sealed class SchemaRepairExecutor
{
    public async Task<SchemaRepairExecutionAudit> ExecuteAsync(
        System.Data.Common.DbConnection connection,
        GeneratedRepairPackage package,
        SchemaRepairExecutionAudit? previousAudit = null,
        CancellationToken cancellationToken = default)
    {
        ValidatePackageIntegrity(package);
        ValidateResumeAudit(package, previousAudit);
        // Both validations run before the connection is opened or queried, so a mismatched package
        // or audit throws without touching the database.
        if (connection.State != System.Data.ConnectionState.Open) await connection.OpenAsync(cancellationToken);
        var database = package.TargetDatabase;
        if (!connection.Database.Equals(database, StringComparison.OrdinalIgnoreCase)) throw new InvalidOperationException($"The package targets {database}, but the connection opened {connection.Database}.");

        var started = DateTimeOffset.UtcNow;
        var results = new List<SchemaRepairStepResult>();
        // For a prior audit with steps 1 and 2 Applied and step 3 Failed, this holds 1 and 2: they
        // are reported as PreviouslyApplied and step 3 is retried. A duplicate Sequence among
        // those entries makes ToDictionary throw.
        var completed = previousAudit?.Steps
            .Where(x => x.Status is SchemaRepairStepStatus.Applied or SchemaRepairStepStatus.PreviouslyApplied)
            .ToDictionary(x => x.Sequence)
            ?? [];
        foreach (var step in package.Steps.OrderBy(x => x.Sequence))
        {
            var stepStarted = DateTimeOffset.UtcNow;
            if (completed.ContainsKey(step.Sequence))
            {
                // Carrying these forward as PreviouslyApplied keeps them in the new audit, so a
                // third run still skips them.
                results.Add(new(step.Sequence, step.ObjectName, step.Operation, SchemaRepairStepStatus.PreviouslyApplied, stepStarted, DateTimeOffset.UtcNow, step.Sha256));
                continue;
            }
            // These kinds are recorded as Skipped and their SQL is never executed.
            if (step.Operation is SchemaRepairOperationKind.ConflictMarker or SchemaRepairOperationKind.Informational or SchemaRepairOperationKind.ManualReview)
            {
                results.Add(new(step.Sequence, step.ObjectName, step.Operation, SchemaRepairStepStatus.Skipped, stepStarted, DateTimeOffset.UtcNow, step.Sha256));
                continue;
            }
            try
            {
                // Some providers cannot combine DDL with an explicit transaction. If that happens the
                // provider reports the failure below and we preserve per-step status for a safe retry.
                if (!string.IsNullOrWhiteSpace(step.PreconditionQuery))
                {
                    // The precondition runs on the bare connection before the transaction begins.
                    // Any nonzero count marks the step Failed before its SQL runs.
                    await using var check = connection.CreateCommand();
                    check.CommandText = step.PreconditionQuery;
                    check.CommandTimeout = 120;
                    var count = Convert.ToInt64(await check.ExecuteScalarAsync(cancellationToken));
                    if (count != 0) throw new InvalidOperationException($"Precondition changed after planning; {count} failing rows now exist.");
                }
                await using var transaction = await connection.BeginTransactionAsync(cancellationToken);
                try
                {
                    await using var command = connection.CreateCommand();
                    command.Transaction = transaction;
                    command.CommandText = step.Sql;
                    command.CommandTimeout = 120;
                    await command.ExecuteNonQueryAsync(cancellationToken);
                    await transaction.CommitAsync(cancellationToken);
                }
                catch
                {
                    // Rollback uses CancellationToken.None so that a cancelled token does not stop
                    // the attempt. Rollback errors are swallowed so that the original exception is
                    // the one rethrown and recorded.
                    try { await transaction.RollbackAsync(CancellationToken.None); } catch { /* DDL often auto-commits; prior attempts remain audited above. */ }
                    throw;
                }
                results.Add(new(step.Sequence, step.ObjectName, step.Operation, SchemaRepairStepStatus.Applied, stepStarted, DateTimeOffset.UtcNow, step.Sha256));
            }
            catch (Exception ex)
            {
                // Cancellation and command errors inside the try both end up here. They produce a
                // Failed entry and a returned audit instead of an exception.
                results.Add(new(step.Sequence, step.ObjectName, step.Operation, SchemaRepairStepStatus.Failed, stepStarted, DateTimeOffset.UtcNow, step.Sha256, ex.Message));
                return new(package.TargetDatabase, started, DateTimeOffset.UtcNow, package.Sha256, false, results);
            }
        }
        return new(package.TargetDatabase, started, DateTimeOffset.UtcNow, package.Sha256, true, results);
    }

    public static void ValidatePackageIntegrity(GeneratedRepairPackage package)
    {
        foreach (var step in package.Steps)
        {
            // Hex digests are compared case-insensitively, so a stored uppercase hash still
            // matches the lowercase output of Hash.
            if (!Hash(step.Sql).Equals(step.Sha256, StringComparison.OrdinalIgnoreCase)) throw new InvalidDataException($"SQL hash mismatch for step {step.Sequence}: {step.ObjectName}.");
        }
        if (!Hash(package.Sql).Equals(package.Sha256, StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("The repair package SQL hash does not match its manifest.");
    }

    public static void ValidateResumeAudit(GeneratedRepairPackage package, SchemaRepairExecutionAudit? previousAudit)
    {
        if (previousAudit is null) return;
        if (!previousAudit.TargetDatabase.Equals(package.TargetDatabase, StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("The prior audit targets a different database.");
        if (!previousAudit.PackageSha256.Equals(package.Sha256, StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("The prior audit belongs to a different repair package.");
        var steps = package.Steps.ToDictionary(x => x.Sequence);
        // Only completed steps must still match by Sequence, ObjectName and SQL hash. Failed or
        // skipped entries may differ, because those steps run again.
        foreach (var earlier in previousAudit.Steps.Where(x => x.Status is SchemaRepairStepStatus.Applied or SchemaRepairStepStatus.PreviouslyApplied))
        {
            if (!steps.TryGetValue(earlier.Sequence, out var current)
                || !current.ObjectName.Equals(earlier.ObjectName, StringComparison.OrdinalIgnoreCase)
                || !current.Sha256.Equals(earlier.SqlSha256, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException($"The prior audit does not match package step {earlier.Sequence}.");
        }
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of the text with SHA-256 and returns 64 lowercase hex characters.
    /// </summary>
    private static string Hash(string value) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value))).ToLowerInvariant();
}
