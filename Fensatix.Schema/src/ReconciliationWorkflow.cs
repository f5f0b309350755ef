/*
 * Reconciles a live SQL Server database with a canonical schema snapshot through three calls made
 * in order. AnalyzeAsync inspects and compares the database and builds a repair plan. PrepareAsync
 * rechecks the schema, resolves the company input and generates SQL packages. ExecuteAsync applies
 * the work in phases: structural repair, company assignment, indexes and foreign keys,
 * verification, then a migration baseline. After each phase it writes a journal to disk, so a
 * rerun with the same journal path skips phases whose audit already succeeded. Schema fingerprints
 * chain the calls: preparation and resume are refused when the inspected schema no longer matches
 * the fingerprint recorded before.
 */
using System.Data.Common;

namespace Fensatix.Schema;

/// <summary>
/// Holds no fields; every method creates its own inspector, comparer, generator or executor for the
/// call.
/// </summary>
public sealed class ReconciliationWorkflow
{
    /// <summary>
    /// Chains inspect, compare, data validation and planning, each stage feeding on the previous
    /// results. The returned analysis carries the fingerprint of the inspected snapshot, which
    /// PrepareAsync later demands to see again. Its status is Ready only when the plan reports
    /// Ready.
    /// </summary>
    public async Task<ReconciliationAnalysis> AnalyzeAsync(
        DbConnection connection,
        SchemaSnapshot canonical,
        SchemaComparisonPolicy policy,
        IEnumerable<string> schemas,
        CancellationToken cancellationToken = default)
    {
        // Duplicates differing only by case collapse, e.g. "dbo", "DBO", "sales" becomes "dbo",
        // "sales", keeping the first spelling. This list is stored in the analysis and reused for
        // every later inspection, so all later fingerprints cover the same schemas.
        var schemaList = schemas.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        var actual = await new SqlServerSchemaInspector()
            .InspectAsync(connection, schemaList, cancellationToken);
        var comparison = new SchemaComparer().Compare(canonical, actual, policy);
        var data = await new SchemaDataValidator()
            .ValidateAsync(connection, comparison, cancellationToken);
        var plan = new SchemaRepairPlanner()
            .Create(canonical, comparison, data, policy);

        return new ReconciliationAnalysis(
            Guid.NewGuid(),
            DateTimeOffset.UtcNow,
            actual.DatabaseName,
            schemaList,
            canonical,
            actual,
            SchemaFingerprint.Compute(actual),
            policy,
            comparison,
            data,
            plan,
            plan.Ready
                ? ReconciliationRunStatus.Ready
                : ReconciliationRunStatus.NeedsAttention);
    }

