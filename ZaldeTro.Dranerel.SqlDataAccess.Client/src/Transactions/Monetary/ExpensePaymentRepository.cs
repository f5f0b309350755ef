/*
 * Stores and reads expense payments through an ExpensePaymentSqlStore, giving each public call its
 * own SQL connection. Writes started here run in their own transaction, and the row change and its
 * outbox sync record (create, update or delete) commit or roll back together. The overloads that
 * take a SqlConnection and SqlTransaction run inside the caller's transaction instead: they never
 * commit, roll back or enqueue sync records. Explicit interface members adapt these methods to
 * IRepository and IGetMany.
 */
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;

public sealed class ExpensePaymentRepository : IExpensePaymentRepository, IRepository<ExpensePaymentDto>, IGetMany<ExpensePaymentDto>
{
    /// <summary>Client overload that defaults inventory effects on.</summary>
    public Task<FensatixResponse> SaveAsync(ExpensePaymentDto p, int companyId)
        => SaveAsync(p, companyId, false, true);
    /// <summary>
    /// The factory is called once per operation, so no connection is held between calls.
    /// </summary>
    private ISqlConnectionFactory _connectionFactory;
    /// <summary>
    /// Built once in the constructor and shared by every method; each store call here is handed the
    /// connection, and for writes the transaction, that this class opened or received.
    /// </summary>
    private readonly ExpensePaymentSqlStore _store;
    public ExpensePaymentRepository(ISqlConnectionFactory connectionFactory) { _connectionFactory = connectionFactory; _store = new ExpensePaymentSqlStore(); }
    /// <summary>
    /// Passes replay true and effects false, so the store's preserveCreated is set,
    /// ApplyEffectsAsync is skipped and no outbox create record is written.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(ExpensePaymentDto p, int companyId) => SaveAsync(p, companyId, true, false);

    /// <summary>
    /// Inserts the row only, with no effects; the caller owns the transaction and must commit or
    /// roll it back.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(ExpensePaymentDto p, int companyId, SqlConnection c, SqlTransaction t)
    {
        await _store.InsertAsync(p, companyId, preserveCreated: true, c, t);
        return new FensatixResponse(true, "Success");
    }

    /// <summary>
    /// Inserts and then applies effects in the caller's transaction; unlike the public save, no
    /// outbox record is enqueued.
    /// </summary>
    public async Task<FensatixResponse> SaveInboundAsync(ExpensePaymentDto p, int companyId, SqlConnection c, SqlTransaction t)
    {
        await _store.InsertAsync(p, companyId, preserveCreated: true, c, t);
        await _store.ApplyEffectsAsync(p, 1, c, t);
        return new FensatixResponse(true, "Success");
    }

    /// <summary>
    /// A null count from the store is the only failure signal: any value, even zero, is reported as
    /// success.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(ExpensePaymentDto p, SqlConnection c, SqlTransaction t)
    {
        int? n = await _store.UpdateReplayAsync(p, c, t);
        return n.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Expense payment was not updated.");
    }

    /// <summary>
    /// As with the update, only a null count from the store yields the failure response.
    /// </summary>
    public async Task<FensatixResponse> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
    {
        int? n = await _store.DeleteReplayAsync(id, c, t);
        return n.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Expense payment was not deleted.");
    }

    /// <summary>
    /// If DeleteWithReversalAsync returns false, the transaction is rolled back and no outbox
    /// record is written. On success, the delete record carries the full DTO with by and name and
    /// commits in the same transaction as the delete. An exception rolls back and is rethrown.
    /// </summary>
    public async Task<FensatixResponse> DeleteAsync(ExpensePaymentDto p, int by, string? name)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        await using SqlTransaction t = c.BeginTransaction();
        try
        {
            if (!await _store.DeleteWithReversalAsync(p, by, name, c, t))
            {
                await t.RollbackAsync();
                return new FensatixResponse(false, "Expense payment was not deleted.");
            }
            await OutboxSync.EnqueueDeleteAsync("expensepayment", p.ID, p.SessionId,
                new { p, by, name }, c, t);
            await t.CommitAsync();
            return new FensatixResponse(true, "Success");
        }
        catch
        {
            await t.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Read-only, so the connection is opened without a transaction.
    /// </summary>
    public async Task<ExpensePaymentDto> RetrieveAsync(int id)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.RetrieveAsync(id, c);
    }

