/*
 * Integration tests that run the Fensatix.Schema tools against real SQL Server databases created
 * for each test. A database is built either from T-SQL (CanonicalDdl, or DriftedDdl from
 * SchemaSamples) through LiveDatabase, or by MigrationRunner under a unique catalog name. It is
 * then inspected into a SchemaSnapshot and compared with an expected snapshot. Later steps
 * validate the existing data, plan a repair, generate and verify or execute a SQL package, assign
 * data to a company, or run the whole ReconciliationWorkflow with a journal. PlanAsync chains
 * comparison, data validation and planning in the order the planner needs, since validation reads
 * the comparison and the planner reads both.
 */
using CmamDashboard.Data;
using Fensatix.Schema;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using static Dranerel.Tests.FensatixSchema.SchemaSamples;

namespace Dranerel.Tests.FensatixSchema;

/// <summary>Fensatix.Schema jobs against a live database on the SQL Server stand-in.</summary>
public class SchemaLiveTests
{
    /// <summary>
    /// This schema filter is passed to most inspections; tests that pass null inspect without it.
    /// </summary>
    private static readonly string[] Dbo = ["dbo"];

    /// <summary>The canonical schema in T-SQL, with a migration history row and one unassigned item.</summary>
    private const string CanonicalDdl = """
        CREATE TABLE dbo.company (
            id INT IDENTITY(1,1) PRIMARY KEY,
            company_affiliation NVARCHAR(255) NULL, company_name NVARCHAR(255) NULL, company_address NVARCHAR(255) NULL,
            company_phone NVARCHAR(255) NULL, company_logo NVARCHAR(255) NULL, receipt_footer NVARCHAR(255) NULL,
            licence_id NVARCHAR(255) NULL, licence_type INT NULL, validity INT NULL, installation_id NVARCHAR(255) NULL,
            licencee NVARCHAR(255) NULL, contact_person NVARCHAR(255) NULL, contact_person_phone NVARCHAR(255) NULL,
            install_date DATETIME2 NULL
        );
        CREATE TABLE dbo.item (
            id INT IDENTITY(1,1) PRIMARY KEY,
            name NVARCHAR(50) NOT NULL,
            price DECIMAL(18,2) NOT NULL DEFAULT 0,
            company_id INT NULL
        );
        CREATE INDEX IX_item_name ON dbo.item (name);
        CREATE TABLE dbo.print_options (id INT IDENTITY(1,1) PRIMARY KEY, company_id INT NOT NULL);
        ALTER TABLE dbo.item WITH CHECK ADD CONSTRAINT FK_item_company FOREIGN KEY (company_id) REFERENCES dbo.company (id);
        ALTER TABLE dbo.print_options WITH CHECK ADD CONSTRAINT FK_print_options_company FOREIGN KEY (company_id) REFERENCES dbo.company (id);
        CREATE TABLE __MigrationHistory (Id INT IDENTITY(1,1) PRIMARY KEY, ScriptName NVARCHAR(200) NOT NULL UNIQUE, AppliedAt DATETIME2 NOT NULL DEFAULT GETUTCDATE());
        INSERT INTO __MigrationHistory (ScriptName) VALUES (N'0001_init.sql');
        INSERT INTO dbo.item (name, price) VALUES (N'Paracetamol 500mg', 2.50);
        """;

    /// <summary>
    /// Inspects only the dbo schema and uses no cancellation token.
    /// </summary>
    private static Task<SchemaSnapshot> InspectAsync(SqlConnection connection) => new SqlServerSchemaInspector().InspectAsync(connection, Dbo, default);

    /// <summary>
    /// A null policy is passed to the comparer as null, but the planner receives
    /// SchemaComparisonPolicy.None in its place.
    /// </summary>
    private static async Task<SchemaRepairPlan> PlanAsync(SqlConnection connection, SchemaComparisonPolicy? policy = null)
    {
        var comparison = new SchemaComparer().Compare(Canonical, await InspectAsync(connection), policy);
        return new SchemaRepairPlanner().Create(Canonical, comparison, await new SchemaDataValidator().ValidateAsync(connection, comparison), policy ?? SchemaComparisonPolicy.None);
    }

