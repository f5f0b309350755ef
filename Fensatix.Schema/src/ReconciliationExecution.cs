/*
 * Holds immutable records for a schema reconciliation run; the journal nests the baseline audit
 * beside the other audits and the verification report.
 */
namespace Fensatix.Schema;

/// <summary>
/// Error defaults to null, and record equality compares Migrations by list reference, not by its
/// contents.
/// </summary>
public sealed record MigrationBaselineAudit(
    DateTimeOffset StartedAtUtc,
    DateTimeOffset FinishedAtUtc,
    bool Succeeded,
    IReadOnlyList<string> Migrations,
    string Error = null);

/// <summary>
/// Keeps the initial and latest schema fingerprints side by side in one value.
/// </summary>
public sealed record ReconciliationRunJournal(
    Guid RunId,
    string TargetDatabase,
    ReconciliationRunStatus Status,
    string InitialSchemaFingerprint,
    string LatestSchemaFingerprint,
    string StructuralPackageSha256,
    string ConstraintPackageSha256,
    int CompanyId,
    string CompanyName,
    SchemaRepairExecutionAudit StructuralAudit,
    CompanyBootstrapExecutionAudit CompanyAudit,
    SchemaRepairExecutionAudit ConstraintAudit,
    SchemaPostExecutionReport Verification,
    MigrationBaselineAudit BaselineAudit,
    string Error,
    DateTimeOffset UpdatedAtUtc);
