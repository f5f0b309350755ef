/*
 * Stores copayers, their per-item copayment coverage, their sale charges and their running
 * balances in SQL Server through ADO.NET commands. Write methods take the caller's connection and
 * transaction, so several calls can commit or roll back together. Read methods mostly run on the
 * bare connection. Copayer rows become DTOs through MapCopayer, and coverage rows through
 * ReadCoverageAsync. Every coverage write first passes ValidateCoverageAsync, which fixes the
 * coverage's company from its copayer before AddCoverageParameters binds it. Grid queries come
 * back as DataTables whose column headers are the SQL aliases.
 */
using ZaldeTro.Dranerel.dto.Transactions;
using Microsoft.Data.SqlClient;
using System.Data;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions;

public sealed class CopayerSqlStore
{
    /// <summary>
    /// Has no where clause, so callers append one. Its columns must include every column MapCopayer
    /// reads by name, or GetOrdinal throws.
    /// </summary>
    private const string SelectCopayerSql = """
        select fullname, contactname, email, phone, openingbalance, currentbalance,
               copayeraddress, userass, isinactive, id
        from copayer
        """;

    /// <summary>
    /// Callers append a where clause that uses the cp alias. ReadCoverageAsync reads all six
    /// columns by name.
    /// </summary>
    private const string CoverageSelectSql = """
        select cp.id, cp.company_id, cp.copayerid, cp.itemtype, cp.itemid, cp.copaypercent
        from copayment cp
        """;

    /// <summary>
    /// Adds a copayer for the given company and writes the generated key back into copayer.ID. The
    /// name must be non-blank.
    /// </summary>
    public async Task InsertAsync(
        CopayerDTO copayer,
        int companyId,
        bool preserveReplayState,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(copayer);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        if (string.IsNullOrWhiteSpace(copayer.Name))
        {
            throw new ArgumentException("Invalid Name!", nameof(copayer));
        }

        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddWriteParameters(command, copayer, companyId);
        // With replay state, both balances are copied from the DTO. Otherwise the balance columns
        // are left out of the insert, so the table's own defaults apply.
        if (preserveReplayState)
        {
            command.Parameters.AddWithValue("@opening_balance", copayer.OpeningBalance);
            command.Parameters.AddWithValue("@current_balance", copayer.CurrentBalance);
            command.CommandText = """
                insert into copayer
                    (company_id, fullname, contactname, copayeraddress, phone, email,
                     isinactive, userass, openingbalance, currentbalance)
                output inserted.id
                values
                    (@company_id, @name, @contact, @address, @phone, @email,
                     @inactive, @userass, @opening_balance, @current_balance)
                """;
        }
        else
        {
            command.CommandText = """
                insert into copayer
                    (company_id, fullname, contactname, copayeraddress, phone, email, isinactive, userass)
                output inserted.id
                values
                    (@company_id, @name, @contact, @address, @phone, @email, @inactive, @userass)
                """;
        }
        // The output clause returns the new id as a one-column row. Reading it requires at least
        // one row, otherwise the method throws.
        await using var reader = await command.ExecuteReaderAsync();
        if (!await reader.ReadAsync())
        {
            throw new InvalidOperationException("The copayer insert did not return an ID and creation timestamp.");
        }
        copayer.ID = reader.GetInt32(0);
    }