    [Fact]
    public async Task Inspect_a_live_database_into_a_snapshot()
    {
        // The returned connection's Database property names the new database, which the unopened
        // connection below reuses.
        await using var connection = await LiveDatabase.CreateAsync(CanonicalDdl);
        // Unopened, as MigrationRunner.InspectSchemaAsync passes it.
        await using var fresh = new SqlConnection(new SqlConnectionStringBuilder(LiveDatabase.Server) { InitialCatalog = connection.Database }.ConnectionString);
        // The inspector is handed a connection that has not been opened and has no schema filter.
        var live = await new SqlServerSchemaInspector().InspectAsync(fresh, null, default);

        Assert.Equal(connection.Database, live.DatabaseName);
        // The history row inserted by the DDL is reported as an applied migration.
        Assert.Equal(new[] { "0001_init.sql" }, live.AppliedMigrations);
        var differences = new SchemaComparer().Compare(Canonical, live).Differences;
        // The history table is the only difference, so Canonical matches every other table the DDL
        // creates.
        Assert.Equal("UnexpectedTable dbo.__MigrationHistory", Assert.Single(differences).Kind + " " + differences[0].ObjectName, ignoreCase: true);
        var item = live.Tables.Single(x => x.QualifiedName.Equals("dbo.item", StringComparison.OrdinalIgnoreCase));
        Assert.Equal(["id"], item.PrimaryKeyColumns);
        // Columns come back in declaration order; the name column reports a length of 50, the
        // declared character count.
        Assert.Equal(("nvarchar", 50, false), (item.Columns[1].DataType, item.Columns[1].MaximumLength, item.Columns[1].IsNullable));
        // The price column's DECIMAL(18,2) is kept as precision 18 and scale 2.
        Assert.Equal(((byte?)18, (byte?)2), (item.Columns[2].Precision, item.Columns[2].Scale));
        Assert.True(item.Columns[0].IsIdentity);
        // The DEFAULT 0 on price is recorded as a default definition.
        Assert.NotNull(item.Columns[2].DefaultDefinition);
        Assert.Equal(("company", "id"), (item.ForeignKeys.Single().ReferencedTable, item.ForeignKeys.Single().ReferencedColumns.Single()));
        Assert.Equal("name", item.Indexes.Single().KeyColumns.Single());
        // Equal fingerprints show that the snapshot does not depend on whether the connection was
        // open beforehand.
        Assert.Equal(SchemaFingerprint.Compute(live), SchemaFingerprint.Compute(await new SqlServerSchemaInspector().InspectAsync(connection, null, default)));
    }

    [Fact]
    public async Task MigrationRunner_compares_the_database_it_made_with_a_snapshot()
    {
        // A GUID fragment gives each run its own catalog, so tests and repeated runs do not
        // collide.
        var cs = new SqlConnectionStringBuilder(LiveDatabase.Server) { InitialCatalog = "schema015_" + Guid.NewGuid().ToString("N").Substring(0, 10) }.ConnectionString;
        var runner = new MigrationRunner(new SqlConnectionFactory(cs));
        // Applying the migrations builds the schema in the new catalog; the next assertion checks
        // that 0001_initial.sql is among those applied.
        await runner.RunAsync();
        // The JSON round trip shows the snapshot survives serialisation with nothing the comparer
        // would notice as lost.
        var snapshot = SchemaSnapshotJson.Deserialize(SchemaSnapshotJson.Serialize(await runner.InspectSchemaAsync(Dbo)));

        Assert.Contains("0001_initial.sql", snapshot.AppliedMigrations);
        Assert.Empty((await runner.CompareSchemaAsync(snapshot, Dbo)).Differences);
        await using (var connection = new SqlConnection(cs))
        {
            await connection.OpenAsync();
            // Dropping one index creates exactly one drift for the next comparison to find.
            await new SqlCommand("DROP INDEX IX_drug_name ON dbo.drug;", connection).ExecuteNonQueryAsync();
        }
        // The difference is named by schema, table and index.
        var difference = Assert.Single((await runner.CompareSchemaAsync(snapshot, Dbo)).Differences);
        Assert.Equal("MissingIndex dbo.drug.IX_drug_name", difference.Kind + " " + difference.ObjectName, ignoreCase: true);
    }

