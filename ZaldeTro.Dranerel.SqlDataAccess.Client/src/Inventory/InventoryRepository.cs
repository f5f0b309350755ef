/*
 * Persists and reads inventory rows through InventorySqlStore, opening a new connection from the
 * injected factory for each call. Writes that own their connection run in a local transaction.
 * Unless they are replays, they add an outbox entry on that same connection and transaction before
 * committing, so the row change and its outbox entry are committed or rolled back together. Replay
 * overloads that take a connection and transaction leave commit, rollback and outbox work to the
 * caller. Reads open a connection, call the store once and dispose the connection when the method
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;

public sealed class InventoryRepository : IInventoryRepository, IRepository<InventoryDTO>, IRefreshable<InventoryDTO>
{
    private readonly ISqlConnectionFactory _connectionFactory;
    /// <summary>
    /// Created here rather than injected; every call hands it an already open connection, plus a
    /// transaction for writes.
    /// </summary>
    private readonly InventorySqlStore _store;

    public InventoryRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new InventorySqlStore();
    }

    public Task<FensatixResponse> SaveAsync(InventoryDTO inventory, int companyId)
        => SaveOwnedAsync(inventory, companyId, replay: false);

    /// <summary>
    /// Returns the same instance that was passed in when the save reports success, otherwise null.
    /// </summary>
    public async Task<InventoryDTO?> SaveAndReturnAsync(InventoryDTO inventory, int companyId)
        => (await SaveAsync(inventory, companyId)).Status ? inventory : null;

    /// <summary>
    /// Replay save through an owned transaction: the store is told to preserve replay state and no
    /// outbox entry is written.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(InventoryDTO inventory, int companyId)
        => SaveOwnedAsync(inventory, companyId, replay: true);

    /// <summary>
    /// Runs inside the caller's connection and transaction, so nothing is committed, rolled back or
    /// enqueued here. Any store exception propagates, and the caller must roll back.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(InventoryDTO inventory, int companyId, SqlConnection connection, SqlTransaction transaction)
    {
        await _store.InsertAsync(inventory, companyId, preserveReplayState: true, connection, transaction);
        return new FensatixResponse(true, "Success");
    }

    public Task<FensatixResponse> UpdateAsync(InventoryDTO inventory)
        => UpdateOwnedAsync(inventory, replay: false);

    /// <summary>
    /// A null store result means no row was updated and becomes a failure response rather than an
    /// exception; the caller still decides whether to commit.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(InventoryDTO inventory, SqlConnection connection, SqlTransaction transaction)
        => (await _store.UpdateAsync(inventory, preserveReplayState: true, connection, transaction)).HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Inventory row was not updated.");

    public Task<FensatixResponse> DeleteAsync(int inventoryId)
        => DeleteOwnedAsync(inventoryId);

    /// <summary>
    /// Same contract as UpdateReplayAsync: a null store result becomes a failure response, and
    /// transaction handling stays with the caller.
    /// </summary>
    public async Task<FensatixResponse> DeleteReplayAsync(int inventoryId, SqlConnection connection, SqlTransaction transaction)
        => (await _store.DeleteAsync(inventoryId, connection, transaction)).HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Inventory row was not deleted.");

    /// <summary>
    /// Opens its own connection with no transaction, so it can run before a write begins, as
    /// DeleteOwnedAsync does.
    /// </summary>
    public async Task<InventoryDTO?> RetrieveAsync(int inventoryId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveAsync(inventoryId, connection);
    }

    public async Task<IReadOnlyList<InventoryDTO>> RefreshAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RefreshAsync(companyId, connection);
    }

    public async Task<IReadOnlyList<InventoryDTO>> FindByProductNameAsync(string productName, int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.FindByProductNameAsync(productName, companyId, connection);
    }

    public async Task<IReadOnlyList<string>> GetUnitsAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetUnitsAsync(companyId, connection);
    }

    public async Task<IReadOnlyList<InventoryConsumptionDataItem>> GetPeriodicConsumptionDataAsync(DateTime fromDate, DateTime toDate, int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetPeriodicConsumptionDataAsync(fromDate, toDate, companyId, connection);
    }

    public async Task<IReadOnlyList<InventoryHistoryItem>> GetHistoryAsync(int itemId, int locationId, DateTime fromDate, DateTime toDate, int pageNumber, int pageSize, int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetHistoryAsync(itemId, locationId, fromDate, toDate, pageNumber, pageSize, companyId, connection);
    }

    /// <summary>
    /// Runs the store's conversion between the source and target item and location pairs in one
    /// transaction, committing only when the store reports success. Unlike the save, update and
    /// delete paths, an exception is caught and returned as a failure response carrying its message
    /// instead of being rethrown. No outbox entry is written here.
    /// </summary>
    public async Task<FensatixResponse> ConvertInventoryAsync(int sourceItemId, int sourceLocationId, int targetItemId, int targetLocationId, decimal quantity, decimal conversionRatio)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            var (success, message, _) = await _store.ConvertAsync(
                sourceItemId,
                sourceLocationId,
                targetItemId,
                targetLocationId,
                quantity,
                conversionRatio,
                connection,
                transaction);

            if (success)
                await transaction.CommitAsync();
            else
                await transaction.RollbackAsync();

            return new FensatixResponse(success, message);
        }
        catch (Exception ex)
        {
            await transaction.RollbackAsync();
            return new FensatixResponse(false, ex.Message);
        }
    }

    public Task<bool> ActivateAsync(InventoryDTO inventory)
        => SetInactiveAsync(inventory, false);

    public Task<bool> InactivateAsync(InventoryDTO inventory)
        => SetInactiveAsync(inventory, true);

    /// <summary>
    /// On replay the insert preserves replay state and the enqueue is skipped. Any exception rolls
    /// back and is rethrown, so this method reports failure by throwing, never by a false response.
    /// </summary>
    private async Task<FensatixResponse> SaveOwnedAsync(InventoryDTO inventory, int companyId, bool replay)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            await _store.InsertAsync(inventory, companyId, replay, connection, transaction);
            if (!replay)
            {
                // Enqueued before commit so that a rollback also discards the outbox entry.
                await OutboxSync.EnqueueCreateAsync("inventory", inventory.ID, null, inventory, connection, transaction);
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

    private async Task<FensatixResponse> UpdateOwnedAsync(InventoryDTO inventory, bool replay)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            var updated = await _store.UpdateAsync(inventory, replay, connection, transaction);
            // A null result means no row was updated; that path rolls back and returns a failure
            // response instead of throwing.
            if (updated.HasValue)
            {
                if (!replay)
                {
                    await OutboxSync.EnqueueUpdateAsync("inventory", inventory.ID, null, inventory, connection, transaction);
                }

                await transaction.CommitAsync();
                return new FensatixResponse(true, "Success");
            }

            await transaction.RollbackAsync();
            return new FensatixResponse(false, "Inventory row was not updated.");
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    private async Task<FensatixResponse> DeleteOwnedAsync(int inventoryId)
    {
        // Read first on a separate connection, outside the transaction, so the row's last state is
        // still available as the outbox payload once it is deleted.
        var deletedInventory = await RetrieveAsync(inventoryId);

        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            var deleted = await _store.DeleteAsync(inventoryId, connection, transaction);
            if (deleted.HasValue)
            {
                // If the earlier read found nothing but the delete still returns a value, the
                // delete commits without an outbox entry.
                if (deletedInventory != null)
                {
                    await OutboxSync.EnqueueDeleteAsync("inventory", inventoryId, null, deletedInventory, connection, transaction);
                }

                await transaction.CommitAsync();
                return new FensatixResponse(true, "Success");
            }

            await transaction.RollbackAsync();
            return new FensatixResponse(false, "Inventory row was not deleted.");
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Sets the flag in the store. Only when the store reports a change does it copy the flag onto
    /// the caller's DTO, enqueue an update carrying it, and commit; otherwise it rolls back and
    /// returns false. No replay flag exists here, so every successful change is enqueued.
    /// </summary>
    private async Task<bool> SetInactiveAsync(InventoryDTO inventory, bool isInactive)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        var updated = await _store.SetInactiveAsync(inventory.ID, isInactive, connection, transaction);
        if (updated)
        {
            inventory.IsInactive = isInactive;
            await OutboxSync.EnqueueUpdateAsync("inventory", inventory.ID, null, inventory, connection, transaction);
            await transaction.CommitAsync();
        }
        else
        {
            await transaction.RollbackAsync();
        }

        return updated;
    }

    /// <summary>
    /// The explicit interface form awaits the list-returning overload, so IRefreshable callers get
    /// the same query as an IEnumerable.
    /// </summary>
    async Task<IEnumerable<InventoryDTO>> IRefreshable<InventoryDTO>.RefreshAsync(int companyId)
        => await RefreshAsync(companyId);
}
