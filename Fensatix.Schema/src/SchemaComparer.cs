/*
 * Compares an expected schema snapshot with an actual one, table by table, and returns a report of
 * classified differences. Compare matches tables by qualified name and hands each matched pair to
 * CompareTable. A differing table then either becomes a single replace entry, or its differences
 * go through the policy's backfill lookup. Several differences carry SQL Server count queries
 * built with bracket quoting, and the data validator treats a zero result from these as passing.
 */
using System.Linq;

namespace Fensatix.Schema;

public sealed class SchemaComparer
{
    /// <summary>
    /// Every name comparison here ignores case ordinally: tables, columns, and key and index column
    /// lists.
    /// </summary>
    private static readonly StringComparer Names = StringComparer.OrdinalIgnoreCase;
    public SchemaComparisonReport Compare(SchemaSnapshot expected, SchemaSnapshot actual, SchemaComparisonPolicy? policy = null)
    {
        ArgumentNullException.ThrowIfNull(expected);
        ArgumentNullException.ThrowIfNull(actual);
        // A null policy falls back to SchemaComparisonPolicy.None, so the replace and backfill
        // lookups below can always be called.
        policy ??= SchemaComparisonPolicy.None;
        var differences = new List<SchemaDifference>();
        // ToDictionary throws if a snapshot holds two tables whose qualified names differ only by
        // case; this applies to the expected snapshot below as well.
        var actualTables = actual.Tables.ToDictionary(x => x.QualifiedName, Names);

        foreach (var (qualifiedName, table) in expected.Tables.ToDictionary(x => x.QualifiedName, Names))
        {
            // A missing table is Safe, and none of its column, key or index checks run.
            if (!actualTables.TryGetValue(qualifiedName, out var built)) { differences.Add(new(SchemaDifferenceKind.MissingTable, SchemaDifferenceSeverity.Safe, qualifiedName, $"Table {qualifiedName} is missing.")); continue; }
            var tableDifferences = new List<SchemaDifference>(); CompareTable(table, built, tableDifferences);
            // A table the policy marks for replacement has all its differences collapsed into one
            // ReplaceTable entry. Its query adds the row count to the number of foreign keys
            // referencing the table, so it passes only when both are zero. Single quotes in the
            // name are doubled for the N'' literal.
            if (tableDifferences.Count > 0 && policy.ShouldReplaceIfEmpty(qualifiedName))
            {
                differences.Add(new(SchemaDifferenceKind.ReplaceTable, SchemaDifferenceSeverity.DataCheck, qualifiedName, $"Table {qualifiedName} differs and is configured for canonical replacement when empty and unreferenced.", $"SELECT (SELECT COUNT_BIG(*) FROM {QuoteQualified(qualifiedName)}) + (SELECT COUNT_BIG(*) FROM sys.foreign_keys WHERE referenced_object_id = OBJECT_ID(N'{qualifiedName.Replace("'", "''")}', N'U')) AS failing_rows;"));
                continue;
            }
            // Any other difference whose object name has an approved backfill becomes a DataCheck,
            // names the repair asset in its message and takes the backfill's query; the rest pass
            // through unchanged.
            differences.AddRange(tableDifferences.Select(difference => policy.FindBackfill(difference.ObjectName) is { } backfill
                ? difference with { Severity = SchemaDifferenceSeverity.DataCheck, Message = difference.Message + " Approved backfill asset: " + backfill.RepairAsset + ".", DataCheckQuery = backfill.DataCheckQuery }
                : difference));
        }

        // Tables found only in the actual snapshot are reported for Review and are kept.
        foreach (var table in actualTables.Keys.Except(expected.Tables.Select(x => x.QualifiedName), Names))
            differences.Add(new(SchemaDifferenceKind.UnexpectedTable, SchemaDifferenceSeverity.Review, table, $"Table {table} is not present in the canonical schema; it will be preserved."));

        return new(expected.DatabaseName, actual.DatabaseName, differences);
    }