    /// <summary>
    /// Throws ArgumentException for invalid company input and InvalidOperationException when the
    /// schema changed since analysis or the plan is still not ready. It splits the plan's actions
    /// into two SQL packages plus a company command for ExecuteAsync.
    /// </summary>
    public async Task<PreparedReconciliation> PrepareAsync(
        DbConnection connection,
        ReconciliationAnalysis analysis,
        CompanyBootstrapInput company,
        string repairAssetRoot,
        CancellationToken cancellationToken = default)
    {
        // All validation messages are joined with single spaces into one exception message.
        var companyErrors = new CompanyBootstrapEngine().Validate(company);
        if (companyErrors.Count > 0)
        {
            throw new ArgumentException(
                string.Join(" ", companyErrors),
                nameof(company));
        }

        // Re-inspects with the analysis's own schema list so the new fingerprint is comparable
        // with the stored one.
        var current = await new SqlServerSchemaInspector().InspectAsync(
            connection,
            analysis.Schemas,
            cancellationToken);
        var fingerprint = SchemaFingerprint.Compute(current);
        if (!fingerprint.Equals(
            analysis.ActualSchemaFingerprint,
            StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidOperationException(
                "The target schema changed after analysis. Analyze the database again.");
        }

        var companyEngine = new CompanyBootstrapEngine();
        var companyAssessment = await companyEngine.AssessAsync(
            connection,
            analysis.Canonical,
            current,
            company.Id,
            cancellationToken);
        // A null requirement list is treated as empty. Only requirements on dbo.company, matched
        // case-insensitively, get a resolution naming the chosen company, e.g. "Company ID 7:
        // Main". Every other requirement passes through unchanged.
        var inputs = (analysis.Plan.InputRequirements ?? Array.Empty<SchemaRepairInputRequirement>())
            .Select(x => x.ObjectName.Equals("dbo.company", StringComparison.OrdinalIgnoreCase)
                ? x with { Resolution = $"Company ID {company.Id}: {company.CompanyName}" }
                : x)
            .ToArray();
        var resolvedPlan = analysis.Plan with { InputRequirements = inputs };
        // Readiness is checked on the plan after the company resolution, so any other unresolved
        // input or blocked action still stops preparation here.
        if (!resolvedPlan.Ready)
        {
            throw new InvalidOperationException(
                "The plan still contains unresolved inputs or blocked actions.");
        }

        // The two filters are exact complements, so each action lands in exactly one package.
        // Indexes and foreign keys go to the second package, which ExecuteAsync applies only after
        // the company assignment.
        var structuralPlan = resolvedPlan with
        {
            Actions = resolvedPlan.Actions
                .Where(x => x.Operation is not SchemaRepairOperation.AddIndex and not SchemaRepairOperation.AddForeignKey)
                .ToArray()
        };
        var constraintPlan = resolvedPlan with
        {
            Actions = resolvedPlan.Actions
                .Where(x => x.Operation is SchemaRepairOperation.AddIndex or SchemaRepairOperation.AddForeignKey)
                .ToArray()
        };
        var generator = new SchemaRepairSqlGenerator();
        // Both packages use the same generator and asset root. Each package's Sha256 is later
        // checked against the journal, so regenerating either one prevents resuming an old
        // journal.
        var structuralPackage = await generator.GenerateAsync(
            analysis.Canonical,
            structuralPlan,
            repairAssetRoot,
            cancellationToken);
        var constraintPackage = await generator.GenerateAsync(
            analysis.Canonical,
            constraintPlan,
            repairAssetRoot,
            cancellationToken);
        // The command is built against the schema as inspected now, before any structural repair
        // has run.
        var companyCommand = companyEngine.GenerateCommand(
            company,
            analysis.Canonical,
            current);

        // The stored analysis is marked Ready with the resolved plan. The preparation fingerprint
        // becomes the first checkpoint of a new journal.
        return new PreparedReconciliation(
            analysis with
            {
                Plan = resolvedPlan,
                Status = ReconciliationRunStatus.Ready
            },
            company,
            companyAssessment,
            structuralPackage,
            companyCommand,
            constraintPackage,
            fingerprint);
    }

    /// <summary>
    /// Journal validation and the checkpoint check run outside the try, so their exceptions reach
    /// the caller. Failures inside the try, including cancellation, are recorded in the journal and
    /// returned instead of thrown. A failed phase returns at once with status Failed, leaving later
    /// phases for a resumed run.
    /// </summary>
    public async Task<ReconciliationRunJournal> ExecuteAsync(
        DbConnection connection,
        PreparedReconciliation prepared,
        string journalPath,
        IProgress<ReconciliationProgress>? progress = null,
        CancellationToken cancellationToken = default)
    {
        var journalStore = new ReconciliationJournalStore();
        // When the store returns null, a fresh journal for this prepared run is started.
        var journal = await journalStore.LoadAsync(journalPath, cancellationToken)
            ?? NewJournal(prepared);
        ValidateJournal(prepared, journal);
        await EnsureCheckpointMatchesAsync(connection, prepared, journal, cancellationToken);

        try
        {
            // The condition "!= true" covers both a missing audit and a failed one. The earlier
            // audit is passed to the executor along with the package.
            if (journal.StructuralAudit?.Succeeded != true)
            {
                progress?.Report(new ReconciliationProgress(
                    ReconciliationRunStatus.Ready,
                    $"Applying {prepared.StructuralPackage.Steps.Count} structural steps…"));
                var audit = await new SchemaRepairExecutor().ExecuteAsync(
                    connection,
                    prepared.StructuralPackage,
                    journal.StructuralAudit,
                    cancellationToken);
                // After every phase the schema is fingerprinted again and saved as the checkpoint.
                // EnsureCheckpointMatchesAsync compares against it on the next run, so schema
                // changes made by the run itself never block a resume. On failure, Error is taken
                // from the last failed step.
                journal = journal with
                {
                    StructuralAudit = audit,
                    Status = audit.Succeeded
                        ? ReconciliationRunStatus.StructuralPhaseApplied
                        : ReconciliationRunStatus.Failed,
                    LatestSchemaFingerprint = await CaptureFingerprintAsync(
                        connection,
                        prepared.Analysis.Schemas,
                        cancellationToken),
                    Error = audit.Succeeded
                        ? null
                        : audit.Steps.LastOrDefault(x => !x.Succeeded)?.Error,
                    UpdatedAtUtc = DateTimeOffset.UtcNow
                };
                await journalStore.SaveAsync(journalPath, journal, cancellationToken);
                if (!audit.Succeeded)
                {
                    return journal;
                }
            }

            // Unlike the two package phases, no earlier audit is passed to the company executor.
            if (journal.CompanyAudit?.Succeeded != true)
            {
                progress?.Report(new ReconciliationProgress(
                    ReconciliationRunStatus.StructuralPhaseApplied,
                    $"Assigning company {prepared.Company.Id} across {prepared.CompanyCommand.UpdatedTables.Count} tables…"));
                var audit = await new CompanyBootstrapExecutor().ExecuteAsync(
                    connection,
                    prepared.Company,
                    prepared.CompanyCommand,
                    cancellationToken);
                journal = journal with
                {
                    CompanyAudit = audit,
                    Status = audit.Succeeded
                        ? ReconciliationRunStatus.CompanyApplied
                        : ReconciliationRunStatus.Failed,
                    LatestSchemaFingerprint = await CaptureFingerprintAsync(
                        connection,
                        prepared.Analysis.Schemas,
                        cancellationToken),
                    Error = audit.Error,
                    UpdatedAtUtc = DateTimeOffset.UtcNow
                };
                await journalStore.SaveAsync(journalPath, journal, cancellationToken);
                if (!audit.Succeeded)
                {
                    return journal;
                }
            }

            // Same resume pattern as the structural phase, applied to the index and foreign-key
            // package.
            if (journal.ConstraintAudit?.Succeeded != true)
            {
                progress?.Report(new ReconciliationProgress(
                    ReconciliationRunStatus.CompanyApplied,
                    $"Applying {prepared.ConstraintPackage.Steps.Count} indexes and constraints…"));
                var audit = await new SchemaRepairExecutor().ExecuteAsync(
                    connection,
                    prepared.ConstraintPackage,
                    journal.ConstraintAudit,
                    cancellationToken);
                journal = journal with
                {
                    ConstraintAudit = audit,
                    Status = audit.Succeeded
                        ? ReconciliationRunStatus.ConstraintsApplied
                        : ReconciliationRunStatus.Failed,
                    LatestSchemaFingerprint = await CaptureFingerprintAsync(
                        connection,
                        prepared.Analysis.Schemas,
                        cancellationToken),
                    Error = audit.Succeeded
                        ? null
                        : audit.Steps.LastOrDefault(x => !x.Succeeded)?.Error,
                    UpdatedAtUtc = DateTimeOffset.UtcNow
                };
                await journalStore.SaveAsync(journalPath, journal, cancellationToken);
                if (!audit.Succeeded)
                {
                    return journal;
                }
            }

            progress?.Report(new ReconciliationProgress(
                ReconciliationRunStatus.ConstraintsApplied,
                "Verifying the reconciled schema…"));
            // No check guards this step, so verification runs again on every call that gets this
            // far, including resumed runs.
            var verification = await new SchemaPostExecutionVerifier().VerifyAsync(
                connection,
                prepared.Analysis.Canonical,
                prepared.Analysis.Policy,
                prepared.Analysis.Schemas,
                cancellationToken);
            journal = journal with
            {
                Verification = verification,
                Status = verification.Passed
                    ? ReconciliationRunStatus.Verified
                    : ReconciliationRunStatus.Failed,
                LatestSchemaFingerprint = await CaptureFingerprintAsync(
                    connection,
                    prepared.Analysis.Schemas,
                    cancellationToken),
                Error = verification.Passed
                    ? null
                    : "Post-execution schema verification failed.",
                UpdatedAtUtc = DateTimeOffset.UtcNow
            };
            await journalStore.SaveAsync(journalPath, journal, cancellationToken);
            if (!verification.Passed)
            {
                return journal;
            }

            // The baseline is only reached after verification has passed on this call.
            if (journal.BaselineAudit?.Succeeded != true)
            {
                progress?.Report(new ReconciliationProgress(
                    ReconciliationRunStatus.Verified,
                    "Baselining migration history…"));
                var audit = await ExecuteBaselineAsync(
                    connection,
                    prepared.Analysis.Canonical,
                    verification,
                    cancellationToken);
                journal = journal with
                {
                    BaselineAudit = audit,
                    Status = audit.Succeeded
                        ? ReconciliationRunStatus.Completed
                        : ReconciliationRunStatus.Failed,
                    LatestSchemaFingerprint = await CaptureFingerprintAsync(
                        connection,
                        prepared.Analysis.Schemas,
                        cancellationToken),
                    Error = audit.Error,
                    UpdatedAtUtc = DateTimeOffset.UtcNow
                };
                await journalStore.SaveAsync(journalPath, journal, cancellationToken);
            }

            // The final message says completed only when the journal status is Completed, which
            // only a successful baseline sets.
            progress?.Report(new ReconciliationProgress(
                journal.Status,
                journal.Status == ReconciliationRunStatus.Completed
                    ? "Reconciliation completed."
                    : "Reconciliation stopped before completion."));
            return journal;
        }
        catch (Exception exception)
        {
            // Only Status, Error and the timestamp change, so the audits from phases that finished
            // stay in the journal.
            journal = journal with
            {
                Status = ReconciliationRunStatus.Failed,
                Error = exception.Message,
                UpdatedAtUtc = DateTimeOffset.UtcNow
            };
            // Saves with CancellationToken.None so the failure is still written when the exception
            // came from cancellation.
            await journalStore.SaveAsync(journalPath, journal, CancellationToken.None);
            return journal;
        }
    }

    /// <summary>
    /// The preparation fingerprint is passed twice, so a new journal's checkpoint matches the
    /// schema PrepareAsync saw. The six nulls leave every audit, the verification and the error
    /// empty.
    /// </summary>
    private static ReconciliationRunJournal NewJournal(
        PreparedReconciliation prepared) => new(
        prepared.Analysis.RunId,
        prepared.Analysis.TargetDatabase,
        ReconciliationRunStatus.Ready,
        prepared.PreparedFromSchemaFingerprint,
        prepared.PreparedFromSchemaFingerprint,
        prepared.StructuralPackage.Sha256,
        prepared.ConstraintPackage.Sha256,
        prepared.Company.Id,
        prepared.Company.CompanyName,
        null,
        null,
        null,
        null,
        null,
        null,
        DateTimeOffset.UtcNow);

    /// <summary>
    /// Ties a loaded journal to this prepared run by run id, target database, both package hashes
    /// and company id. Any mismatch throws, e.g. a journal saved for company 7 cannot be resumed
    /// with company 8.
    /// </summary>
    private static void ValidateJournal(
        PreparedReconciliation prepared,
        ReconciliationRunJournal journal)
    {
        if (journal.RunId != prepared.Analysis.RunId
            || !journal.TargetDatabase.Equals(
                prepared.Analysis.TargetDatabase,
                StringComparison.OrdinalIgnoreCase)
            || !journal.StructuralPackageSha256.Equals(
                prepared.StructuralPackage.Sha256,
                StringComparison.OrdinalIgnoreCase)
            || !journal.ConstraintPackageSha256.Equals(
                prepared.ConstraintPackage.Sha256,
                StringComparison.OrdinalIgnoreCase)
            || journal.CompanyId != prepared.Company.Id)
        {
            throw new InvalidDataException(
                "The saved journal does not belong to this prepared reconciliation.");
        }
    }

    /// <summary>
    /// Blocks a resume when the schema changed outside the run. A completed journal skips the check
    /// because it returns before inspecting the database.
    /// </summary>
    private static async Task EnsureCheckpointMatchesAsync(
        DbConnection connection,
        PreparedReconciliation prepared,
        ReconciliationRunJournal journal,
        CancellationToken cancellationToken)
    {
        if (journal.Status == ReconciliationRunStatus.Completed)
        {
            return;
        }

        var current = await CaptureFingerprintAsync(
            connection,
            prepared.Analysis.Schemas,
            cancellationToken);
        if (!current.Equals(
            journal.LatestSchemaFingerprint,
            StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidOperationException(
                "The target schema changed outside this reconciliation run. Resume is blocked.");
        }
    }

    /// <summary>
    /// Each call runs a full schema inspection, so every journal save costs one inspection.
    /// </summary>
    private static async Task<string> CaptureFingerprintAsync(
        DbConnection connection,
        IEnumerable<string> schemas,
        CancellationToken cancellationToken) => SchemaFingerprint.Compute(
            await new SqlServerSchemaInspector().InspectAsync(
                connection,
                schemas,
                cancellationToken));

    /// <summary>
    /// Returns a failed audit instead of throwing, whether the error comes from generating the SQL,
    /// from running it or from committing. The audit always lists the canonical applied migrations.
    /// </summary>
    private static async Task<MigrationBaselineAudit> ExecuteBaselineAsync(
        DbConnection connection,
        SchemaSnapshot canonical,
        SchemaPostExecutionReport verification,
        CancellationToken cancellationToken)
    {
        var started = DateTimeOffset.UtcNow;
        try
        {
            var sql = new MigrationBaselineGenerator().Generate(
                canonical,
                verification);
            // The SQL is generated before the transaction opens, so a generation error never needs
            // a rollback.
            await using var transaction = await connection.BeginTransactionAsync(
                cancellationToken);
            try
            {
                await using var command = connection.CreateCommand();
                command.Transaction = transaction;
                command.CommandText = sql;
                // The value is in seconds, so the baseline script may run for up to two minutes.
                command.CommandTimeout = 120;
                await command.ExecuteNonQueryAsync(cancellationToken);
                await transaction.CommitAsync(cancellationToken);
            }
            catch
            {
                // Rollback uses CancellationToken.None so a cancelled call still rolls back. A
                // rollback error is swallowed so the bare throw keeps the original exception,
                // which the outer catch turns into the failed audit.
                try
                {
                    await transaction.RollbackAsync(CancellationToken.None);
                }
                catch
                {
                    // Preserve the original exception below.
                }

                throw;
            }

            return new MigrationBaselineAudit(
                started,
                DateTimeOffset.UtcNow,
                true,
                canonical.AppliedMigrations);
        }
        catch (Exception exception)
        {
            return new MigrationBaselineAudit(
                started,
                DateTimeOffset.UtcNow,
                false,
                canonical.AppliedMigrations,
                exception.Message);
        }
    }
}
