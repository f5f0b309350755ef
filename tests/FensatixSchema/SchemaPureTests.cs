/*
 * Runs the Fensatix.Schema jobs that need no database against two sample snapshots, Canonical and
 * Drifted, imported statically from SchemaSamples. Comparison reports feed the repair planner;
 * plans feed the SQL generator; generated packages go to the executor's integrity and resume
 * checks. The Checks and Plan helpers rebuild the same Canonical-against-Drifted comparison and
 * plan, so most tests see one shared set of differences. The executor test passes a null
 * connection, so every check in it has to fail before any database call is made.
 */
using Fensatix.Schema;
using static Dranerel.Tests.FensatixSchema.SchemaSamples;

namespace Dranerel.Tests.FensatixSchema;

/// <summary>Fensatix.Schema jobs that need no database: compare, fingerprint, plan, generate, integrity.</summary>
public class SchemaPureTests
{
    /// <summary>
    /// Builds a validation report for database "Shop" in which each tuple becomes one check with a
    /// fixed query text and the given failing-row count. With no arguments the report is empty,
    /// which the planner test uses to show that an action with no check is not ready.
    /// </summary>
    private static SchemaDataValidationReport Checks(params (string Object, long Rows)[] checks) =>
        new("Shop", DateTimeOffset.UtcNow, checks.Select(x => new SchemaDataCheckResult(x.Object, "SELECT 0;", x.Rows, null)).ToArray());

    /// <summary>
    /// Compares Canonical with Drifted under the optional policy and plans the repair with one data
    /// check on dbo.item.name. A nameCheckRows of 0 is a passing check, and 2 (used in the planner
    /// test) is a failing one.
    /// </summary>
    private static SchemaRepairPlan Plan(SchemaComparisonPolicy? policy = null, long nameCheckRows = 0)
    {
        var comparison = new SchemaComparer().Compare(Canonical, Drifted, policy);
        // Compare takes the null policy as it is, but the planner is given
        // SchemaComparisonPolicy.None instead of null.
        return new SchemaRepairPlanner().Create(Canonical, comparison, Checks(("dbo.item.name", nameCheckRows)), policy ?? SchemaComparisonPolicy.None);
    }

    [Fact]
    public void Compare_two_snapshots_lists_each_difference_with_its_severity()
    {
        var report = new SchemaComparer().Compare(Canonical, Drifted);

        // Both sides are sorted, so only the set of differences is checked and not their order. Of
        // the six, only the incompatible name column needs a data check.
        Assert.Equal(new[]
        {
            "MissingTable Safe dbo.print_options", "MissingColumn Safe dbo.item.company_id", "IncompatibleColumn DataCheck dbo.item.name",
            "UnexpectedColumn Safe dbo.item.note", "MissingForeignKey Safe dbo.item.FK_item_company", "MissingIndex Safe dbo.item.IX_item_name"
        }.OrderBy(x => x), report.Differences.Select(x => $"{x.Kind} {x.Severity} {x.ObjectName}").OrderBy(x => x));
        // A single DataCheck difference is enough to make the report incompatible, while comparing
        // Canonical with itself gives a compatible report.
        Assert.False(report.IsCompatible);
        Assert.Contains("LEN([name]) > 50", report.Differences.Single(x => x.Kind == SchemaDifferenceKind.IncompatibleColumn).DataCheckQuery);
        Assert.True(new SchemaComparer().Compare(Canonical, Canonical).IsCompatible);
    }

    [Fact]
    public void A_dropped_not_null_column_without_default_blocks_but_a_nullable_one_is_safe()
    {
        // Expected has a not-null int qty without a default and a nullable nvarchar(10) memo, and
        // the actual table has only the id column. Both columns are therefore missing, but only
        // the not-null one blocks.
        var expected = Snapshot("A", Table("t", [Id, Col("qty", "int", nullable: false), Col("memo", "nvarchar", length: 10)]));
        var report = new SchemaComparer().Compare(expected, Snapshot("B", Table("t", [Id])));

        Assert.Equal(SchemaDifferenceSeverity.Blocking, report.Differences.Single(x => x.ObjectName == "dbo.t.qty").Severity);
        Assert.Equal(SchemaDifferenceSeverity.Safe, report.Differences.Single(x => x.ObjectName == "dbo.t.memo").Severity);
    }

