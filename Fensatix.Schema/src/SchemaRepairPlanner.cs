/*
 * Turns a schema comparison into a sorted repair plan. For each difference it decides whether the
 * action may run automatically. It uses a configured backfill asset in place of the mapped
 * operation when one exists. For a missing table it also queues the canonical table's indexes and
 * foreign keys. Actions are sorted by a fixed operation rank and then by name, and input
 * requirements for company ownership are attached.
 */
namespace Fensatix.Schema;

public sealed record GeneratedRepairStep(int Sequence, string ObjectName, SchemaRepairOperation Operation, string? PreconditionQuery, string Sql, string Sha256);
public sealed record GeneratedRepairPackage(string TargetDatabase, DateTimeOffset GeneratedAtUtc, IReadOnlyList<GeneratedRepairStep> Steps, string Sql, string Sha256);

public sealed class SchemaRepairPlanner
{
    public SchemaRepairPlan Create(SchemaSnapshot canonical, SchemaComparisonReport comparison, SchemaDataValidationReport validation, SchemaComparisonPolicy policy)
    {
        // Keys ignore case, so two checks whose names differ only by case make ToDictionary throw.
        var validations = validation.Checks.ToDictionary(x => x.ObjectName, StringComparer.OrdinalIgnoreCase);
        var actions = new List<SchemaRepairAction>();
        foreach (var difference in comparison.Differences)
        {
            // With no matching check, check stays null and a DataCheck difference cannot become
            // automatic.
            validations.TryGetValue(difference.ObjectName, out var check);
            // Safe is always automatic, and DataCheck only when its check passed. Every other
            // severity needs manual approval.
            var automatic = difference.Severity == SchemaDifferenceSeverity.Safe || (difference.Severity == SchemaDifferenceSeverity.DataCheck && check?.Passed == true);
            var backfill = policy.FindBackfill(difference.ObjectName);
            var operation = backfill is not null ? SchemaRepairOperation.RunRepairAsset : MapOperation(difference.Kind);
            // A backfill asset wins first. Otherwise ReplaceTable on "dbo.orders" yields
            // "Data/Schema/Repairs/replace-dbo-orders.sql", and other kinds get no script.
            var script = backfill?.RepairAsset ?? (difference.Kind == SchemaDifferenceKind.ReplaceTable ? $"Data/Schema/Repairs/replace-{difference.ObjectName.Replace('.', '-')}.sql" : null);
            actions.Add(new(OperationOrder(operation), difference.ObjectName, operation, automatic, difference.Message, difference.DataCheckQuery, script));
            // The index and foreign key actions queued here are always automatic, whatever the
            // table difference's severity.
            if (difference.Kind == SchemaDifferenceKind.MissingTable)
                AddNewTableDependencies(canonical, difference.ObjectName, actions);
        }

        // Company bootstrap yields one requirement and skips the per-column company_id
        // requirements entirely.
        var requirements = policy.RequiresCompanyBootstrap
            ? [new SchemaRepairInputRequirement("dbo.company", "Supply the company profile and exact company ID that will own all existing rows.", ["enter company information in the reconciliation application"])]
            : comparison.Differences.Where(x => x.Kind == SchemaDifferenceKind.MissingColumn && x.ObjectName.EndsWith(".company_id", StringComparison.OrdinalIgnoreCase) && policy.FindBackfill(x.ObjectName) is null)
                .Select(x => new SchemaRepairInputRequirement(x.ObjectName, $"Decide how existing rows in {ParentObject(x.ObjectName)} should receive company_id.", ["derive from related company-owned records", "assign a selected company", "leave NULL when the canonical column permits it"]))
                .ToArray();
        // Sorting by rank makes tables exist before columns, keys, indexes and foreign keys refer
        // to them. Names break ties.
        return new(comparison.ExpectedDatabase, comparison.ActualDatabase, DateTimeOffset.UtcNow, actions.OrderBy(x => x.Order).ThenBy(x => x.ObjectName, StringComparer.OrdinalIgnoreCase).ToArray(), requirements);
    }

    private static void AddNewTableDependencies(SchemaSnapshot canonical, string qualifiedTable, List<SchemaRepairAction> actions)
    {
        // Single throws unless exactly one canonical table matches the name, ignoring case.
        var table = canonical.Tables.Single(x => x.QualifiedName.Equals(qualifiedTable, StringComparison.OrdinalIgnoreCase));
        actions.AddRange(table.Indexes.Select(index => new SchemaRepairAction(OperationOrder(SchemaRepairOperation.AddIndex), $"{qualifiedTable}.{index.Name}", SchemaRepairOperation.AddIndex, true, $"Create canonical index {index.Name} on newly created table {qualifiedTable}.", null, null)));
        actions.AddRange(table.ForeignKeys.Select(foreignKey => new SchemaRepairAction(OperationOrder(SchemaRepairOperation.AddForeignKey), $"{qualifiedTable}.{foreignKey.Name}", SchemaRepairOperation.AddForeignKey, true, $"Create canonical foreign key {foreignKey.Name} on newly created table {qualifiedTable}.", null, null)));
    }
    /// <summary>
    /// Any kind without a case here throws, so a new difference kind must be mapped before it
    /// reaches Create.
    /// </summary>
    private static SchemaRepairOperation MapOperation(SchemaDifferenceKind kind) => kind switch
    {
        SchemaDifferenceKind.UnexpectedTable or SchemaDifferenceKind.UnexpectedColumn => SchemaRepairOperation.Preserve,
        SchemaDifferenceKind.MissingTable => SchemaRepairOperation.CreateTable,
        SchemaDifferenceKind.MissingColumn => SchemaRepairOperation.AddColumn,
        SchemaDifferenceKind.IncompatibleColumn => SchemaRepairOperation.AlterColumn,
        SchemaDifferenceKind.PrimaryKeyMismatch => SchemaRepairOperation.AddPrimaryKey,
        SchemaDifferenceKind.MissingForeignKey => SchemaRepairOperation.AddForeignKey,
        SchemaDifferenceKind.MissingIndex => SchemaRepairOperation.AddIndex,
        SchemaDifferenceKind.ReplaceTable => SchemaRepairOperation.ReplaceTable,
        _ => throw new ArgumentOutOfRangeException(nameof(kind), kind, null)
    };
    /// <summary>
    /// Ranks are spaced by ten, and unlisted operations fall to 100, after all listed ones.
    /// </summary>
    private static int OperationOrder(SchemaRepairOperation operation) => operation switch
    {
        SchemaRepairOperation.Preserve => 0,
        SchemaRepairOperation.ReplaceTable => 10,
        SchemaRepairOperation.CreateTable => 20,
        SchemaRepairOperation.RunRepairAsset => 30,
        SchemaRepairOperation.AddColumn => 40,
        SchemaRepairOperation.AlterColumn => 50,
        SchemaRepairOperation.AddPrimaryKey => 60,
        SchemaRepairOperation.AddIndex => 70,
        SchemaRepairOperation.AddForeignKey => 80,
        _ => 100
    };
    /// <summary>
    /// Cuts at the last dot, so "dbo.orders.company_id" gives "dbo.orders". Callers pass names
    /// ending in ".company_id", so a dot is always present.
    /// </summary>
    private static string ParentObject(string objectName) => objectName[..objectName.LastIndexOf('.')];
}
