/*
 * Stores requisitions through a store object that holds the SQL, opening a new connection for each
 * call. Local saves, updates and deletes run in one transaction that also writes an outbox entry
 * under the "requisition" key, so the row change and its outbox record commit or roll back
 * together. The replay variants skip the outbox. The overloads that take a connection and
 * transaction run only the store call and leave the commit or rollback to the caller. Reads open
 * their own connection and use no transaction.
 */
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory
{
    /// <summary>
    /// MSSQL-backed repository for <see cref="RequisitionDto"/>, using <see cref="ISqlConnectionFactory"/>
    /// for connections.
    /// <para>
    /// The persistence SQL itself lives in
    /// <see cref="ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory.RequisitionSqlStore"/>.
    /// This repository wraps the store's SQL in a connection + transaction and adds the
    /// outbox enqueue for local writes and deletes.
    /// </para>
    /// </summary>
    public sealed class RequisitionRepository : IRequisitionRepository, IRepository<RequisitionDto>, IGetMany<RequisitionDto>
    {
        /// <summary>
        /// Asked for a new connection in every public operation; each connection is disposed when
        /// the method that created it returns.
        /// </summary>
        private readonly ISqlConnectionFactory _connectionFactory;
        /// <summary>
        /// Built once in the constructor and given the connection, plus the transaction for writes,
        /// on every call.
        /// </summary>
        private readonly RequisitionSqlStore _store;

        public RequisitionRepository(ISqlConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
            _store = new RequisitionSqlStore();
        }

        /// <summary>
        /// Looks the row up on its own connection, then calls the public DeleteAsync with
        /// deletedById 0 and a null name; a missing row returns a failure before any transaction
        /// opens.
        /// </summary>
        async Task<FensatixResponse> IRepository<RequisitionDto>.DeleteAsync(int id)
        {
            var x = await RetrieveAsync(id);
            return x == null
                ? new FensatixResponse(false, "Requisition was not found.")
                : await DeleteAsync(x, 0, null);
        }

        /// <summary>
        /// The interface wants a List, so the read-only result is copied into one sized to the row
        /// count.
        /// </summary>
        async Task<List<RequisitionDto>> IGetMany<RequisitionDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
        {
            var rows = await GetManyAsync(startDate, endDate, companyId);
            var result = new List<RequisitionDto>(rows.Count);
            foreach (var row in rows) result.Add(row);
            return result;
        }

        /// <summary>
        /// Local save with replay false, so the insert is paired with an outbox create entry.
        /// </summary>
        public Task<FensatixResponse> SaveAsync(RequisitionDto x, int companyId) => SaveAsync(x, companyId, false);

        /// <summary>
        /// Replay save in its own transaction with no outbox entry, so a row that came from
        /// elsewhere is not queued again.
        /// </summary>
        public Task<FensatixResponse> SaveReplayAsync(RequisitionDto x, int companyId) => SaveAsync(x, companyId, true);

        /// <summary>
        /// Inserts with replay true inside the caller's transaction and does not commit. It always
        /// returns Success, so a failure can only surface as an exception from the store.
        /// </summary>
        public async Task<FensatixResponse> SaveReplayAsync(RequisitionDto x, int companyId, SqlConnection c, SqlTransaction t)
        {
            await _store.InsertAsync(x, companyId, true, c, t);
            return FensatixResponse.Success;
        }

        public async Task<FensatixResponse> UpdateAsync(RequisitionDto x)
            => await UpdateCoreAsync(x, false);

        /// <summary>
        /// A store result with no value becomes a failure response; nothing is rolled back here,
        /// because the caller owns the transaction.
        /// </summary>
        public async Task<FensatixResponse> UpdateReplayAsync(RequisitionDto x, SqlConnection c, SqlTransaction t)
            => (await _store.UpdateAsync(x, true, c, t)).HasValue
                ? FensatixResponse.Success
                : new FensatixResponse(false, "Requisition was not updated.");

        public async Task<FensatixResponse> DeleteAsync(RequisitionDto x, int deletedById, string deletedByName)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();
            try
            {
                // When the store reports no value, the transaction is rolled back, so no outbox
                // entry is written for a delete that did not happen.
                if (!(await _store.DeleteAsync(x, deletedById, deletedByName, c, t)).HasValue)
                {
                    await t.RollbackAsync();
                    return new FensatixResponse(false, "Requisition was not deleted.");
                }

                // The payload carries the whole DTO plus who deleted it, so the receiving side
                // gets more than the ID.
                await OutboxSync.EnqueueDeleteAsync("requisition", x.ID, x.SessionId,
                        new { Requisition = x, DeletedById = deletedById, DeletedByName = deletedByName }, c, t);
                await t.CommitAsync();
                return FensatixResponse.Success;
            }
            catch
            {
                // Rolls back so neither the row change nor the outbox entry persists, then
                // rethrows the original exception unchanged.
                await t.RollbackAsync();
                throw;
            }
        }

        /// <summary>Inbound delete by ID, inside the caller's transaction.</summary>
        public async Task<FensatixResponse> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
            => (await _store.DeleteReplayAsync(id, c, t)).HasValue
                ? FensatixResponse.Success
                : new FensatixResponse(false, "Requisition was not deleted.");

        public async Task<RequisitionDto> RetrieveAsync(int id)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            // The result goes straight back to the caller; the explicit DeleteAsync treats null as
            // not found.
            return await _store.RetrieveAsync(id, c);
        }

        public async Task<IReadOnlyList<RequisitionDto>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            // The store takes companyId first, unlike this method's parameter order.
            return await _store.GetManyAsync(companyId, startDate, endDate, c);
        }

        private async Task<FensatixResponse> SaveAsync(RequisitionDto x, int companyId, bool replay)
        {
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();
            try
            {
                // The insert runs before the enqueue, so an insert exception skips the outbox and
                // falls to the rollback below.
                await _store.InsertAsync(x, companyId, replay, c, t);

                if (!replay)
                {
                    await OutboxSync.EnqueueCreateAsync("requisition", x.ID, x.SessionId, x, c, t);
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

        private async Task<FensatixResponse> UpdateCoreAsync(RequisitionDto x, bool replay)
        {
            // The stored row is read before the update runs, so the enqueued
            // change carries both the before and the after state.
            RequisitionDto original = replay ? null : await RetrieveAsync(x.ID);

            // The original row above was read on a separate connection before this transaction
            // begins.
            await using var c = _connectionFactory.Create();
            await c.OpenAsync();
            await using var t = c.BeginTransaction();
            try
            {
                // Update failure rolls back before any outbox work, leaving nothing enqueued.
                if (!(await _store.UpdateAsync(x, replay, c, t)).HasValue)
                {
                    await t.RollbackAsync();
                    return new FensatixResponse(false, "Requisition was not updated.");
                }

                if (!replay)
                {
                    await OutboxSync.EnqueueUpdateAsync("requisition", x.ID, x.SessionId,
                            new { Before = original ?? x, After = x }, c, t);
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
