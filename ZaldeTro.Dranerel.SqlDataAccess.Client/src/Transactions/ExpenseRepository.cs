/*
 * Stores supplier-independent expense rows through ExpenseSqlStore. Ordinary saves, updates and
 * deletes also write a matching outbox entry in the same SQL transaction, so the row change and
 * its sync record commit or roll back together. Methods that own their work open a fresh
 * connection from the factory and start their own transaction. Replay overloads that receive a
 * connection and transaction run inside the caller's transaction: they never commit, roll back or
 * enqueue outbox entries. The preserveReplayState flag goes to the store and also decides whether
 * the outbox step is skipped. Reads open a connection but start no transaction.
 */
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;

public sealed class ExpenseRepository : IExpenseRepository
{
    private readonly ISqlConnectionFactory _connectionFactory;
    private readonly ExpenseSqlStore _store;

    public ExpenseRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new ExpenseSqlStore();
    }

    public Task<FensatixResponse> SaveAsync(ExpenseDTO expense, int companyId)
        => SaveAsync(expense, companyId, false);

    /// <summary>
    /// Replay path with its own transaction: inserts with replay state preserved and writes no
    /// outbox entry.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(ExpenseDTO expense, int companyId)
        => SaveAsync(expense, companyId, true);

    public async Task<FensatixResponse> SaveReplayAsync(
        ExpenseDTO expense,
        int companyId,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        // Runs in the caller's transaction, so the caller must commit. A store exception
        // propagates; otherwise success is reported without any row check.
        await _store.InsertAsync(expense, companyId, true, connection, transaction);
        return new FensatixResponse(true, "Success");
    }
    public async Task<FensatixResponse> UpdateAsync(ExpenseDTO expense)
    {
        return await UpdateAsync(expense, false);
    }

    public async Task<FensatixResponse> UpdateReplayAsync(
        ExpenseDTO expense,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        var rows = await _store.UpdateAsync(expense, true, connection, transaction);
        // Success depends only on whether the store returned a value at all (HasValue), not on the
        // count it holds.
        return rows.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Expense row was not updated.");
    }

    public async Task<FensatixResponse> DeleteAsync(int expenseId)
    {
        // Snapshot read on a separate connection before the delete transaction starts, so the
        // outbox entry can carry the deleted row's data. If it is null, the delete still runs but
        // no outbox entry is written.
        var deletedEntity = await RetrieveAsync(expenseId);
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            var response = await DeleteReplayAsync(expenseId, connection, transaction);

            // A failed delete is rolled back instead of committed, and the failure response is
            // returned rather than thrown.
            if (response.Status)
            {
                if (deletedEntity != null)
                {
                    // Enqueued in the same transaction as the delete, so the commit below makes
                    // both durable together.
                    await ZaldeTro.Dranerel.SqlDataAccess.Client.Sync.OutboxSync.EnqueueDeleteAsync(
                        "expense",
                        expenseId,
                        null,
                        deletedEntity,
                        connection,
                        transaction);
                }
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
            // Rolls back, then rethrows with throw; so the caller gets the original exception and
            // stack trace.
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> DeleteReplayAsync(
        int expenseId,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        var rows = await _store.DeleteAsync(expenseId, connection, transaction);
        return rows.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Expense row was not deleted.");
    }

    /// <summary>
    /// No transaction is used; the connection is disposed on return, after the store has built its
    /// list.
    /// </summary>
    public async Task<IReadOnlyList<ExpenseDTO>> RefreshAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RefreshAsync(companyId, connection);
    }

    public async Task<ExpenseDTO?> RetrieveAsync(int expenseId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveAsync(expenseId, connection);
    }

    public async Task<ExpenseDTO> GetDefaultExpenseAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetDefaultAsync(companyId, connection);
    }

    /// <summary>
    /// Pass-through that lets a caller change the balance inside its own transaction alongside
    /// other writes; no outbox entry is queued here.
    /// </summary>
    public Task ApplyBalanceDeltaAsync(
        int expenseId,
        decimal amount,
        SqlConnection connection,
        SqlTransaction transaction)
        => _store.ApplyBalanceDeltaAsync(expenseId, amount, connection, transaction);

    /// <summary>
    /// Shared by SaveAsync (false) and SaveReplayAsync (true). For example, SaveAsync(e, 7) inserts
    /// with the flag false, queues a create entry for e.ID and commits, while SaveReplayAsync(e, 7)
    /// inserts and commits with no entry.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(ExpenseDTO expense, int companyId, bool preserveReplayState)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            await _store.InsertAsync(expense, companyId, preserveReplayState, connection, transaction);
            
            if (!preserveReplayState)
            {
                // Uses expense.ID as it reads after the insert call.
                await ZaldeTro.Dranerel.SqlDataAccess.Client.Sync.OutboxSync.EnqueueCreateAsync(
                    "expense",
                    expense.ID,
                    null,
                    expense,
                    connection,
                    transaction);
            }
            await transaction.CommitAsync();
            return new FensatixResponse(true, "Success");
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    private async Task<FensatixResponse> UpdateAsync(ExpenseDTO expense, bool preserveReplayState)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            var rows = await _store.UpdateAsync(expense, preserveReplayState, connection, transaction);
            var response = rows.HasValue
                ? new FensatixResponse(true, "Success")
                : new FensatixResponse(false, "Expense row was not updated.");

            // The outbox entry is written only for a successful update that is not a replay; a
            // failed update is rolled back and its response returned.
            if (response.Status)
            {
                if (!preserveReplayState)
                {
                    await ZaldeTro.Dranerel.SqlDataAccess.Client.Sync.OutboxSync.EnqueueUpdateAsync(
                        "expense",
                        expense.ID,
                        null,
                        expense,
                        connection,
                        transaction);
                }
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

    /// <summary>
    /// Explicit IRefreshable member that returns the same read-only list typed as IEnumerable for
    /// callers of the generic interface.
    /// </summary>
    async Task<IEnumerable<ExpenseDTO>> ZaldeTro.Dranerel.DataAccess.Abstractions.IRefreshable<ExpenseDTO>.RefreshAsync(int companyId)
    {
        return await RefreshAsync(companyId);
    }
}
