/*
 * Immutable description of a foreign key, its column mapping and referential actions.
 */
namespace Fensatix.Schema;
public sealed record ForeignKeyDefinition(
    string Name, IReadOnlyList<string> Columns, string ReferencedSchema, string ReferencedTable,
    IReadOnlyList<string> ReferencedColumns, string DeleteAction, string UpdateAction);
