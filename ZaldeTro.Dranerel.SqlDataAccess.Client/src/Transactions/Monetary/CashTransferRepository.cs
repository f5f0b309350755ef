/*
 * Stores cash transfers in SQL through a CashTransferSqlStore, with three kinds of write path.
 * Local saves, deletes and generic updates open their own connection and transaction, so the row
 * change, any transfer effects and the outbox sync entry commit or roll back together. Replay and
 * inbound overloads take the caller's connection and transaction and never commit, so the caller
 * owns the unit of work. Of those, replay writes touch only the row, while inbound inserts also
 * apply transfer effects, and neither writes an outbox entry. Reads open a fresh connection per
 * call and use no transaction.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary
{
    public sealed class CashTransferRepository : ICashTransferRepository, IRepository<CashTransferDto>, IGetMany<CashTransferDto>
    {
        private ISqlConnectionFactory _connectionFactory;
        /// <summary>
        /// Created here rather than injected, and it is handed the connection (and, for writes, the
        /// transaction) on every call from this class.
        /// </summary>
        private readonly CashTransferSqlStore _store;

        public CashTransferRepository(ISqlConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
            _store = new CashTransferSqlStore();
        }

        /// <summary>
        /// The local save passes preserveCreated false, so the insert is followed by transfer
        /// effects and an outbox create. The replay overload below passes true, so it only inserts.
        /// </summary>
        public Task<FensatixResponse> SaveAsync(CashTransferDto transfer, int companyId) => SaveAsync(transfer, companyId, false);
        public Task<FensatixResponse> SaveReplayAsync(CashTransferDto transfer, int companyId) => SaveAsync(transfer, companyId, true);
        /// <summary>
        /// Uses the caller's connection and transaction and neither commits nor rolls back. Only
        /// the insert runs, and any store exception propagates to the caller.
        /// </summary>
        public async Task<FensatixResponse> SaveReplayAsync(CashTransferDto transfer, int companyId, Microsoft.Data.SqlClient.SqlConnection connection, Microsoft.Data.SqlClient.SqlTransaction transaction)
        {
            await _store.InsertAsync(transfer, companyId, true, connection, transaction);
            return new FensatixResponse(true, "Success");
        }
        /// <summary>
        /// Same insert as the replay path, plus transfer effects in the same caller-owned
        /// transaction. No outbox entry is written.
        /// </summary>
        public async Task<FensatixResponse> SaveInboundAsync(CashTransferDto transfer, int companyId, Microsoft.Data.SqlClient.SqlConnection connection, Microsoft.Data.SqlClient.SqlTransaction transaction)
        {
            await _store.InsertAsync(transfer, companyId, true, connection, transaction);
            await _store.ApplyTransferEffectsAsync(transfer, connection, transaction);
            return new FensatixResponse(true, "Success");
        }
        /// <summary>
        /// Success depends only on whether the store's nullable result has a value, so a null gives
        /// a failure response rather than an exception. The generic update below also uses this
        /// method as its delegate.
        /// </summary>
        public async Task<FensatixResponse> UpdateReplayAsync(CashTransferDto transfer, Microsoft.Data.SqlClient.SqlConnection connection, Microsoft.Data.SqlClient.SqlTransaction transaction)
            => (await _store.UpdateReplayAsync(transfer, connection, transaction)).HasValue ? new FensatixResponse(true, "Success") : new FensatixResponse(false, "Cash transfer was not updated.");

        public async Task<FensatixResponse> DeleteReplayAsync(int transferId, Microsoft.Data.SqlClient.SqlConnection connection, Microsoft.Data.SqlClient.SqlTransaction transaction)
            => (await _store.DeleteReplayAsync(transferId, connection, transaction)).HasValue ? new FensatixResponse(true, "Success") : new FensatixResponse(false, "Cash transfer was not deleted.");

        /// <summary>
        /// The row is read before the transaction begins, so the outbox entry can carry the
        /// pre-delete transfer. If nothing was found, the delete still runs, no outbox entry is
        /// written and success is still returned. Any failure rolls back and rethrows.
        /// </summary>
        public async Task<FensatixResponse> DeleteAsync(int transferId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            var deleted = await _store.RetrieveAsync(transferId, connection);
            await using var transaction = connection.BeginTransaction();
            try
            {
                await _store.DeleteWithBackupAsync(transferId, connection, transaction);
                if (deleted is not null)
                {
                    await OutboxSync.EnqueueDeleteAsync("cashtransfer", transferId, deleted.SessionId, deleted, connection, transaction);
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

        /// <summary>
        /// Uses its own connection and no transaction, and passes the store's nullable result
        /// through unchanged.
        /// </summary>
        public async Task<CashTransferDto?> RetrieveAsync(int transferId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RetrieveAsync(transferId, connection);
        }

        public async Task<IReadOnlyList<CashTransferDto>> GetManyAsync(int companyId, DateTime startDate, DateTime endDate)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.GetManyAsync(companyId, startDate, endDate, connection);
        }

        public async Task<IReadOnlyList<CashTransferDto>> GetCashTransfersForSessionAsync(int sessionId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.GetForSessionAsync(sessionId, connection);
        }

        /// <summary>
        /// Shared body of both public overloads. The insert, the effects and the outbox create
        /// share one transaction, so a failure in any step also undoes the insert before the
        /// exception is rethrown. For example, SaveAsync(t, 5) inserts for company 5, applies
        /// effects, enqueues a "cashtransfer" create and commits, whereas SaveReplayAsync(t, 5)
        /// only inserts and commits.
        /// </summary>
        private async Task<FensatixResponse> SaveAsync(CashTransferDto transfer, int companyId, bool preserveCreated)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();
            try
            {
                await _store.InsertAsync(transfer, companyId, preserveCreated, connection, transaction);

                if (!preserveCreated)
                {
                    await _store.ApplyTransferEffectsAsync(transfer, connection, transaction);
                    await OutboxSync.EnqueueCreateAsync("cashtransfer", transfer.ID, transfer.SessionId, transfer, connection, transaction);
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
        /// <summary>
        /// Explicit IGetMany implementation. It reorders the arguments into (companyId, start, end)
        /// and copies the read-only result into a new List sized to its count.
        /// </summary>
        async Task<List<CashTransferDto>> IGetMany<CashTransferDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
        {
            var values = await GetManyAsync(companyId, startDate, endDate);
            var list = new List<CashTransferDto>(values.Count);
            foreach (var value in values)
            {
                list.Add(value);
            }

            return list;
        }

        Task<FensatixResponse> IRepository<CashTransferDto>.UpdateAsync(CashTransferDto item)
            => UpdateInTransactionAsync(item, "cashtransfer", UpdateReplayAsync);

        /// <summary>
        /// The delegate runs on this method's connection and transaction. On a success response,
        /// the outbox update is written and both commit together. On a failure response, everything
        /// rolls back and that response is returned unchanged. On an exception, it rolls back and
        /// rethrows.
        /// </summary>
        private async Task<FensatixResponse> UpdateInTransactionAsync(CashTransferDto item, string entityType, Func<CashTransferDto, Microsoft.Data.SqlClient.SqlConnection, Microsoft.Data.SqlClient.SqlTransaction, Task<FensatixResponse>> update)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();
            try
            {
                var response = await update(item, connection, transaction);
                if (response.Status)
                {
                    await OutboxSync.EnqueueUpdateAsync(
                        entityType,
                        item.ID,
                        item.SessionId,
                        item,
                        connection,
                        transaction);
                    await transaction.CommitAsync();
                }
                else
                {
                    await transaction.RollbackAsync();
                }

                return response;
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }
    }
}
