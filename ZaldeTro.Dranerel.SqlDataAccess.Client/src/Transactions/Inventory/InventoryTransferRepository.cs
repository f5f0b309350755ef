/*
 * Persists inventory transfers in SQL Server by wrapping calls to an InventoryTransferSqlStore in
 * connection and transaction handling. Local saves, updates and deletes open their own connection
 * and transaction, run the store operation, enqueue an outbox sync record in that same
 * transaction, and then commit. On any exception they roll back and rethrow. Replay and inbound
 * overloads take the caller's connection and transaction, enqueue nothing and leave the commit to
 * the caller. The explicit interface members load the stored row by id and then delegate to the
 * public overloads.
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

public sealed class InventoryTransferRepository : IInventoryTransferRepository
{
    private readonly ISqlConnectionFactory _connectionFactory;
    /// <summary>
    /// A single store instance serves every call, and the connection and transaction are always
    /// passed to it explicitly.
    /// </summary>
    private readonly InventoryTransferSqlStore _store = new();

    public InventoryTransferRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// Runs a local save: the insert does not keep the incoming creation data, effects are applied,
    /// and a create record is enqueued.
    /// </summary>
    public Task<FensatixResponse> SaveAsync(InventoryTransferDto x, int companyId)
        => SaveAsync(x, companyId, isReplay: false, applyEffects: true);

    /// <summary>
    /// Runs a replay save on its own transaction: it inserts keeping the incoming creation data,
    /// applies no effects and enqueues no outbox record.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(InventoryTransferDto x, int companyId)
        => SaveAsync(x, companyId, isReplay: true, applyEffects: false);

    public async Task<FensatixResponse> SaveReplayAsync(
        InventoryTransferDto x,
        int companyId,
        SqlConnection c,
        SqlTransaction t)
    {
        // With preserveCreated true, the incoming record's creation data is kept. Nothing is
        // enqueued, and committing is left to the owner of the transaction.
        await _store.InsertAsync(x, companyId, preserveCreated: true, c, t);

        return FensatixResponse.Success;
    }
    public async Task<FensatixResponse> SaveInboundAsync(
        InventoryTransferDto x,
        int companyId,
        SqlConnection c,
        SqlTransaction t)
    {
        await _store.InsertAsync(x, companyId, preserveCreated: true, c, t);

        // Unlike a replay, an inbound transfer also applies its effects, passing the same argument
        // 1 that a local save uses.
        await _store.ApplyEffectsAsync(x, 1, c, t);

        return FensatixResponse.Success;
    }

    public async Task<FensatixResponse> UpdateReplayAsync(
    InventoryTransferDto x,
    SqlConnection c,
    SqlTransaction t)
    {
        // A null result means no row was updated. That becomes a failure response rather than an
        // exception, and the caller's transaction stays open.
        var original = await _store.UpdateReplayAsync(x, c, t);

        return original.HasValue
            ? FensatixResponse.Success
            : new FensatixResponse(false, "Transfer was not updated.");
    }

    public async Task<FensatixResponse> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
{
    // As with updates, a null result becomes a failure response and the caller decides whether to
    // roll back.
    var deleted = await _store.DeleteReplayAsync(id, c, t);

    return deleted.HasValue
        ? FensatixResponse.Success
        : new FensatixResponse(false, "Transfer was not deleted.");
}

    public async Task<FensatixResponse> UpdateAsync(InventoryTransferDto original, InventoryTransferDto replacement)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        await using var transaction = connection.BeginTransaction();

        try
        {
            // The store receives both versions. A null result triggers a rollback before the
            // failure is returned, so no partial change persists.
            var applied = await _store.UpdateWithEffectsAsync(original, replacement, connection, transaction);

            if (!applied.HasValue)
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Transfer was not updated.");
            }

            // The outbox record is written inside the same transaction, so it commits or rolls
            // back together with the data change. It is keyed by the replacement's ID and
            // SessionId and carries both versions.
            await OutboxSync.EnqueueUpdateAsync(
                "inventorytransfer",
                replacement.ID,
                replacement.SessionId,
                new
                {
                    original,
                    replacement
                },
                connection,
                transaction);

            // The commit comes only after the outbox enqueue succeeds.
            await transaction.CommitAsync();

            return FensatixResponse.Success;
        }
        catch
        {
            // Any exception from the store or the outbox undoes all work, and the original
            // exception is then rethrown.
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> DeleteAsync(InventoryTransferDto x, int by, string name)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        await using var transaction = connection.BeginTransaction();

        try
        {
            // The deleting user's id and name go to the store alongside the transfer.
            var applied = await _store.DeleteWithReversalAsync(x, by, name, connection, transaction);

            if (!applied.HasValue)
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Transfer was not deleted.");
            }

            // The payload nests the transfer under a property named transaction, next to by and
            // name.
            await OutboxSync.EnqueueDeleteAsync(
                "inventorytransfer",
                x.ID,
                x.SessionId,
                new
                {
                    transaction = x,
                    by,
                    name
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

    public async Task<InventoryTransferDto> RetrieveAsync(int id)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        // This read runs without a transaction, and the connection is disposed when the method
        // returns.
        return await _store.RetrieveAsync(id, connection);
    }

    public async Task<IReadOnlyList<InventoryTransferDto>> GetManyAsync(
        DateTime start,
        DateTime end,
        int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        // The store takes companyId first, so the parameter order differs from this method's
        // signature.
        return await _store.GetManyAsync(companyId, start, end, connection);
    }

    private async Task<FensatixResponse> SaveAsync(
        InventoryTransferDto x,
        int company,
        bool isReplay,
        bool applyEffects)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        await using var transaction = connection.BeginTransaction();

        try
        {
            // Here isReplay fills the preserveCreated slot, so only replay saves keep the incoming
            // creation data.
            await _store.InsertAsync(x, company, isReplay, connection, transaction);

            if (applyEffects)
                await _store.ApplyEffectsAsync(x, 1, connection, transaction);

            // Only non-replay saves enqueue a create record.
            if (!isReplay)
            {
                await OutboxSync.EnqueueCreateAsync(
                    "inventorytransfer",
                    x.ID,
                    x.SessionId,
                    x,
                    connection,
                    transaction);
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

    async Task<FensatixResponse> IRepository<InventoryTransferDto>.UpdateAsync(InventoryTransferDto item)
    {
        // The current row becomes the original. It is read on a separate connection before the
        // update's transaction begins.
        var original = await RetrieveAsync(item.ID);

        if (original == null)
            return new FensatixResponse(false, "Transfer was not found.");

        return await UpdateAsync(original, item);
    }

    async Task<FensatixResponse> IRepository<InventoryTransferDto>.DeleteAsync(int id)
    {
        var item = await RetrieveAsync(id);

        if (item == null)
            return new FensatixResponse(false, "Transfer was not found.");

        // Deletes through the interface record the current session's user.
        return await DeleteAsync(item, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.HostUser.Name);
    }

    async Task<List<InventoryTransferDto>> IGetMany<InventoryTransferDto>.GetManyAsync(
        DateTime startDate,
        DateTime endDate,
        int companyId)
    {
        var rows = await GetManyAsync(startDate, endDate, companyId);
        // The interface requires a mutable List, so the read-only result is copied into one
        // presized to the row count.
        var result = new List<InventoryTransferDto>(rows.Count);

        foreach (var row in rows)
            result.Add(row);

        return result;
    }
}