    [Fact]
    public void Column_changes_are_graded_by_what_existing_rows_could_lose()
    {
        var expected = Snapshot("A", Table("t", [Id, Col("a", "int"), Col("b", "bigint"), Col("c", "int"), Col("d", "decimal", precision: 10, scale: 2), Col("e", "int", nullable: false)]));
        // Actual is the live shape and expected is what repair converts it to. So a goes from
        // bigint to int, b from int to bigint, c from nvarchar(10) to int, d from decimal(12,4) to
        // decimal(10,2), and e from nullable to not null.
        var actual = Snapshot("B", Table("t", [Col("id", "int", nullable: false), Col("a", "bigint"), Col("b", "int"), Col("c", "nvarchar", length: 10), Col("d", "decimal", precision: 12, scale: 4), Col("e", "int")]));
        // ToDictionary would throw on a repeated name, so this also proves each column yields at
        // most one difference.
        var byColumn = new SchemaComparer().Compare(expected, actual).Differences.ToDictionary(x => x.ObjectName);

        Assert.Equal(SchemaDifferenceSeverity.Blocking, byColumn["dbo.t.id"].Severity);   // identity lost
        // A lost identity cannot be settled by counting rows, so this blocking difference carries
        // no check query.
        Assert.Null(byColumn["dbo.t.id"].DataCheckQuery);
        Assert.Equal(SchemaDifferenceSeverity.DataCheck, byColumn["dbo.t.a"].Severity);  // bigint narrows to int
        Assert.Contains("TRY_CONVERT(int, [a]) IS NULL", byColumn["dbo.t.a"].DataCheckQuery);
        Assert.False(byColumn.ContainsKey("dbo.t.b"));                                    // widening is fine
        Assert.Equal(SchemaDifferenceSeverity.Blocking, byColumn["dbo.t.c"].Severity);   // unrelated type family
        Assert.Equal(SchemaDifferenceSeverity.DataCheck, byColumn["dbo.t.d"].Severity);  // decimal scale narrows
        // Tightening e to NOT NULL is graded by counting the rows that already hold NULL.
        Assert.Equal("SELECT COUNT_BIG(*) AS failing_rows FROM [dbo].[t] WHERE ([e] IS NULL);", byColumn["dbo.t.e"].DataCheckQuery);
    }

    [Fact]
    public void Keys_indexes_and_extra_tables_are_compared_by_shape_not_name()
    {
        var parent = Table("p", [Id]);
        // The child table c expects a foreign key to p, an index on x named IX_wanted, and key
        // columns in the order id, x.
        var expected = Snapshot("A", parent, Table("c", [Id, Col("p_id", "int"), Col("x", "int")],
            [new ForeignKeyDefinition("FK_c_p", ["p_id"], "dbo", "p", ["id"], "NO_ACTION", "NO_ACTION")],
            [new IndexDefinition("IX_wanted", false, false, ["x"], [], null)], ["id", "x"]));
        // The actual c has no foreign key, the same index under another name, and the key columns
        // in the order x, id. An extra table, legacy, is also present.
        var actual = Snapshot("B", parent, Table("c", [Id, Col("p_id", "int"), Col("x", "int")], [],
            [new IndexDefinition("IX_other_name", false, false, ["x"], [], null)], ["x", "id"]), Table("legacy", [Id]));
        var report = new SchemaComparer().Compare(expected, actual);

        // A reordered key counts as a mismatch and blocks, whereas the renamed index on the same
        // column matches by shape, so no MissingIndex is reported.
        Assert.Equal(SchemaDifferenceSeverity.Blocking, report.Differences.Single(x => x.Kind == SchemaDifferenceKind.PrimaryKeyMismatch).Severity);
        var foreignKey = report.Differences.Single(x => x.Kind == SchemaDifferenceKind.MissingForeignKey);
        Assert.Equal(SchemaDifferenceSeverity.DataCheck, foreignKey.Severity);
        // The missing foreign key is graded DataCheck by a LEFT JOIN that finds child rows whose
        // p_id has no parent row.
        Assert.Contains("LEFT JOIN [dbo].[p] parent ON child.[p_id] = parent.[id]", foreignKey.DataCheckQuery);
        Assert.DoesNotContain(report.Differences, x => x.Kind == SchemaDifferenceKind.MissingIndex);
        Assert.Equal(SchemaDifferenceSeverity.Review, report.Differences.Single(x => x.Kind == SchemaDifferenceKind.UnexpectedTable).Severity);
    }

