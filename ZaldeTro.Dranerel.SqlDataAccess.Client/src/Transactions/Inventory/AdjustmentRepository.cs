/*
 * Saves, updates, deletes and reads inventory adjustments through AdjustmentSqlStore, opening a
 * new connection and transaction for each local write. Local creates, updates and deletes also
 * queue an OutboxSync record in that same transaction, so the data change and its sync entry
 * commit or roll back together. Replay and inbound variants queue no outbox record; those given a
 * SqlConnection and SqlTransaction run inside the caller's transaction and leave commit and
 * rollback to the caller. The explicit interface members look the stored adjustment up by id
 * before delegating to the typed update and delete methods.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

public sealed class AdjustmentRepository : IAdjustmentRepository, IRepository<AdjustmentDto>, IGetMany<AdjustmentDto>
{
    private readonly ISqlConnectionFactory _connectionFactory;
    private readonly AdjustmentSqlStore _store;

    public AdjustmentRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new AdjustmentSqlStore();
    }

    public async Task<FensatixResponse> SaveAsync(AdjustmentDto adjustment, int companyId)
    {
        // Local create: inserts, applies effects and queues an outbox create record, all in one
        // new transaction.
        return await SaveAsync(adjustment, companyId, replay: false, effects: true);
    }

    public async Task<FensatixResponse> SaveReplayAsync(AdjustmentDto adjustment, int companyId)
    {
        // Replay save: inserts with the replay flag set, applies no effects and queues no outbox
        // record.
        return await SaveAsync(adjustment, companyId, replay: true, effects: false);
    }

    public async Task<FensatixResponse> SaveReplayAsync(AdjustmentDto adjustment, int companyId, SqlConnection connection, SqlTransaction transaction)
    {
        // Runs in the caller's transaction and neither commits nor rolls back, so a thrown
        // exception reaches the caller, who must roll back; otherwise it returns Success.
        await _store.InsertAsync(adjustment, companyId, preserveCreated: true, connection, transaction);
        return FensatixResponse.Success;
    }

    public async Task<FensatixResponse> SaveInboundAsync(AdjustmentDto adjustment, int companyId, SqlConnection connection, SqlTransaction transaction)
    {
        await _store.InsertAsync(adjustment, companyId, preserveCreated: true, connection, transaction);
        // Unlike the replay overload, an inbound save also applies effects, passing the same 1 as
        // the local path, but queues no outbox record.
        await _store.ApplyEffectsAsync(adjustment, 1, connection, transaction);
        return FensatixResponse.Success;
    }

    public async Task<FensatixResponse> UpdateAsync(AdjustmentDto original, AdjustmentDto replacement)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = (SqlTransaction)c.BeginTransaction();

        try
        {
            var n = await _store.UpdateWithEffectsAsync(original, replacement, c, t);
            // A null store result means nothing was updated: the transaction is rolled back and a
            // failed response is returned instead of an exception.
            if (n == null)
            {
                await t.RollbackAsync();
                return new FensatixResponse(false, "Adjustment was not updated.");
            }

            // Queued in the update's transaction, so the outbox entry exists only if the update
            // commits; the payload carries both the original and the replacement.
            await OutboxSync.EnqueueUpdateAsync(
                "adjustment",
                replacement.ID,
                replacement.SessionId,
                new { original, updated = replacement },
                c,
                t);

            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            // Any exception rolls back the update and the outbox entry together and is then
            // rethrown unchanged.
            await t.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> UpdateReplayAsync(AdjustmentDto adjustment, SqlConnection c, SqlTransaction t)
    {
        // A null store result gives a failed response but no rollback here; the caller's
        // transaction stays open for the caller to decide.
        var n = await _store.UpdateReplayAsync(adjustment, c, t);
        return n == null ? new FensatixResponse(false, "Adjustment was not updated.") : FensatixResponse.Success;
    }

    public async Task<FensatixResponse> DeleteAsync(AdjustmentDto adjustment, int deletedById, string deletedByName)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = (SqlTransaction)c.BeginTransaction();

        try
        {
            var n = await _store.DeleteWithReversalAsync(adjustment, deletedById, deletedByName, c, t);
            if (n == null)
            {
                await t.RollbackAsync();
                return new FensatixResponse(false, "Adjustment was not deleted.");
            }

            // The payload records who deleted the adjustment alongside the adjustment itself.
            await OutboxSync.EnqueueDeleteAsync(
                "adjustment",
                adjustment.ID,
                adjustment.SessionId,
                new { adjustment, deletedById, deletedByName },
                c,
                t);

            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            await t.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
    {
        var removed = await _store.DeleteReplayAsync(id, c, t);
        return removed == null ? new FensatixResponse(false, "Adjustment was not deleted.") : FensatixResponse.Success;
    }

    public async Task<AdjustmentDto?> RetrieveAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        // Read on a plain connection with no transaction; the nullable result is passed straight
        // through, and the interface members below treat null as not found.
        return await _store.RetrieveAsync(id, c);
    }

    public async Task<IReadOnlyList<AdjustmentDto>> GetManyAsync(DateTime start, DateTime end, int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        // The store takes companyId first and then the date range, so the arguments are reordered
        // here.
        return await _store.GetManyAsync(companyId, start, end, c);
    }

    private async Task<FensatixResponse> SaveAsync(AdjustmentDto adjustment, int company, bool replay, bool effects)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = (SqlTransaction)c.BeginTransaction();

        try
        {
            // The replay flag is passed in the position the other overloads fill by name as
            // preserveCreated.
            await _store.InsertAsync(adjustment, company, replay, c, t);
            if (effects)
            {
                await _store.ApplyEffectsAsync(adjustment, 1, c, t);
            }

            if (!replay)
            {
                await OutboxSync.EnqueueCreateAsync(
                    "adjustment",
                    adjustment.ID,
                    adjustment.SessionId,
                    adjustment,
                    c,
                    t);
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

    async Task<FensatixResponse> IRepository<AdjustmentDto>.UpdateAsync(AdjustmentDto item)
    {
        // The original is read on its own connection before the update transaction opens, then
        // passed as the state being replaced.
        AdjustmentDto? original = await RetrieveAsync(item.ID);
        return original == null ? new FensatixResponse(false, "Adjustment was not found.") : await UpdateAsync(original, item);
    }

    async Task<FensatixResponse> IRepository<AdjustmentDto>.DeleteAsync(int id)
    {
        AdjustmentDto? adjustment = await RetrieveAsync(id);
        // Called through this interface, the current session's user is recorded as the deleter.
        return adjustment == null ? new FensatixResponse(false, "Adjustment was not found.") : await DeleteAsync(adjustment, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.HostUser.Name);
    }

    async Task<List<AdjustmentDto>> IGetMany<AdjustmentDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        // Copies the read-only result into a List sized to the row count, because this interface
        // returns a List.
        var rows = await GetManyAsync(startDate, endDate, companyId);
        var list = new List<AdjustmentDto>(rows.Count);
        foreach (var r in rows) list.Add(r);
        return list;
    }
}
