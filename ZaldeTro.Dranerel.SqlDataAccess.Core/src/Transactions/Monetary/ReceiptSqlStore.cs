/*
 * Stores and reads rows of the receipt table and keeps the customer balance, cash account balance
 * and linked sale in step with them, all through one caller-supplied connection. Every write runs
 * on a transaction the caller passes in and commits. A new receipt is added with InsertAsync, and
 * ApplyReceiptEffectsAsync then debits the customer, credits the cash account and updates the
 * sale. DeleteWithReversalAsync undoes those same effects, copies the row to a backup table and
 * deletes it. The replay methods change or remove a row directly and return its company so the
 * caller can tell whether any row matched.
 */
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

public sealed class ReceiptSqlStore
{
    /// <summary>
    /// Shared column list with no where clause: the query methods append their own filter, and
    /// MapReceipt reads these columns by name. company_id is not selected, so it is never mapped.
    /// </summary>
    private const string SelectReceiptSql =
        """
        select id, acctid, explanation, custid, salesid, amount, transactiondate,
               created, userass, sessionID, locationid
        from receipt
        """;

    /// <summary>
    /// Writes the receipt's fields and then copies the database-generated id and the stored created
    /// time back onto the same receipt object. That is how the caller learns the new key.
    /// </summary>
    public async Task InsertAsync(
        ReceiptDto receipt,
        int companyId,
        bool preserveCreated,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(receipt);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        // A zero total is refused before any SQL runs. Negative totals are allowed through.
        if (receipt.TotalAmount == 0m) throw new ArgumentException("Total Cannot Be Zero!", nameof(receipt));

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddReceiptParameters(command, receipt, companyId);

        // With preserveCreated the caller's Created value is stored; otherwise the created column
        // is left out, and whatever the database puts there is read back through the output
        // clause.
        if (preserveCreated)
        {
            command.Parameters.AddWithValue("@created", receipt.Created);
            command.CommandText = """
                insert into receipt
                    (company_id, acctid, explanation, custid, salesid, amount,
                     transactiondate, userass, sessionID, locationid, created)
                output inserted.id, inserted.created
                values
                    (@company_id, @acctid, @explanation, @custid, @salesid, @amount,
                     @transactiondate, @userass, @sessionID, @locationid, @created)
                """;
        }
        else
        {
            command.CommandText = """
                insert into receipt
                    (company_id, acctid, explanation, custid, salesid, amount,
                     transactiondate, userass, sessionID, locationid)
                output inserted.id, inserted.created
                values
                    (@company_id, @acctid, @explanation, @custid, @salesid, @amount,
                     @transactiondate, @userass, @sessionID, @locationid)
                """;
        }

        await using var reader = await command.ExecuteReaderAsync();
        // The output clause yields one row per inserted row, so an empty result means nothing was
        // written.
        if (!await reader.ReadAsync())
            throw new InvalidOperationException("The receipt insert did not return an ID and creation timestamp.");

        receipt.ID = reader.GetInt32(0);
        receipt.Created = reader.GetDateTime(1);
    }

    /// <summary>
    /// Overwrites every stored field except company_id, which AddReceiptParameters is not given
    /// here, and the id. It returns the row's company, or null when no receipt has that id.
    /// </summary>
    public async Task<int?> UpdateReplayAsync(ReceiptDto receipt, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(receipt);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        if (receipt.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(receipt));

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddReceiptParameters(command, receipt);
        command.Parameters.AddWithValue("@id", receipt.ID);
        command.Parameters.AddWithValue("@created", receipt.Created);
        command.CommandText = """
            update receipt set
                acctid = @acctid,
                explanation = @explanation,
                custid = @custid,
                salesid = @salesid,
                amount = @amount,
                transactiondate = @transactiondate,
                userass = @userass,
                sessionID = @sessionID,
                locationid = @locationid,
                created = @created
            output inserted.company_id
            where id = @id
            """;

        var result = await command.ExecuteScalarAsync();
        // ExecuteScalar gives null when the output clause returns no row, so a null result means
        // no receipt had that id.
        return result is not null and not DBNull ? Convert.ToInt32(result) : null;
    }

