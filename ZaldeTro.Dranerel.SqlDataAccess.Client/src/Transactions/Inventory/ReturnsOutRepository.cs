/*
 * Persists outbound return headers through a SQL store, pairing inserts, edits and deletes with
 * inventory effects and, for local changes, a sync outbox entry. It has no customer-balance step
 * and no approval or pending list. Self-contained write methods open a connection and transaction,
 * run the store call and the outbox enqueue in that transaction, and commit or roll back together.
 * Connection-taking overloads leave commit and rollback to the caller and write no outbox entry.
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
/// Outbound return header persistence. Creates and updates apply inventory effects;
/// deletes reverse them.
/// </summary>
public sealed class ReturnsOutRepository : IReturnsOutRepository
{
    /// <summary>
    /// Each call opens and disposes its own connection from this factory.
    /// </summary>
    private readonly ISqlConnectionFactory _connectionFactory;
    /// <summary>
    /// Built locally; store calls always receive the connection and transaction picked here.
    /// </summary>
    private readonly ReturnsOutSqlStore _store;

    public ReturnsOutRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new();
    }

    /// <summary>
    /// Local create: created values not preserved, inventory applied, outbox create written.
    /// </summary>
    public Task<FensatixResponse> SaveAsync(ReturnsOutDto item, int companyId) =>
        SaveAsync(item, companyId, replay: false, effects: true);

    /// <summary>
    /// Replay in its own transaction: preserved created values, no inventory change, no outbox
    /// entry.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(ReturnsOutDto item, int companyId) =>
        SaveAsync(item, companyId, replay: true, effects: false);

    /// <summary>
    /// Insert only, inside the caller's transaction, which the caller commits or rolls back.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(ReturnsOutDto item, int companyId,
        SqlConnection connection, SqlTransaction transaction)
    {
        await _store.InsertAsync(item, companyId, preserveCreated: true, connection, transaction);
        return FensatixResponse.Success;
    }

    /// <summary>
    /// Applies inventory with the same +1 as a local create, but writes no outbox entry.
    /// </summary>
    public async Task<FensatixResponse> SaveInboundAsync(ReturnsOutDto item, int companyId,
        SqlConnection connection, SqlTransaction transaction)
    {
        await _store.InsertAsync(item, companyId, preserveCreated: true, connection, transaction);
        await _store.ApplyInventoryEffectsAsync(item, +1, connection, transaction);
        return FensatixResponse.Success;
    }

    /// <summary>
    /// Null from the store becomes a failure response; the caller's transaction is left for the
    /// caller to end.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(ReturnsOutDto item, SqlConnection connection,
        SqlTransaction transaction)
    {
        var updated = await _store.UpdateReplayAsync(item, connection, transaction);
        return updated is null
            ? new FensatixResponse(false, "Return-out was not updated.")
            : FensatixResponse.Success;
    }

    public async Task<FensatixResponse> DeleteReplayAsync(int id, SqlConnection connection,
        SqlTransaction transaction)
    {
        var deleted = await _store.DeleteReplayAsync(id, connection, transaction);
        return deleted is null
            ? new FensatixResponse(false, "Return-out was not deleted.")
            : FensatixResponse.Success;
    }

    /// <summary>
    /// Reads the stored row on a separate connection before the update's transaction, so the store
    /// gets both versions; an unknown ID returns not-found without opening one.
    /// </summary>
    async Task<FensatixResponse> IRepository<ReturnsOutDto>.UpdateAsync(ReturnsOutDto item)
    {
        var original = await RetrieveAsync(item.ID);
        return original is null
            ? new FensatixResponse(false, "Return-out was not found.")
            : await UpdateAsync(original, item);
    }

    /// <summary>
    /// Interface deletes record the current session's user as the deleter.
    /// </summary>
    async Task<FensatixResponse> IRepository<ReturnsOutDto>.DeleteAsync(int id)
    {
        // The session user is read only after the row is found.
        var original = await RetrieveAsync(id);
        return original is null
            ? new FensatixResponse(false, "Return-out was not found.")
            : await DeleteAsync(original, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.HostUser.Name);
    }

    /// <summary>
    /// Materialises the read-only list into a List for the interface.
    /// </summary>
    async Task<List<ReturnsOutDto>> IGetMany<ReturnsOutDto>.GetManyAsync(
        DateTime startDate, DateTime endDate, int companyId)
        => [..await GetManyAsync(startDate, endDate, companyId)];

    /// <summary>Edits a return-out, applying its effects and queueing the change for sync.</summary>
    public async Task<FensatixResponse> UpdateAsync(ReturnsOutDto original, ReturnsOutDto replacement)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // Null means no row was updated: roll back and skip the outbox.
            var updated = await _store.UpdateWithEffectsAsync(original, replacement, connection, transaction);
            if (updated is null)
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Return-out was not updated.");
            }

            // Enqueued in the same transaction, so the entry exists only if the update commits.
            await Sync.OutboxSync.EnqueueUpdateAsync("returnsout", replacement.ID, replacement.SessionId,
                new { original, replacement }, connection, transaction);
            await transaction.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            // Rollback before rethrow keeps the row change and the queued entry from committing.
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>Deletes a return-out, reverses its inventory effects and queues the deletion for sync.</summary>
    public async Task<FensatixResponse> DeleteAsync(ReturnsOutDto original, int deletedById, string? deletedByName)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // One store call deletes the row and reverses its inventory effects; null rolls back
            // with nothing queued.
            var deleted = await _store.DeleteWithReversalAsync(
                original, deletedById, deletedByName, connection, transaction);
            if (deleted is null)
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Return-out was not deleted.");
            }

            // The payload adds the deleter's ID and name to the original row.
            await Sync.OutboxSync.EnqueueDeleteAsync("returnsout", original.ID, original.SessionId,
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

    /// <summary>
    /// A null result here is what the interface update and delete report as not found.
    /// </summary>
    public async Task<ReturnsOutDto?> RetrieveAsync(int id)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveAsync(id, connection);
    }

    public async Task<IReadOnlyList<ReturnsOutDto>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        // Arguments are reordered: the store expects the company ID first.
        return await _store.GetManyAsync(companyId, startDate, endDate, connection);
    }

    public async Task<IReadOnlyList<ReturnsOutDto>> GetForSessionAsync(int sessionId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetForSessionAsync(sessionId, connection);
    }

    /// <summary>
    /// Shared body: (false, true) gives insert, inventory +1 and outbox create; (true, false) gives
    /// insert with preserved created values only.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(ReturnsOutDto item, int companyId, bool replay, bool effects)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // replay fills the parameter the other insert calls name preserveCreated.
            await _store.InsertAsync(item, companyId, replay, connection, transaction);
            if (effects)
                await _store.ApplyInventoryEffectsAsync(item, +1, connection, transaction);
            if (!replay)
                await Sync.OutboxSync.EnqueueCreateAsync("returnsout", item.ID, item.SessionId, item,
                    connection, transaction);
            await transaction.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            // Any failure in insert, inventory or enqueue rolls all of them back before
            // rethrowing.
            await transaction.RollbackAsync();
            throw;
        }
    }
}
