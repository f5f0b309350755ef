/*
 * Stores purchase orders in SQL and, for changes made on this site, queues an outbox message in
 * the same transaction as the data change. The public save, update and delete methods open their
 * own connection and transaction, while the overloads that take a SqlConnection and SqlTransaction
 * run inside the caller's and leave commit or rollback to it. Each local write calls the store,
 * then enqueues the message, then commits. A store result without a value, or any exception, rolls
 * the transaction back. Reads open a short-lived connection each and use no transaction.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

/// <summary>
/// Same transaction-plus-outbox pattern as the transfer repository, but purchase orders apply no
/// stock effects here.
/// </summary>
public sealed class PurchaseOrderRepository : IPurchaseOrderRepository
{
    /// <summary>
    /// Every public local write and every read gets a fresh connection from this factory, and it is
    /// disposed when the method returns.
    /// </summary>
    private readonly ISqlConnectionFactory _connectionFactory;
    /// <summary>
    /// The store is handed the connection and transaction on each call rather than opening its own.
    /// </summary>
    private readonly PurchaseOrderSqlStore _store = new();

    public PurchaseOrderRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// A local create commits the store insert and an outbox create message together.
    /// </summary>
    public Task<FensatixResponse> SaveAsync(PurchaseOrderDto x, int companyId)
        => SaveAsync(x, companyId, false);

    /// <summary>
    /// A replayed create still opens its own transaction but queues no message, so a change
    /// received from another site is not sent back out.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(PurchaseOrderDto x, int companyId)
        => SaveAsync(x, companyId, true);

    /// <summary>
    /// Uses the caller's transaction and does not commit it.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(
        PurchaseOrderDto x,
        int companyId,
        SqlConnection c,
        SqlTransaction t)
    {
        // The literal true is the same flag the private SaveAsync passes as isReplay for replays.
        await _store.InsertAsync(x, companyId, true, c, t);
        return FensatixResponse.Success;
    }

    /// <summary>
    /// Always takes the local path, so the original is read first and an update message is queued
    /// after a successful store update.
    /// </summary>
    public async Task<FensatixResponse> UpdateAsync(PurchaseOrderDto x)
    {
        return await UpdateCoreAsync(x, false);
    }

    /// <summary>
    /// Calls the store directly instead of going through UpdateCoreAsync, so no new transaction is
    /// opened and no message is queued.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(PurchaseOrderDto x, SqlConnection c, SqlTransaction t)
{
    // preserveCreated true is the value UpdateCoreAsync would pass for a replay, here without the
    // outbox step.
    var original = await _store.UpdateAsync(x, preserveCreated: true, c, t);

    return original.HasValue
        ? FensatixResponse.Success
        : new FensatixResponse(false, "Purchase order was not updated.");
}
    /// <summary>
    /// The deleting user's id and name go both to the store and into the outbox payload.
    /// </summary>
    public async Task<FensatixResponse> DeleteAsync(PurchaseOrderDto x, int deletedById, string deletedByName)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        await using var transaction = connection.BeginTransaction();

        try
        {
            var deleted = await _store.DeleteAsync(x, deletedById, deletedByName, connection, transaction);

            // Rolling back here means a delete that matched nothing queues no message.
            if (!deleted.HasValue)
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Purchase order was not deleted.");
            }

            // The payload wraps the order as head beside the deleting user's id and name, unlike
            // the create payload, which is the order itself.
            await OutboxSync.EnqueueDeleteAsync(
                "purchaseorder",
                x.ID,
                x.SessionId,
                new
                {
                    head = x,
                    deletedById,
                    deletedByName
                },
                connection,
                transaction);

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
    /// A delete that matched nothing comes back as a failure response rather than an exception, and
    /// the caller decides whether to roll back its transaction.
    /// </summary>
    public async Task<FensatixResponse> DeleteReplayAsync(
    int id,
    SqlConnection c,
    SqlTransaction t)
{
    var deleted = await _store.DeleteReplayAsync(id, c, t);

    return deleted.HasValue
        ? FensatixResponse.Success
        : new FensatixResponse(false, "Purchase order was not deleted.");
}

    /// <summary>
    /// Opens a connection without a transaction and disposes it once the row has been read.
    /// </summary>
    public async Task<PurchaseOrderDto> RetrieveAsync(int id)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        return await _store.RetrieveAsync(id, connection);
    }

    public async Task<IReadOnlyList<PurchaseOrderDto>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        return await _store.GetManyAsync(companyId, startDate, endDate, connection);
    }

    /// <summary>
    /// Returns the orders recorded against one session, read on its own connection like
    /// RetrieveAsync.
    /// </summary>
    public async Task<IReadOnlyList<PurchaseOrderDto>> GetForSessionAsync(int sessionId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        return await _store.GetForSessionAsync(sessionId, connection);
    }

    /// <summary>
    /// isReplay both goes to the store insert and decides whether a create message is queued. For
    /// example, SaveReplayAsync passes true, so the insert gets true and no outbox row is written.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(PurchaseOrderDto x, int companyId, bool isReplay)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        await using var transaction = connection.BeginTransaction();

        try
        {
            await _store.InsertAsync(x, companyId, isReplay, connection, transaction);

            if (!isReplay)
            {
                await OutboxSync.EnqueueCreateAsync(
                    "purchaseorder",
                    x.ID,
                    x.SessionId,
                    x,
                    connection,
                    transaction);
            }

            // Commit comes only after the outbox insert, so the order and its message are
            // committed in the same transaction.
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
    /// The original is read on its own connection before the transaction begins, so it may differ
    /// from the row that is actually updated.
    /// </summary>
    private async Task<FensatixResponse> UpdateCoreAsync(PurchaseOrderDto x, bool isReplay)
    {
        // If the read finds no row, original stays null and the payload falls back to x, so the
        // message then carries the replacement as both original and replacement.
        PurchaseOrderDto? original = null;

        // Replays skip the read because they queue no message that would need it.
        if (!isReplay)
            original = await RetrieveAsync(x.ID);

        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        await using var transaction = connection.BeginTransaction();

        try
        {
            // isReplay fills the store's third argument, the position UpdateReplayAsync names
            // preserveCreated.
            var updated = await _store.UpdateAsync(x, isReplay, connection, transaction);

            if (!updated.HasValue)
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Purchase order was not updated.");
            }

            if (!isReplay)
            {
                await OutboxSync.EnqueueUpdateAsync(
                    "purchaseorder",
                    x.ID,
                    x.SessionId,
                    new
                    {
                        original = original ?? x,
                        replacement = x
                    },
                    connection,
                    transaction);
            }

            await transaction.CommitAsync();

            return FensatixResponse.Success;
        }
        catch
        {
            // Undoes the update and the outbox insert together before rethrowing.
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Returns "not found" without opening a transaction when the id has no row. Otherwise it
    /// delegates to the public DeleteAsync, which opens its own.
    /// </summary>
    async Task<FensatixResponse> IRepository<PurchaseOrderDto>.DeleteAsync(int id)
    {
        var item = await RetrieveAsync(id);

        if (item == null)
            return new FensatixResponse(false, "Purchase order was not found.");

        // Interface deletes record the current session's user.
        return await DeleteAsync(item, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.HostUser.Name);
    }

    /// <summary>
    /// Copies the read-only result into a new List sized to its count, so an empty date range
    /// yields an empty list.
    /// </summary>
    async Task<List<PurchaseOrderDto>> IGetMany<PurchaseOrderDto>.GetManyAsync(
        DateTime startDate,
        DateTime endDate,
        int companyId)
    {
        var rows = await GetManyAsync(startDate, endDate, companyId);
        var result = new List<PurchaseOrderDto>(rows.Count);

        foreach (var row in rows)
            result.Add(row);

        return result;
    }
}
