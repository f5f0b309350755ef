/*
 * Declares the difference kinds, the severities and the record the comparer emits; the optional
 * query gives the count check for DataCheck entries.
 */
namespace Fensatix.Schema;

public enum SchemaDifferenceSeverity { Safe, DataCheck, Blocking, Review }
public enum SchemaDifferenceKind
{
    MissingSchema, MissingTable, UnexpectedTable, MissingColumn, UnexpectedColumn, IncompatibleColumn,
    PrimaryKeyMismatch, MissingForeignKey, MissingIndex, ReplaceTable
}

public sealed record SchemaDifference(
    SchemaDifferenceKind Kind,
    SchemaDifferenceSeverity Severity,
    string ObjectName,
    string Message,
    string? DataCheckQuery = null);
