/*
 * Supplies builders and fixed sample schemas for the schema tests, plus a helper that creates a
 * throwaway SQL Server database for live tests. Col, Table and Snapshot fill in the defaults the
 * samples rely on: schema dbo, primary key id, no keys or indexes, and a capture time of now.
 * Every property builds new objects on each access, so tests can derive variants with
 * with-expressions without affecting one another. DriftedDdl builds in SQL the same shape as the
 * Drifted snapshot.
 */
using Fensatix.Schema;
using Microsoft.Data.SqlClient;

namespace Dranerel.Tests.FensatixSchema;

/// <summary>
/// A small canonical schema (company, item, print_options) and a drifted copy of it: item.name is
/// wider, item lacks company_id, its index and foreign key, has an extra note column, and
/// print_options is missing.
/// </summary>
internal static class SchemaSamples
{
    /// <summary>
    /// The parameter order differs from ColumnDefinition's, and nullable moves after the size
    /// fields when passed on.
    /// </summary>
    public static ColumnDefinition Col(string name, string type, bool nullable = true, int? length = null, byte? precision = null, byte? scale = null, bool identity = false, string? defaultDefinition = null)
        => new(name, type, length, precision, scale, nullable, identity, defaultDefinition);

    /// <summary>
    /// The primary key defaults to the single column id, which matches Id.
    /// </summary>
    public static TableDefinition Table(string name, ColumnDefinition[] columns, ForeignKeyDefinition[]? foreignKeys = null, IndexDefinition[]? indexes = null, string[]? primaryKey = null)
        => new("dbo", name, columns, primaryKey ?? ["id"], foreignKeys ?? [], indexes ?? []);

    /// <summary>
    /// Snapshots built here list no applied scripts, unlike Canonical.
    /// </summary>
    public static SchemaSnapshot Snapshot(string database, params TableDefinition[] tables) => new(database, DateTimeOffset.UtcNow, tables, []);

    /// <summary>
    /// A NOT NULL identity int, used as the key column of every sample table.
    /// </summary>
    public static ColumnDefinition Id => Col("id", "int", nullable: false, identity: true);

    /// <summary>
    /// Every text column is a nullable nvarchar(255), and install_date carries scale 7.
    /// </summary>
    public static TableDefinition Company => Table("company",
        [Id, .. new[] { "company_affiliation", "company_name", "company_address", "company_phone", "company_logo", "receipt_footer", "licence_id" }.Select(x => Col(x, "nvarchar", length: 255)),
         Col("licence_type", "int"), Col("validity", "int"),
         .. new[] { "installation_id", "licencee", "contact_person", "contact_person_phone" }.Select(x => Col(x, "nvarchar", length: 255)),
         Col("install_date", "datetime2", scale: 7)]);

    public static ForeignKeyDefinition ToCompany(string name) => new(name, ["company_id"], "dbo", "company", ["id"], "NO_ACTION", "NO_ACTION");

    /// <summary>
    /// name is nvarchar(50) NOT NULL with an index, price has a default, and company_id is nullable
    /// with a key to company.
    /// </summary>
    public static TableDefinition Item => Table("item",
        [Id, Col("name", "nvarchar", nullable: false, length: 50), Col("price", "decimal", nullable: false, precision: 18, scale: 2, defaultDefinition: "((0))"), Col("company_id", "int")],
        [ToCompany("FK_item_company")],
        [new IndexDefinition("IX_item_name", false, false, ["name"], [], null)]);

    /// <summary>
    /// Unlike item's, this company_id is NOT NULL, which is why the generated CREATE TABLE contains
    /// int NOT NULL.
    /// </summary>
    public static TableDefinition PrintOptions => Table("print_options", [Id, Col("company_id", "int", nullable: false)], [ToCompany("FK_print_options_company")]);

    /// <summary>
    /// The only sample with an applied script name. Its tables are listed with company first.
    /// </summary>
    public static SchemaSnapshot Canonical => new("Canonical", DateTimeOffset.UtcNow, [Company, Item, PrintOptions], ["0001_init.sql"]);

    /// <summary>
    /// Compared with Item, name is 100 long, company_id and its key and index are gone, and a
    /// nullable note column is added.
    /// </summary>
    public static TableDefinition DriftedItem => Table("item",
        [Id, Col("name", "nvarchar", nullable: false, length: 100), Col("price", "decimal", nullable: false, precision: 18, scale: 2, defaultDefinition: "((0))"), Col("note", "nvarchar", length: 20)]);

    /// <summary>
    /// Drifted has no print_options table.
    /// </summary>
    public static SchemaSnapshot Drifted => Snapshot("Shop", Company, DriftedItem);

    /// <summary>The drifted schema as the program's own scripts would have created it, with one item row.</summary>
    public const string DriftedDdl = """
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
            name NVARCHAR(100) NOT NULL,
            price DECIMAL(18,2) NOT NULL DEFAULT 0,
            note NVARCHAR(20) NULL
        );
        INSERT INTO dbo.item (name, price) VALUES (N'Paracetamol 500mg', 2.50);
        """;

    /// <summary>
    /// Id 1, with only the name and address set and every other field null.
    /// </summary>
    public static CompanyBootstrapInput Pharmacy => new(1, "Riverside Pharmacy", null, "1 River Road", null, null, null, null, null, null, null, null, null, null, null);
}

/// <summary>
/// A fresh database on the SQL Server stand-in (127.0.0.1,14330) for each live test, made with plain
/// CREATE DATABASE on master.
/// </summary>
internal static class LiveDatabase
{
    /// <summary>
    /// The DRANEREL_SQL variable overrides the built-in local connection string.
    /// </summary>
    public static string Server => Environment.GetEnvironmentVariable("DRANEREL_SQL") ?? "Server=127.0.0.1,14330;User Id=sa;Password=StandIn#2026;Encrypt=False;TrustServerCertificate=True";

    public static async Task<SqlConnection> CreateAsync(string ddl)
    {
        // A random ten-character suffix keeps concurrent test databases apart.
        var name = "schema015_" + Guid.NewGuid().ToString("N").Substring(0, 10);
        // CREATE DATABASE runs on master, and that connection is closed before the new database is
        // opened.
        await using (var master = new SqlConnection(new SqlConnectionStringBuilder(Server) { InitialCatalog = "master" }.ConnectionString))
        {
            await master.OpenAsync();
            await new SqlCommand($"CREATE DATABASE [{name}]", master).ExecuteNonQueryAsync();
        }
        var connection = new SqlConnection(new SqlConnectionStringBuilder(Server) { InitialCatalog = name }.ConnectionString);
        await connection.OpenAsync();
        // The whole DDL runs as one batch, so it cannot contain GO separators.
        await new SqlCommand(ddl, connection).ExecuteNonQueryAsync();
        // The caller owns the returned open connection, and the database is not dropped here.
        return connection;
    }

    /// <summary>
    /// Returns the first column of the first row, or null when there are no rows.
    /// </summary>
    public static async Task<object?> ScalarAsync(SqlConnection connection, string sql) => await new SqlCommand(sql, connection).ExecuteScalarAsync();
}