    /// <summary>
    /// Returns the company_id of the updated row through the output clause. Returns null when no
    /// copayer has that id, so callers can tell a missing row from a successful update.
    /// </summary>
    public async Task<int?> UpdateAsync(
        CopayerDTO copayer,
        bool preserveReplayState,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(copayer);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        if (copayer.ID == 0)
        {
            throw new ArgumentException("A valid ID is required.", nameof(copayer));
        }

        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // No companyId is passed, so @company_id is not bound. The company of an existing copayer
        // cannot be changed here.
        AddWriteParameters(command, copayer);
        command.Parameters.AddWithValue("@id", copayer.ID);
        if (preserveReplayState)
        {
            command.Parameters.AddWithValue("@opening_balance", copayer.OpeningBalance);
            command.Parameters.AddWithValue("@current_balance", copayer.CurrentBalance);
            command.CommandText = """
                update copayer set
                    fullname = @name,
                    contactname = @contact,
                    copayeraddress = @address,
                    phone = @phone,
                    email = @email,
                    isinactive = @inactive,
                    userass = @userass,
                    openingbalance = @opening_balance,
                    currentbalance = @current_balance
                output inserted.company_id
                where id = @id
                """;
        }
        else
        {
            // Without replay state, only contact details and the inactive flag change. Fullname,
            // userass and both balances keep their stored values, even though @name and @userass
            // are still bound.
            command.CommandText = """
                update copayer set
                    contactname = @contact,
                    copayeraddress = @address,
                    phone = @phone,
                    email = @email,
                    isinactive = @inactive
                output inserted.company_id
                where id = @id
                """;
        }
        var scopeCompanyId = await command.ExecuteScalarAsync();
        return scopeCompanyId is DBNull or null ? null : Convert.ToInt32(scopeCompanyId);
    }

    /// <summary>
    /// Deletes a copayer only when no customer and no copayment row refers to it. Returns the
    /// deleted row's company_id, or null when nothing matched the id.
    /// </summary>
    public async Task<int?> DeleteAsync(
        int copayerId,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // A single command is reused for the two counts and the delete. The @id parameter is bound
        // once and shared by all three statements.
        command.Parameters.AddWithValue("@id", copayerId);
        command.CommandText = "select count(*) from customer where copayerid = @id";
        var clients = (await command.ExecuteScalarAsync() as int?).GetValueOrDefault();
        command.CommandText = "select count(*) from copayment where copayerid = @id";
        var coverage = (await command.ExecuteScalarAsync() as int?).GetValueOrDefault();
        // For example, one customer pointing at the copayer gives clients = 1, so the method
        // throws before any delete runs.
        if (clients != 0 || coverage != 0)
        {
            throw new InvalidOperationException("Dependency exists, cannot delete!");
        }

        command.CommandText = "delete from copayer output deleted.company_id where id = @id";
        var scopeCompanyId = await command.ExecuteScalarAsync();
        return scopeCompanyId is DBNull or null ? null : Convert.ToInt32(scopeCompanyId);
    }

    /// <summary>
    /// Loads one copayer by id and attaches its coverage. Returns null, with no second query, when
    /// no row matches.
    /// </summary>
    public async Task<CopayerDTO?> RetrieveAsync(int copayerId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", copayerId);
        command.CommandText = $"{SelectCopayerSql} where id = @id";
        CopayerDTO? copayer;
        // The reader is closed in this block before RetrieveCoverageAsync opens its own reader on
        // the same connection.
        await using (var reader = await command.ExecuteReaderAsync())
        {
            copayer = await reader.ReadAsync() ? MapCopayer(reader) : null;
        }
        if (copayer is not null)
        {
            copayer.ItemsCovered = (await RetrieveCoverageAsync(copayerId, connection)).ToList();
        }
        return copayer;
    }

    /// <summary>
    /// Loads all copayers of a company and attaches coverage with one extra query for the whole
    /// company, instead of one query per copayer.
    /// </summary>
    public async Task<IReadOnlyList<CopayerDTO>> RefreshAsync(int companyId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = $"{SelectCopayerSql} where company_id = @company_id";
        var list = new List<CopayerDTO>();
        await using (var reader = await command.ExecuteReaderAsync())
        {
            while (await reader.ReadAsync()) list.Add(MapCopayer(reader));
        }

        // An empty list skips the coverage query entirely.
        if (list.Count > 0)
        {
            // Coverage rows are grouped by copayer id. For example, rows for copayers 3, 3 and 5
            // give {3: two items, 5: one item}.
            var allCoverage = (await RetrieveCoverageForCompanyAsync(companyId, connection))
                .GroupBy(item => item.CopayerId)
                .ToDictionary(group => group.Key, group => group.ToList());
            foreach (var copayer in list)
            {
                // A copayer with no coverage rows gets an empty list rather than null.
                copayer.ItemsCovered = allCoverage.GetValueOrDefault(copayer.ID) ?? [];
            }
        }

        return list;
    }