    public async Task<IReadOnlyList<ExpensePaymentDto>> GetManyAsync(int companyId, DateTime start, DateTime end)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetManyAsync(companyId, start, end, c);
    }

    public async Task<IReadOnlyList<ExpensePaymentDto>> GetExpensePaymentsForSessionAsync(int id)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetForSessionAsync(id, c);
    }

    /// <summary>
    /// Insert, optional effects and the outbox create record all share one transaction, so a
    /// failure in any of them rolls back the others.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(ExpensePaymentDto p, int company, bool replay, bool effects)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        await using SqlTransaction t = c.BeginTransaction();
        try
        {
            // replay is passed in the preserveCreated position used by the other InsertAsync
            // calls.
            await _store.InsertAsync(p, company, replay, c, t);
            if (effects)
            {
                await _store.ApplyEffectsAsync(p, 1, c, t);
            }

            if (!replay)
            {
                await OutboxSync.EnqueueCreateAsync("expensepayment", p.ID, p.SessionId, p, c, t);
            }

            await t.CommitAsync();
            return new FensatixResponse(true, "Success");
        }
        catch
        {
            await t.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Takes the interface's argument order (start, end, company) and copies the read-only result
    /// into a List sized to the row count.
    /// </summary>
    async Task<List<ExpensePaymentDto>> IGetMany<ExpensePaymentDto>.GetManyAsync(
        DateTime startDate, DateTime endDate, int companyId)
    {
        IReadOnlyList<ExpensePaymentDto> rows = await GetManyAsync(companyId, startDate, endDate);
        var list = new List<ExpensePaymentDto>(rows.Count);
        foreach (ExpensePaymentDto row in rows)
        {
            list.Add(row);
        }
        return list;
    }

    /// <summary>
    /// Runs the connection overload of UpdateReplayAsync in a new transaction, and an outbox update
    /// record is written only when it succeeds.
    /// </summary>
    Task<FensatixResponse> IRepository<ExpensePaymentDto>.UpdateAsync(ExpensePaymentDto item)
        => UpdateInTransactionAsync(item, "expensepayment", UpdateReplayAsync);

    /// <summary>
    /// Loads the row first because the delete needs the whole DTO; a missing row returns failure
    /// before any transaction opens, otherwise by is 0 and name null.
    /// </summary>
    async Task<FensatixResponse> IRepository<ExpensePaymentDto>.DeleteAsync(int id)
    {
        ExpensePaymentDto? row = await RetrieveAsync(id);
        return row is null ? new FensatixResponse(false, "Expense payment was not found.") : await DeleteAsync(row, 0, null);
    }

    /// <summary>
    /// A false Status rolls back and returns the update's response unchanged. A true Status
    /// enqueues an update record for entityType before committing. An exception rolls back and is
    /// rethrown.
    /// </summary>
    private async Task<FensatixResponse> UpdateInTransactionAsync(
        ExpensePaymentDto item,
        string entityType,
        Func<ExpensePaymentDto, SqlConnection, SqlTransaction, Task<FensatixResponse>> update)
    {
        await using SqlConnection connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using SqlTransaction transaction = connection.BeginTransaction();
        try
        {
            FensatixResponse response = await update(item, connection, transaction);
            if (response.Status)
            {
                await OutboxSync.EnqueueUpdateAsync(
                    entityType, item.ID, item.SessionId, item, connection, transaction);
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
