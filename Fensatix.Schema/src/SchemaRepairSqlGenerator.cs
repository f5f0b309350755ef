/*
 * Turns a ready schema repair plan into one ordered SQL Server script with hashes. GenerateAsync
 * walks the plan's actions in order and asks GenerateActionSqlAsync for each action's SQL. That
 * SQL is either read from a repair asset file under a given root or built from the canonical
 * snapshot's table, column, foreign-key and index definitions. Non-blank results become numbered
 * steps, each with a SHA-256 hash of its trimmed text. The steps are joined with GO separators
 * into a script, which is hashed as a whole. Each built statement is wrapped in an IF test against
 * the catalog.
 */
using System.Security.Cryptography;
using System.Text;

namespace Fensatix.Schema;

public sealed class SchemaRepairSqlGenerator
{
    public async Task<GeneratedRepairPackage> GenerateAsync(
        SchemaSnapshot canonical,
        SchemaRepairPlan plan,
        string repairAssetRoot,
        CancellationToken cancellationToken = default)
    {
        // The plan must report Ready; otherwise nothing is generated and the caller gets an
        // exception.
        if (!plan.Ready)
        {
            throw new InvalidOperationException("Repair SQL cannot be generated while the plan has blocked actions.");
        }

        var steps = new List<GeneratedRepairStep>();
        // The sequence grows only when a step is kept, so numbering stays contiguous: actions A
        // (blank SQL), B and C give steps 1 and 2.
        var sequence = 0;

        foreach (var action in plan.Actions)
        {
            var sql = await GenerateActionSqlAsync(canonical, action, repairAssetRoot, cancellationToken);
            // Blank output, such as an empty asset file, produces no step.
            if (!string.IsNullOrWhiteSpace(sql))
            {
                // The hash is taken over the trimmed text, so surrounding whitespace in an asset
                // does not change it.
                steps.Add(new GeneratedRepairStep(
                    ++sequence,
                    action.ObjectName,
                    action.Operation,
                    action.PreconditionQuery,
                    sql.Trim(),
                    Hash(sql.Trim())));
            }
        }

        // GO is a batch separator for sqlcmd and SSMS, not T-SQL, so each step runs as its own
        // batch; a header reads like "-- Step 1: AddColumn dbo.Orders.Note".
        var script = string.Join(
            Environment.NewLine + "GO" + Environment.NewLine + Environment.NewLine,
            steps.Select(step => $"-- Step {step.Sequence}: {step.Operation} {step.ObjectName}{Environment.NewLine}{step.Sql}"));

        // The package hash covers only the script text, not the timestamp or target name.
        return new GeneratedRepairPackage(
            plan.TargetDatabase,
            DateTimeOffset.UtcNow,
            steps,
            script,
            Hash(script));
    }

