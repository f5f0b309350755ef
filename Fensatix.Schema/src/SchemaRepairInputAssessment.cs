namespace Fensatix.Schema;

/// <summary>Read-only analysis of data required by a planned synthetic repair input.</summary>
public sealed record SchemaRepairInputAssessment(string ObjectName, long ExistingRows,
    bool RequiresDecision, string? AutomaticResolution);

/// <summary>Read-only analysis of every unresolved planned repair input.</summary>
public sealed record SchemaRepairInputAssessmentReport(string DatabaseName, DateTimeOffset AssessedAtUtc,
    IReadOnlyList<SchemaRepairInputAssessment> Assessments);

/// <summary>Evaluates data-dependent repair inputs before a user supplies synthetic values.</summary>
public sealed class SchemaRepairInputAssessor
{
    /// <summary>Counts existing rows in targets for unresolved data-dependent repairs.</summary>
    public async Task<SchemaRepairInputAssessmentReport> AssessAsync(
        System.Data.Common.DbConnection connection, SchemaRepairPlan plan,
        CancellationToken cancellationToken = default)
    {
        // Opens the connection only if the caller has not already done so, and leaves it open on
        // return.
        if (connection.State != System.Data.ConnectionState.Open) await connection.OpenAsync(cancellationToken);

        List<SchemaRepairInputAssessment> assessments = [];
        foreach (var requirement in plan.InputRequirements ?? [])
        {
            // Drops the last dot-separated segment (the column) to get the table. An ObjectName
            // with no dot makes LastIndexOf return -1 and the range throw.
            string table = requirement.ObjectName[..requirement.ObjectName.LastIndexOf('.')];
            await using var command = connection.CreateCommand();
            // Each part is bracket-quoted, with ] doubled, so dots split parts and names cannot
            // break out of the identifier.
            command.CommandText = "SELECT COUNT_BIG(*) FROM " + QuoteQualified(table) + ";";
            command.CommandTimeout = 120;
            long rows = Convert.ToInt64(await command.ExecuteScalarAsync(cancellationToken));
            // A table with zero rows needs no decision and gets an automatic resolution. Any
            // existing row leaves the requirement for the user.
            assessments.Add(new SchemaRepairInputAssessment(requirement.ObjectName, rows,
                rows > 0, rows == 0 ? "No existing rows require a company_id value." : null));
        }
        return new SchemaRepairInputAssessmentReport(connection.Database, DateTimeOffset.UtcNow, assessments);
    }

    private static string QuoteQualified(string name) =>
        string.Join('.', name.Split('.').Select(p => "[" + p.Replace("]", "]]") + "]"));
}
