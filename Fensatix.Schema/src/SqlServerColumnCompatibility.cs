/*
 * Judges whether an existing SQL Server column (actual, the source) can be converted to a target
 * definition (expected), and how risky that is. Compare handles identity and nullability and
 * delegates type rules to CompareType. Both add reason text and SQL predicates to shared lists and
 * raise a shared severity by ref. The predicates are then ORed into one row-counting query.
 */
namespace Fensatix.Schema;
internal static class SqlServerColumnCompatibility
{
    /// <summary>
    /// Ranks order the integer types by range, so an expected rank lower than the actual rank means
    /// some values may not fit.
    /// </summary>
    private static readonly Dictionary<string, int> IntegerRanks = new(StringComparer.OrdinalIgnoreCase)
    { ["tinyint"] = 1, ["smallint"] = 2, ["int"] = 3, ["bigint"] = 4 };
    private static readonly HashSet<string> DecimalTypes = new(StringComparer.OrdinalIgnoreCase) { "decimal", "numeric" };
    /// <summary>
    /// nchar and nvarchar are told apart from char and varchar by their leading n in CompareType.
    /// </summary>
    private static readonly HashSet<string> StringTypes = new(StringComparer.OrdinalIgnoreCase)
    { "char", "varchar", "nchar", "nvarchar" };

    /// <summary>
    /// Returns the severity, the reasons and a query counting rows that would fail, or a null query
    /// when no data check is needed; severity starts at Safe and is only raised.
    /// </summary>
    public static ColumnCompatibility Compare(string qualifiedTable, ColumnDefinition expected, ColumnDefinition actual)
    {
        var reasons = new List<string>();
        var checks = new List<string>();
        var severity = SchemaDifferenceSeverity.Safe;
        // An identity mismatch returns Blocking at once, so type and nullability are not examined
        // and no check query is built.
        if (expected.IsIdentity != actual.IsIdentity)
            return new(SchemaDifferenceSeverity.Blocking, ["identity expected " + expected.IsIdentity + ", found " + actual.IsIdentity], null);
        CompareType(qualifiedTable, expected, actual, reasons, checks, ref severity);
        // Tightening nullability counts rows that currently hold NULL in the column, since those
        // rows would violate the target.
        if (!expected.IsNullable && actual.IsNullable) { reasons.Add("target is non-nullable but source is nullable"); checks.Add(Quote(expected.Name) + " IS NULL"); Promote(ref severity, SchemaDifferenceSeverity.DataCheck); }
        return new(severity, reasons, BuildCheckQuery(qualifiedTable, checks));
    }

