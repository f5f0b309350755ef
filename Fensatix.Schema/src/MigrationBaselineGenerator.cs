namespace Fensatix.Schema;

/// <summary>
/// Writes the batch that records the canonical snapshot's migrations as applied, so the program's
/// MigrationRunner does not run them again on a reconciled database.
/// </summary>
public sealed class MigrationBaselineGenerator
{
    public string Generate(SchemaSnapshot canonical, SchemaPostExecutionReport verification)
    {
        if (!verification.Passed) throw new InvalidOperationException("Migration history can be baselined only after verification passed.");
        // The history table is the one MigrationRunner keeps; each name is inserted once. The batch
        // has no parameters, so names go in as N'' literals with quotes doubled.
        var inserts = canonical.AppliedMigrations.Select(name =>
            $"IF NOT EXISTS (SELECT 1 FROM dbo.__MigrationHistory WHERE ScriptName = N'{name.Replace("'", "''")}'){Environment.NewLine}" +
            $"    INSERT INTO dbo.__MigrationHistory (ScriptName) VALUES (N'{name.Replace("'", "''")}');");
        return $"""
            IF OBJECT_ID('dbo.__MigrationHistory', 'U') IS NULL
            CREATE TABLE __MigrationHistory (
                Id         INT           IDENTITY(1,1) PRIMARY KEY,
                ScriptName NVARCHAR(200) NOT NULL UNIQUE,
                AppliedAt  DATETIME2     NOT NULL DEFAULT GETUTCDATE()
            );
            """ + Environment.NewLine + string.Join(Environment.NewLine, inserts);
    }
}