    /// <summary>
    /// Lists one copayer's coverage ordered by id. The optional transaction lets it run inside an
    /// open write.
    /// </summary>
    public async Task<IReadOnlyList<CopaymentDto>> RetrieveCoverageAsync(
        int copayerId,
        SqlConnection connection,
        SqlTransaction? transaction = null)
    {
        ArgumentNullException.ThrowIfNull(connection);
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@copayerid", copayerId);
        command.CommandText = $"{CoverageSelectSql} where cp.copayerid = @copayerid order by cp.id";
        return await ReadCoverageAsync(command);
    }

    public async Task<CopaymentDto?> RetrieveCoverageByIdAsync(
        int coverageId,
        SqlConnection connection,
        SqlTransaction? transaction = null)
    {
        ArgumentNullException.ThrowIfNull(connection);
        // Ids below 1 return null without touching the database.
        if (coverageId < 1) return null;
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", coverageId);
        command.CommandText = $"{CoverageSelectSql} where cp.id = @id";
        var coverage = await ReadCoverageAsync(command);
        // SingleOrDefault gives null when no row matches.
        return coverage.SingleOrDefault();
    }

    /// <summary>
    /// Validates the coverage, which may also set its CompanyId, then inserts it. Stores the
    /// generated key in coverage.ID and returns it.
    /// </summary>
    public async Task<int> InsertCoverageAsync(
        CopaymentDto coverage,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        await ValidateCoverageAsync(coverage, connection, transaction);
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddCoverageParameters(command, coverage);
        command.CommandText = """
            insert into copayment (company_id, copayerid, itemtype, itemid, copaypercent)
            output inserted.id
            values (@company_id, @copayerid, @itemtype, @itemid, @percent)
            """;
        coverage.ID = Convert.ToInt32(await command.ExecuteScalarAsync());
        return coverage.ID;
    }

    /// <summary>
    /// Changes the item and percentage of an existing coverage row. The where clause also requires
    /// the validated company and copayer, so a row that belongs to a different copayer yields false
    /// instead of being moved.
    /// </summary>
    public async Task<bool> UpdateCoverageAsync(
        CopaymentDto coverage,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        if (coverage.ID < 1) throw new ArgumentException("A valid coverage ID is required.", nameof(coverage));
        await ValidateCoverageAsync(coverage, connection, transaction);
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddCoverageParameters(command, coverage);
        command.Parameters.AddWithValue("@id", coverage.ID);
        command.CommandText = """
            update copayment set
                itemtype = @itemtype,
                itemid = @itemid,
                copaypercent = @percent
            where id = @id
              and company_id = @company_id
              and copayerid = @copayerid
            """;
        return await command.ExecuteNonQueryAsync() == 1;
    }

    /// <summary>
    /// Returns true only when exactly one row was deleted. False means no coverage had that id.
    /// </summary>
    public async Task<bool> DeleteCoverageAsync(
        int coverageId,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        if (coverageId < 1)
            throw new ArgumentOutOfRangeException(nameof(coverageId));
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", coverageId);
        command.CommandText = "delete from copayment where id = @id";
        return await command.ExecuteNonQueryAsync() == 1;
    }

    /// <summary>
    /// Replaces all coverage of a copayer with the given collection inside the caller's
    /// transaction. An empty collection simply removes every existing row.
    /// </summary>
    public async Task ReplaceCoverageAsync(
        int copayerId,
        IReadOnlyCollection<CopaymentDto> coverage,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(coverage);
        // Mutates the caller's items in place, stamping each with copayerId, so any CopayerId they
        // carried is overwritten.
        var normalized = coverage.Select(item =>
        {
            item.CopayerId = copayerId;
            return item;
        }).ToList();

        // All items are validated before the delete runs. A bad item therefore throws while the
        // existing coverage is still in place.
        foreach (var item in normalized)
        {
            await ValidateCoverageAsync(item, connection, transaction);
        }

        // Duplicates are keyed on item type plus item id. Two entries for Product 12 throw, while
        // Product 12 and Service 12 are allowed.
        if (normalized.GroupBy(item => new { item.ItemType, item.ItemId }).Any(group => group.Count() > 1))
        {
            throw new InvalidOperationException("A copayer cannot contain duplicate coverage for the same item.");
        }

        using (var delete = connection.CreateCommand())
        {
            delete.Transaction = transaction;
            delete.Parameters.AddWithValue("@copayerid", copayerId);
            delete.CommandText = "delete from copayment where copayerid = @copayerid";
            await delete.ExecuteNonQueryAsync();
        }

        foreach (var item in normalized)
        {
            // Resetting ID makes every item a fresh insert. InsertCoverageAsync validates each
            // item again and assigns the new key.
            item.ID = 0;
            await InsertCoverageAsync(item, connection, transaction);
        }
    }

