/*
 * Stores customer payments in SQL through a CustomerPaymentSqlStore, with local, replay and
 * inbound write paths. Local saves open their own connection and transaction so that the insert,
 * payment effects (optionally with a refund amount and status id) and an outbox create commit
 * together. Local deletes reverse through the store and enqueue an outbox delete whose payload
 * also records the user and reason. Generic updates go through UpdateReplayAsync and add an outbox
 * update. Replay and inbound overloads run inside the caller's transaction and never commit.
 * Replay touches only the row, while inbound insert also applies effects with no refund or status,
 * and neither writes to the outbox.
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
    public sealed class CustomerPaymentRepository : ICustomerPaymentRepository, IRepository<CustomerPaymentDto>, IGetMany<CustomerPaymentDto>
    {
        private ISqlConnectionFactory _connectionFactory;
        /// <summary>
        /// Created here rather than injected, and it is handed the connection (and, for writes, the
        /// transaction) on every call from this class.
        /// </summary>
        private readonly CustomerPaymentSqlStore _store;

        public CustomerPaymentRepository(ISqlConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
            _store = new CustomerPaymentSqlStore();
        }

        /// <summary>
        /// The two-argument save passes null refund and status. The four-argument overload forwards
        /// them to ApplyEffectsAsync; note that in it refund and statusId come before companyId,
        /// unlike the private signature.
        /// </summary>
        public Task<FensatixResponse> SaveAsync(CustomerPaymentDto payment, int companyId) => SaveAsync(payment, companyId, null, null, false);
        public Task<FensatixResponse> SaveAsync(CustomerPaymentDto payment, decimal refund, int statusId, int companyId) => SaveAsync(payment, companyId, refund, statusId, false);
        /// <summary>
        /// Passes preserveCreated true, so the insert runs alone and the null refund and status are
        /// never used.
        /// </summary>
        public Task<FensatixResponse> SaveReplayAsync(CustomerPaymentDto payment, int companyId) => SaveAsync(payment, companyId, null, null, true);
        /// <summary>
        /// Uses the caller's connection and transaction and neither commits nor rolls back. Only
        /// the insert runs, with no effects and no outbox entry.
        /// </summary>
        public async Task<FensatixResponse> SaveReplayAsync(CustomerPaymentDto payment, int companyId, Microsoft.Data.SqlClient.SqlConnection connection, Microsoft.Data.SqlClient.SqlTransaction transaction)
        {
            await _store.InsertAsync(payment, companyId, true, connection, transaction);
            return new FensatixResponse(true, "Success");
        }
        /// <summary>
        /// Inserts and applies effects with null refund and status in the caller's transaction. No
        /// outbox entry is written, and the caller decides commit.
        /// </summary>
        public async Task<FensatixResponse> SaveInboundAsync(CustomerPaymentDto payment, int companyId, Microsoft.Data.SqlClient.SqlConnection connection, Microsoft.Data.SqlClient.SqlTransaction transaction)
        {
            await _store.InsertAsync(payment, companyId, true, connection, transaction);
            await _store.ApplyEffectsAsync(payment, null, null, connection, transaction);
            return new FensatixResponse(true, "Success");
        }
        /// <summary>
        /// Success depends only on whether the store's nullable result has a value, so a null gives
        /// a failure response rather than an exception. The generic update below also uses this
        /// method as its delegate.
        /// </summary>
        public async Task<FensatixResponse> UpdateReplayAsync(CustomerPaymentDto payment, Microsoft.Data.SqlClient.SqlConnection connection, Microsoft.Data.SqlClient.SqlTransaction transaction)
            => (await _store.UpdateReplayAsync(payment, connection, transaction)).HasValue ? new FensatixResponse(true, "Success") : new FensatixResponse(false, "Customer payment was not updated.");

        public async Task<FensatixResponse> DeleteReplayAsync(int paymentId, Microsoft.Data.SqlClient.SqlConnection connection, Microsoft.Data.SqlClient.SqlTransaction transaction)
            => (await _store.DeleteReplayAsync(paymentId, connection, transaction)).HasValue ? new FensatixResponse(true, "Success") : new FensatixResponse(false, "Customer payment was not deleted.");

        /// <summary>
        /// DeleteWithReversalAsync reports success as a bool. A false result rolls back and returns
        /// a failure without any outbox entry. On true, the outbox payload is an anonymous object
        /// bundling the payment, systemUserId and reason rather than the bare payment. Exceptions
        /// roll back and rethrow.
        /// </summary>
        public async Task<FensatixResponse> DeleteAsync(CustomerPaymentDto payment, int systemUserId, string reason)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();
            try
            {
                if (!await _store.DeleteWithReversalAsync(payment, systemUserId, reason, connection, transaction))
                {
                    await transaction.RollbackAsync();
                    return new FensatixResponse(false, "Customer payment was not deleted.");
                }
                await OutboxSync.EnqueueDeleteAsync(
                    "customerpayment",
                    payment.ID,
                    payment.SessionId,
                    new { payment, systemUserId, reason },
                    connection,
                    transaction);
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
        /// Each read opens its own connection with no transaction. This one passes the store's
        /// nullable result through unchanged.
        /// </summary>
        public async Task<CustomerPaymentDto?> RetrieveAsync(int paymentId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RetrieveAsync(paymentId, connection);
        }

        public async Task<IReadOnlyList<CustomerPaymentDto>> GetManyAsync(int companyId, DateTime startDate, DateTime endDate)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.GetManyAsync(companyId, startDate, endDate, connection);
        }

        public async Task<IReadOnlyList<CustomerPaymentDto>> GetCustomerPaymentsForSessionAsync(int sessionId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.GetForSessionAsync(sessionId, connection);
        }

        /// <summary>
        /// Shared save body. refund and statusId reach ApplyEffectsAsync only when preserveCreated
        /// is false, and all steps share one transaction that is rolled back before any exception
        /// is rethrown. For example, SaveAsync(p, 12.50m, 3, 7) inserts for company 7, applies
        /// effects with refund 12.50 and status 3, enqueues a "customerpayment" create and commits.
        /// </summary>
        private async Task<FensatixResponse> SaveAsync(CustomerPaymentDto payment, int companyId, decimal? refund, int? statusId, bool preserveCreated)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();
            try
            {
                await _store.InsertAsync(payment, companyId, preserveCreated, connection, transaction);
                if (!preserveCreated)
                {
                    await _store.ApplyEffectsAsync(payment, refund, statusId, connection, transaction);
                    await OutboxSync.EnqueueCreateAsync("customerpayment", payment.ID, payment.SessionId, payment, connection, transaction);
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
        async Task<List<CustomerPaymentDto>> IGetMany<CustomerPaymentDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
        {
            var values = await GetManyAsync(companyId, startDate, endDate);
            var list = new List<CustomerPaymentDto>(values.Count);
            foreach (var value in values)
            {
                list.Add(value);
            }

            return list;
        }

        /// <summary>
        /// Generic update runs UpdateReplayAsync in a locally owned transaction and tags the outbox
        /// entry "customerpayment".
        /// </summary>
        Task<FensatixResponse> IRepository<CustomerPaymentDto>.UpdateAsync(CustomerPaymentDto item)
            => UpdateInTransactionAsync(item, "customerpayment", UpdateReplayAsync);

        /// <summary>
        /// The lookup and the delete each open their own connection. A missing payment returns a
        /// not-found failure without deleting. Otherwise the delete runs with systemUserId 0 and a
        /// null reason, and both values also appear in the outbox payload.
        /// </summary>
        async Task<FensatixResponse> IRepository<CustomerPaymentDto>.DeleteAsync(int id)
        {
            var payment = await RetrieveAsync(id);
            return payment is null ? new FensatixResponse(false, "Customer payment was not found.") : await DeleteAsync(payment, 0, null);
        }

        /// <summary>
        /// The delegate runs on this method's connection and transaction. On a success response,
        /// the outbox update is written and both commit together. On a failure response, everything
        /// rolls back and that response is returned unchanged. On an exception, it rolls back and
        /// rethrows.
        /// </summary>
        private async Task<FensatixResponse> UpdateInTransactionAsync(CustomerPaymentDto item, string entityType, Func<CustomerPaymentDto, Microsoft.Data.SqlClient.SqlConnection, Microsoft.Data.SqlClient.SqlTransaction, Task<FensatixResponse>> update)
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
