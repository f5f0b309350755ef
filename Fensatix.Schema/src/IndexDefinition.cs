/*
 * Immutable description of a table index, its key, included columns and filter.
 */
namespace Fensatix.Schema;
public sealed record IndexDefinition(
    string Name, bool IsUnique, bool IsUniqueConstraint, IReadOnlyList<string> KeyColumns,
    IReadOnlyList<string> IncludedColumns, string? FilterDefinition);
