/*
 * Stores and reverses supplier payments in the payment table, where a row counts as a supplier
 * payment only when suppid is set; the lookups, GetCompanyIdAsync and DeleteReplayAsync filter on
 * that. Writes run on a caller-owned transaction: InsertAsync adds just the row and copies its new
 * id and timestamp into the DTO, ApplyPaymentEffectsAsync moves the purchase, supplier and cash
 * account balances, and DeleteWithReversalAsync archives the row, adds the amount back to both
 * balances and deletes it. The replay methods change or remove the row without touching any
 * balance and report its company id, or null when nothing matched.
 */
using System.Data.Common;
using System.Linq;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

/// <summary>
/// Covers the supplier-payment lifecycle at the SQL data boundary:
/// insert/update/delete, reversal side effects, and lookup queries.
/// </summary>
public sealed class SupplierPaymentSqlStore
{
    private const string SelectPaymentSql = """

        select id, acctid, explanation, suppid, amount, created, userass, purchid,
               sessionid, transactiondate, locationid
        from payment
        """;

    /// <summary>
    /// Only a zero amount is rejected, so negative amounts pass. With preserveCreated the DTO's
    /// Created is written; otherwise the column is omitted and the table decides its value. Either
    /// way the OUTPUT clause returns the new id and created value, which are copied back onto the
    /// DTO.
    /// </summary>
    public async Task InsertAsync(
        SupplierPaymentDto payment,
        int companyId,
        bool preserveCreated,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(payment);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        if (payment.TotalAmount == 0)
        {
            throw new ArgumentException("Total Cannot Be Zero!", nameof(payment));
        }

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddPaymentParameters(command, payment, companyId);
        if (preserveCreated)
        {
            command.Parameters.AddWithValue("@created", payment.Created);
            command.CommandText = """
                insert into payment
                    (company_id, acctid, explanation, suppid, purchid, amount,
                     userass, sessionID, transactiondate, locationid, created)
                output inserted.id, inserted.created
                values
                    (@company_id, @acctid, @explanation, @suppid, @purchid, @amount,
                     @userass, @sessionID, @transactiondate, @locationid, @created)
                """;
        }
        else
        {
            command.CommandText = """
                insert into payment
                    (company_id, acctid, explanation, suppid, purchid, amount,
                     userass, sessionID, transactiondate, locationid)
                output inserted.id, inserted.created
                values
                    (@company_id, @acctid, @explanation, @suppid, @purchid, @amount,
                     @userass, @sessionID, @transactiondate, @locationid)
                """;
        }

        await using var reader = await command.ExecuteReaderAsync();
        if (!await reader.ReadAsync())
        {
            throw new InvalidOperationException("The supplier payment insert did not return an ID and creation timestamp.");
        }

        payment.ID = reader.GetInt32(0);
        payment.Created = reader.GetDateTime(1);
    }

    /// <summary>
    /// Every column except company_id is overwritten; company_id is never bound because no
    /// companyId reaches AddPaymentParameters, and suppid is not checked. OUTPUT
    /// inserted.company_id makes ExecuteScalarAsync return the row's company, or null when no row
    /// has that id; no balance is adjusted.
    /// </summary>
    public async Task<int?> UpdateReplayAsync(
        SupplierPaymentDto payment, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(payment);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        if (payment.ID == 0)
        {
            throw new ArgumentException("A valid ID is required.", nameof(payment));
        }

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddPaymentParameters(command, payment);
        command.Parameters.AddWithValue("@id", payment.ID);
        command.Parameters.AddWithValue("@created", payment.Created);
        command.CommandText = """
            update payment set
                suppid = @suppid,
                purchid = @purchid,
                acctid = @acctid,
                explanation = @explanation,
                amount = @amount,
                userass = @userass,
                sessionID = @sessionID,
                transactiondate = @transactiondate,
                locationid = @locationid,
                created = @created
            output inserted.company_id
            where id = @id
            """;

        var result = await command.ExecuteScalarAsync();
        return result is null or DBNull ? null : Convert.ToInt32(result);
    }

    /// <summary>
    /// Only a row with a supplier is deleted, and its company id comes back through OUTPUT, or null
    /// when no such row exists; balances stay as they are, unlike DeleteWithReversalAsync.
    /// </summary>
    public async Task<int?> DeleteReplayAsync(int paymentId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", paymentId);
        command.CommandText = "delete from payment output deleted.company_id where id = @id and suppid is not null";
        var result = await command.ExecuteScalarAsync();
        return result is null or DBNull ? null : Convert.ToInt32(result);
    }