    /// <summary>
    /// Records the copayer's share of one sale as a row in copayer_transactions. Any affected-row
    /// count other than one throws, which rolls the caller's work back only if the caller aborts
    /// the transaction.
    /// </summary>
    public async Task InsertSaleChargeAsync(
        int copayerId,
        int saleId,
        decimal amount,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@copayerid", copayerId);
        command.Parameters.AddWithValue("@saleId", saleId);
        command.Parameters.AddWithValue("@amount", amount);
        command.CommandText = """
            insert into copayer_transactions (copayerid, salesid, amount)
            values (@copayerid, @saleId, @amount)
            """;
        if (await command.ExecuteNonQueryAsync() != 1)
        {
            throw new InvalidOperationException("Failure; Attempted to Insert Copayer Sale Charge For More Than 1 Item");
        }
    }

    /// <summary>
    /// Adds amount to the stored balance, treating a null balance as zero. For example, null plus
    /// 25.50 gives 25.50, and 100 plus -40 gives 60. A count other than one, including zero when
    /// the id does not exist, throws.
    /// </summary>
    public async Task ApplyBalanceDeltaAsync(
        int copayerId,
        decimal amount,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@copayerid", copayerId);
        command.Parameters.AddWithValue("@amount", amount);
        command.CommandText = "update copayer set currentbalance = isnull(currentbalance, 0) + @amount where id = @copayerid";
        if (await command.ExecuteNonQueryAsync() != 1)
        {
            throw new InvalidOperationException("Failure; Attempted to Update Copayer Balance For More Than 1 Item");
        }
    }

    /// <summary>
    /// Builds a display grid of a copayer's coverage. An itemtype of 0 is labelled Product and
    /// looks up product_name; any other value is labelled Service and looks up serv_name. A percent
    /// of 15 shows as "15%".
    /// </summary>
    public Task<DataTable> GetItemsCoveredAsync(
        int copayerId,
        SqlConnection connection) => LoadDataTableAsync(copayerId, connection,
        """
            select iif(itemtype = 0, 'Product', 'Service') [Type],
                   iif(itemtype = 0,
                       (select product_name from product where id = itemid),
                       (select serv_name from [service] where id = itemid)) [Item],
                   concat(copaypercent, '%') [Percent]
            from copayment
            where copayerid = @copayerid
            """);

    /// <summary>
    /// Returns the copayer's 20 newest charged sales. Gross Amount adds the copayer share to the
    /// sale total, for example a total of 30 plus an amount of 70 shows 100.
    /// </summary>
    public Task<DataTable> GetRecentTransactionsAsync(
        int copayerId,
        SqlConnection connection) => LoadDataTableAsync(copayerId, connection,
        """
            select top 20 a.ID [Sale Number], a.created [Date], concat(c.firstname, ' ', c.othernames) [Customer],
                   a.total + b.amount [Gross Amount], a.total [Customer Amount],
                   b.amount [Copayer Amount]
            from (sales a inner join copayer_transactions b on a.id = b.salesid)
            inner join person c on a.custid = c.id
            where b.copayerid = @copayerid
            order by a.created desc
            """);

    /// <summary>
    /// Returns the same columns as GetRecentTransactionsAsync, without the 20-row limit.
    /// </summary>
    public Task<DataTable> GetAllTransactionsAsync(
        int copayerId,
        SqlConnection connection) => LoadDataTableAsync(copayerId, connection,
        """
            select a.ID [Sale Number], a.created [Date], concat(c.firstname, ' ', c.othernames) [Customer],
                   a.total + b.amount [Gross Amount], a.total [Customer Amount],
                   b.amount [Copayer Amount]
            from (sales a inner join copayer_transactions b on a.id = b.salesid)
            inner join person c on a.custid = c.id
            where b.copayerid = @copayerid
            order by a.created desc
            """);