    [Fact]
    public async Task Repair_a_dropped_column_that_has_a_default()
    {
        var cs = new SqlConnectionStringBuilder(LiveDatabase.Server) { InitialCatalog = "schema015_" + Guid.NewGuid().ToString("N").Substring(0, 10) }.ConnectionString;
        var runner = new MigrationRunner(new SqlConnectionFactory(cs));
        await runner.RunAsync();
        // The snapshot of the freshly migrated database serves as the expected schema for the
        // repair.
        var snapshot = await runner.InspectSchemaAsync(Dbo);
        await using var connection = new SqlConnection(cs);
        await connection.OpenAsync();
        await new SqlCommand("ALTER TABLE dbo.print_options DROP COLUMN pickup;", connection).ExecuteNonQueryAsync();

        var comparison = new SchemaComparer().Compare(snapshot, await InspectAsync(connection));
        // The validator runs before planning because the planner reads its report to decide which
        // actions are ready.
        var plan = new SchemaRepairPlanner().Create(snapshot, comparison, await new SchemaDataValidator().ValidateAsync(connection, comparison), SchemaComparisonPolicy.None);
        // The package is generated into the temp folder and then executed on the same connection.
        var audit = await new SchemaRepairExecutor().ExecuteAsync(connection, await new SchemaRepairSqlGenerator().GenerateAsync(snapshot, plan, Path.GetTempPath()));

        // On failure, the assertion message carries the error of the last step that failed.
        Assert.True(audit.Succeeded, audit.Steps.LastOrDefault(x => !x.Succeeded)?.Error);
        Assert.Empty((await runner.CompareSchemaAsync(snapshot, Dbo)).Differences);
    }

    [Fact]
    public async Task Validate_existing_data_for_a_risky_change()
    {
        // The extra row has a 60-character name, longer than the 50 the canonical column allows.
        await using var connection = await LiveDatabase.CreateAsync(DriftedDdl + "\nINSERT INTO dbo.item (name, price) VALUES (N'" + new string('x', 60) + "', 1);");
        var comparison = new SchemaComparer().Compare(Canonical, await InspectAsync(connection));
        // The with expression copies the comparison and adds a data check whose query reads a
        // table that does not exist.
        var broken = comparison with { Differences = [.. comparison.Differences, new(SchemaDifferenceKind.MissingForeignKey, SchemaDifferenceSeverity.DataCheck, "dbo.gone.FK", "x", "SELECT COUNT_BIG(*) FROM dbo.gone;")] };

        var report = await new SchemaDataValidator().ValidateAsync(connection, broken);

        // The long row is counted as the one row that would fail narrowing the name column.
        Assert.Equal(1, report.Checks.Single(x => x.ObjectName == "dbo.item.name").FailingRows);
        // The broken query is recorded as an Error on its check instead of throwing out of
        // ValidateAsync.
        Assert.NotNull(report.Checks.Single(x => x.ObjectName == "dbo.gone.FK").Error);
        // A failing row or a check error leaves the report not passed.
        Assert.False(report.Passed);
        // The planner marks the name change not ready because its data check found failing rows.
        Assert.False(new SchemaRepairPlanner().Create(Canonical, comparison, report, SchemaComparisonPolicy.None).Actions.Single(x => x.ObjectName == "dbo.item.name").Ready);
    }