    public async Task<bool> DeleteWithReversalAsync(
        SupplierPaymentDto payment, int deletedById, string? deletedByName,
        SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(payment);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        // A payment already deleted is not reversed again.
        if (await GetCompanyIdAsync(payment.ID, connection, transaction) is null) return false;

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", payment.ID);
        command.Parameters.AddWithValue("@deletedbyname", (object?)deletedByName ?? DBNull.Value);
        command.Parameters.AddWithValue("@deletedbyid", deletedById);
        // The row is copied to backupschema.payment along with who deleted it before any other
        // step, because the final delete removes the source row.
        command.CommandText = """
            insert into backupschema.payment
                (id, acctid, explanation, suppid, purchid, amount, created,
                 userass, sessionid, locationid, transactiondate, deletedbyname, deletedbyid)
            select id, acctid, explanation, suppid, purchid, amount, created,
                   userass, sessionid, locationid, transactiondate, @deletedbyname, @deletedbyid
            from payment
            where id = @id
            """;
        await command.ExecuteNonQueryAsync();

        command.Parameters.AddWithValue("@suppid", payment.SupplierId);
        command.Parameters.AddWithValue("@amount", payment.TotalAmount);
        // Adds the amount back, inverting ApplyPaymentEffectsAsync; isnull treats a missing
        // balance as 0. Example: a 500 payment takes a supplier balance of 1200 to 1700, and the
        // cash account below rises by 500 too.
        command.CommandText = "update supplier set currentbalance = isnull(currentbalance,0) + @amount where id = @suppid";
        await command.ExecuteNonQueryAsync();

        command.Parameters.AddWithValue("@acctid", payment.AccountId);
        command.CommandText = "update cashacct set currentbalance = isnull(currentbalance,0) + @amount where id = @acctid";
        await command.ExecuteNonQueryAsync();

        command.CommandText = "delete from payment where id = @id";
        await command.ExecuteNonQueryAsync();
        return true;
    }

    /// <summary>
    /// Also serves as the existence check for DeleteWithReversalAsync: a missing id or a row
    /// without suppid gives null.
    /// </summary>
    public async Task<int?> GetCompanyIdAsync(int paymentId, SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", paymentId);
        command.CommandText = "select company_id from payment where id = @id and suppid is not null";
        var result = await command.ExecuteScalarAsync();
        return result is null or DBNull ? null : Convert.ToInt32(result);
    }