    [Fact]
    public void Policy_replaces_an_empty_table_or_applies_an_approved_backfill()
    {
        // The policy names the table in upper case and still matches dbo.item. All of that table's
        // differences then fold into one ReplaceTable, whose check looks for foreign keys that
        // reference it.
        var replace = new SchemaComparer().Compare(Canonical, Drifted, new SchemaComparisonPolicy { ReplaceIfEmptyTables = ["DBO.ITEM"] });
        var item = Assert.Single(replace.Differences, x => x.ObjectName == "dbo.item" || x.ObjectName.StartsWith("dbo.item."));
        Assert.Equal(SchemaDifferenceKind.ReplaceTable, item.Kind);
        Assert.Contains("sys.foreign_keys WHERE referenced_object_id = OBJECT_ID(N'dbo.item', N'U')", item.DataCheckQuery);

        // An approved backfill keeps the difference a MissingColumn but grades it DataCheck, and
        // its check query is the backfill's own SQL.
        var backfill = new SchemaComparer().Compare(Canonical, Drifted, new SchemaComparisonPolicy { ColumnBackfills = [new("dbo.item.company_id", "SELECT 7;", "Data/Schema/Repairs/item-company.sql")] });
        var column = backfill.Differences.Single(x => x.ObjectName == "dbo.item.company_id");
        Assert.Equal((SchemaDifferenceKind.MissingColumn, SchemaDifferenceSeverity.DataCheck, "SELECT 7;"), (column.Kind, column.Severity, column.DataCheckQuery));
    }

    [Fact]
    public void Serialise_and_fingerprint_a_snapshot()
    {
        var json = SchemaSnapshotJson.Serialize(Canonical);
        var loaded = SchemaSnapshotJson.Deserialize(json);

        Assert.Contains("\"tables\"", json);
        // The fingerprint survives a JSON round trip and ignores DatabaseName and CapturedAtUtc,
        // but it differs between Canonical and Drifted.
        Assert.Equal(SchemaFingerprint.Compute(Canonical), SchemaFingerprint.Compute(loaded));
        Assert.Equal(SchemaFingerprint.Compute(Canonical), SchemaFingerprint.Compute(loaded with { DatabaseName = "Other", CapturedAtUtc = DateTimeOffset.UnixEpoch }));
        Assert.NotEqual(SchemaFingerprint.Compute(Canonical), SchemaFingerprint.Compute(Drifted));
        // A JSON null is rejected with InvalidDataException rather than loaded as an empty
        // snapshot.
        Assert.Throws<InvalidDataException>(() => SchemaSnapshotJson.Deserialize("null"));
    }

    [Fact]
    public void Plan_a_repair_in_dependency_order_and_resolve_inputs()
    {
        var plan = Plan();

        // Preserve comes first, then table and column creation, then the column alteration, then
        // indexes, and foreign keys come last, after the tables and columns they refer to.
        Assert.Equal(new[]
        {
            "Preserve dbo.item.note", "CreateTable dbo.print_options", "AddColumn dbo.item.company_id", "AlterColumn dbo.item.name",
            "AddIndex dbo.item.IX_item_name", "AddForeignKey dbo.item.FK_item_company", "AddForeignKey dbo.print_options.FK_print_options_company"
        }, plan.Actions.Select(x => $"{x.Operation} {x.ObjectName}"));
        // Every action is ready on its own, yet the plan is not ready while an input requirement
        // stays unresolved.
        Assert.True(plan.Actions.All(x => x.Ready));
        // A missing company_id column with existing rows needs a person's decision.
        var requirement = Assert.Single(plan.InputRequirements!);
        Assert.Equal("dbo.item.company_id", requirement.ObjectName);
        Assert.False(plan.Ready);

        // A resolution that reports 0 rows, a false flag and a reason is applied automatically and
        // makes the plan ready. One that reports 3 rows with a true flag leaves it waiting.
        var resolved = SchemaRepairInputResolver.ApplyAutomaticResolutions(plan, new("Shop", DateTimeOffset.UtcNow, [new("dbo.item.company_id", 0, false, "No existing rows require a company_id value.")]));
        Assert.True(resolved.Ready);
        var kept = SchemaRepairInputResolver.ApplyAutomaticResolutions(plan, new("Shop", DateTimeOffset.UtcNow, [new("dbo.item.company_id", 3, true, null)]));
        Assert.False(kept.Ready);
    }

