/*
 * Holds the result of comparing an expected and an actual database schema, and the policy a
 * comparison consults for tables that may be replaced when empty and for column backfills.
 */
using System.Collections.Frozen;

namespace Fensatix.Schema;

public sealed record SchemaComparisonReport(
    string ExpectedDatabase,
    string ActualDatabase,
    IReadOnlyList<SchemaDifference> Differences)
{
    /// <summary>
    /// An empty Differences list counts as compatible.
    /// </summary>
    public bool IsCompatible => Differences.All(x => x.Severity == SchemaDifferenceSeverity.Safe);
}

public sealed class SchemaComparisonPolicy
{
    public static SchemaComparisonPolicy None { get; } = new();

    public IReadOnlyList<string> ReplaceIfEmptyTables { get; init; } = Array.Empty<string>();
    public bool RequiresCompanyBootstrap { get; init; }
    public IReadOnlyList<ColumnBackfillPolicy> ColumnBackfills { get; init; } = Array.Empty<ColumnBackfillPolicy>();

    public bool ShouldReplaceIfEmpty(string qualifiedTable) =>
        ReplaceIfEmptyTables.Contains(qualifiedTable, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Matching ignores case; if several entries share a name, the first wins, and null means no
    /// backfill applies.
    /// </summary>
    public ColumnBackfillPolicy? FindBackfill(string objectName) =>
        ColumnBackfills.FirstOrDefault(x => x.ObjectName.Equals(objectName, StringComparison.OrdinalIgnoreCase));
}

public sealed record ColumnBackfillPolicy(
    string ObjectName,
    string DataCheckQuery,
    string RepairAsset);