    /// <summary>
    /// Brackets each dot-separated part and doubles any closing bracket, e.g. dbo.Order]s becomes
    /// [dbo].[Order]]s].
    /// </summary>
    private static string QuoteQualified(string qualifiedName) => string.Join(".", qualifiedName.Split('.').Select(part => "[" + part.Replace("]", "]]") + "]"));
    /// <summary>
    /// Appends this table's differences to the caller's list; column names that differ only by case
    /// throw in ToDictionary.
    /// </summary>
    private static void CompareTable(TableDefinition expected, TableDefinition actual, List<SchemaDifference> differences)
    {
        var expectedColumns = expected.Columns.ToDictionary(x => x.Name, Names);
        var actualColumns = actual.Columns.ToDictionary(x => x.Name, Names);
        foreach (var (columnName, expectedColumn) in expectedColumns)
        {
            var objectName = $"{expected.QualifiedName}.{columnName}";
            // A missing column is Safe when it is nullable, has a default or is an identity; a
            // column with none of these is Blocking.
            if (!actualColumns.TryGetValue(columnName, out var actualColumn)) { differences.Add(new(SchemaDifferenceKind.MissingColumn, expectedColumn.IsNullable || expectedColumn.DefaultDefinition is not null || expectedColumn.IsIdentity ? SchemaDifferenceSeverity.Safe : SchemaDifferenceSeverity.Blocking, objectName, $"Column {objectName} is missing.")); continue; }
            // SqlServerColumnCompatibility decides the column rules; a difference is recorded only
            // when it returns at least one reason, and it takes that result's severity and query.
            var compatibility = SqlServerColumnCompatibility.Compare(expected.QualifiedName, expectedColumn, actualColumn);
            if (compatibility.Reasons.Count > 0) differences.Add(new(SchemaDifferenceKind.IncompatibleColumn, compatibility.Severity, objectName, $"Column {objectName} differs: {string.Join(", ", compatibility.Reasons)}.", compatibility.DataCheckQuery));
        }
        foreach (var columnName in actualColumns.Keys.Except(expectedColumns.Keys, Names)) differences.Add(new(SchemaDifferenceKind.UnexpectedColumn, SchemaDifferenceSeverity.Safe, expected.QualifiedName + "." + columnName, $"Column {expected.QualifiedName}.{columnName} is not canonical; it will be preserved."));

        // Primary key columns are compared in order, so (A, B) against (B, A) is Blocking.
        if (!expected.PrimaryKeyColumns.SequenceEqual(actual.PrimaryKeyColumns, Names)) differences.Add(new(SchemaDifferenceKind.PrimaryKeyMismatch, SchemaDifferenceSeverity.Blocking, expected.QualifiedName, $"Primary key expected ({string.Join(", ", expected.PrimaryKeyColumns)}) but found ({string.Join(", ", actual.PrimaryKeyColumns)}).", null));

        // Foreign keys are matched by their columns and their referenced table and columns, not by
        // name.
        foreach (var foreignKey in expected.ForeignKeys)
            if (!actual.ForeignKeys.Any(candidate => SameForeignKey(foreignKey, candidate)))
            {
                // When every key column exists in the actual table, the orphan-row query can run
                // and the difference is a DataCheck; otherwise it is Safe and has no query.
                var columnsExist = foreignKey.Columns.All(actualColumns.ContainsKey);
                differences.Add(new(SchemaDifferenceKind.MissingForeignKey, columnsExist ? SchemaDifferenceSeverity.DataCheck : SchemaDifferenceSeverity.Safe, $"{expected.QualifiedName}.{foreignKey.Name}", $"Foreign key from ({string.Join(", ", foreignKey.Columns)}) to {foreignKey.ReferencedSchema}.{foreignKey.ReferencedTable} is missing.", columnsExist ? BuildForeignKeyCheck(expected, foreignKey) : null));
            }

        // Unique-constraint indexes are skipped; the others match on uniqueness, the order of key
        // and included columns, and the filter text, ignoring the index name.
        foreach (var index in expected.Indexes.Where(x => !x.IsUniqueConstraint))
            if (!actual.Indexes.Any(candidate => SameIndex(index, candidate)))
                differences.Add(new(SchemaDifferenceKind.MissingIndex, SchemaDifferenceSeverity.Safe, expected.QualifiedName + "." + index.Name, "Index on (" + string.Join(", ", index.KeyColumns) + ") is missing."));
    }

    private static bool SameForeignKey(ForeignKeyDefinition left, ForeignKeyDefinition right) =>
        left.Columns.SequenceEqual(right.Columns, Names) && Names.Equals(left.ReferencedSchema, right.ReferencedSchema)
        && Names.Equals(left.ReferencedTable, right.ReferencedTable) && left.ReferencedColumns.SequenceEqual(right.ReferencedColumns, Names);

    private static bool SameIndex(IndexDefinition left, IndexDefinition right) =>
        left.IsUnique == right.IsUnique && left.KeyColumns.SequenceEqual(right.KeyColumns, Names)
        && left.IncludedColumns.SequenceEqual(right.IncludedColumns, Names)
        && string.Equals(left.FilterDefinition, right.FilterDefinition, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Counts child rows whose key columns are all non-null but that have no parent. For FK (A, B)
    /// to (X, Y) it joins child.[A] = parent.[X] AND child.[B] = parent.[Y] and keeps rows where
    /// parent.[X] IS NULL after the left join.
    /// </summary>
    private static string BuildForeignKeyCheck(TableDefinition table, ForeignKeyDefinition foreignKey)
    {
        var columnJoin = foreignKey.Columns.Zip(foreignKey.ReferencedColumns, (column, referenced) => $"child.{Quote(column)} = parent.{Quote(referenced)}");
        var childNotNull = foreignKey.Columns.Select(column => $"child.{Quote(column)} IS NOT NULL");
        return $"SELECT COUNT_BIG(*) AS failing_rows FROM {QuoteQualified(table.QualifiedName)} child " +
               $"LEFT JOIN {QuoteQualified(foreignKey.ReferencedSchema + "." + foreignKey.ReferencedTable)} parent ON {string.Join(" AND ", columnJoin)} " +
               $"WHERE ({string.Join(" AND ", childNotNull)}) AND parent.{Quote(foreignKey.ReferencedColumns[0])} IS NULL;";
    }
    /// <summary>
    /// Same bracket quoting as QuoteQualified, for a single identifier.
    /// </summary>
    private static string Quote(string identifier) => "[" + identifier.Replace("]", "]]") + "]";
}
