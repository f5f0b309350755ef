/*
 * Immutable records describing a captured database schema: its tables, with columns, primary-key
 * column names, foreign keys and indexes.
 */
namespace Fensatix.Schema;

public sealed record SchemaSnapshot(
    string DatabaseName,
    DateTimeOffset CapturedAtUtc,
    IReadOnlyList<TableDefinition> Tables,
    IReadOnlyList<string> AppliedMigrations);

public sealed record TableDefinition(
    string Schema,
    string Name,
    IReadOnlyList<ColumnDefinition> Columns,
    IReadOnlyList<string> PrimaryKeyColumns,
    IReadOnlyList<ForeignKeyDefinition> ForeignKeys,
    IReadOnlyList<IndexDefinition> Indexes)
{
    /// <summary>
    /// The repair generator matches and splits names in this schema.name form.
    /// </summary>
    public string QualifiedName => Schema + "." + Name;
}