    /// <summary>
    /// Optional text columns that are null become empty strings, and a null opening balance becomes
    /// 0. Fullname, currentbalance, userass, isinactive and id are read directly, so a null in any
    /// of them makes the typed getter throw.
    /// </summary>
    private static CopayerDTO MapCopayer(SqlDataReader reader) => new(
        GetString(reader, "fullname"), GetDecimal(reader, "currentbalance"), GetInt32(reader, "userass"))
    {
        Contact = reader["contactname"] is DBNull ? string.Empty : GetString(reader, "contactname"),
        Email = reader["email"] is DBNull ? string.Empty : GetString(reader, "email"),
        Phone = reader["phone"] is DBNull ? string.Empty : GetString(reader, "phone"),
        OpeningBalance = reader["openingbalance"] is DBNull ? 0 : GetDecimal(reader, "openingbalance"),
        Address = reader["copayeraddress"] is DBNull ? string.Empty : GetString(reader, "copayeraddress"),
        IsInactive = GetBoolean(reader, "isinactive"),
        ID = GetInt32(reader, "id")
    };

    /// <summary>
    /// Fetches every coverage row of a company in one query, ordered by copayer and then id, for
    /// RefreshAsync to group.
    /// </summary>
    private static async Task<IReadOnlyList<CopaymentDto>> RetrieveCoverageForCompanyAsync(
        int companyId,
        SqlConnection connection)
    {
        using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = $"{CoverageSelectSql} where cp.company_id = @company_id order by cp.copayerid, cp.id";
        return await ReadCoverageAsync(command);
    }