    /// <summary>
    /// Checks run in this order: Preserve first, then an explicit asset, then a built statement
    /// chosen by operation.
    /// </summary>
    private static async Task<string> GenerateActionSqlAsync(
        SchemaSnapshot canonical,
        SchemaRepairAction action,
        string assetRoot,
        CancellationToken cancellationToken)
    {
        if (action.Operation == SchemaRepairOperation.Preserve)
        {
            // This returns only a SQL comment, which is non-blank, so a Preserve action still
            // becomes a numbered step.
            return $"-- PRESERVE: {action.Description}";
        }

        // An asset takes precedence over built SQL, which is the only way AddPrimaryKey can
        // succeed.
        if (action.RepairAsset is not null)
        {
            // Asset paths use forward slashes; a leading "Data/Schema/" is stripped so that
            // "Data/Schema/Repairs/x.sql" resolves as "Repairs/x.sql" under the root.
            var assetPath = action.RepairAsset.Replace('/', Path.DirectorySeparatorChar);
            var prefix = $"Data{Path.DirectorySeparatorChar}Schema{Path.DirectorySeparatorChar}";
            if (assetPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                assetPath = assetPath[prefix.Length..];
            }

            // Both paths are resolved in full so that ".." segments are collapsed before
            // comparing.
            var fullAssetRoot = Path.GetFullPath(assetRoot);
            var fullPath = Path.GetFullPath(Path.Combine(assetRoot, assetPath));
            // Appending the separator stops a sibling folder such as "assets2" from matching a
            // root named "assets".
            if (!fullPath.StartsWith(
                    fullAssetRoot + Path.DirectorySeparatorChar,
                    StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Repair asset escapes the configured root: " + action.RepairAsset);
            }

            return await File.ReadAllTextAsync(fullPath, cancellationToken);
        }

        return action.Operation switch
        {
            SchemaRepairOperation.CreateTable => CreateTableSql(FindTable(canonical, action.ObjectName)),
            SchemaRepairOperation.AddColumn => AddColumnSql(canonical, action.ObjectName),
            SchemaRepairOperation.AlterColumn => AlterColumnSql(canonical, action.ObjectName),
            SchemaRepairOperation.AddForeignKey => AddForeignKeySql(canonical, action.ObjectName),
            SchemaRepairOperation.AddIndex => AddIndexSql(canonical, action.ObjectName),
            SchemaRepairOperation.AddPrimaryKey => throw new NotSupportedException("Primary-key replacement requires an explicit repair asset."),
            _ => throw new NotSupportedException($"No SQL generator exists for {action.Operation}.")
        };
    }

    /// <summary>
    /// Columns are rendered in declared order, and the primary-key clause, when there is one,
    /// becomes the last list entry.
    /// </summary>
    private static string CreateTableSql(TableDefinition table)
    {
        var columns = table.Columns.Select(RenderColumn).ToList();
        if (table.PrimaryKeyColumns.Count > 0)
        {
            columns.Add("PRIMARY KEY (" + string.Join(", ", table.PrimaryKeyColumns.Select(Quote)) + ")");
        }

        // OBJECT_ID with type N'U' looks for a user table. Literal escapes the name inside the
        // N'...' string, while QuoteQualified brackets it as an identifier.
        return $"IF OBJECT_ID(N'{Literal(table.QualifiedName)}', N'U') IS NULL{Environment.NewLine}"
            + $"BEGIN{Environment.NewLine}"
            + $"    CREATE TABLE {QuoteQualified(table.QualifiedName)}{Environment.NewLine}"
            + $"    ({Environment.NewLine}"
            + $"        {string.Join("," + Environment.NewLine + "        ", columns)}{Environment.NewLine}"
            + $"    );{Environment.NewLine}"
            + "END;";
    }

    private static string AddColumnSql(SchemaSnapshot canonical, string objectName)
    {
        var (table, column) = FindColumn(canonical, objectName);
        // COL_LENGTH returns NULL when the column or the table is absent, so the ADD runs only
        // then.
        return $"IF COL_LENGTH(N'{Literal(table.QualifiedName)}', N'{Literal(column.Name)}') IS NULL{Environment.NewLine}"
            + $"BEGIN{Environment.NewLine}"
            + $"    ALTER TABLE {QuoteQualified(table.QualifiedName)} ADD {RenderColumn(column)};{Environment.NewLine}"
            + "END;";
    }

    /// <summary>
    /// SQL Server will not alter a column that an index uses. So indexes that reference the column
    /// as a key or included column, other than unique constraints, are dropped first and recreated
    /// from the canonical definitions afterwards.
    /// </summary>
    private static string AlterColumnSql(SchemaSnapshot canonical, string objectName)
    {
        var (table, column) = FindColumn(canonical, objectName);
        var dependentIndexes = table.Indexes
            .Where(index => !index.IsUniqueConstraint
                && (index.KeyColumns.Contains(column.Name, StringComparer.OrdinalIgnoreCase)
                    || index.IncludedColumns.Contains(column.Name, StringComparer.OrdinalIgnoreCase)))
            .ToArray();
        var dropIndexes = string.Join(Environment.NewLine, dependentIndexes.Select(index =>
            $"IF EXISTS (SELECT 1 FROM sys.indexes WHERE object_id = OBJECT_ID(N'{Literal(table.QualifiedName)}') AND name = N'{Literal(index.Name)}'){Environment.NewLine}"
            + $"    DROP INDEX {Quote(index.Name)} ON {QuoteQualified(table.QualifiedName)};"));
        var recreateIndexes = string.Join(
            Environment.NewLine + Environment.NewLine,
            dependentIndexes.Select(index => RenderCreateIndexSql(table, index)));

        // The output order is drops, then the alter, then the recreates, separated by blank lines;
        // empty parts are omitted.
        return (dropIndexes.Length == 0 ? string.Empty : dropIndexes + Environment.NewLine + Environment.NewLine)
            + $"IF COL_LENGTH(N'{Literal(table.QualifiedName)}', N'{Literal(column.Name)}') IS NOT NULL{Environment.NewLine}"
            + $"BEGIN{Environment.NewLine}"
            + $"    ALTER TABLE {QuoteQualified(table.QualifiedName)} ALTER COLUMN {Quote(column.Name)} {RenderType(column)} {(column.IsNullable ? "NULL" : "NOT NULL")};{Environment.NewLine}"
            + "END;"
            + (recreateIndexes.Length == 0 ? string.Empty : Environment.NewLine + Environment.NewLine + recreateIndexes);
    }

    private static string AddForeignKeySql(SchemaSnapshot canonical, string objectName)
    {
        var (table, name) = SplitChildObject(canonical, objectName);
        // Single throws if no foreign key, or more than one, has this name case-insensitively.
        var foreignKey = table.ForeignKeys.Single(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        // WITH CHECK makes the server validate existing rows when the constraint is added.
        return $"IF NOT EXISTS (SELECT 1 FROM sys.foreign_keys WHERE parent_object_id = OBJECT_ID(N'{Literal(table.QualifiedName)}') AND name = N'{Literal(foreignKey.Name)}'){Environment.NewLine}"
            + $"BEGIN{Environment.NewLine}"
            + $"    ALTER TABLE {QuoteQualified(table.QualifiedName)} WITH CHECK ADD CONSTRAINT {Quote(foreignKey.Name)} FOREIGN KEY ({string.Join(", ", foreignKey.Columns.Select(Quote))}) REFERENCES {QuoteQualified(foreignKey.ReferencedSchema + "." + foreignKey.ReferencedTable)} ({string.Join(", ", foreignKey.ReferencedColumns.Select(Quote))});{Environment.NewLine}"
            + "END;";
    }

    private static string AddIndexSql(SchemaSnapshot canonical, string objectName)
    {
        var (table, name) = SplitChildObject(canonical, objectName);
        var index = table.Indexes.Single(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        return RenderCreateIndexSql(table, index);
    }

    /// <summary>
    /// Shared by AddIndexSql and by the recreate phase of AlterColumnSql, so both emit identical
    /// index definitions.
    /// </summary>
    private static string RenderCreateIndexSql(TableDefinition table, IndexDefinition index)
    {
        // INCLUDE is emitted only when there are included columns; the filter text is appended as
        // written.
        var include = index.IncludedColumns.Count == 0 ? string.Empty
            : " INCLUDE (" + string.Join(", ", index.IncludedColumns.Select(Quote)) + ")";
        var filter = string.IsNullOrWhiteSpace(index.FilterDefinition) ? string.Empty
            : " WHERE " + index.FilterDefinition;
        return $"IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE object_id = OBJECT_ID(N'{Literal(table.QualifiedName)}') AND name = N'{Literal(index.Name)}'){Environment.NewLine}"
            + $"BEGIN{Environment.NewLine}"
            + $"    CREATE {(index.IsUnique ? "UNIQUE " : string.Empty)}INDEX {Quote(index.Name)} ON {QuoteQualified(table.QualifiedName)} ({string.Join(", ", index.KeyColumns.Select(Quote))}){include}{filter};{Environment.NewLine}"
            + "END;";
    }

    /// <summary>
    /// Example: column Total, decimal, precision null, scale 2, not nullable renders as "[Total]
    /// decimal(18,2) NOT NULL". Identity is always seed 1, increment 1.
    /// </summary>
    private static string RenderColumn(ColumnDefinition column)
    {
        var identity = column.IsIdentity ? " IDENTITY(1,1)" : string.Empty;
        var nullability = column.IsNullable ? " NULL" : " NOT NULL";
        var defaultValue = column.DefaultDefinition is null ? string.Empty : " DEFAULT " + column.DefaultDefinition;
        return $"{Quote(column.Name)} {RenderType(column)}{identity}{nullability}{defaultValue}";
    }

    private static string RenderType(ColumnDefinition column)
    {
        var type = column.DataType;
        if (type.Equals("decimal", StringComparison.OrdinalIgnoreCase)
            || type.Equals("numeric", StringComparison.OrdinalIgnoreCase))
        {
            // A missing precision falls back to 18 and a missing scale to 0, so decimal with
            // neither gives decimal(18,0).
            return $"{type}({column.Precision ?? (byte)18},{column.Scale ?? 0})";
        }

        if (type is "varchar" or "nvarchar" or "char" or "nchar" or "binary" or "varbinary")
        {
            // A maximum length of -1 renders as max, so nvarchar with -1 gives nvarchar(max).
            return $"{type}({(column.MaximumLength == -1 ? "max" : column.MaximumLength)})";
        }

        if (type is "datetime2" or "datetimeoffset" or "time")
        {
            return $"{type}({column.Scale})";
        }

        // Any other type is emitted by name alone, with no size.
        return type;
    }

    private static TableDefinition FindTable(SchemaSnapshot canonical, string qualifiedName)
    {
        // Single throws if no table, or more than one, has this qualified name.
        return canonical.Tables.Single(x => x.QualifiedName.Equals(qualifiedName, StringComparison.OrdinalIgnoreCase));
    }

    private static (TableDefinition Table, ColumnDefinition Column) FindColumn(SchemaSnapshot canonical, string objectName)
    {
        // The object name is "schema.table.column". The longest table name followed by a dot wins,
        // and First throws when none match; "dbo.Orders.Status" yields table dbo.Orders and column
        // Status.
        var table = canonical.Tables
            .Where(x => objectName.StartsWith(x.QualifiedName + ".", StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(x => x.QualifiedName.Length)
            .First();
        var columnName = objectName[(table.QualifiedName.Length + 1)..];
        return (table, table.Columns.Single(x => x.Name.Equals(columnName, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>
    /// This follows the same prefix rule as FindColumn, but returns the remainder as the name of a
    /// foreign key or index.
    /// </summary>
    private static (TableDefinition Table, string Name) SplitChildObject(SchemaSnapshot canonical, string objectName)
    {
        var table = canonical.Tables
            .Where(x => objectName.StartsWith(x.QualifiedName + ".", StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(x => x.QualifiedName.Length)
            .First();
        return (table, objectName[(table.QualifiedName.Length + 1)..]);
    }

    /// <summary>
    /// A closing bracket is doubled, so "a]b" becomes "[a]]b]".
    /// </summary>
    private static string Quote(string identifier) => "[" + identifier.Replace("]", "]]") + "]";
    /// <summary>
    /// The name is split at every dot, so "dbo.Orders" becomes "[dbo].[Orders]".
    /// </summary>
    private static string QuoteQualified(string name) => string.Join(".", name.Split('.').Select(Quote));
    /// <summary>
    /// Single quotes are doubled so the value can sit inside an N'...' literal.
    /// </summary>
    private static string Literal(string value) => value.Replace("'", "''");
    /// <summary>
    /// The result is lowercase hex of a SHA-256 hash over UTF-8 bytes, 64 characters long.
    /// </summary>
    private static string Hash(string value) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value))).ToLowerInvariant();
}