    /// <summary>
    /// This mirrors DeleteWithReversalAsync: the supplier and cash account balances both go down by
    /// the amount. With a purchase id and both precomputed invoice values, the amount paid and
    /// status are written as passed in; without them (a payment from another till) the amount is
    /// added to the amount paid and the purchase is Paid once nothing is owed.
    /// </summary>
    public async Task ApplyPaymentEffectsAsync(
        SupplierPaymentDto payment,
        decimal? invoiceAmountPaid,
        int? invoiceStatus,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(payment);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@amount", payment.TotalAmount);

        // The precomputed values are used only when both are present; supplying just one of them
        // falls through to the incremental branch.
        if (payment.PurchaseId != 0 && invoiceAmountPaid.HasValue && invoiceStatus.HasValue)
        {
            command.Parameters.AddWithValue("@invoiceAmountPaid", invoiceAmountPaid.Value);
            command.Parameters.AddWithValue("@invoiceStatus", invoiceStatus.Value);
            command.Parameters.AddWithValue("@purchid", payment.PurchaseId);
            command.CommandText = "update purchase set amountpaid = @invoiceAmountPaid, invoicestatus = @invoiceStatus where id = @purchid";
            await command.ExecuteNonQueryAsync();
        }
        else if (payment.PurchaseId != 0)
        {
            command.Parameters.AddWithValue("@purchid", payment.PurchaseId);
            // SQL Server evaluates every SET expression against the row as it was before the
            // update, so amountpaid inside the case is the old value. Example: total 1000,
            // amountpaid 600 and a 400 payment give amountpaid 1000 and status 2; a 300 payment,
            // or any overpayment past the total, leaves the status unchanged.
            command.CommandText = "update purchase set amountpaid = amountpaid + @amount, invoicestatus = case when total = amountpaid + @amount then 2 else invoicestatus end where id = @purchid";
            await command.ExecuteNonQueryAsync();
        }

        // Runs for every payment, with or without a purchase; @amount from above stays on the
        // command and is reused here.
        command.Parameters.AddWithValue("@suppid", payment.SupplierId);
        command.CommandText = "update supplier set currentbalance = isnull(currentbalance,0) - @amount where id = @suppid";
        await command.ExecuteNonQueryAsync();

        command.Parameters.AddWithValue("@acctid", payment.AccountId);
        command.CommandText = "update cashacct set currentbalance = isnull(currentbalance,0) - @amount where id = @acctid";
        await command.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Returns null when the id is absent or belongs to a payment without a supplier.
    /// </summary>
    public async Task<SupplierPaymentDto?> RetrieveAsync(int paymentId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", paymentId);
        command.CommandText = """
        select id, acctid, explanation, suppid, amount, created, userass, purchid,
               sessionid, transactiondate, locationid
        from payment where id = @id and suppid is not null
        """;
        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? MapPayment(reader) : null;
    }

    /// <summary>
    /// BETWEEN is inclusive at both ends and compares the full created timestamp, so an endDate at
    /// midnight excludes later rows on that day. Results come newest first.
    /// </summary>
    public async Task<IReadOnlyList<SupplierPaymentDto>> GetManyAsync(
        int companyId, DateTime startDate, DateTime endDate, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.Parameters.AddWithValue("@startdate", startDate);
        command.Parameters.AddWithValue("@enddate", endDate);
        command.CommandText = """
        select id, acctid, explanation, suppid, amount, created, userass, purchid,
               sessionid, transactiondate, locationid
        from payment
            where suppid is not null
              and created between @startdate and @enddate
              and company_id = @company_id
            order by created desc
        """;
        return await ReadPaymentsAsync(command);
    }

    /// <summary>
    /// Lists a session's supplier payments newest first, with no company or date filter.
    /// </summary>
    public async Task<IReadOnlyList<SupplierPaymentDto>> GetForSessionAsync(int sessionId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@sessionid", sessionId);
        command.CommandText = """
        select id, acctid, explanation, suppid, amount, created, userass, purchid,
               sessionid, transactiondate, locationid
        from payment where sessionid = @sessionid and suppid is not null order by created desc
        """;
        return await ReadPaymentsAsync(command);
    }

    /// <summary>
    /// companyId is bound only when given, which InsertAsync does and UpdateReplayAsync does not. A
    /// PurchaseId of 0 and a null Explanation are both stored as NULL; MapPayment turns a NULL
    /// purchid back into 0, so 0 means no purchase in both directions.
    /// </summary>
    private static void AddPaymentParameters(SqlCommand command, SupplierPaymentDto payment, int? companyId = null)
    {
        if (companyId.HasValue)
        {
            command.Parameters.AddWithValue("@company_id", companyId.Value);
        }
        command.Parameters.AddWithValue("@suppid", payment.SupplierId);
        command.Parameters.AddWithValue("@purchid", payment.PurchaseId == 0 ? DBNull.Value : payment.PurchaseId);
        command.Parameters.AddWithValue("@acctid", payment.AccountId);
        command.Parameters.AddWithValue("@explanation", (object?)payment.Explanation ?? DBNull.Value);
        command.Parameters.AddWithValue("@amount", payment.TotalAmount);
        command.Parameters.AddWithValue("@userass", payment.AssociatedUser);
        command.Parameters.AddWithValue("@sessionID", payment.SessionId);
        command.Parameters.AddWithValue("@transactiondate", payment.TransactionDate);
        command.Parameters.AddWithValue("@locationid", payment.LocationId);
    }

    private static async Task<IReadOnlyList<SupplierPaymentDto>> ReadPaymentsAsync(SqlCommand command)
    {
        await using var reader = await command.ExecuteReaderAsync();
        var payments = new List<SupplierPaymentDto>();
        while (await reader.ReadAsync())
        {
            payments.Add(MapPayment(reader));
        }

        return payments;
    }

    /// <summary>
    /// Columns are located by name, so select order may change, but each select must include all
    /// eleven columns. Only purchid and explanation tolerate NULL; a NULL in any other column makes
    /// its typed getter throw.
    /// </summary>
    private static SupplierPaymentDto MapPayment(SqlDataReader reader)
    {
        var payment = new SupplierPaymentDto(
            GetInt32(reader, "userass"),
            GetInt32(reader, "suppid"),
            GetInt32(reader, "acctid"),
            GetInt32(reader, "locationid"),
            GetInt32(reader, "sessionid"),
            reader["purchid"] is DBNull ? 0 : GetInt32(reader, "purchid"),
            GetDecimal(reader, "amount"),
            "Original")
        {
            Explanation = reader["explanation"] is DBNull ? null : GetString(reader, "explanation"),
            TransactionDate = GetDateTime(reader, "transactiondate"),
            Created = GetDateTime(reader, "created"),
            ID = GetInt32(reader, "id")
        };
        return payment;
    }

    private static string GetString(SqlDataReader reader, string columnName) => reader.GetString(reader.GetOrdinal(columnName));
    private static int GetInt32(SqlDataReader reader, string columnName) => reader.GetInt32(reader.GetOrdinal(columnName));
    private static decimal GetDecimal(SqlDataReader reader, string columnName) => reader.GetDecimal(reader.GetOrdinal(columnName));
    private static DateTime GetDateTime(SqlDataReader reader, string columnName) => reader.GetDateTime(reader.GetOrdinal(columnName));
}