    /// <summary>
    /// Drains the command's reader into DTOs. Itemtype is cast straight to CopaymentItemType
    /// without range checking on read.
    /// </summary>
    private static async Task<IReadOnlyList<CopaymentDto>> ReadCoverageAsync(SqlCommand command)
    {
        var coverage = new List<CopaymentDto>();
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync())
        {
            coverage.Add(new CopaymentDto
            {
                ID = GetInt32(reader, "id"),
                CompanyId = GetInt32(reader, "company_id"),
                CopayerId = GetInt32(reader, "copayerid"),
                ItemType = (CopaymentItemType)GetInt32(reader, "itemtype"),
                ItemId = GetInt32(reader, "itemid"),
                PercentageCovered = GetDecimal(reader, "copaypercent")
            });
        }
        return coverage;
    }

    /// <summary>
    /// Checks a coverage row's fields and its references before any write. The copayer must exist,
    /// and the item must exist in the copayer's company. As a side effect it sets
    /// coverage.CompanyId to that company.
    /// </summary>
    private static async Task ValidateCoverageAsync(
        CopaymentDto coverage,
        SqlConnection connection,
        SqlTransaction? transaction)
    {
        ArgumentNullException.ThrowIfNull(coverage);
        if (coverage.CopayerId < 1) throw new ArgumentException("A valid copayer ID is required.", nameof(coverage));
        if (coverage.ItemId < 1) throw new ArgumentException("A valid covered item ID is required.", nameof(coverage));
        // Both bounds are inclusive, so 0 and 100 pass while 100.01 throws.
        if (coverage.PercentageCovered is < 0 or > 100)
            throw new ArgumentOutOfRangeException(nameof(coverage), "Coverage percentage must be between 0 and 100.");
        if (!Enum.IsDefined(coverage.ItemType))
            throw new ArgumentOutOfRangeException(nameof(coverage), "Unsupported coverage item type.");

        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@copayerid", coverage.CopayerId);
        command.CommandText = "select company_id from copayer where id = @copayerid";
        var scopeCompanyId = await command.ExecuteScalarAsync();
        if (scopeCompanyId is null or DBNull)
            throw new InvalidOperationException("The selected copayer does not exist.");
        var copayerCompanyId = Convert.ToInt32(scopeCompanyId);
        // A CompanyId of 0 counts as unset and is filled in. For example, with the copayer in
        // company 4, 0 becomes 4, 4 stays 4 and 7 throws.
        if (coverage.CompanyId != 0 && coverage.CompanyId != copayerCompanyId)
            throw new InvalidOperationException("Coverage and copayer must belong to the same company.");
        coverage.CompanyId = copayerCompanyId;

        // The command is reused for the item check, so the old @copayerid binding is cleared
        // first.
        command.Parameters.Clear();
        command.Parameters.AddWithValue("@itemid", coverage.ItemId);
        command.Parameters.AddWithValue("@company_id", copayerCompanyId);
        command.CommandText = coverage.ItemType switch
        {
            CopaymentItemType.Product => "select count(*) from product where id = @itemid and company_id = @company_id",
            CopaymentItemType.Service => "select count(*) from [service] where id = @itemid and company_id = @company_id",
            _ => throw new ArgumentOutOfRangeException(nameof(coverage.ItemType))
        };
        // The count must be exactly 1. An item that is missing or belongs to another company both
        // give 0.
        if (Convert.ToInt32(await command.ExecuteScalarAsync()) != 1)
            throw new InvalidOperationException("The covered item does not exist in the copayer's company.");
    }

    /// <summary>
    /// The percentage is bound as decimal(5,2), which holds the 0 to 100 range that
    /// ValidateCoverageAsync allows.
    /// </summary>
    private static void AddCoverageParameters(SqlCommand command, CopaymentDto coverage)
    {
        command.Parameters.AddWithValue("@company_id", coverage.CompanyId);
        command.Parameters.AddWithValue("@copayerid", coverage.CopayerId);
        command.Parameters.AddWithValue("@itemtype", (int)coverage.ItemType);
        command.Parameters.AddWithValue("@itemid", coverage.ItemId);
        var percent = command.Parameters.Add("@percent", SqlDbType.Decimal);
        percent.Precision = 5;
        percent.Scale = 2;
        percent.Value = coverage.PercentageCovered;
    }

    private static void AddWriteParameters(SqlCommand command, CopayerDTO copayer, int? companyId = null)
    {
        if (companyId.HasValue) command.Parameters.AddWithValue("@company_id", companyId.Value);
        command.Parameters.AddWithValue("@name", copayer.Name);
        command.Parameters.AddWithValue("@contact", string.IsNullOrWhiteSpace(copayer.Contact) ? DBNull.Value : copayer.Contact);
        command.Parameters.AddWithValue("@address", string.IsNullOrWhiteSpace(copayer.Address) ? DBNull.Value : copayer.Address);
        command.Parameters.AddWithValue("@phone", string.IsNullOrWhiteSpace(copayer.Phone) ? DBNull.Value : copayer.Phone);
        command.Parameters.AddWithValue("@email", string.IsNullOrWhiteSpace(copayer.Email) ? DBNull.Value : copayer.Email);
        command.Parameters.AddWithValue("@inactive", copayer.IsInactive);
        command.Parameters.AddWithValue("@userass", copayer.AssociatedUser);
    }

    private static async Task<DataTable> LoadDataTableAsync(
        int copayerId,
        SqlConnection connection,
        string commandText)
    {
        ArgumentNullException.ThrowIfNull(connection);
        using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@copayerid", copayerId);
        command.CommandText = commandText;
        await using var reader = await command.ExecuteReaderAsync();
        var table = new DataTable();
        table.Load(reader);
        return table;
    }

    /// <summary>
    /// Each of these helpers resolves the column by name, which throws if the name is missing from
    /// the select list, and then reads it with the typed getter.
    /// </summary>
    private static string GetString(SqlDataReader reader, string columnName) =>
        reader.GetString(reader.GetOrdinal(columnName));

    private static int GetInt32(SqlDataReader reader, string columnName) =>
        reader.GetInt32(reader.GetOrdinal(columnName));

    private static decimal GetDecimal(SqlDataReader reader, string columnName) =>
        reader.GetDecimal(reader.GetOrdinal(columnName));

    private static bool GetBoolean(SqlDataReader reader, string columnName) =>
        reader.GetBoolean(reader.GetOrdinal(columnName));

    private static DateTime GetDateTime(SqlDataReader reader, string columnName) =>
        reader.GetDateTime(reader.GetOrdinal(columnName));
}
