/*
 * Persists inbound return headers through a SQL store, pairing each insert, edit and delete with
 * its inventory and customer-balance effects and, for locally made changes, a sync outbox entry.
 * Write methods without a connection parameter open their own connection and transaction, call the
 * store, enqueue the outbox entry in that same transaction and commit, rolling back when the store
 * returns null or anything throws. Overloads that take a connection and transaction run inside the
 * caller's unit of work and neither commit nor enqueue. Read methods open a connection without a
 * transaction.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

/// <summary>
/// Inbound return header persistence. Creates and updates apply inventory and the
/// customer's balance; deletes reverse both.
/// </summary>
public sealed class ReturnsInRepository : IReturnsInRepository
{
    /// <summary>
    /// Each call gets a new connection, disposed when that method returns.
    /// </summary>
    private readonly ISqlConnectionFactory _connectionFactory;
    /// <summary>
    /// Created here rather than injected; every store call receives the connection and, for writes,
    /// the transaction this class chooses.
    /// </summary>
    private readonly ReturnsInSqlStore _store;

    public ReturnsInRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new();
    }

    /// <summary>
    /// Local create: replay false keeps created values from being preserved and writes an outbox
    /// entry; effects true applies the stock and balance changes.
    /// </summary>
    public Task<FensatixResponse> SaveAsync(ReturnsInDto item, int companyId) =>
        SaveAsync(item, companyId, replay: false, effects: true);

    /// <summary>
    /// Replayed create in its own transaction: keeps the incoming created values and skips both the
    /// effects and the outbox entry, so stock and balance are not changed again and nothing is
    /// re-queued.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(ReturnsInDto item, int companyId) =>
        SaveAsync(item, companyId, replay: true, effects: false);

    /// <summary>
    /// Same as the two-argument replay save, but enlisted in the caller's connection and
    /// transaction; the caller commits or rolls back.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(ReturnsInDto item, int companyId,
        SqlConnection connection, SqlTransaction transaction)
    {
        await _store.InsertAsync(item, companyId, preserveCreated: true, connection, transaction);
        return FensatixResponse.Success;
    }

    /// <summary>
    /// Like a local create (inventory +1, balance -1) inside the caller's transaction, but without
    /// an outbox entry.
    /// </summary>
    public async Task<FensatixResponse> SaveInboundAsync(ReturnsInDto item, int companyId,
        SqlConnection connection, SqlTransaction transaction)
    {
        await _store.InsertAsync(item, companyId, preserveCreated: true, connection, transaction);
        await _store.ApplyInventoryEffectsAsync(item, +1, connection, transaction);
        await _store.ApplyCustomerBalanceAsync(item, -1, connection, transaction);
        return FensatixResponse.Success;
    }

    /// <summary>
    /// A null from the store becomes a failure response; rollback is left to the caller, who owns
    /// the transaction.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(ReturnsInDto item, SqlConnection connection,
        SqlTransaction transaction)
    {
        var updated = await _store.UpdateReplayAsync(item, connection, transaction);
        return updated is null
            ? new FensatixResponse(false, "Return-in was not updated.")
            : FensatixResponse.Success;
    }

    public async Task<FensatixResponse> DeleteReplayAsync(int id, SqlConnection connection,
        SqlTransaction transaction)
    {
        var deleted = await _store.DeleteReplayAsync(id, connection, transaction);
        return deleted is null
            ? new FensatixResponse(false, "Return-in was not deleted.")
            : FensatixResponse.Success;
    }

    /// <summary>
    /// Loads the stored row on a separate connection before any transaction opens, then passes old
    /// and new versions to the two-argument UpdateAsync; an unknown ID returns not-found without
    /// opening a transaction.
    /// </summary>
    async Task<FensatixResponse> IRepository<ReturnsInDto>.UpdateAsync(ReturnsInDto item)
    {
        var original = await RetrieveAsync(item.ID);
        return original is null
            ? new FensatixResponse(false, "Return-in was not found.")
            : await UpdateAsync(original, item);
    }

    /// <summary>
    /// Deletes through the interface record the current session's user as the deleter.
    /// </summary>
    async Task<FensatixResponse> IRepository<ReturnsInDto>.DeleteAsync(int id)
    {
        // The session user is read only after the lookup succeeds, so a not-found ID returns
        // before ActivitySession.CurrentSession is touched.
        var original = await RetrieveAsync(id);
        return original is null
            ? new FensatixResponse(false, "Return-in was not found.")
            : await DeleteAsync(original, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.HostUser.Name);
    }

    /// <summary>
    /// Copies the read-only result into a new List to match the interface's return type.
    /// </summary>
    async Task<List<ReturnsInDto>> IGetMany<ReturnsInDto>.GetManyAsync(
        DateTime startDate, DateTime endDate, int companyId)
        => [..await GetManyAsync(startDate, endDate, companyId)];

    /// <summary>Edits a return-in, applying its effects and queueing the change for sync.</summary>
    public async Task<FensatixResponse> UpdateAsync(ReturnsInDto original, ReturnsInDto replacement)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // A null result means nothing was updated, so the transaction is rolled back and no
            // outbox entry is written.
            var updated = await _store.UpdateWithEffectsAsync(original, replacement, connection, transaction);
            if (updated is null)
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Return-in was not updated.");
            }

            // Queued in the same transaction, so the entry commits only together with the update;
            // the payload carries both versions.
            await Sync.OutboxSync.EnqueueUpdateAsync("returnsin", replacement.ID, replacement.SessionId,
                new { original, replacement }, connection, transaction);
            await transaction.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            // Rolling back before rethrowing undoes the store change and any queued entry
            // together.
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>Deletes a return-in, reverses its inventory and balance effects and queues the deletion for sync.</summary>
    public async Task<FensatixResponse> DeleteAsync(ReturnsInDto original, int deletedById, string? deletedByName)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // Removes the row and reverses its inventory and balance effects in one store call;
            // null rolls back and skips the outbox.
            var deleted = await _store.DeleteWithReversalAsync(
                original, deletedById, deletedByName, connection, transaction);
            if (deleted is null)
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Return-in was not deleted.");
            }

            // Payload holds the original row plus the deleter's ID and name, queued inside the
            // transaction like the update.
            await Sync.OutboxSync.EnqueueDeleteAsync("returnsin", original.ID, original.SessionId,
                new { original, deletedById, deletedByName }, connection, transaction);
            await transaction.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>Approves a pending return-in.</summary>
    public async Task<FensatixResponse> ApproveAsync(int id)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // Unlike update and delete, approval writes no outbox entry; a null from the store
            // rolls back and returns a failure.
            var approved = await _store.ApproveAsync(id, connection, transaction);
            if (approved is null)
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Return-in was not approved.");
            }

            await transaction.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Returns whatever the store returns, null included, which the interface update and delete
    /// treat as not found.
    /// </summary>
    public async Task<ReturnsInDto?> RetrieveAsync(int id)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveAsync(id, connection);
    }

    public async Task<IReadOnlyList<ReturnsInDto>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        // The store takes the company ID first, unlike this method's parameter order.
        return await _store.GetManyAsync(companyId, startDate, endDate, connection);
    }

    public async Task<IReadOnlyList<ReturnsInDto>> GetForSessionAsync(int sessionId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetForSessionAsync(sessionId, connection);
    }

    public async Task<IReadOnlyList<ReturnsInDto>> GetPendingAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetPendingAsync(companyId, connection);
    }

    /// <summary>
    /// Shared body for the two-argument saves. SaveAsync passes (false, true): insert, inventory
    /// +1, balance -1, outbox create. SaveReplayAsync passes (true, false): insert with preserved
    /// created values only.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(ReturnsInDto item, int companyId, bool replay, bool effects)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // replay goes in the position the other insert calls name preserveCreated.
            await _store.InsertAsync(item, companyId, replay, connection, transaction);
            if (effects)
            {
                await _store.ApplyInventoryEffectsAsync(item, +1, connection, transaction);
                await _store.ApplyCustomerBalanceAsync(item, -1, connection, transaction);
            }
            if (!replay)
                await Sync.OutboxSync.EnqueueCreateAsync("returnsin", item.ID, item.SessionId, item,
                    connection, transaction);
            await transaction.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            // A failure in the insert, the effects or the enqueue undoes all of them before the
            // exception propagates.
            await transaction.RollbackAsync();
            throw;
        }
    }
}