    [Fact]
    public async Task Assess_repair_inputs_leaves_tables_with_rows_to_a_person()
    {
        await using var connection = await LiveDatabase.CreateAsync(DriftedDdl);
        var plan = await PlanAsync(connection);

        var assessment = await new SchemaRepairInputAssessor().AssessAsync(connection, plan);

        var item = Assert.Single(assessment.Assessments);
        // Adding company_id to an item table that already holds one row needs a person to decide
        // the value for that row.
        Assert.Equal(("dbo.item.company_id", 1L, true), (item.ObjectName, item.ExistingRows, item.RequiresDecision));
        // The automatic resolutions cannot settle that decision, so the plan stays not ready.
        Assert.False(SchemaRepairInputResolver.ApplyAutomaticResolutions(plan, assessment).Ready);
    }

    [Fact]
    public async Task Parse_check_a_generated_package_without_running_it()
    {
        await using var connection = await LiveDatabase.CreateAsync(DriftedDdl);
        // Requiring the company bootstrap gives the plan an input requirement, which the next step
        // resolves.
        var plan = await PlanAsync(connection, new SchemaComparisonPolicy { RequiresCompanyBootstrap = true });
        // Only the first requirement is replaced, with Resolution filled in, and the with
        // expression keeps the rest of the plan.
        plan = plan with { InputRequirements = [plan.InputRequirements![0] with { Resolution = "Company 1" }] };
        var package = await new SchemaRepairSqlGenerator().GenerateAsync(Canonical, plan, Path.GetTempPath());

        // A batch that cannot parse is appended after GO separators to prove that the verifier
        // only parses the batches.
        var report = await new SqlServerRepairPackageVerifier().VerifyAsync(connection, package.Sql + "\nGO\nCREATE TABLE dbo.broken (\nGO\n");

        // One batch per package step plus the appended one means the package SQL splits into
        // exactly Steps.Count batches.
        Assert.Equal(package.Steps.Count + 1, report.Batches.Count);
        Assert.All(report.Batches.Take(package.Steps.Count), x => Assert.True(x.Passed, x.Error));
        Assert.False(report.Batches.Last().Passed);
        // Nothing ran: the column is still missing and the session parses again normally.
        Assert.DoesNotContain((await InspectAsync(connection)).Tables.Single(x => x.Name == "item").Columns, x => x.Name == "company_id");
    }

    [Fact]
    public async Task Execute_a_package_step_by_step_and_resume_after_a_failure()
    {
        await using var connection = await LiveDatabase.CreateAsync(DriftedDdl);
        var plan = await PlanAsync(connection, new SchemaComparisonPolicy { RequiresCompanyBootstrap = true });
        plan = plan with { InputRequirements = [plan.InputRequirements![0] with { Resolution = "Company 1" }] };
        var package = await new SchemaRepairSqlGenerator().GenerateAsync(Canonical, plan, Path.GetTempPath());
        // Data changes after planning: the name change's precondition now fails.
        await new SqlCommand("INSERT INTO dbo.item (name, price) VALUES (N'" + new string('x', 60) + "', 1);", connection).ExecuteNonQueryAsync();

        // The first three steps apply; the fourth runs the name-length precondition, which now
        // finds the newly inserted row.
        var first = await new SchemaRepairExecutor().ExecuteAsync(connection, package);
        Assert.False(first.Succeeded);
        Assert.Equal("Applied Applied Applied Failed", string.Join(" ", first.Steps.Select(x => x.Status)));
        // The step error reports the count of rows that failed the precondition.
        Assert.Contains("1 failing rows", first.Steps[3].Error);

        // Shortening the long name lets the precondition pass on the next attempt.
        await new SqlCommand("UPDATE dbo.item SET name = N'Long name, shortened' WHERE LEN(name) > 50;", connection).ExecuteNonQueryAsync();
        // Passing the earlier audit lets the executor mark the steps it already applied as
        // previously applied and continue from the failed one.
        var resumed = await new SchemaRepairExecutor().ExecuteAsync(connection, package, first);

        Assert.True(resumed.Succeeded);
        Assert.Equal(3, resumed.Steps.Count(x => x.Status == SchemaRepairStepStatus.PreviouslyApplied));
        // After the repair, only unexpected columns may remain as differences.
        Assert.Empty(new SchemaComparer().Compare(Canonical, await InspectAsync(connection)).Differences.Where(x => x.Kind != SchemaDifferenceKind.UnexpectedColumn));
        // A package whose target database differs from the connection's database is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => new SchemaRepairExecutor().ExecuteAsync(connection, package with { TargetDatabase = "elsewhere" }));
    }

