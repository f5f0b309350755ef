/*
 * Reads and writes rows of the cashacct table through parameterised SQL on a SqlConnection the
 * caller supplies, copying values between rows and CashAccountDTO objects. Insert, update, delete
 * and the balance delta all require a SqlTransaction and enlist their command in it, so the caller
 * decides on commit or rollback; the two reads run without one. Insert and update fill their
 * shared parameters through AddWriteParameters and then choose their SQL by preserveReplayState.
 * The replay form writes currentbalance and created from the DTO, while the ordinary form leaves
 * them to the table or to a later step. Both reads share one column list and map each row through
 * MapCashAccount.
 */
using System.Data;
using ZaldeTro.Dranerel.dto.Transactions;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

public sealed class CashAccountSqlStore
{
    /// <summary>
    /// Shared by RetrieveAsync and RefreshAsync, which each append their own where clause;
    /// MapCashAccount reads these columns by name, so their order is free but every column it reads
    /// must stay listed.
    /// </summary>
    private const string SelectCashAccountSql = @"
        select id, acctname, acctdesc, acctnum, accttype, openingbalance,
               currentbalance, userass, isinactive, created
        from cashacct";

    /// <summary>
    /// Writes the new ID and the stored creation time back into the DTO; the ordinary path then
    /// sets currentbalance in a second statement on the same transaction, so both steps commit or
    /// roll back together.
    /// </summary>
    public async Task InsertAsync(
        CashAccountDTO account,
        int companyId,
        bool preserveReplayState,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(account);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        if (string.IsNullOrWhiteSpace(account.Name))
            throw new ArgumentException("Invalid Name!", nameof(account));

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // Only inserts pass a company; updates never bind @company_id, so this class cannot move
        // an account to another company.
        AddWriteParameters(command, account, companyId: companyId);
        if (preserveReplayState)
        {
            command.Parameters.AddWithValue("@current_balance", account.CurrentBalance);
            command.Parameters.AddWithValue("@created", account.Created);
            // The replay insert writes currentbalance and created from the DTO so imported records
            // keep their original values; the other path starts currentbalance at the opening balance.
            command.CommandText = @"
                insert into cashacct
                    (company_id, acctname, acctdesc, acctnum, accttype, openingbalance,
                     currentbalance, userass, isinactive, created)
                output inserted.id, inserted.created
                values
                    (@company_id, @name, @description, @account_number, @account_type, @opening_balance,
                     @current_balance, @userass, @inactive, @created)";
        }
        else
        {
            // created is not written here, so it comes from the table; currentbalance is set to the
            // opening balance once the row exists (below).
            command.CommandText = @"
                insert into cashacct
                    (company_id, acctname, acctdesc, acctnum, accttype, openingbalance, userass, isinactive)
                output inserted.id, inserted.created
                values
                    (@company_id, @name, @description, @account_number, @account_type, @opening_balance, @userass, @inactive)";
        }

        // The output clause returns the new id and created as a result set, so a reader is used
        // rather than ExecuteNonQuery; an empty result throws.
        await using var reader = await command.ExecuteReaderAsync();
        if (!await reader.ReadAsync())
            throw new InvalidOperationException("The cash account insert did not return an ID and creation timestamp.");
        account.ID = reader.GetInt32(0);
        // Created is read back in both paths, so the DTO holds the value the row actually stored.
        account.Created = reader.GetDateTime(1);
        // Replay keeps the CurrentBalance it was given and skips the balance update.
        if (preserveReplayState) return;

        // A new account's balance starts at its opening balance.
        await reader.CloseAsync();
        // The reader is closed first because the connection cannot run another command while a
        // reader is open unless multiple active result sets are on; the command is reused, and the
        // insert parameters still attached are simply unused by this statement.
        command.Parameters.AddWithValue("@id", account.ID);
        command.CommandText = "update cashacct set currentbalance = openingbalance where id = @id";
        await command.ExecuteNonQueryAsync();
        // The DTO is set in memory to mirror the update instead of being re-read: an
        // OpeningBalance of 250.00 gives CurrentBalance 250.00 in both the row and the DTO.
        account.CurrentBalance = account.OpeningBalance;
    }

    /// <summary>
    /// Returns the row's company_id from the output clause, or null when no row has this ID
    /// (ExecuteScalar yields null for an empty result) or the stored company_id is NULL.
    /// </summary>
    public async Task<int?> UpdateAsync(
        CashAccountDTO account,
        bool preserveReplayState,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(account);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        // Only 0 is rejected; any other ID is sent, and if it matches nothing the method returns
        // null.
        if (account.ID == 0)
            throw new ArgumentException("A valid ID is required.", nameof(account));

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddWriteParameters(command, account);
        command.Parameters.AddWithValue("@id", account.ID);
        if (preserveReplayState)
        {
            command.Parameters.AddWithValue("@current_balance", account.CurrentBalance);
            command.Parameters.AddWithValue("@created", account.Created);
            command.CommandText = @"
                update cashacct set
                    acctname = @name,
                    acctdesc = @description,
                    acctnum = @account_number,
                    accttype = @account_type,
                    openingbalance = @opening_balance,
                    currentbalance = @current_balance,
                    userass = @userass,
                    isinactive = @inactive,
                    created = @created
                output inserted.company_id
                where id = @id";
        }
        else
        {
            // The ordinary update leaves acctname, userass, currentbalance and created as stored,
            // so changes to those on the DTO are not saved by this path.
            command.CommandText = @"
                update cashacct set
                    acctdesc = @description,
                    acctnum = @account_number,
                    accttype = @account_type,
                    openingbalance = @opening_balance,
                    isinactive = @inactive
                output inserted.company_id
                where id = @id";
        }

        var outputCompanyId = await command.ExecuteScalarAsync();
        return outputCompanyId is null or DBNull
            ? null
            : Convert.ToInt32(outputCompanyId);
    }

