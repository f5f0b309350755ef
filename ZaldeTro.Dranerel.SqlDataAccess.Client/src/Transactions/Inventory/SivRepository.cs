/*
 * Stores SIVs in the same way as requisitions, but also drives inventory effects through the
 * store. A local save inserts the row, applies effects with a sign of +1 and enqueues a create
 * under "siv". Local updates and deletes call store methods that handle effects themselves and
 * enqueue before/after or delete payloads, all inside one transaction. Of the inbound variants,
 * the public SaveReplayAsync overloads insert without effects or outbox, while SaveInboundAsync
 * inserts and applies effects inside the caller's transaction.
 */
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory
{
    /// <summary>
    /// MSSQL-backed repository for <see cref="SivDto"/>, using <see cref="ISqlConnectionFactory"/>
    /// for connections.
    /// <para>
    /// The persistence SQL itself lives in
    /// <see cref="ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory.SivSqlStore"/>.
    /// This repository wraps the store's SQL in a connection + transaction, applies the
    /// inventory effects and adds the outbox enqueue for local writes and deletes.
    /// </para>
    /// </summary>
    public sealed class SivRepository : ISivRepository, IRepository<SivDto>, IGetMany<SivDto>
    {
        private readonly ISqlConnectionFactory _connectionFactory;
        private readonly SivSqlStore _store;

        public SivRepository(ISqlConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
            _store = new SivSqlStore();
        }

        /// <summary>
        /// The interface supplies only the new state, so the stored row is fetched to act as the
        /// original for UpdateAsync. A missing row returns a failure before any transaction opens.
        /// </summary>
        async Task<FensatixResponse> IRepository<SivDto>.UpdateAsync(SivDto item)
        {
            var x = await RetrieveAsync(item.ID);
            return x == null ? new FensatixResponse(false, "SIV was not found.") : await UpdateAsync(x, item);
        }

        async Task<FensatixResponse> IRepository<SivDto>.DeleteAsync(int id)
        {
            var x = await RetrieveAsync(id);
            // Delegates with deletedById 0 and a null name once the stored row is found.
            return x == null ? new FensatixResponse(false, "SIV was not found.") : await DeleteAsync(x, 0, null);
        }

        async Task<List<SivDto>> IGetMany<SivDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
        {
            var rows = await GetManyAsync(startDate, endDate, companyId);
            var result = new List<SivDto>(rows.Count);
            foreach (var row in rows) result.Add(row);
            return result;
        }

        /// <summary>
        /// Local save: replay false and effects true, so the row is inserted, inventory is adjusted
        /// and a create entry is enqueued.
        /// </summary>
        public Task<FensatixResponse> SaveAsync(SivDto x, int companyId) => SaveAsync(x, companyId, false, true);

        /// <summary>
        /// Replay true and effects false: the row is inserted in its own transaction, with no
        /// inventory change and no outbox entry, unlike SaveInboundAsync.
        /// </summary>
        public Task<FensatixResponse> SaveReplayAsync(SivDto x, int companyId) => SaveAsync(x, companyId, true, false);

        public async Task<FensatixResponse> SaveReplayAsync(SivDto x, int companyId, SqlConnection c, SqlTransaction t)
        {
            // Inserts only, without effects, inside the caller's transaction; the result is always
            // Success.
            await _store.InsertAsync(x, companyId, true, c, t);
            return FensatixResponse.Success;
        }

        /// <summary>
        /// Inserts a replica SIV row and applies its inventory effects, all inside the
        /// caller's transaction.
        /// </summary>
        public async Task<FensatixResponse> SaveInboundAsync(SivDto x, int companyId, SqlConnection c, SqlTransaction t)
        {
            await _store.InsertAsync(x, companyId, true, c, t);
            // Same sign and flag as the local save, so an inbound SIV changes inventory just as
            // one saved here does.
            await _store.ApplyEffectsAsync(x, +1, true, c, t);
            return FensatixResponse.Success;
        }

        /// <summary>
        /// A store result with no value becomes a failure response; the caller owns the rollback.
        /// </summary>
        public async Task<FensatixResponse> UpdateReplayAsync(SivDto x, SqlConnection c, SqlTransaction t)
            => (await _store.UpdateReplayAsync(x, c, t)).HasValue
                ? FensatixResponse.Success
                : new FensatixResponse(false, "SIV was not updated.");

        public async Task<FensatixResponse> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
            => (await _store.DeleteReplayAsync(id, c, t)).HasValue
                ? FensatixResponse.Success
                : new FensatixResponse(false, "SIV was not deleted.");

        /// <summary>
        /// original should be the row as stored. It is handed to the store together with
        /// replacement and becomes the Before half of the outbox payload.
        /// </summary>
        public async Task<FensatixResponse> UpdateAsync(SivDto original, SivDto replacement)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();
            try
            {
                // A missing value rolls back the whole transaction, so any partial effect changes
                // are discarded and nothing is enqueued.
                if (!(await _store.UpdateWithEffectsAsync(original, replacement, c, t)).HasValue)
                {
                    await t.RollbackAsync();
                    return new FensatixResponse(false, "SIV was not updated.");
                }

                await OutboxSync.EnqueueUpdateAsync("siv", replacement.ID, replacement.SessionId,
                        new { Before = original, After = replacement }, c, t);
                await t.CommitAsync();
                return FensatixResponse.Success;
            }
            catch
            {
                await t.RollbackAsync();
                throw;
            }
        }

        public async Task<FensatixResponse> DeleteAsync(SivDto x, int deletedById, string deletedByName)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();
            try
            {
                // The store's delete-with-reversal call runs in the same transaction as the outbox
                // write, so the delete and its outbox entry commit together or not at all.
                if (!(await _store.DeleteWithReversalAsync(x, deletedById, deletedByName, c, t)).HasValue)
                {
                    await t.RollbackAsync();
                    return new FensatixResponse(false, "SIV was not deleted.");
                }

                // The payload carries the full SIV and the deleter's identity.
                await OutboxSync.EnqueueDeleteAsync("siv", x.ID, x.SessionId,
                        new { Siv = x, DeletedById = deletedById, DeletedByName = deletedByName }, c, t);
                await t.CommitAsync();
                return FensatixResponse.Success;
            }
            catch
            {
                // Rolls back the row, effects and outbox work together, then rethrows the original
                // exception.
                await t.RollbackAsync();
                throw;
            }
        }

        public async Task<SivDto> RetrieveAsync(int id)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            return await _store.RetrieveAsync(id, c);
        }

        public async Task<IReadOnlyList<SivDto>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            // The store takes companyId first, unlike this method's parameter order.
            return await _store.GetManyAsync(companyId, startDate, endDate, c);
        }

        /// <summary>
        /// The two flags are independent. In the shown callers, (false, true) is the local save and
        /// (true, false) is the replay save.
        /// </summary>
        private async Task<FensatixResponse> SaveAsync(SivDto x, int companyId, bool replay, bool effects)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();
            try
            {
                await _store.InsertAsync(x, companyId, replay, c, t);

                // Effects run after the insert and before the enqueue, inside the same
                // transaction, so a failure in either step rolls back the inserted row.
                if (effects)
                {
                    await _store.ApplyEffectsAsync(x, +1, true, c, t);
                }

                if (!replay)
                {
                    // Skipped on replay so an incoming row is not sent back out.
                    await OutboxSync.EnqueueCreateAsync("siv", x.ID, x.SessionId, x, c, t);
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
    }
}
