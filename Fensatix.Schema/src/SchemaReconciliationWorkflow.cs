/*
 * Records that carry a schema reconciliation run: progress updates, the analysis of canonical
 * against actual schema, and the approved repair inputs prepared from that analysis.
 */
using System.Security.Cryptography;

namespace Fensatix.Schema;

/// <summary>
/// Pairs a run status with a message describing that step.
/// </summary>
public sealed record ReconciliationProgress(
	ReconciliationRunStatus Status,
	string Message
);

/// <summary>
/// Keeps both snapshots alongside the actual schema's fingerprint, comparison, validation and
/// repair plan under one run identifier.
/// </summary>
public sealed record ReconciliationAnalysis(
	Guid RunId,
	DateTimeOffset AnalyzedAtUtc,
	string? TargetDatabase,
	IReadOnlyList<string> Schemas,
	SchemaSnapshot Canonical,
	SchemaSnapshot Actual,
	string ActualSchemaFingerprint,
	SchemaComparisonPolicy Policy,
	SchemaComparisonReport Comparison,
	SchemaDataValidationReport Validation,
	SchemaRepairPlan Plan,
	ReconciliationRunStatus Status
);

/// <summary>
/// Approved repair inputs bound to the exact schema that was analyzed.
/// </summary>
public sealed record PreparedReconciliation(
	ReconciliationAnalysis Analysis,
	CompanyBootstrapInput Company,
	CompanyBootstrapAssessment CompanyAssessment,
	GeneratedRepairPackage StructuralPackage,
	CompanyBootstrapCommand CompanyCommand,
	GeneratedRepairPackage ConstraintPackage,
	string PreparedFromSchemaFingerprint
);