    /// <summary>
    /// Returns the deleted row's company_id, or null when no row had this ID.
    /// </summary>
    public async Task<int?> DeleteAsync(int accountId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", accountId);
        command.CommandText = "delete from cashacct output deleted.company_id where id = @id";
        var outputCompanyId = await command.ExecuteScalarAsync();
        return outputCompanyId is null or DBNull
            ? null
            : Convert.ToInt32(outputCompanyId);
    }

    /// <summary>
    /// Adds amount to the stored balance inside SQL, so a negative amount lowers it and the read
    /// and write happen in one statement on the caller's transaction.
    /// </summary>
    public async Task ApplyBalanceDeltaAsync(
        int accountId,
        decimal amount,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@accountId", accountId);
        command.Parameters.AddWithValue("@amount", amount);
        // isnull treats a NULL balance as 0: NULL plus 25.00 gives 25.00, and 100.00 plus -40.00
        // gives 60.00.
        command.CommandText = @"update cashacct set currentbalance = isnull(currentbalance, 0) + @amount where id = @accountId";
        var rowsChanged = await command.ExecuteNonQueryAsync();
        // Throws on any count other than one, including 0 when no row has this ID; the caller's
        // transaction handling decides whether to roll back.
        if (rowsChanged != 1)
            throw new InvalidOperationException("Failure; Attempted to Update Cash Account Balance For More Than 1 Item");
    }

    /// <summary>
    /// The command gets no transaction, and SqlClient rejects a command on a connection with a
    /// pending local transaction that is not assigned to it, so call this outside one; null means
    /// no row matched.
    /// </summary>
    public async Task<CashAccountDTO?> RetrieveAsync(int accountId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", accountId);
        command.CommandText = SelectCashAccountSql + " where id = @id";
        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? MapCashAccount(reader) : null;
    }

    /// <summary>
    /// Returns an empty list when the company has no accounts; with no order by, rows come in
    /// whatever order the server returns.
    /// </summary>
    public async Task<IReadOnlyList<CashAccountDTO>> RefreshAsync(int companyId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = SelectCashAccountSql + " where company_id = @company_id";
        await using var reader = await command.ExecuteReaderAsync();
        var accounts = new List<CashAccountDTO>();
        while (await reader.ReadAsync())
            accounts.Add(MapCashAccount(reader));
        return accounts;
    }

    /// <summary>
    /// acctnum, acctdesc, openingbalance and currentbalance map NULL to empty string or zero; the
    /// other columns are read unchecked, so a NULL there makes the typed getter throw. Constructor
    /// arguments are name, associated user, account number, description.
    /// </summary>
    private static CashAccountDTO MapCashAccount(SqlDataReader reader) =>
        new CashAccountDTO(
            GetString(reader, "acctname"),
            GetInt32(reader, "userass"),
            reader["acctnum"] is DBNull ? string.Empty : GetString(reader, "acctnum"),
            reader["acctdesc"] is DBNull ? string.Empty : GetString(reader, "acctdesc"))
        {
            AccountType = GetInt32(reader, "accttype"),
            OpeningBalance = reader["openingbalance"] is DBNull ? decimal.Zero : GetDecimal(reader, "openingbalance"),
            CurrentBalance = reader["currentbalance"] is DBNull ? decimal.Zero : GetDecimal(reader, "currentbalance"),
            IsInactive = GetBoolean(reader, "isinactive"),
            Created = GetDateTime(reader, "created"),
            ID = GetInt32(reader, "id")
        };

    /// <summary>
    /// Blank or whitespace description and account number are stored as NULL, which MapCashAccount
    /// reads back as empty string, so a description of two spaces returns as "".
    /// </summary>
    private static void AddWriteParameters(SqlCommand command, CashAccountDTO account, int? companyId = null)
    {
        if (companyId.HasValue)
            command.Parameters.AddWithValue("@company_id", companyId.Value);
        command.Parameters.AddWithValue("@name", account.Name);
        command.Parameters.AddWithValue("@description", string.IsNullOrWhiteSpace(account.Description) ? DBNull.Value : account.Description);
        command.Parameters.AddWithValue("@account_number", string.IsNullOrWhiteSpace(account.AccountNumber) ? DBNull.Value : account.AccountNumber);
        command.Parameters.AddWithValue("@account_type", account.AccountType);
        command.Parameters.AddWithValue("@opening_balance", account.OpeningBalance);
        command.Parameters.AddWithValue("@userass", account.AssociatedUser);
        command.Parameters.AddWithValue("@inactive", account.IsInactive);
    }

    /// <summary>
    /// These getters find each column by name, so mapping does not depend on the select's column
    /// order.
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