    /// <summary>
    /// Removes only the receipt row. Unlike DeleteWithReversalAsync it makes no backup copy and
    /// leaves customer, cash account and sale balances unchanged.
    /// </summary>
    public async Task<int?> DeleteReplayAsync(int receiptId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", receiptId);
        command.CommandText = "delete from receipt output deleted.company_id where id = @id";

        var result = await command.ExecuteScalarAsync();
        return result is not null and not DBNull ? Convert.ToInt32(result) : null;
    }

    /// <summary>
    /// Reverses what ApplyReceiptEffectsAsync did and then deletes the receipt. Example: for a
    /// receipt of 50, a customer balance of 120 becomes 170 and a cash account balance of 300
    /// becomes 250. It returns false when the receipt no longer exists.
    /// </summary>
    public async Task<bool> DeleteWithReversalAsync(
        ReceiptDto receipt,
        int deletedById,
        string? deletedByName,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(receipt);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        // A receipt already deleted is not reversed again.
        if (await GetCompanyIdAsync(receipt.ID, connection, transaction) is null) return false;

        // One command is reused for every statement, so its parameters pile up; each later
        // statement uses only the ones it names.
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", receipt.ID);
        command.Parameters.AddWithValue("@amount", receipt.TotalAmount);

        if (receipt.AssociatedSaleId != 0)
        {
            command.Parameters.AddWithValue("@salesid", receipt.AssociatedSaleId);
            // The paid amount is reduced by the receipt total, and the invoice status is reset to
            // 0 whatever it was before. isnull treats a missing paid amount as 0.
            command.CommandText = "update sales set amountpaid = isnull(amountpaid,0) - @amount, invoicestatus = 0 where id = @salesid";
            await command.ExecuteNonQueryAsync();
        }

        command.Parameters.AddWithValue("@custid", receipt.CustomerId);
        command.CommandText = "update customer set lastvisit = getdate(), currentbalance = isnull(currentbalance,0) + @amount where person_id = @custid";
        await command.ExecuteNonQueryAsync();

        command.Parameters.AddWithValue("@acctid", receipt.AccountId);
        command.CommandText = "update cashacct set currentbalance = isnull(currentbalance,0) - @amount where id = @acctid";
        await command.ExecuteNonQueryAsync();

        command.Parameters.AddWithValue("@deletedbyname", deletedByName ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@deletedbyid", deletedById);
        // The backup copy is made before the delete because it selects from the live row;
        // reversing that order would copy nothing.
        command.CommandText = """
            insert into backupschema.receipt
                (id, transactiondate, created, userass, amount, sessionID, locationid, custid,
                 acctid, explanation, salesid, deletedbyname, deletedbyid)
            select id, transactiondate, created, userass, amount, sessionID, locationid, custid,
                   acctid, explanation, salesid, @deletedbyname, @deletedbyid
            from receipt
            where id = @id
            """;
        await command.ExecuteNonQueryAsync();

        command.CommandText = "delete from receipt where id = @id";
        await command.ExecuteNonQueryAsync();
        return true;
    }

    /// <summary>
    /// Also serves as an existence check: it returns null both when no row has that id and when
    /// company_id is NULL. The arguments are not checked for null here.
    /// </summary>
    public async Task<int?> GetCompanyIdAsync(int receiptId, SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", receiptId);
        command.CommandText = "select company_id from receipt where id = @id";
        var result = await command.ExecuteScalarAsync();
        return result is not null and not DBNull ? Convert.ToInt32(result) : null;
    }

    /// <summary>
    /// Throws when the linked sale has invoice status 2. A sale id of 0 means no sale and is
    /// skipped, and a missing sale or a NULL status passes.
    /// </summary>
    public async Task EnsureSaleIsNotProcessedAsync(int saleId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        if (saleId == 0) return;

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@salesid", saleId);
        command.CommandText = "select invoicestatus from sales where id = @salesid";
        var invoiceStatus = await command.ExecuteScalarAsync();

        if (invoiceStatus is not null and not DBNull && Convert.ToInt32(invoiceStatus) == 2)
            throw new InvalidOperationException("Transaction has been processed!");
    }

    /// <summary>
    /// Mirror of the reversal: the customer balance falls by the total and the cash account rises
    /// by it. Example: a receipt of 50 takes a customer balance of 170 to 120 and a cash account
    /// balance of 250 to 300.
    /// </summary>
    public async Task ApplyReceiptEffectsAsync(
        ReceiptDto receipt,
        decimal? invoiceAmountPaid,
        int? invoiceStatus,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(receipt);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@amount", receipt.TotalAmount);
        command.Parameters.AddWithValue("@custid", receipt.CustomerId);
        command.CommandText = "update customer set lastvisit = getdate(), currentbalance = isnull(currentbalance,0) - @amount where person_id = @custid";
        await command.ExecuteNonQueryAsync();

        command.Parameters.AddWithValue("@acctid", receipt.AccountId);
        command.CommandText = "update cashacct set currentbalance = isnull(currentbalance,0) + @amount where id = @acctid";
        await command.ExecuteNonQueryAsync();

        // When the caller supplies the invoice's new paid total and status they are stored as
        // given; without them (a receipt from another till) the amount is added to the paid total
        // and the invoice is Paid once nothing is owed, as the Receipt itself does.
        if (receipt.AssociatedSaleId != 0 && invoiceAmountPaid.HasValue && invoiceStatus.HasValue)
        {
            command.Parameters.AddWithValue("@invoiceAmountPaid", invoiceAmountPaid.Value);
            command.Parameters.AddWithValue("@invoiceStatus", invoiceStatus.Value);
            command.Parameters.AddWithValue("@salesid", receipt.AssociatedSaleId);
            command.CommandText = "update sales set amountpaid = @invoiceAmountPaid, invoicestatus = @invoiceStatus where id = @salesid";
            await command.ExecuteNonQueryAsync();
        }
        else if (receipt.AssociatedSaleId != 0)
        {
            command.Parameters.AddWithValue("@salesid", receipt.AssociatedSaleId);
            // On the right-hand side amountpaid is still the value from before the update, so the
            // case tests old paid plus this receipt against the total. Example: total 100, paid
            // 60, receipt 40 gives 100 and status 2; a receipt of 30 gives 90 and leaves the
            // status as it was.
            command.CommandText = "update sales set amountpaid = amountpaid + @amount, invoicestatus = case when total = amountpaid + @amount then 2 else invoicestatus end where id = @salesid";
            await command.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Runs without a transaction and returns null when no receipt has that id.
    /// </summary>
    public async Task<ReceiptDto?> RetrieveAsync(int receiptId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", receiptId);
        command.CommandText = SelectReceiptSql + " where id = @id";
        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? MapReceipt(reader) : null;
    }

    /// <summary>
    /// Filters on created, not transactiondate, and between includes both endpoints. Results come
    /// newest first, and the list is empty when nothing matches.
    /// </summary>
    public async Task<IReadOnlyList<ReceiptDto>> GetManyAsync(int companyId, DateTime startDate, DateTime endDate, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.Parameters.AddWithValue("@startdate", startDate);
        command.Parameters.AddWithValue("@enddate", endDate);
        // The raw string opens with a blank line, so the where clause starts on a new line after
        // the shared select text.
        command.CommandText = SelectReceiptSql + """

            where created between @startdate and @enddate
              and company_id = @company_id
            order by created desc
            """;
        return await ReadReceiptsAsync(command);
    }

    public async Task<IReadOnlyList<ReceiptDto>> GetForLocationAsync(DateTime startDate, DateTime endDate, int locationId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@location_id", locationId);
        command.Parameters.AddWithValue("@startdate", startDate);
        command.Parameters.AddWithValue("@enddate", endDate);
        command.CommandText = SelectReceiptSql + """

            where created between @startdate and @enddate
              and locationid = @location_id
            order by created desc
            """;
        return await ReadReceiptsAsync(command);
    }

    /// <summary>
    /// No date limit applies: every receipt of the session is returned, newest first.
    /// </summary>
    public async Task<IReadOnlyList<ReceiptDto>> GetForSessionAsync(int sessionId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@sessionid", sessionId);
        command.CommandText = SelectReceiptSql + " where sessionid = @sessionid order by created desc";
        return await ReadReceiptsAsync(command);
    }

    /// <summary>
    /// companyId is optional so that UpdateReplayAsync can leave the stored company unchanged. A
    /// sale id of 0 is stored as NULL, and MapReceipt turns NULL back into 0.
    /// </summary>
    private static void AddReceiptParameters(SqlCommand command, ReceiptDto receipt, int? companyId = null)
    {
        if (companyId.HasValue) command.Parameters.AddWithValue("@company_id", companyId.Value);
        command.Parameters.AddWithValue("@acctid", receipt.AccountId);
        command.Parameters.AddWithValue("@explanation", receipt.Explanation ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@custid", receipt.CustomerId);
        command.Parameters.AddWithValue("@salesid", receipt.AssociatedSaleId == 0 ? DBNull.Value : receipt.AssociatedSaleId);
        command.Parameters.AddWithValue("@amount", receipt.TotalAmount);
        command.Parameters.AddWithValue("@transactiondate", receipt.TransactionDate);
        command.Parameters.AddWithValue("@userass", receipt.AssociatedUser);
        command.Parameters.AddWithValue("@sessionID", receipt.SessionId);
        command.Parameters.AddWithValue("@locationid", receipt.LocationId);
    }

    /// <summary>
    /// Materializes every row before the reader is disposed; no rows give an empty list.
    /// </summary>
    private static async Task<IReadOnlyList<ReceiptDto>> ReadReceiptsAsync(SqlCommand command)
    {
        await using var reader = await command.ExecuteReaderAsync();
        var receipts = new List<ReceiptDto>();
        while (await reader.ReadAsync()) receipts.Add(MapReceipt(reader));
        return receipts;
    }

    /// <summary>
    /// NULL salesid and explanation are checked first because the typed getters throw on NULL. The
    /// constructor gets 0m, and TotalAmount is then set from the amount column by the initializer.
    /// </summary>
    private static ReceiptDto MapReceipt(SqlDataReader reader) => new(
        GetInt32(reader, "userass"), GetInt32(reader, "custid"), GetInt32(reader, "acctid"), GetInt32(reader, "locationid"), GetInt32(reader, "sessionid"), reader["salesid"] is DBNull ? 0 : GetInt32(reader, "salesid"), 0m)
    {
        Explanation = reader["explanation"] is DBNull ? null : GetString(reader, "explanation"),
        TotalAmount = GetDecimal(reader, "amount"),
        TransactionDate = GetDateTime(reader, "transactiondate"),
        Created = GetDateTime(reader, "created"),
        ID = GetInt32(reader, "id")
    };

    /// <summary>
    /// Each helper looks up the column's ordinal by name on every call, so a column missing from
    /// SelectReceiptSql throws at read time.
    /// </summary>
    private static string GetString(SqlDataReader reader, string columnName) => reader.GetString(reader.GetOrdinal(columnName));
    private static int GetInt32(SqlDataReader reader, string columnName) => reader.GetInt32(reader.GetOrdinal(columnName));
    private static decimal GetDecimal(SqlDataReader reader, string columnName) => reader.GetDecimal(reader.GetOrdinal(columnName));
    private static DateTime GetDateTime(SqlDataReader reader, string columnName) => reader.GetDateTime(reader.GetOrdinal(columnName));
}
