/*
 * Persists sales to SQL Server through a SaleSqlStore and records each locally made change in a
 * sync outbox. ChargeClientWallet, the public SaveAsync, UpdateAsync, DeleteAsync and
 * MarkAsCreditAsync each open their own connection and transaction, run the store call, enqueue an
 * outbox entry and then commit; an exception rolls back and is rethrown. The replay and inbound
 * methods instead run inside a connection and transaction the caller supplies, never commit and
 * never enqueue, so rows arriving through sync are not queued again. The read methods open a
 * connection and query the store without a transaction.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory
{
    /// <summary>
    /// Sale repository backed by SQL Server.
    /// </summary>
    public sealed class SaleRepository : ISaleRepository, IRepository<SaleDto>, IGetMany<SaleDto>, ICreditable<SaleDto>
    {
        /// <summary>
        /// Every method creates a fresh connection from this factory, so no connection or
        /// transaction is held between calls.
        /// </summary>
        ISqlConnectionFactory _connectionFactory;

        /// <summary>
        /// Holds the SQL for sales; each write passes it the same connection and transaction so its
        /// statements join one unit of work.
        /// </summary>
        private readonly SaleSqlStore _store;

        /// <summary>
        /// Looks the sale up by item.ID first, so an unknown id returns a failure response without
        /// opening a write transaction.
        /// </summary>
        async Task<FensatixResponse> IRepository<SaleDto>.UpdateAsync(SaleDto item)
        {
            var original = await RetrieveAsync(item.ID);
            return original is null
                ? new FensatixResponse(false, "Sale was not found.")
                : await UpdateAsync(original, item);
        }

        /// <summary>
        /// The deleter's id and name come from the host user of the current ActivitySession, since
        /// this interface method has no parameters for them.
        /// </summary>
        async Task<FensatixResponse> IRepository<SaleDto>.DeleteAsync(int id)
        {
            var original = await RetrieveAsync(id);
            return original is null
                ? new FensatixResponse(false, "Sale was not found.")
                : await DeleteAsync(original, ActivitySession.CurrentSession.HostUser.ID, ActivitySession.CurrentSession.HostUser.Name);
        }

        /// <summary>
        /// Copies the read-only result into a List because the interface returns List; the capacity
        /// is set from the result count.
        /// </summary>
        async Task<List<SaleDto>> IGetMany<SaleDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
        {
            var report = await GetManyAsync(startDate, endDate, companyId);
            var list = new List<SaleDto>(report.Count);
            foreach (var dto in report) list.Add(dto);
            return list;
        }

        async Task<SaleTransactionReportDto> ISaleRepository.GetManyAsync(DateTime startDate, DateTime endDate, int pageNumber, int pageSize, int companyId)
        {
            return await GetManyAsync(startDate, endDate, pageNumber, pageSize, companyId);
        }

        /// <summary>
        /// Records a sale as a charge to the customer's account: it inserts the sale, applies its
        /// create effects, raises the customer's balance and enqueues the outbox entry, all in one
        /// transaction.
        /// </summary>
        public async Task<FensatixResponse> ChargeClientWallet(SaleDto sale, int companyId)
        {
            // Both checks run before a connection is opened, so a missing customer or an empty
            // cart costs no database work.
            if (sale.CustomerId == 0)
                return new FensatixResponse(false, "A Valid Customer is Required");

            if (sale.CartItems.Count == 0)
                return new FensatixResponse(false, "There is no Item to Submit");

            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();

            try
            {
               await _store.InsertAsync(sale, companyId, false, c, t);
               await _store.ApplyCreateEffectsAsync(sale, c, t);
                await using (var command = c.CreateCommand())
                {
                    command.Transaction = t;
                    command.Parameters.AddWithValue("@custid", sale.CustomerId);
                    command.Parameters.AddWithValue("@balance", sale.TotalAmount);
                    // The sale total is added to the stored balance; for example, a balance of 100
                    // and a TotalAmount of 25 leave 125, and lastvisit becomes the server's
                    // current time.
                    var sql = "Update customer set lastvisit = getdate(), currentbalance = currentbalance + @balance where person_id = @custid";
                    command.CommandText = sql;
                    await command.ExecuteNonQueryAsync();
                    // The outbox entry is written in the same transaction and commit follows it,
                    // so the sale, its effects, the balance change and the sync entry are kept
                    // together or rolled back together.
                    await Sync.OutboxSync.EnqueueCreateAsync("sale", sale.ID, sale.SessionId, sale, c, t);
                    await t.CommitAsync();
                }    
            }
            catch
            {
                // Rolling back undoes every statement above, including the insert, before the
                // exception is passed on to the caller.
                await t.RollbackAsync();
                throw;
            }

            return FensatixResponse.Success;
           
        }

        public SaleRepository(ISqlConnectionFactory connectionFactory) {
            _connectionFactory = connectionFactory;
            this._store = new SaleSqlStore();
        }

        /// <summary>
        /// A normal local save: create effects are applied and the sale is queued for sync.
        /// </summary>
        public Task<FensatixResponse> SaveAsync(SaleDto x, int companyId) => SaveAsync(x, companyId, replay: false, effects: true);

        /// <summary>
        /// Idempotent replay write — used when syncing rows created offline:
        /// inserts if missing, updates in place if the id already exists. No
        /// inventory/customer effects (they live on their own sync tickets),
        /// no outbox re-enqueue.
        /// </summary>
        public Task<FensatixResponse> SaveReplayAsync(SaleDto x, int companyId) =>
            SaveAsync(x, companyId, replay: true, effects: false);

        /// <summary>
        /// Replay write inside a caller-owned transaction.
        /// Idempotent insert, no outbox enqueue, no own commit.
        /// </summary>
        public async Task<FensatixResponse> SaveReplayAsync(SaleDto x, int companyId,
            SqlConnection c, SqlTransaction t)
        {
            // Unlike SaveInboundAsync, no create effects are applied here.
            await _store.InsertAsync(x, companyId, true, c, t);
            return FensatixResponse.Success;
        }

        /// <summary>Inbound full-state write: insert + create effects, no outbox enqueue.</summary>
        public async Task<FensatixResponse> SaveInboundAsync(SaleDto x, int companyId,
            SqlConnection c, SqlTransaction t)
        {
            await _store.InsertAsync(x, companyId, true, c, t);
            await _store.ApplyCreateEffectsAsync(x, c, t);
            return FensatixResponse.Success;
        }

        /// <summary>Inbound full-state update: reversal+apply effects, no outbox enqueue.</summary>
        public async Task<FensatixResponse> UpdateInboundAsync(SaleDto x,
            SqlConnection c, SqlTransaction t)
        {
            // A null result from the store becomes a failure response; nothing is rolled back here
            // because the caller owns the transaction.
            return (await _store.UpdateWithEffectsAsync(x, c, t)).HasValue
                ? FensatixResponse.Success
                : new FensatixResponse(false, "Sale was not updated.");
        }

        /// <summary>Inbound delete: inverse effects + delete, no outbox enqueue.</summary>
        public async Task<FensatixResponse> DeleteInboundAsync(int id, int deletedById, string? deletedByName,
            SqlConnection c, SqlTransaction t)
        {
            return (await _store.DeleteWithReversalAsync(id, deletedById, deletedByName, c, t)).HasValue
                ? FensatixResponse.Success
                : new FensatixResponse(false, "Sale was not deleted.");
        }

        /// <summary>Idempotent replay update — no inventory effects. Not queued.</summary>
        public async Task<FensatixResponse> UpdateReplayAsync(SaleDto x,
            SqlConnection c, SqlTransaction t)
        {
            return (await _store.UpdateReplayAsync(x, c, t)).HasValue
                ? FensatixResponse.Success
                : new FensatixResponse(false, "Sale was not updated.");
        }

        /// <summary>Replay delete — tombstone only, no inventory reversal. Not queued.</summary>
        public async Task<FensatixResponse> DeleteReplayAsync(int id,
            SqlConnection c, SqlTransaction t)
        {
            return (await _store.DeleteReplayAsync(id, c, t)).HasValue
                ? FensatixResponse.Success
                : new FensatixResponse(false, "Sale was not deleted.");
        }

        /// <summary>
        /// Rewrites the stored sale from replacement, reversing its old effects and applying the
        /// new ones, then queues the update.
        /// </summary>
        public async Task<FensatixResponse> UpdateAsync(SaleDto original, SaleDto replacement)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();    
            try
            {
                var written = await _store.UpdateWithEffectsAsync(replacement, c, t);
                // Rolls back before returning so no partial update stays open on the transaction
                // when the failure response is returned.
                if (!written.HasValue)
                {
                    await t.RollbackAsync();
                    return new FensatixResponse(false, "Sale was not updated.");
                }

                // The payload wraps the replacement under a record property.
                await Sync.OutboxSync.EnqueueUpdateAsync("sale", replacement.ID, replacement.SessionId,
                    new { record = replacement }, c, t);

                await t.CommitAsync();
                return FensatixResponse.Success;
            }
            catch
            {
                await t.RollbackAsync();
                throw;
            }
        }

        public async Task<FensatixResponse> DeleteAsync(SaleDto x, int deletedById, string? deletedByName)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();

            try
            {
                // The store returns null when nothing was deleted; otherwise Item2 of the returned
                // tuple is the stored sale.
                var deleted = await _store.DeleteWithReversalAsync(x.ID, deletedById, deletedByName, c, t);
                if (!deleted.HasValue)
                {
                    await t.RollbackAsync();
                    return new FensatixResponse(false, "Sale was not deleted.");
                }

                // Id and SessionId for the outbox come from the stored sale in the store result,
                // not from the caller's copy x.
                await Sync.OutboxSync.EnqueueDeleteAsync("sale", deleted.Value.Item2.ID, deleted.Value.Item2.SessionId,
                    new { id = deleted.Value.Item2.ID, deletedById, deletedByName }, c, t);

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
        /// Marks the sale as credit for the given session, passing the associated user and amount
        /// paid to the store, and queues a before and after pair for sync.
        /// </summary>
        public async Task<FensatixResponse> MarkAsCreditAsync(SaleDto x, int sessionId)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();

            try
            {
                // A null result means the store wrote nothing, and the transaction is rolled back
                // with a failure response.
                var written = await _store.MarkAsCreditAsync(x.ID, x.AssociatedUser, x.AmountPaid, sessionId, c, t);
                if (!written.HasValue)
                {
                    await t.RollbackAsync();
                    return new FensatixResponse(false, "Sale was not updated.");
                }

                // After is the sale as stored once credited, so the payload holds the credited state.
                await Sync.OutboxSync.EnqueueUpdateAsync("sale", x.ID, x.SessionId,
                    new { before = x, after = await _store.RetrieveAsync(x.ID, c, t) }, c, t);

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
        /// Returns null when the store finds no sale with this id; the interface Update and Delete
        /// methods rely on that null to report not found.
        /// </summary>
        public async Task<SaleDto?> RetrieveAsync(int id)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            return await _store.RetrieveAsync(id, c);
        }

        /// <summary>
        /// The paged overload returns a report object for the given page number and size, filtered
        /// by company and date range.
        /// </summary>
        public async Task<SaleTransactionReportDto> GetManyAsync(DateTime startDate, DateTime endDate, int pageNumber, int pageSize, int companyId)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            return await _store.GetManyAsync(companyId, startDate, endDate, pageNumber, pageSize, c);
        }

        /// <summary>
        /// The unpaged overload returns every matching sale for the company and date range as a
        /// read-only list.
        /// </summary>
        public async Task<IReadOnlyList<SaleDto>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            return await _store.GetManyAsync(companyId, startDate, endDate, c);
        }

        public async Task<IReadOnlyList<SaleDto>> GetForSessionAsync(int sessionId)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            return await _store.GetForSessionAsync(sessionId, c);
        }

        public async Task<IReadOnlyList<SaleDto>> GetPendingAsync(int companyId)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            return await _store.GetPendingAsync(companyId, c);
        }

        /// <summary>
        /// replay is passed to the store insert and also turns off outbox queuing; effects controls
        /// whether create effects run; callers here use (false, true) for local saves and (true,
        /// false) for replays.
        /// </summary>
        private async Task<FensatixResponse> SaveAsync(SaleDto x, int companyId, bool replay, bool effects)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();

            try
            {
                await _store.InsertAsync(x, companyId, replay, c, t);
                if (effects)
                    await _store.ApplyCreateEffectsAsync(x, c, t);

                // A replayed row already came through sync, so it is not queued for sync again.
                if (!replay)
                    await Sync.OutboxSync.EnqueueCreateAsync("sale", x.ID, x.SessionId, x, c, t);

                await t.CommitAsync();
                return FensatixResponse.Success;
            }
            catch
            {
                // Any failure in the insert, effects or enqueue rolls back all three before the
                // exception is rethrown.
                await t.RollbackAsync();
                throw;
            }
        }

    }
}
