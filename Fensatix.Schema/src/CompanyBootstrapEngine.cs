/*
 * Inspects company-scoped data and builds a parameterised SQL Server script that creates or
 * updates a company row under a caller-chosen ID. Validate checks the input, and GenerateCommand
 * calls it first and throws if it reports anything. AssessAsync reads the live database: whether
 * the ID already exists in dbo.company and, for every table with a company_id column in either
 * schema snapshot, its row count, NULL owner count and distinct owner IDs. GenerateCommand derives
 * the same table list from the two snapshots and returns the script text, its parameter values and
 * that list.
 */
using System.Data;
using System.Data.Common;

namespace Fensatix.Schema;

/// <summary>
/// Assesses company-owned data and emits a script that bootstraps a company
/// under a supplied ID.  The script inserts the supplied ID instead of
/// allocating one.
/// </summary>
public sealed class CompanyBootstrapEngine
{
    /// <summary>
    /// Collects every problem instead of stopping at the first, so an empty list means the input is
    /// valid. Length limits apply only to the fields TextValues yields. A null text value passes,
    /// because value?.Length is then null and null &gt; 255 is false.
    /// </summary>
    public IReadOnlyList<string> Validate(CompanyBootstrapInput input)
    {
        var errors = new List<string>();
        if (input.Id <= 0) errors.Add("Company ID must be greater than zero.");
        // Rejecting a whitespace-only name also keeps @company_name non-null for the script's name
        // comparison.
        if (string.IsNullOrWhiteSpace(input.CompanyName)) errors.Add("Company name is required.");
        foreach (var (name, value) in TextValues(input))
            if (value?.Length > 255) errors.Add($"{name} cannot exceed 255 characters.");
        return errors;
    }

    public async Task<CompanyBootstrapAssessment> AssessAsync(
        DbConnection connection,
        SchemaSnapshot canonical,
        SchemaSnapshot actual,
        int suppliedCompanyId,
        CancellationToken cancellationToken = default)
    {
        // Opens the connection only if it is not already open, and leaves an open one as it is.
        // The method never closes it.
        if (connection.State != ConnectionState.Open)
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);

        string? companyName = null;
        var companyExists = false;
        // dbo.company is queried only when the actual snapshot lists it, so a database without
        // that table reports companyExists false and a null name instead of failing.
        if (actual.Tables.Any(x =>
                x.QualifiedName.Equals("dbo.company", StringComparison.OrdinalIgnoreCase)))
        {
            await using var command = connection.CreateCommand();
            command.CommandText = """
                SELECT COUNT_BIG(*), MAX(company_name)
                FROM dbo.company
                WHERE id = @id;
                """;
            AddParameter(command, "@id", suppliedCompanyId);
            await using var reader = await command.ExecuteReaderAsync(cancellationToken)
                .ConfigureAwait(false);
            // An aggregate without GROUP BY returns exactly one row even when no company matches,
            // so this single read needs no check. MAX yields NULL in that case, which leaves
            // companyName null.
            await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
            companyExists = reader.GetInt64(0) > 0;
            if (!reader.IsDBNull(1)) companyName = reader.GetString(1);
        }

