// Example for Fensatix.Schema: inspects the database the program made, compares it with a
// snapshot, and prints the differences and the planned repair.
//   mono SchemaCheck.exe "<connection string>" snapshot.json
// The first run, with no snapshot file yet, saves the database's schema as the snapshot; change the
// database by hand and run again to see the difference and its repair.
using Fensatix.Schema;
using Microsoft.Data.SqlClient;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: SchemaCheck \"<connection string>\" <snapshot.json>");
    return 2;
}

await using var connection = new SqlConnection(args[0]);
var live = await new SqlServerSchemaInspector().InspectAsync(connection, ["dbo"], default);
Console.WriteLine($"{live.DatabaseName}: {live.Tables.Count} tables, {live.AppliedMigrations.Count} migrations, fingerprint {SchemaFingerprint.Compute(live)}");
if (!File.Exists(args[1]))
{
    File.WriteAllText(args[1], SchemaSnapshotJson.Serialize(live));
    Console.WriteLine($"Saved the snapshot to {args[1]}.");
    return 0;
}

var canonical = SchemaSnapshotJson.Deserialize(File.ReadAllText(args[1]));
var comparison = new SchemaComparer().Compare(canonical, live);
Console.WriteLine($"{comparison.Differences.Count} differences from {args[1]}:");
foreach (var difference in comparison.Differences)
    Console.WriteLine($"  [{difference.Severity}] {difference.Kind} {difference.ObjectName}: {difference.Message}");

var validation = await new SchemaDataValidator().ValidateAsync(connection, comparison);
foreach (var check in validation.Checks)
    Console.WriteLine($"  data check {check.ObjectName}: {(check.Error ?? check.FailingRows + " failing rows")}");

var plan = new SchemaRepairPlanner().Create(canonical, comparison, validation, SchemaComparisonPolicy.None);
plan = SchemaRepairInputResolver.ApplyAutomaticResolutions(plan, await new SchemaRepairInputAssessor().AssessAsync(connection, plan));
Console.WriteLine($"Planned repair ({(plan.Ready ? "ready" : "needs attention")}):");
foreach (var action in plan.Actions)
    Console.WriteLine($"  {action.Operation} {action.ObjectName}{(action.Ready ? "" : " (blocked)")}");
foreach (var input in plan.InputRequirements ?? [])
    Console.WriteLine($"  input {input.ObjectName}: {input.Resolution ?? input.Prompt}");
if (plan.Ready && plan.Actions.Count > 0)
    Console.WriteLine((await new SchemaRepairSqlGenerator().GenerateAsync(canonical, plan, AppContext.BaseDirectory)).Sql);
return comparison.IsCompatible ? 0 : 1;
