/*
 * Stores supplier payments through a single SupplierPaymentSqlStore and keeps any ledger effects
 * and outbox sync records in the same SQL transaction as the payment row, so they commit or roll
 * back together. Local saves, deletes and interface updates open their own connection and
 * transaction, then write to the outbox through OutboxSync before committing. The replay and
 * inbound methods that take a connection and transaction write no outbox record and leave commit
 * and rollback to the caller. Read methods open a connection and return the store's result
 * directly.
 */
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;

/// <summary>SQL Server supplier-payment repository.</summary>
public sealed class SupplierPaymentRepository : ISupplierPaymentRepository, IRepository<SupplierPaymentDto>, IGetMany<SupplierPaymentDto>
{
    /// <summary>
    /// A new connection is created and disposed for each call, so no connection is held between
    /// calls.
    /// </summary>
    private readonly ISqlConnectionFactory _connectionFactory;

    /// <summary>
    /// A single store instance serves every method; it gets its connection and transaction as
    /// arguments on each call.
    /// </summary>
    private readonly SupplierPaymentSqlStore _store;

    /// <summary>Creates the repository.</summary>
    public SupplierPaymentRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new SupplierPaymentSqlStore();
    }

    /// <summary>Saves a supplier payment; a purchase it names has the amount added to its amount paid.</summary>
    public Task<FensatixResponse> SaveAsync(SupplierPaymentDto payment, int companyId)
    {
        // Passing null amount and status selects the store's default handling of the named
        // purchase in ApplyPaymentEffectsAsync.
        return SaveAsync(payment, companyId, null, null);
    }

    /// <summary>Saves a supplier payment and updates the selected invoice balance and status.</summary>
    public Task<FensatixResponse> SaveAsync(SupplierPaymentDto payment, decimal invoiceAmountPaid, int invoiceStatus, int companyId)
    {
        // The public parameter order (amount, status, company) differs from the private overload's
        // (company, amount, status), so arguments are reordered here.
        return SaveAsync(payment, companyId, invoiceAmountPaid, invoiceStatus);
    }

    /// <summary>Persists a remote supplier payment without re-emitting sync metadata.</summary>
    public Task<FensatixResponse> SaveReplayAsync(SupplierPaymentDto payment, int companyId)
    {
        // The standalone replay keeps the payment's existing creation data through preserveCreated
        // true and wraps the insert in its own transaction.
        return SaveReplayAsync(payment, companyId, true);
    }

    /// <summary>Persists one supplier payment replay part inside an already-open sync transaction.</summary>
    public async Task<FensatixResponse> SaveReplayAsync(
        SupplierPaymentDto payment,
        int companyId,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        // Only the row is inserted: payment effects and the outbox are not touched, and the
        // caller's transaction decides whether it commits.
        await _store.InsertAsync(payment, companyId, preserveCreated: true, connection, transaction);
        return new FensatixResponse(true, "Success");
    }

    /// <summary>Replays an inbound remote payment including its ledger effects.</summary>
    public async Task<FensatixResponse> SaveInboundAsync(
        SupplierPaymentDto payment,
        int companyId,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        // Unlike the plain replay, the inbound path also applies ledger effects, with null amount
        // and status as in the plain local save, but writes no outbox record.
        await _store.InsertAsync(payment, companyId, preserveCreated: true, connection, transaction);
        await _store.ApplyPaymentEffectsAsync(payment, null, null, connection, transaction);
        return new FensatixResponse(true, "Success");
    }

    /// <summary>Updates a supplier payment from an inbound sync replay inside an open transaction.</summary>
    public async Task<FensatixResponse> UpdateReplayAsync(
        SupplierPaymentDto payment,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        // The store returns a session ID, or null when nothing was updated, and null becomes a
        // failed response. UpdateInTransactionAsync also uses this method as its update step.
        var sessionId = await _store.UpdateReplayAsync(payment, connection, transaction);
        return sessionId is not null
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Supplier payment was not updated.");
    }

    /// <summary>Deletes a supplier payment from an inbound sync replay inside an open transaction.</summary>
    public async Task<FensatixResponse> DeleteReplayAsync(int paymentId, SqlConnection connection, SqlTransaction transaction)
    {
        // A null session ID from the store means no row was deleted and becomes a failed response,
        // not an exception.
        var sessionId = await _store.DeleteReplayAsync(paymentId, connection, transaction);
        return sessionId is not null
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Supplier payment was not deleted.");
    }

    /// <summary>
    /// Its only caller passes true. Any exception rolls back the insert and is rethrown unchanged.
    /// </summary>
    private async Task<FensatixResponse> SaveReplayAsync(SupplierPaymentDto payment, int companyId, bool preserveCreated)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            await _store.InsertAsync(payment, companyId, preserveCreated, connection, transaction);
            await transaction.CommitAsync();
            return new FensatixResponse(true, "Success");
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Step order matters: insert, then effects, then outbox, then commit. A failure at any step
    /// rolls back all of them together.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(
        SupplierPaymentDto payment,
        int companyId,
        decimal? invoiceAmountPaid,
        int? invoiceStatus)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // preserveCreated false marks this as a local save, not a replay.
            await _store.InsertAsync(payment, companyId, preserveCreated: false, connection, transaction);
            // Null amount and status (the plain overload) leave the purchase, if the payment names
            // one, to the store, which adds the amount to its amount paid.
            await _store.ApplyPaymentEffectsAsync(payment, invoiceAmountPaid, invoiceStatus, connection, transaction);
            // The outbox entry shares the transaction, so a rollback removes it together with the
            // payment and its effects.
            await OutboxSync.EnqueueCreateAsync(
                "supplierpayment",
                payment.ID,
                payment.SessionId,
                payment,
                connection,
                transaction);
            await transaction.CommitAsync();
            return new FensatixResponse(true, "Success");
        }
        catch
        {
            // Any exception rolls back the insert, the effects and the outbox entry, then
            // rethrows.
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>Retrieves one supplier payment by ID.</summary>
    public async Task<SupplierPaymentDto?> RetrieveAsync(int paymentId)
    {
        // Returns whatever the store returns, including null when the ID is not found.
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveAsync(paymentId, connection);
    }

    /// <summary>Deletes a payment and reverses its balance effects.</summary>
    public async Task<FensatixResponse> DeleteAsync(SupplierPaymentDto payment, int deletedById, string? deletedByName)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // When the store reports no deletion, the transaction is rolled back and a failure is
            // returned, so no delete record reaches the outbox.
            if (!await _store.DeleteWithReversalAsync(payment, deletedById, deletedByName, connection, transaction))
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Supplier payment was not deleted.");
            }
            // The outbox payload carries the full payment plus who deleted it, not only the ID.
            await OutboxSync.EnqueueDeleteAsync(
                "supplierpayment",
                payment.ID,
                payment.SessionId,
                new { Payment = payment, DeletedById = deletedById, DeletedByName = deletedByName },
                connection,
                transaction);
            await transaction.CommitAsync();
            return new FensatixResponse(true, "Success");
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>Returns supplier payments between date bounds.</summary>
    public async Task<IReadOnlyList<SupplierPaymentDto>> GetManyAsync(int companyId, DateTime startDate, DateTime endDate)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetManyAsync(companyId, startDate, endDate, connection);
    }

    /// <summary>Returns supplier payments for the interface generic definition.</summary>
    async Task<List<SupplierPaymentDto>> IGetMany<SupplierPaymentDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        // The interface passes dates before the company ID and needs a mutable List, so the
        // read-only result is copied into a list sized to its count.
        var rows = await GetManyAsync(companyId, startDate, endDate);
        List<SupplierPaymentDto> snapshot = new(rows.Count);

        foreach (var row in rows)
        {
            snapshot.Add(row);
        }

        return snapshot;
    }

    /// <summary>Returns session supplier payments by session ID.</summary>
    public async Task<IReadOnlyList<SupplierPaymentDto>> GetSupplierPaymentsForSessionAsync(int sessionId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetForSessionAsync(sessionId, connection);
    }

    Task<FensatixResponse> IRepository<SupplierPaymentDto>.UpdateAsync(SupplierPaymentDto item)
    {
        // The interface update reuses the replay update as its step, then adds an outbox update
        // record on success.
        return UpdateInTransactionAsync(item, "supplierpayment", UpdateReplayAsync);
    }

    async Task<FensatixResponse> IRepository<SupplierPaymentDto>.DeleteAsync(int id)
    {
        // The lookup and the delete each open their own connection. A missing payment returns
        // failure without a delete, and a found one is deleted with deleter ID 0 and no name.
        var payment = await RetrieveAsync(id);
        return payment is null
            ? new FensatixResponse(false, "Supplier payment was not found.")
            : await DeleteAsync(payment, 0, null);
    }

    /// <summary>
    /// The delegate runs inside this method's transaction, and its response decides whether the
    /// outbox write and commit happen.
    /// </summary>
    private async Task<FensatixResponse> UpdateInTransactionAsync(
        SupplierPaymentDto item,
        string entityType,
        Func<SupplierPaymentDto, SqlConnection, SqlTransaction, Task<FensatixResponse>> update)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            var response = await update(item, connection, transaction);
            // A failed update is rolled back and its response is returned as is, with no outbox
            // record.
            if (response.Status)
            {
                await OutboxSync.EnqueueUpdateAsync(entityType, item.ID, item.SessionId, item, connection, transaction);
                await transaction.CommitAsync();
            }
            else
            {
                await transaction.RollbackAsync();
            }
            return response;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

}