        // Takes the union of both snapshots, so a table the canonical schema gives a company_id
        // column is still reported when it is absent from the database. Names are de-duplicated
        // case-insensitively and sorted for a stable order.
        var companyOwnedTableNames = canonical.Tables.Concat(actual.Tables)
            .Where(x => x.Columns.Any(c => c.Name.Equals("company_id", StringComparison.OrdinalIgnoreCase)))
            .Select(x => x.QualifiedName)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
            .ToArray();
        // Looks tables up by qualified name. Two actual tables whose names differ only by case
        // would make ToDictionary throw.
        var actualTables = actual.Tables.ToDictionary(x => x.QualifiedName,
            StringComparer.OrdinalIgnoreCase);
        var values = new List<CompanyOwnedTableAssessment>();
        foreach (var table in companyOwnedTableNames)
        {
            // A table missing from the database, or present without company_id, gets a zero entry
            // instead of a query that would fail.
            if (!actualTables.TryGetValue(table, out var actualTable)
                || !actualTable.Columns.Any(x => x.Name.Equals("company_id", StringComparison.OrdinalIgnoreCase)))
            {
                values.Add(new CompanyOwnedTableAssessment(table, 0, 0, Array.Empty<int>()));
                continue;
            }
            await using var command = connection.CreateCommand();
            // One batch returns two result sets: the totals first, then each distinct non-null
            // owner. The table name comes from a snapshot and is bracket-quoted by QuoteQualified,
            // because identifiers cannot be passed as parameters.
            command.CommandText = $"""
                SELECT COUNT_BIG(*), COUNT_BIG(CASE WHEN company_id IS NULL THEN 1 END)
                FROM {QuoteQualified(table)};
                SELECT DISTINCT company_id
                FROM {QuoteQualified(table)}
                WHERE company_id IS NOT NULL;
                """;
            await using var reader = await command.ExecuteReaderAsync(cancellationToken)
                .ConfigureAwait(false);
            await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
            var rows = reader.GetInt64(0);
            var nulls = reader.GetInt64(1);
            var ids = new List<int>();
            // Moves to the second result set; the first one held exactly one row.
            await reader.NextResultAsync(cancellationToken).ConfigureAwait(false);
            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                ids.Add(reader.GetInt32(0));
            // Example: 10 rows with 3 NULL owners and owners 1 and 4 give (table, 10, 3, ids
            // holding 1 and 4).
            values.Add(new CompanyOwnedTableAssessment(table, rows, nulls, ids));
        }