    [Fact]
    public async Task Assign_existing_data_to_a_company()
    {
        await using var connection = await LiveDatabase.CreateAsync(CanonicalDdl);
        var live = await InspectAsync(connection);
        var engine = new CompanyBootstrapEngine();

        // Before the bootstrap, company 1 does not exist and the single item row has no company.
        var before = await engine.AssessAsync(connection, Canonical, live, 1);
        Assert.False(before.SuppliedCompanyIdAlreadyExists);
        Assert.Equal((1L, 1L), (before.Tables.Single(x => x.Table == "dbo.item").Rows, before.Tables.Single(x => x.Table == "dbo.item").NullCompanyRows));
        // A row that another company already owns keeps its owner.
        await LiveDatabase.ScalarAsync(connection, "SET IDENTITY_INSERT dbo.company ON; INSERT INTO dbo.company (id, company_name) VALUES (2, N'Hilltop Chemist'); SET IDENTITY_INSERT dbo.company OFF; INSERT INTO dbo.item (name, company_id) VALUES (N'Gauze', 2);");

        // The bootstrap command is generated from the sample company and both snapshots, then run
        // by the executor.
        var audit = await new CompanyBootstrapExecutor().ExecuteAsync(connection, Pharmacy, engine.GenerateCommand(Pharmacy, Canonical, live));
        Assert.True(audit.Succeeded, audit.Error);
        var after = await engine.AssessAsync(connection, Canonical, live, 1);
        // Company 1 now exists under the sample company's name.
        Assert.Equal((true, "Riverside Pharmacy"), (after.SuppliedCompanyIdAlreadyExists, after.ExistingCompanyName));
        // The row with no company was assigned to 1, while the row already owned by company 2 kept
        // its owner.
        Assert.Equal([1, 2], after.Tables.Single(x => x.Table == "dbo.item").ExistingCompanyIds.OrderBy(x => x));
        // The bootstrap also created exactly one print_options row for company 1.
        Assert.Equal(1, Convert.ToInt32(await LiveDatabase.ScalarAsync(connection, "SELECT COUNT(*) FROM dbo.print_options WHERE company_id = 1")));

        // The same ID under another name is refused and nothing changes.
        var other = Pharmacy with { CompanyName = "Hilltop Chemist" };
        // The command reuses the same company ID under a different name, which the executor
        // rejects.
        var refused = await new CompanyBootstrapExecutor().ExecuteAsync(connection, other, engine.GenerateCommand(other, Canonical, live));
        Assert.False(refused.Succeeded);
        Assert.Contains("already belongs to a different company", refused.Error);
        // After the refusal, the stored company name is the one the first bootstrap wrote.
        Assert.Equal("Riverside Pharmacy", await LiveDatabase.ScalarAsync(connection, "SELECT company_name FROM dbo.company WHERE id = 1"));
    }