    private static void CompareType(string table, ColumnDefinition expected, ColumnDefinition actual, List<string> reasons, List<string> checks, ref SchemaDifferenceSeverity severity)
    {
        // For two integer types, widening or equal size needs nothing, while narrowing, e.g.
        // bigint to int, counts non-null values that TRY_CONVERT to int cannot hold. The return
        // keeps the later general rules from applying.
        if (IntegerRanks.TryGetValue(expected.DataType, out var expectedRank) && IntegerRanks.TryGetValue(actual.DataType, out var actualRank))
        {
            if (expectedRank < actualRank) { reasons.Add("integer range narrows from " + actual.DataType + " to " + expected.DataType); checks.Add($"TRY_CONVERT({RenderType(expected)}, {Quote(expected.Name)}) IS NULL AND {Quote(expected.Name)} IS NOT NULL"); Promote(ref severity, SchemaDifferenceSeverity.DataCheck); }
            return;
        }
        if (DecimalTypes.Contains(expected.DataType) && DecimalTypes.Contains(actual.DataType))
        {
            // Missing precision and scale default to 18 and 0. Example: target decimal(10,2) has 8
            // integer digits and source decimal(12,4) also has 8, but scale 4 > 2 narrows, so
            // values that fail conversion or change when rounded to the target are counted.
            var expectedIntegerDigits = (expected.Precision ?? (byte)18) - (expected.Scale ?? 0);
            var actualIntegerDigits = (actual.Precision ?? (byte)18) - (actual.Scale ?? 0);
            if (expectedIntegerDigits < actualIntegerDigits || (expected.Scale ?? 0) < (actual.Scale ?? 0))
            {
                reasons.Add($"decimal capacity narrows from ({actual.Precision},{actual.Scale}) to ({expected.Precision},{expected.Scale})");
                checks.Add($"(TRY_CONVERT({RenderType(expected)}, {Quote(expected.Name)}) IS NULL OR {Quote(expected.Name)} <> TRY_CONVERT({RenderType(expected)}, {Quote(expected.Name)})) " +
                    $"AND {Quote(expected.Name)} IS NOT NULL");
                Promote(ref severity, SchemaDifferenceSeverity.DataCheck);
            }
            return;
        }
        if (StringTypes.Contains(expected.DataType) && StringTypes.Contains(actual.DataType))
        {
            var expectedNational = expected.DataType.StartsWith("n", StringComparison.OrdinalIgnoreCase);
            var actualNational = actual.DataType.StartsWith("n", StringComparison.OrdinalIgnoreCase);
            // A missing or -1 length means max; a max target never narrows, while a max source
            // narrows any bounded target.
            var expectedMax = expected.MaximumLength ?? -1;
            var actualMax = actual.MaximumLength ?? -1;
            var lengthNarrows = expectedMax != -1 && (actualMax == -1 || actualMax > expectedMax);
            // Going from nchar/nvarchar to char/varchar can lose characters, which the check finds
            // by round-tripping through varchar(max) and comparing with the original.
            var nationalLosesValue = actualNational && !expectedNational;
            if (lengthNarrows || nationalLosesValue)
            {
                reasons.Add($"string conversion from {RenderType(actual)} to {RenderType(expected)} requires validation");
                var predicates = new List<string>();
                // Example: source nvarchar(100) to target varchar(50) adds both predicates, joined
                // by OR inside one check.
                if (lengthNarrows) predicates.Add($"LEN({Quote(expected.Name)}) > {expectedMax}");
                if (nationalLosesValue)
                    predicates.Add($"CONVERT(nvarchar(max), CONVERT(varchar(max), {Quote(expected.Name)})) <> CONVERT(nvarchar(max), {Quote(expected.Name)})");
                checks.Add($"({string.Join(" OR ", predicates)}) AND {Quote(expected.Name)} IS NOT NULL");
                Promote(ref severity, SchemaDifferenceSeverity.DataCheck);
            }
            return;
        }
        // Other types match on name alone; length, precision and scale are not compared here.
        if (expected.DataType.Equals(actual.DataType, StringComparison.OrdinalIgnoreCase)) return;
        // Numeric pairs across families, such as float to decimal or money to int, are checked for
        // values that fail conversion or change value.
        if (IsNumeric(expected.DataType) && IsNumeric(actual.DataType))
        {
            reasons.Add($"numeric conversion from {RenderType(actual)} to {RenderType(expected)} requires validation");
            checks.Add($"(TRY_CONVERT({RenderType(expected)}, {Quote(expected.Name)}) IS NULL OR {Quote(expected.Name)} <> TRY_CONVERT({RenderType(expected)}, {Quote(expected.Name)})) " +
                $"AND {Quote(expected.Name)} IS NOT NULL");
            Promote(ref severity, SchemaDifferenceSeverity.DataCheck);
            return;
        }
        // Any other type change gets no check predicate and makes the result Blocking.
        reasons.Add("type expected " + expected.DataType + ", found " + actual.DataType);
        severity = SchemaDifferenceSeverity.Blocking;
    }

    private static bool IsNumeric(string type) =>
        IntegerRanks.ContainsKey(type) || DecimalTypes.Contains(type)
        || type.Equals("money", StringComparison.OrdinalIgnoreCase)
        || type.Equals("smallmoney", StringComparison.OrdinalIgnoreCase)
        || type.Equals("float", StringComparison.OrdinalIgnoreCase)
        || type.Equals("real", StringComparison.OrdinalIgnoreCase);
    /// <summary>
    /// Relies on the enum's numeric order, so a lower proposal never lowers a severity already
    /// raised.
    /// </summary>
    private static void Promote(ref SchemaDifferenceSeverity current, SchemaDifferenceSeverity proposed) { if (proposed > current) current = proposed; }
    /// <summary>
    /// Each predicate is wrapped in parentheses before ORing so its own AND/OR keeps its meaning;
    /// COUNT_BIG returns the number of failing rows.
    /// </summary>
    private static string? BuildCheckQuery(string table, IReadOnlyList<string> predicates) => predicates.Count == 0 ? null : $"SELECT COUNT_BIG(*) AS failing_rows FROM {QuoteQualified(table)} WHERE {string.Join(" OR ", predicates.Select(x => "(" + x + ")"))};";
    /// <summary>
    /// Decimal renders with defaulted precision and scale, e.g. decimal(18,0); a string length of
    /// -1 renders as max, as in varchar(max).
    /// </summary>
    private static string RenderType(ColumnDefinition column) => DecimalTypes.Contains(column.DataType) ? $"{column.DataType}({column.Precision ?? (byte)18},{column.Scale ?? 0})" : StringTypes.Contains(column.DataType) ? $"{column.DataType}({(column.MaximumLength == -1 ? "max" : (object?)column.MaximumLength)})" : column.DataType;
    /// <summary>
    /// Brackets the identifier and doubles any closing bracket, so a name like a]b becomes [a]]b].
    /// </summary>
    private static string Quote(string identifier) => "[" + identifier.Replace("]", "]]") + "]";
    /// <summary>
    /// Splits on every dot and quotes each part, so dbo.Orders becomes [dbo].[Orders].
    /// </summary>
    private static string QuoteQualified(string qualifiedName) => string.Join(".", qualifiedName.Split('.').Select(Quote));
}