        return new CompanyBootstrapAssessment(connection.Database, companyExists,
            companyName, values);
    }

    public CompanyBootstrapCommand GenerateCommand(CompanyBootstrapInput input,
        SchemaSnapshot canonical, SchemaSnapshot actual)
    {
        // Runs the same checks as Validate, with all messages joined by spaces into one
        // ArgumentException.
        var errors = Validate(input);
        if (errors.Count > 0) throw new ArgumentException(string.Join(" ", errors), nameof(input));
        // Uses the same selection as AssessAsync, so the returned list matches the tables an
        // assessment reports.
        var tables = canonical.Tables.Concat(actual.Tables)
            .Where(x => x.Columns.Any(c => c.Name.Equals("company_id", StringComparison.OrdinalIgnoreCase)))
            .Select(x => x.QualifiedName).Distinct(StringComparer.OrdinalIgnoreCase)
            .OrderBy(x => x, StringComparer.OrdinalIgnoreCase).ToArray();
        // Each table's update is guarded by COL_LENGTH so the script still runs when a listed
        // table or its company_id column is missing. Only rows with no company are assigned;
        // rows owned by other IDs keep their owner.
        var backfill = string.Join(Environment.NewLine + Environment.NewLine, tables.Select(table =>
            $"IF COL_LENGTH(N'{table.Replace("'", "''")}', N'company_id') IS NOT NULL{Environment.NewLine}" +
            $"    UPDATE {QuoteQualified(table)} SET company_id = @company_id WHERE company_id IS NULL;"));
        // These settings tables get one seed row per company. Each is checked with OBJECT_ID at
        // run time, so absent tables are skipped.
        var defaults = new[] { "dbo.company_policy", "dbo.inventory_settings", "dbo.user_limits",
            "dbo.print_options", "dbo.window_settings" };
        // The seed inserts only company_id, so every other column of these tables must accept its
        // default or NULL. NOT EXISTS keeps a rerun of the script from adding a second row.
        var seeds = string.Join(Environment.NewLine + Environment.NewLine, defaults.Select(table =>
            $"IF OBJECT_ID(N'{table}', N'U') IS NOT NULL AND " +
            $"NOT EXISTS (SELECT 1 FROM {QuoteQualified(table)} WHERE company_id = @company_id)" +
            $"{Environment.NewLine}    INSERT INTO {QuoteQualified(table)} (company_id) VALUES (@company_id);"));
        // Order matters: the ownership check runs before any write, the company row exists before
        // the backfill, and the seeds come last. XACT_ABORT ON makes most run-time errors end the
        // batch. The guard compares with ISNULL, so an existing row with a NULL name and a
        // supplied name of North counts as a different company and raises error 51030. A new ID
        // needs IDENTITY_INSERT for the explicit insert, and the CATCH turns it off only if it was
        // turned on, then rethrows.
        var sql = $"""
            SET XACT_ABORT ON;

            IF EXISTS
            (
                SELECT 1
                FROM dbo.company
                WHERE id = @company_id
                  AND ISNULL(company_name, N'') <> @company_name
            )
                THROW 51030, 'The supplied company ID already belongs to a different company.', 1;

            IF EXISTS (SELECT 1 FROM dbo.company WHERE id = @company_id)
            BEGIN
                UPDATE dbo.company
                   SET company_affiliation = @company_affiliation,
                       company_name = @company_name,
                       company_address = @company_address,
                       company_phone = @company_phone,
                       company_logo = @company_logo,
                       receipt_footer = @receipt_footer,
                       licence_id = @licence_id,
                       licence_type = @licence_type,
                       validity = @validity,
                       installation_id = @installation_id,
                       licencee = @licencee,
                       contact_person = @contact_person,
                       contact_person_phone = @contact_person_phone,
                       install_date = @install_date
                 WHERE id = @company_id;
            END
            ELSE
            BEGIN
                DECLARE @identity_insert_enabled BIT = 0;
                BEGIN TRY
                    SET IDENTITY_INSERT dbo.company ON;
                    SET @identity_insert_enabled = 1;
                    INSERT INTO dbo.company
                    (
                        id, company_affiliation, company_name, company_address, company_phone,
                        company_logo, receipt_footer, licence_id, licence_type, validity,
                        installation_id, licencee, contact_person, contact_person_phone, install_date
                    )
                    VALUES
                    (
                        @company_id, @company_affiliation, @company_name, @company_address, @company_phone,
                        @company_logo, @receipt_footer, @licence_id, @licence_type, @validity,
                        @installation_id, @licencee, @contact_person, @contact_person_phone, @install_date
                    );
                    SET IDENTITY_INSERT dbo.company OFF;
                    SET @identity_insert_enabled = 0;
                END TRY
                BEGIN CATCH
                    IF @identity_insert_enabled = 1
                        SET IDENTITY_INSERT dbo.company OFF;
                    THROW;
                END CATCH
            END;

            {backfill}

            {seeds}
            """;
        // Returns the script, one value for each of its placeholders, and the table list the
        // backfill was built from.
        return new CompanyBootstrapCommand(sql, new Dictionary<string, object?>
        {
            ["@company_id"] = input.Id, ["@company_affiliation"] = input.CompanyAffiliation,
            ["@company_name"] = input.CompanyName, ["@company_address"] = input.CompanyAddress,
            ["@company_phone"] = input.CompanyPhone, ["@company_logo"] = input.CompanyLogo,
            ["@receipt_footer"] = input.ReceiptFooter, ["@licence_id"] = input.LicenceId,
            ["@licence_type"] = input.LicenceType, ["@validity"] = input.Validity,
            ["@installation_id"] = input.InstallationId, ["@licencee"] = input.Licencee,
            ["@contact_person"] = input.ContactPerson,
            ["@contact_person_phone"] = input.ContactPersonPhone,
            ["@install_date"] = input.InstallDate
        }, tables);
    }

    /// <summary>
    /// Yields a label and value for each length-limited text field. Validate uses each label
    /// verbatim in its messages.
    /// </summary>
    private static IEnumerable<(string Name, string? Value)> TextValues(CompanyBootstrapInput input)
    {
        yield return ("Company affiliation", input.CompanyAffiliation);
        yield return ("Company name", input.CompanyName);
        yield return ("Company address", input.CompanyAddress);
        yield return ("Company phone", input.CompanyPhone);
        yield return ("Company logo", input.CompanyLogo);
        yield return ("Receipt footer", input.ReceiptFooter);
        yield return ("Licence ID", input.LicenceId);
        yield return ("Installation ID", input.InstallationId);
        yield return ("Licencee", input.Licencee);
        yield return ("Contact person", input.ContactPerson);
        yield return ("Contact person phone", input.ContactPersonPhone);
    }

    /// <summary>
    /// A null value becomes DBNull.Value, which ADO.NET providers need in order to send SQL NULL.
    /// </summary>
    private static void AddParameter(DbCommand command, string name, object? value)
    {
        var parameter = command.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value ?? DBNull.Value;
        command.Parameters.Add(parameter);
    }

    /// <summary>
    /// Wraps each dot-separated part in brackets and doubles any closing bracket inside it, so
    /// dbo.company becomes [dbo].[company].
    /// </summary>
    private static string QuoteQualified(string name) =>
        string.Join(".", name.Split('.').Select(part => $"[{part.Replace("]", "]]")}]"));
}
