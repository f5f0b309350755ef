/*
 * Stores SRV records through SrvSqlStore, opening a new connection for each call. The save, update
 * and delete methods that manage their own work open a transaction, call the store's insert,
 * effect or reversal step, and write an outbox entry on that same transaction, so the record
 * change and its sync entry commit or roll back together. Replay and inbound overloads run on the
 * caller's connection and transaction, never commit, and write no outbox entry. The explicit
 * interface members adapt to this API: update and delete by id reload the stored record first.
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

public sealed class SrvRepository(ISqlConnectionFactory connectionFactory) : ISrvRepository
{
    private ISqlConnectionFactory _connectionFactory = connectionFactory;
    private readonly SrvSqlStore _store = new();

    /// <summary>
    /// Loads the stored row so the store gets both the original and the replacement; an unknown ID
    /// returns a failure before any write transaction opens.
    /// </summary>
    async Task<FensatixResponse> IRepository<SrvDto>.UpdateAsync(SrvDto item)
    {
        var original = await RetrieveAsync(item.ID);
        return original is null ? new(false, "SRV was not found.") : await UpdateAsync(original, item);
    }

    /// <summary>
    /// The interface gives no user details, so deletion by id passes 0 and a null name as the
    /// deleting user.
    /// </summary>
    async Task<FensatixResponse> IRepository<SrvDto>.DeleteAsync(int id)
    {
        var item = await RetrieveAsync(id);
        return item is null ? new(false, "SRV was not found.") : await DeleteAsync(item, 0, null);
    }

    /// <summary>
    /// Copies the read-only result into a List sized to the row count, because the interface
    /// returns List.
    /// </summary>
    async Task<List<SrvDto>> IGetMany<SrvDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        var rows = await GetManyAsync(startDate, endDate, companyId);
        var result = new List<SrvDto>(rows.Count);
        foreach (var row in rows) result.Add(row);
        return result;
    }

    // --- public API ---
    public Task<FensatixResponse> SaveAsync(SrvDto x, int companyId) => SaveAsync(x, companyId, replay: false, effects: true);
    /// <summary>
    /// Replay sets preserveCreated, applies no effects and skips the outbox enqueue.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(SrvDto x, int companyId) => SaveAsync(x, companyId, replay: true, effects: false);

    /// <summary>
    /// Works inside the caller's transaction and leaves commit or rollback to the caller. Unlike
    /// SaveInboundAsync, it applies no stock effects.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(SrvDto x, int companyId, SqlConnection c, SqlTransaction t)
    {
        await _store.InsertAsync(x, companyId, preserveCreated: true, c, t);
        return FensatixResponse.Success;
    }

    /// <summary>
    /// Applies effects with direction 1 and a cost update, as a normal save does, but writes no
    /// outbox entry; the caller commits.
    /// </summary>
    public async Task<FensatixResponse> SaveInboundAsync(SrvDto x, int companyId, SqlConnection c, SqlTransaction t)
    {
        await _store.InsertAsync(x, companyId, preserveCreated: true, c, t);
        await _store.ApplyEffectsAsync(x, direction: 1, updateCost: true, c, t);
        return FensatixResponse.Success;
    }

    /// <summary>
    /// The store returns a nullable count. Null is reported as failure and any value, zero
    /// included, as success.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(SrvDto x, SqlConnection c, SqlTransaction t)
        => (await _store.UpdateReplayAsync(x, c, t)).HasValue ? FensatixResponse.Success : new(false, "SRV was not updated.");

    public async Task<FensatixResponse> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
        => (await _store.DeleteReplayAsync(id, c, t)).HasValue ? FensatixResponse.Success : new(false, "SRV was not deleted.");

    public async Task<FensatixResponse> UpdateAsync(SrvDto original, SrvDto replacement)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();
        try
        {
            // A null result means nothing was updated. The rollback discards the transaction
            // before the failure is returned.
            var rows = await _store.UpdateWithEffectsAsync(original, replacement, c, t);
            if (rows is null)
            {
                await t.RollbackAsync();
                return new(false, "SRV was not updated.");
            }
            // The payload holds both the original and the replacement and shares the transaction,
            // so it is only kept if the update commits.
            await OutboxSync.EnqueueUpdateAsync("srv", replacement.ID, replacement.SessionId,
                new { original, replacement }, c, t);
            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch { await t.RollbackAsync(); throw; }
    }

    public async Task<FensatixResponse> DeleteAsync(SrvDto x, int deletedById, string deletedByName)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();
        try
        {
            // A null result means nothing was deleted; the transaction is rolled back and nothing
            // is enqueued.
            var rows = await _store.DeleteWithReversalAsync(x, deletedById, deletedByName, c, t);
            if (rows is null)
            {
                await t.RollbackAsync();
                return new(false, "SRV was not deleted.");
            }
            // The delete payload records who deleted the item along with the deleted record.
            await OutboxSync.EnqueueDeleteAsync("srv", x.ID, x.SessionId,
                new { item = x, deletedById, deletedByName }, c, t);
            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch { await t.RollbackAsync(); throw; }
    }

    /// <summary>
    /// Reads use no transaction; the connection is disposed when the method returns.
    /// </summary>
    public async Task<SrvDto?> RetrieveAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.RetrieveAsync(id, c);
    }

    public async Task<IReadOnlyList<SrvDto>> GetManyAsync(DateTime startDate,
        DateTime endDate, int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        // The store takes companyId first and the dates after it, unlike this method's parameter
        // order.
        return await _store.GetManyAsync(companyId, startDate, endDate, c);
    }

    private async Task<FensatixResponse> SaveAsync(SrvDto x, int companyId, bool replay, bool effects)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();
        try
        {
            // The replay flag is passed as the store's preserveCreated argument.
            await _store.InsertAsync(x, companyId, replay, c, t);
            if (effects)
                await _store.ApplyEffectsAsync(x, direction: 1, updateCost: true, c, t);
            if (!replay)
            {
                // Only enqueue for normal saves, not replay!
                await OutboxSync.EnqueueCreateAsync("srv", x.ID, x.SessionId, x, c, t);
            }
            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch { await t.RollbackAsync(); throw; }
    }
}