    [Fact]
    public void Planner_blocks_failed_data_checks_and_asks_once_for_the_company_under_bootstrap()
    {
        // A failed check (2 rows) and a missing check both leave the name alteration not ready.
        Assert.False(Plan(nameCheckRows: 2).Actions.Single(x => x.ObjectName == "dbo.item.name").Ready);
        var missingCheck = new SchemaRepairPlanner().Create(Canonical, new SchemaComparer().Compare(Canonical, Drifted), Checks(), SchemaComparisonPolicy.None);
        Assert.False(missingCheck.Actions.Single(x => x.ObjectName == "dbo.item.name").Ready);

        // Under company bootstrap the company_id question becomes one requirement on dbo.company,
        // so it is asked once and not per table.
        var bootstrap = Plan(new SchemaComparisonPolicy { RequiresCompanyBootstrap = true });
        Assert.Equal("dbo.company", Assert.Single(bootstrap.InputRequirements!).ObjectName);

        var replace = Plan(new SchemaComparisonPolicy { ReplaceIfEmptyTables = ["dbo.item"] });
        // ReplaceTable actions point at a repair asset whose path is built from the schema and
        // table name.
        Assert.Equal("Data/Schema/Repairs/replace-dbo-item.sql", replace.Actions.Single(x => x.Operation == SchemaRepairOperation.ReplaceTable).RepairAsset);
    }

    [Fact]
    public async Task Generate_a_hashed_repair_package_and_check_its_integrity()
    {
        var plan = Plan(new SchemaComparisonPolicy { RequiresCompanyBootstrap = true });
        // Records are copied with `with`, so resolving the single bootstrap requirement leaves the
        // original plan untouched.
        plan = plan with { InputRequirements = [plan.InputRequirements![0] with { Resolution = "Company 1" }] };
        var package = await new SchemaRepairSqlGenerator().GenerateAsync(Canonical, plan, Path.GetTempPath());

        // The seven actions of the bootstrap plan become seven steps numbered from 1.
        Assert.Equal(Enumerable.Range(1, 7), package.Steps.Select(x => x.Sequence));
        Assert.Equal("-- PRESERVE: Column dbo.item.note is not canonical; it will be preserved.", package.Steps[0].Sql);
        Assert.StartsWith("IF OBJECT_ID(N'dbo.print_options', N'U') IS NULL", package.Steps[1].Sql);
        Assert.Contains("[company_id] int NOT NULL", package.Steps[1].Sql);
        // The alteration step drops IX_item_name on the name column before it alters the column
        // itself.
        Assert.Contains("DROP INDEX [IX_item_name] ON [dbo].[item];", package.Steps[3].Sql);
        Assert.Contains("ALTER COLUMN [name] nvarchar(50) NOT NULL;", package.Steps[3].Sql);
        // The package's full SQL separates steps with GO lines.
        Assert.Contains(Environment.NewLine + "GO" + Environment.NewLine, package.Sql);
        SchemaRepairExecutor.ValidatePackageIntegrity(package);

        // Appending SQL to step 3 leaves its stored hash stale, so integrity validation must
        // throw. Adding a single space to the whole package must do the same.
        var tampered = package with { Steps = [.. package.Steps.Take(2), package.Steps[2] with { Sql = package.Steps[2].Sql + " DROP TABLE dbo.item;" }, .. package.Steps.Skip(3)] };
        Assert.Throws<InvalidDataException>(() => SchemaRepairExecutor.ValidatePackageIntegrity(tampered));
        Assert.Throws<InvalidDataException>(() => SchemaRepairExecutor.ValidatePackageIntegrity(package with { Sql = package.Sql + " " }));
        // The unresolved plan from Plan() cannot be generated.
        await Assert.ThrowsAsync<InvalidOperationException>(() => new SchemaRepairSqlGenerator().GenerateAsync(Canonical, Plan(), Path.GetTempPath()));
    }

