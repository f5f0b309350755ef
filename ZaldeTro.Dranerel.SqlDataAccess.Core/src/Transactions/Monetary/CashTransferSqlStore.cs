/*
 * Persists inter-account cash transfers and reads them back, always working on the
 * interaccounttransfer table through a caller-owned connection. Write operations require the
 * caller's SqlTransaction, so a row change and the balance changes from ApplyTransferEffectsAsync
 * can commit or roll back together. Inserts write the generated id and created time back into the
 * passed DTO. The replay update and delete report the affected row's company id, or null when no
 * row matched. Reads share one select list and map rows by column name into CashTransferDto.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

public sealed class CashTransferSqlStore
{
    /// <summary>
    /// Shared column list for single, ranged and per-session reads. Each caller appends its own
    /// where and order by clauses. Because MapTransfer looks columns up by name, the order here
    /// does not matter, but every column it reads must stay listed.
    /// </summary>
    private const string SelectCashTransferSql = """

        select id, fromaccount, toaccount, explanation, amount, transactiondate,
               created, userass, sessionid, locationid
        from interaccounttransfer
""";

    /// <summary>
    /// Inserts one transfer under the given company and fills transfer.ID and transfer.Created from
    /// the row the database stored. The DTO is changed in place.
    /// </summary>
    public async Task InsertAsync(
        CashTransferDto transfer,
        int companyId,
        bool preserveCreated,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(transfer);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        // A transfer into the same account it comes from is refused before any command runs.
        if (transfer.AccountId == transfer.ToAccountId)
            throw new ArgumentException("Accounts need to be different!", nameof(transfer));

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddTransferParameters(command, transfer, companyId);
        // When preserveCreated is true, the DTO's Created value is written explicitly. Otherwise
        // the column is left out and the database supplies its own value. Either way the output
        // clause returns what was actually stored.
        if (preserveCreated)
        {
            command.Parameters.AddWithValue("@created", transfer.Created);
            command.CommandText = """
                insert into interaccounttransfer
                    (company_id, fromaccount, toaccount, amount, transactiondate,
                     userass, sessionid, locationid, explanation, created)
                output inserted.id, inserted.created
                values
                    (@company_id, @fromaccount, @toaccount, @amount, @transactiondate,
                     @userass, @sessionid, @locationid, @explanation, @created)
                """;
        }
        else
        {
            command.CommandText = """
                insert into interaccounttransfer
                    (company_id, fromaccount, toaccount, amount, transactiondate,
                     userass, sessionid, locationid, explanation)
                output inserted.id, inserted.created
                values
                    (@company_id, @fromaccount, @toaccount, @amount, @transactiondate,
                     @userass, @sessionid, @locationid, @explanation)
                """;
        }

        // The output clause returns one row with id and created. A missing row is treated as an
        // error instead of leaving the DTO without an id.
        await using var reader = await command.ExecuteReaderAsync();
        if (!await reader.ReadAsync())
            throw new InvalidOperationException("The cash transfer insert did not return an ID and creation timestamp.");
        transfer.ID = reader.GetInt32(0);
        transfer.Created = reader.GetDateTime(1);
    }

    /// <summary>
    /// Overwrites every stored field of an existing transfer, including created but excluding
    /// company_id, from the DTO. It returns the row's company_id from the output clause, so the
    /// caller learns which company owns it. The result is null when no row has that id.
    /// </summary>
    public async Task<int?> UpdateReplayAsync(
        CashTransferDto transfer,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(transfer);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        // An id of 0 is treated as a transfer that was never saved and is refused.
        if (transfer.ID == 0)
            throw new ArgumentException("A valid ID is required.", nameof(transfer));

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddTransferParameters(command, transfer);
        command.Parameters.AddWithValue("@id", transfer.ID);
        command.Parameters.AddWithValue("@created", transfer.Created);
        command.CommandText = """
            update interaccounttransfer set
                fromaccount = @fromaccount,
                toaccount = @toaccount,
                amount = @amount,
                transactiondate = @transactiondate,
                userass = @userass,
                sessionid = @sessionid,
                locationid = @locationid,
                explanation = @explanation,
                created = @created
            output inserted.company_id
            where id = @id
            """;
        var scalar = await command.ExecuteScalarAsync();
        // With no matching row, ExecuteScalar yields null and the method returns null rather than
        // throwing.
        return scalar is null or DBNull ? null : Convert.ToInt32(scalar);
    }

    /// <summary>
    /// Deletes one transfer and returns the deleted row's company_id, or null when the id matched
    /// nothing.
    /// </summary>
    public async Task<int?> DeleteReplayAsync(int transferId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", transferId);
        command.CommandText = "delete from interaccounttransfer output deleted.company_id where id = @id";
        var scalar = await command.ExecuteScalarAsync();
        return scalar is null or DBNull ? null : Convert.ToInt32(scalar);
    }

    public async Task DeleteWithBackupAsync(int transferId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", transferId);
        command.CommandText = """
            insert into backupschema.interaccounttransfer
                (id, fromaccount, toaccount, amount, transactiondate, transferstatus,
                 created, userass, sessionID, locationid)
            select id, fromaccount, toaccount, amount, transactiondate, transferstatus,
                   created, userass, sessionID, locationid
            from interaccounttransfer
            where id = @id
            """;
        await command.ExecuteNonQueryAsync();

        // Only the command text changes here. The @id parameter and the transaction carry over
        // from the backup insert.
        command.CommandText = "delete from interaccounttransfer where id = @id";
        await command.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Returns the owning company's id, or null when the transfer does not exist.
    /// </summary>
    public async Task<int?> GetCompanyIdAsync(int transferId, SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", transferId);
        command.CommandText = "select company_id from interaccounttransfer where id = @id";
        var scalar = await command.ExecuteScalarAsync();
        return scalar is null or DBNull ? null : Convert.ToInt32(scalar);
    }

    /// <summary>
    /// Moves TotalAmount between account balances: the destination gains it and the source loses
    /// it. For example, 50 moved from a balance of 200 to a null balance leaves 150 and 50. isnull
    /// makes a null balance count as 0. Nothing records that the effect was applied, so each call
    /// moves the amount again.
    /// </summary>
    public async Task ApplyTransferEffectsAsync(CashTransferDto transfer, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(transfer);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@toaccount", transfer.ToAccountId);
        command.Parameters.AddWithValue("@fromaccount", transfer.AccountId);
        command.Parameters.AddWithValue("@amount", transfer.TotalAmount);
        command.CommandText = "update cashacct set currentbalance = isnull(currentbalance, 0) + @amount where id = @toaccount";
        await command.ExecuteNonQueryAsync();
        command.CommandText = "update cashacct set currentbalance = isnull(currentbalance, 0) - @amount where id = @fromaccount";
        await command.ExecuteNonQueryAsync();
    }

    public async Task<CashTransferDto?> RetrieveAsync(int transferId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", transferId);
        // Returns null when no row has this id.
        command.CommandText = $"{SelectCashTransferSql} where id = @id";
        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? MapTransfer(reader) : null;
    }

    /// <summary>
    /// Returns the company's transfers whose created time falls within startDate and endDate,
    /// inclusive at both ends, newest first.
    /// </summary>
    public async Task<IReadOnlyList<CashTransferDto>> GetManyAsync(
        int companyId,
        DateTime startDate,
        DateTime endDate,
        SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.Parameters.AddWithValue("@startdate", startDate);
        command.Parameters.AddWithValue("@enddate", endDate);
        command.CommandText = $"""
            {SelectCashTransferSql}
            where created between @startdate and @enddate
              and company_id = @company_id
            order by created desc
            """;
        return await ReadTransfersAsync(command);
    }

    /// <summary>
    /// Returns every transfer recorded under the session, newest first. An unknown session yields
    /// an empty list.
    /// </summary>
    public async Task<IReadOnlyList<CashTransferDto>> GetForSessionAsync(int sessionId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@sessionid", sessionId);
        command.CommandText = $"{SelectCashTransferSql} where sessionid = @sessionid order by created desc";
        return await ReadTransfersAsync(command);
    }

    /// <summary>
    /// companyId is bound only when supplied. InsertAsync supplies it, while UpdateReplayAsync
    /// leaves it out because its update never sets company_id.
    /// </summary>
    private static void AddTransferParameters(
        SqlCommand command,
        CashTransferDto transfer,
        int? companyId = null)
    {
        if (companyId is int id)
            command.Parameters.AddWithValue("@company_id", id);
        command.Parameters.AddWithValue("@fromaccount", transfer.AccountId);
        command.Parameters.AddWithValue("@toaccount", transfer.ToAccountId);
        command.Parameters.AddWithValue("@amount", transfer.TotalAmount);
        command.Parameters.AddWithValue("@transactiondate", transfer.TransactionDate);
        command.Parameters.AddWithValue("@userass", transfer.AssociatedUser);
        command.Parameters.AddWithValue("@sessionid", transfer.SessionId);
        command.Parameters.AddWithValue("@locationid", transfer.LocationId);
        // AddWithValue with a null value would leave the parameter unset, so a missing explanation
        // is sent as DBNull instead.
        command.Parameters.AddWithValue("@explanation", transfer.Explanation ?? (object)DBNull.Value);
    }

    private static async Task<IReadOnlyList<CashTransferDto>> ReadTransfersAsync(SqlCommand command)
    {
        await using var reader = await command.ExecuteReaderAsync();
        var transfers = new List<CashTransferDto>();
        while (await reader.ReadAsync())
            transfers.Add(MapTransfer(reader));
        return transfers;
    }

    /// <summary>
    /// Builds the DTO from named columns. The constructor takes userass, fromaccount, toaccount,
    /// locationid, sessionid and amount in that order, followed by the literal "Original". Only
    /// explanation is checked for DBNull; a null in any other column makes its typed getter throw.
    /// </summary>
    private static CashTransferDto MapTransfer(SqlDataReader reader) => new(
        GetInt32(reader, "userass"),
        GetInt32(reader, "fromaccount"),
        GetInt32(reader, "toaccount"),
        GetInt32(reader, "locationid"),
        GetInt32(reader, "sessionid"),
        GetDecimal(reader, "amount"),
        "Original")
    {
        Explanation = reader["explanation"] is DBNull ? null : GetString(reader, "explanation"),
        TransactionDate = GetDateTime(reader, "transactiondate"),
        Created = GetDateTime(reader, "created"),
        ID = GetInt32(reader, "id")
    };

    /// <summary>
    /// Each helper resolves the column's ordinal by name on every call and then uses the typed
    /// getter, which throws if the stored value is null or of another type.
    /// </summary>
    private static string GetString(SqlDataReader reader, string columnName)
        => reader.GetString(reader.GetOrdinal(columnName));

    private static int GetInt32(SqlDataReader reader, string columnName)
        => reader.GetInt32(reader.GetOrdinal(columnName));

    private static decimal GetDecimal(SqlDataReader reader, string columnName)
        => reader.GetDecimal(reader.GetOrdinal(columnName));

    private static DateTime GetDateTime(SqlDataReader reader, string columnName)
        => reader.GetDateTime(reader.GetOrdinal(columnName));
}
