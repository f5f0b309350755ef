/*
 * Stores purchase records through a PurchaseSqlStore, and each write made without a caller
 * transaction opens its own connection and transaction. Any exception rolls that transaction back
 * and rethrows it. A local save inserts the row, applies inventory and supplier-balance changes
 * and enqueues an outbox entry in one transaction. Update and delete use the store's effect-aware
 * variants and also enqueue, so the data change and its sync record commit or roll back together.
 * The overloads that take a connection and transaction neither commit nor enqueue, which leaves
 * both to the caller. The explicit interface members adapt the generic contracts by first
 * retrieving the stored purchase or by copying result lists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

public sealed class PurchaseRepository : IPurchaseRepository
{
    /// <summary>
    /// Each method without a connection parameter creates and opens a fresh connection from this
    /// factory and disposes it before returning.
    /// </summary>
    private readonly ISqlConnectionFactory _connectionFactory;
    /// <summary>
    /// Built here rather than injected, so each repository instance has its own store.
    /// </summary>
    private readonly PurchaseSqlStore _store;

    public PurchaseRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new PurchaseSqlStore();
    }

    public Task<FensatixResponse> SaveAsync(PurchaseDto x, int companyId)
    {
        return SaveAsync(x, companyId, replay: false, effects: true);
    }

    /// <summary>
    /// Runs in its own transaction with the replay flag set, so it applies no inventory or supplier
    /// changes and writes no outbox entry.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(PurchaseDto x, int companyId)
    {
        return SaveAsync(x, companyId, replay: true, effects: false);
    }

    /// <summary>
    /// Uses the caller's connection and transaction and does not commit. Only the row is inserted,
    /// with preserveCreated set.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(PurchaseDto x, int companyId, Microsoft.Data.SqlClient.SqlConnection c, Microsoft.Data.SqlClient.SqlTransaction t)
    {
        await _store.InsertAsync(x, companyId, preserveCreated: true, c, t);
        return FensatixResponse.Success;
    }

    /// <summary>
    /// Applies the same inventory (with cost update) and supplier-balance effects as a local save,
    /// with direction 1. It writes no outbox entry, and the caller decides when to commit.
    /// </summary>
    public async Task<FensatixResponse> SaveInboundAsync(PurchaseDto x, int companyId, Microsoft.Data.SqlClient.SqlConnection c, Microsoft.Data.SqlClient.SqlTransaction t)
    {
        await _store.InsertAsync(x, companyId, preserveCreated: true, c, t);
        await _store.ApplyInventoryEffectsAsync(x, direction: 1, updateCost: true, c, t);
        await _store.ApplySupplierBalanceAsync(x, direction: 1, c, t);
        return FensatixResponse.Success;
    }

    /// <summary>
    /// A null store result becomes a failure response rather than an exception, and the caller's
    /// transaction stays open either way.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(PurchaseDto x, Microsoft.Data.SqlClient.SqlConnection c, Microsoft.Data.SqlClient.SqlTransaction t)
        => await _store.UpdateReplayAsync(x, c, t) is not null
            ? FensatixResponse.Success
            : new FensatixResponse(false, "Purchase was not updated.");

    public async Task<FensatixResponse> DeleteReplayAsync(int id, Microsoft.Data.SqlClient.SqlConnection c, Microsoft.Data.SqlClient.SqlTransaction t)
        => await _store.DeleteReplayAsync(id, c, t) is not null
            ? FensatixResponse.Success
            : new FensatixResponse(false, "Purchase was not deleted.");

    public async Task<FensatixResponse> UpdateAsync(PurchaseDto original, PurchaseDto replacement)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            // Both versions go to the store. On a null result the rollback discards everything, so
            // no outbox entry is written.
            if (await _store.UpdateWithEffectsAsync(original, replacement, c, t) is null)
            {
                await t.RollbackAsync();

                return new FensatixResponse(false, "Purchase was not updated.");
            }

            // Enqueued inside the same transaction after the store update, so the sync record
            // exists only if the update commits. The payload carries both the original and the
            // replacement.
            await OutboxSync.EnqueueUpdateAsync("purchase", replacement.ID, replacement.SessionId, new { original, replacement }, c, t);
            await t.CommitAsync();

            return FensatixResponse.Success;
        }
        catch
        {
            await t.RollbackAsync();

            throw;
        }
    }

    public async Task<FensatixResponse> DeleteAsync(PurchaseDto x, int deletedById, string? deletedByName)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            if (await _store.DeleteWithReversalAsync(x, deletedById, deletedByName, c, t) is null)
            {
                await t.RollbackAsync();

                return new FensatixResponse(false, "Purchase was not deleted.");
            }

            // The payload includes the deleter's id and name, so the receiving side gets the same
            // attribution the store received.
            await OutboxSync.EnqueueDeleteAsync("purchase", x.ID, x.SessionId, new { x, deletedById, deletedByName }, c, t);
            await t.CommitAsync();

            return FensatixResponse.Success;
        }
        catch
        {
            await t.RollbackAsync();

            throw;
        }
    }

    /// <summary>
    /// Unlike update and delete, this path enqueues no outbox entry.
    /// </summary>
    public async Task<FensatixResponse> MarkAsCreditAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            if (await _store.MarkAsCreditAsync(id, c, t) is null)
            {
                await t.RollbackAsync();

                return new FensatixResponse(false, "Purchase was not updated.");
            }

            await t.CommitAsync();

            return FensatixResponse.Success;
        }
        catch
        {
            await t.RollbackAsync();

            throw;
        }
    }

    /// <summary>
    /// Reads run without a transaction, on a connection opened just for the call.
    /// </summary>
    public async Task<PurchaseDto?> RetrieveAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();

        return await _store.RetrieveAsync(id, c);
    }

    public async Task<IReadOnlyList<PurchaseDto>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();

        return await _store.GetManyAsync(companyId, startDate, endDate, c);
    }

    public async Task<IReadOnlyList<PurchaseDto>> GetForSessionAsync(int sessionId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();

        return await _store.GetForSessionAsync(sessionId, c);
    }

    public async Task<IReadOnlyList<PurchaseDto>> GetPendingAsync(int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();

        return await _store.GetPendingAsync(companyId, c);
    }

    /// <summary>
    /// The replay value goes in the argument slot that the connection overloads name
    /// preserveCreated, and it also suppresses the outbox entry. The effects value gates the
    /// inventory and supplier changes. Public callers pass (false, true) for a local save and
    /// (true, false) for a replay.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(PurchaseDto x, int companyId, bool replay, bool effects)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            await _store.InsertAsync(x, companyId, replay, c, t);

            if (effects)
            {
                // Inventory is applied before supplier balance. A failure in either also rolls
                // back the insert.
                await _store.ApplyInventoryEffectsAsync(x, direction: 1, updateCost: true, c, t);
                await _store.ApplySupplierBalanceAsync(x, direction: 1, c, t);
            }

            // x.ID is read after the insert, so the outbox entry carries whatever ID the insert
            // left on the DTO.
            if (!replay)
                await OutboxSync.EnqueueCreateAsync("purchase", x.ID, x.SessionId, x, c, t);

            await t.CommitAsync();

            return FensatixResponse.Success;
        }
        catch
        {
            await t.RollbackAsync();

            throw;
        }
    }

    /// <summary>
    /// The stored purchase is fetched first because the class update needs the original. An unknown
    /// ID returns a not-found response without opening a transaction.
    /// </summary>
    async Task<FensatixResponse> IRepository<PurchaseDto>.UpdateAsync(PurchaseDto item)
    {
        var original = await RetrieveAsync(item.ID);

        return original is not null
            ? await UpdateAsync(original, item)
            : new FensatixResponse(false, "Purchase was not found.");
    }

    /// <summary>
    /// Interface delete records the current session's user as the deleter.
    /// </summary>
    async Task<FensatixResponse> IRepository<PurchaseDto>.DeleteAsync(int id)
    {
        var original = await RetrieveAsync(id);

        return original is not null
            ? await DeleteAsync(original, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.HostUser.Name)
            : new FensatixResponse(false, "Purchase was not found.");
    }

    /// <summary>
    /// sessionId is ignored; only the purchase's ID reaches the store.
    /// </summary>
    Task<FensatixResponse> ICreditable<PurchaseDto>.MarkAsCreditAsync(PurchaseDto transaction, int sessionId)
    {
        return MarkAsCreditAsync(transaction.ID);
    }

    /// <summary>
    /// Copies the read-only result into a new List sized to its count, because this interface
    /// returns a mutable List.
    /// </summary>
    async Task<List<PurchaseDto>> IGetMany<PurchaseDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        var rows = await GetManyAsync(startDate, endDate, companyId);
        var list = new List<PurchaseDto>(rows.Count);

        foreach (var row in rows)
            list.Add(row);

        return list;
    }
}
