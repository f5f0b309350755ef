/*
 * Immutable description of one table column: type, size, nullability, identity and default.
 */
namespace Fensatix.Schema;

public sealed record ColumnDefinition(string Name, string DataType, int? MaximumLength, byte? Precision, byte? Scale, bool IsNullable, bool IsIdentity, string? DefaultDefinition);