    [Fact]
    public async Task Generator_reads_repair_assets_only_inside_their_root()
    {
        // The fresh directory under the temp path has a Guid name, so runs do not share asset
        // files.
        var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "schema015-" + Guid.NewGuid().ToString("N"))).FullName;
        File.WriteAllText(Path.Combine(root, "fill.sql"), "UPDATE dbo.item SET company_id = 1;");
        // A one-action plan whose only step runs the given repair asset.
        SchemaRepairPlan PlanWith(string asset) => new("Canonical", "Shop", DateTimeOffset.UtcNow,
            [new(30, "dbo.item.company_id", SchemaRepairOperation.RunRepairAsset, true, "fill", null, asset)]);

        // The asset path Data/Schema/fill.sql is read from the fill.sql written directly in root,
        // and the step's SQL is that file's text.
        var package = await new SchemaRepairSqlGenerator().GenerateAsync(Canonical, PlanWith("Data/Schema/fill.sql"), root);
        Assert.Equal("UPDATE dbo.item SET company_id = 1;", package.Steps.Single().Sql);
        // This path leaves the root for a sibling directory whose name only begins with the root's
        // name, and it must still be refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => new SchemaRepairSqlGenerator().GenerateAsync(Canonical, PlanWith("../" + Path.GetFileName(root) + "x/fill.sql"), root));
        // AddPrimaryKey has no SQL generation, so it raises NotSupportedException.
        await Assert.ThrowsAsync<NotSupportedException>(() => new SchemaRepairSqlGenerator().GenerateAsync(Canonical,
            new("Canonical", "Shop", DateTimeOffset.UtcNow, [new(60, "dbo.item", SchemaRepairOperation.AddPrimaryKey, true, "pk", null, null)]), root));
    }

    [Fact]
    public async Task Executor_refuses_a_resume_when_the_package_changed_before_touching_the_database()
    {
        // A package of one step, hand-built with Sha so that its hashes and SQL agree.
        var step = new GeneratedRepairStep(1, "dbo.item.note", SchemaRepairOperation.Preserve, null, "-- PRESERVE", Sha("-- PRESERVE"));
        var package = new GeneratedRepairPackage("Shop", DateTimeOffset.UtcNow, [step], step.Sql, Sha(step.Sql));
        SchemaRepairExecutionAudit Audit(string packageSha, string stepSha, string database = "Shop") => new(database, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow, packageSha, false,
            [new(1, "dbo.item.note", SchemaRepairOperation.Preserve, SchemaRepairStepStatus.Applied, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow, stepSha)]);

        // An audit that names the same database, package hash and step hash is accepted for
        // resume.
        SchemaRepairExecutor.ValidateResumeAudit(package, Audit(package.Sha256, step.Sha256));
        // A null connection proves no database work happens before the checks.
        var changed = await Assert.ThrowsAsync<InvalidDataException>(() => new SchemaRepairExecutor().ExecuteAsync(null!, package, Audit(Sha("other"), step.Sha256)));
        Assert.Contains("different repair package", changed.Message);
        await Assert.ThrowsAsync<InvalidDataException>(() => new SchemaRepairExecutor().ExecuteAsync(null!, package, Audit(package.Sha256, Sha("other step"))));
        await Assert.ThrowsAsync<InvalidDataException>(() => new SchemaRepairExecutor().ExecuteAsync(null!, package, Audit(package.Sha256, step.Sha256, "OtherDb")));
    }

    [Fact]
    public void Company_bootstrap_validates_input_and_assigns_every_company_owned_table()
    {
        // Validate collects every error in one pass, in the order id, name, phone, where a phone
        // of 256 characters is one over the limit.
        Assert.Equal(new[] { "Company ID must be greater than zero.", "Company name is required.", "Company phone cannot exceed 255 characters." },
            new CompanyBootstrapEngine().Validate(Pharmacy with { Id = 0, CompanyName = " ", CompanyPhone = new string('9', 256) }));

        // The command assigns the company to both company-owned tables, using the parameter
        // @company_id (1 here) and touching only rows whose company_id is NULL.
        var command = new CompanyBootstrapEngine().GenerateCommand(Pharmacy, Canonical, Drifted);
        Assert.Equal(new[] { "dbo.item", "dbo.print_options" }, command.UpdatedTables);
        Assert.Contains("UPDATE [dbo].[item] SET company_id = @company_id WHERE company_id IS NULL;", command.Sql);
        Assert.Equal(1, command.Parameters["@company_id"]);
        // A negative company id makes GenerateCommand throw instead of returning errors.
        Assert.Throws<ArgumentException>(() => new CompanyBootstrapEngine().GenerateCommand(Pharmacy with { Id = -1 }, Canonical, Drifted));
    }

    /// <summary>
    /// Lowercase hex SHA-256 of the UTF-8 text, used to build the hashes of the hand-built package
    /// and audits.
    /// </summary>
    private static string Sha(string text) => string.Concat(System.Security.Cryptography.SHA256.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
}
