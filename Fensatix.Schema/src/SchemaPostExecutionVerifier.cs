/*
 * Verifies a database after schema changes by inspecting the live schema, comparing it with the
 * canonical snapshot under the given policy, and then validating data. Validation runs last
 * because it takes the comparison as its input.
 */
using System.Data.Common;

namespace Fensatix.Schema;

/// <summary>
/// Passing tolerates only extra tables or columns; any other difference kind fails, whatever its
/// severity.
/// </summary>
public sealed record SchemaPostExecutionReport(string DatabaseName, DateTimeOffset VerifiedAtUtc, SchemaComparisonReport Comparison, SchemaDataValidationReport Validation)
{ public bool Passed => Comparison.Differences.All(x => x.Kind is SchemaDifferenceKind.UnexpectedTable or SchemaDifferenceKind.UnexpectedColumn) && Validation.Passed; }

public sealed class SchemaPostExecutionVerifier
{ public async Task<SchemaPostExecutionReport> VerifyAsync(DbConnection connection, SchemaSnapshot canonical, SchemaComparisonPolicy policy, IEnumerable<string>? schemas = null, CancellationToken cancellationToken = default)
{ var actual = await new SqlServerSchemaInspector().InspectAsync(connection, schemas, cancellationToken); var comparison = new SchemaComparer().Compare(canonical, actual, policy); var validation = await new SchemaDataValidator().ValidateAsync(connection, comparison, cancellationToken); return new(actual.DatabaseName, DateTimeOffset.UtcNow, comparison, validation); } }