    [Fact]
    public async Task Verify_a_database_after_repair()
    {
        await using var repaired = await LiveDatabase.CreateAsync(CanonicalDdl);
        await using var drifted = await LiveDatabase.CreateAsync(DriftedDdl);

        // The database built from the canonical DDL verifies as passed when the inspection is
        // limited to dbo.
        Assert.True((await new SchemaPostExecutionVerifier().VerifyAsync(repaired, Canonical, SchemaComparisonPolicy.None, Dbo)).Passed);
        var failed = await new SchemaPostExecutionVerifier().VerifyAsync(drifted, Canonical, SchemaComparisonPolicy.None);
        Assert.False(failed.Passed);
        // The drifted database lacks at least one canonical table, which is reported as
        // MissingTable.
        Assert.Contains(failed.Comparison.Differences, x => x.Kind == SchemaDifferenceKind.MissingTable);
    }

    [Fact]
    public async Task Reconcile_a_database_end_to_end_with_journal_and_resume()
    {
        await using var connection = await LiveDatabase.CreateAsync(DriftedDdl);
        var workflow = new ReconciliationWorkflow();
        var policy = new SchemaComparisonPolicy { RequiresCompanyBootstrap = true };
        // Each run gets its own temp folder for the journal, so a journal left by an earlier run
        // is never resumed by accident.
        var journalPath = Path.Combine(Path.GetTempPath(), "schema015-" + Guid.NewGuid().ToString("N"), "journal.json");

        // The schema list repeats dbo in another case and is reduced to a single "dbo" in the
        // analysis.
        var analysis = await workflow.AnalyzeAsync(connection, Canonical, policy, ["dbo", "DBO"]);
        Assert.Equal(ReconciliationRunStatus.NeedsAttention, analysis.Status);
        Assert.Equal(new[] { "dbo" }, analysis.Schemas);
        // Preparation takes the analysis, the sample company and an output folder for the
        // generated package.
        var prepared = await workflow.PrepareAsync(connection, analysis, Pharmacy, Path.GetTempPath());
        var progress = new List<ReconciliationRunStatus>();

        // Progress reports are recorded synchronously so their order can be asserted.
        var journal = await workflow.ExecuteAsync(connection, prepared, journalPath, new SyncProgress(progress));

        Assert.Equal(ReconciliationRunStatus.Completed, journal.Status);
        Assert.Null(journal.Error);
        // The phases run structural, company, constraints and verification, in that order.
        Assert.Equal("Ready StructuralPhaseApplied CompanyApplied ConstraintsApplied Verified Completed", string.Join(" ", progress));
        // Reconciliation leaves the existing migration history row in place.
        Assert.Equal("0001_init.sql", await LiveDatabase.ScalarAsync(connection, "SELECT ScriptName FROM dbo.__MigrationHistory"));
        // The existing item row ends up owned by company 1.
        Assert.Equal(1, Convert.ToInt32(await LiveDatabase.ScalarAsync(connection, "SELECT COUNT(*) FROM dbo.item WHERE company_id = 1")));

        // A second run resumes from the saved journal and redoes nothing.
        var again = await workflow.ExecuteAsync(connection, prepared, journalPath);
        // Identical finish times show that both audits were read back from the journal instead of
        // being run again.
        Assert.Equal((journal.StructuralAudit.FinishedAtUtc, journal.BaselineAudit.FinishedAtUtc), (again.StructuralAudit.FinishedAtUtc, again.BaselineAudit.FinishedAtUtc));
        // A journal from another preparation is refused.
        await Assert.ThrowsAsync<InvalidDataException>(() => workflow.ExecuteAsync(connection, prepared with { Analysis = prepared.Analysis with { RunId = Guid.NewGuid() } }, journalPath));
        // Preparing from an analysis of a schema that has since changed is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => workflow.PrepareAsync(connection, analysis, Pharmacy, Path.GetTempPath()));
    }

    /// <summary>Progress&lt;T&gt; reports on the thread pool; this records in order.</summary>
    private sealed class SyncProgress(List<ReconciliationRunStatus> seen) : IProgress<ReconciliationProgress>
    {
        /// <summary>
        /// The list has no locking, so recorded order is reliable only while Report calls do not
        /// overlap.
        /// </summary>
        public void Report(ReconciliationProgress value) => seen.Add(value.Status);
    }
}
