/*
 * Persists drug product rows through a SQL store and, for local edits, writes a matching outbox
 * entry on the same transaction, so the data change and its sync record commit or roll back
 * together. Methods without a connection argument open their own connection from the factory. The
 * overloads that take a connection and transaction leave commit and rollback to the caller and
 * enqueue nothing. The local edit paths open a connection, begin a transaction, call the store,
 * enqueue an outbox entry and then commit; a failed result or any exception rolls back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Pharmacy;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Pharmacy
{
    public sealed class DrugProductRepository : IDrugProductRepository, IRefreshable<DrugProductDTO>
    {
        private ISqlConnectionFactory _connectionFactory;
        private readonly DrugProductSqlStore _store;

        public DrugProductRepository(ISqlConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
            // Every store call is handed the connection to use and, for writes, the transaction as
            // well, so one store instance serves all methods.
            _store = new DrugProductSqlStore();
        }

        /// <summary>
        /// Passes preserveCreated false, which is what makes the private SaveAsync add a create
        /// outbox entry.
        /// </summary>
        public Task<FensatixResponse> SaveAsync(DrugProductDTO drug, int companyId)
        {
            return SaveAsync(drug, companyId, preserveCreated: false);
        }

        /// <summary>
        /// Takes the same insert path with preserveCreated true, so the private SaveAsync skips the
        /// outbox and the insert commits with no create entry.
        /// </summary>
        public Task<FensatixResponse> SaveReplayAsync(DrugProductDTO drug, int companyId)
        {
            return SaveAsync(drug, companyId, preserveCreated: true);
        }

        /// <summary>
        /// Runs inside the caller's transaction and neither commits nor enqueues; the result is
        /// always success once the insert returns, so a store failure only reaches the caller as an
        /// exception.
        /// </summary>
        public async Task<FensatixResponse> SaveReplayAsync(DrugProductDTO drug, int companyId, SqlConnection connection, SqlTransaction transaction)
        {
            await _store.InsertAsync(drug, companyId, preserveCreated: true, connection, transaction);
            return new FensatixResponse(true, "Success");
        }

        public async Task<FensatixResponse> UpdateReplayAsync(DrugProductDTO drug, SqlConnection connection, SqlTransaction transaction)
        {
            var updated = await _store.UpdateAsync(drug, connection, transaction);
            // Any non-null store result counts as success; null becomes a failure response, which
            // UpdateAsync turns into a rollback.
            return updated.HasValue ? new FensatixResponse(true, "Success") : new FensatixResponse(false, "Drug product base row was not updated.");
        }

        public async Task<FensatixResponse> UpdateAsync(DrugProductDTO drug)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                // The outbox entry is written only when the store reports success, and it uses the
                // same connection and transaction as the update, so a later rollback discards
                // both.
                var result = await UpdateReplayAsync(drug, connection, transaction);
                if (result.Status)
                {
                    await OutboxSync.EnqueueUpdateAsync(
                        entityType: "drugproduct",
                        localEntityId: drug.ID,
                        sessionId: null,
                        payload: drug,
                        connection: connection,
                        transaction: transaction);

                    await transaction.CommitAsync();
                }
                else
                {
                    await transaction.RollbackAsync();
                }

                return result;
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        public async Task<FensatixResponse> DeleteReplayAsync(int drugProductId, SqlConnection connection, SqlTransaction transaction)
        {
            var deleted = await _store.DeleteAsync(drugProductId, connection, transaction);
            return deleted.HasValue ? new FensatixResponse(true, "Success") : new FensatixResponse(false, "Drug product was not deleted.");
        }

        public async Task<FensatixResponse> DeleteAsync(int drugProductId)
        {
            // The row is read first, on a separate connection outside the delete transaction,
            // because once it is deleted there is nothing left to use as the outbox payload.
            var deletedDrugProduct = await RetrieveAsync(drugProductId);

            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                var result = await DeleteReplayAsync(drugProductId, connection, transaction);
                if (result.Status)
                {
                    // If the row was not found beforehand but the delete still succeeded, the
                    // delete commits with no outbox entry.
                    if (deletedDrugProduct is not null)
                    {
                        await OutboxSync.EnqueueDeleteAsync(
                            entityType: "drugproduct",
                            localEntityId: drugProductId,
                            sessionId: null,
                            payload: deletedDrugProduct,
                            connection: connection,
                            transaction: transaction);
                    }

                    await transaction.CommitAsync();
                }
                else
                {
                    await transaction.RollbackAsync();
                }

                return result;
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        public async Task<IReadOnlyList<DrugProductDTO>> RefreshAsync(int companyId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RefreshAsync(companyId, connection);
        }

        public async Task<DrugProductDTO?> RetrieveAsync(int drugProductId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RetrieveAsync(drugProductId, connection);
        }

        private async Task<FensatixResponse> SaveAsync(DrugProductDTO drug, int companyId, bool preserveCreated)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                await _store.InsertAsync(drug, companyId, preserveCreated, connection, transaction);

                // preserveCreated also acts as the replay flag: true means the call came through
                // SaveReplayAsync, and no create entry is written.
                if (!preserveCreated)
                {
                    await OutboxSync.EnqueueCreateAsync(
                        entityType: "drugproduct",
                        localEntityId: drug.ID,
                        sessionId: null,
                        payload: drug,
                        connection: connection,
                        transaction: transaction);
                }

                await transaction.CommitAsync();

                // Success is returned only after commit; an exception from the insert or the
                // enqueue rolls back and is rethrown.
                return new FensatixResponse(true, "Success");
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// Explicit interface form that widens the read-only list to IEnumerable for IRefreshable
        /// callers.
        /// </summary>
        async Task<IEnumerable<DrugProductDTO>> IRefreshable<DrugProductDTO>.RefreshAsync(int companyId)
        {
            return await RefreshAsync(companyId);
        }
    }
}
