/*
 * Stores and reads receipts in SQL Server through a ReceiptSqlStore. Methods without a connection
 * parameter open their own connection from the injected factory, and most writes among them run in
 * their own transaction. Overloads that take a connection and transaction run inside the caller's
 * transaction and never commit or roll back. Local saves, deletes and interface updates add an
 * outbox sync record in the same transaction, so the row change and its sync entry commit or roll
 * back together. The replay and inbound paths add no outbox record, and every owned transaction
 * rolls back and rethrows on any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary
{
    /// <summary>
    /// The factory is called once per operation, and each connection it returns is opened and then
    /// disposed by the method that asked for it.
    /// </summary>
    public sealed class ReceiptRepository(ISqlConnectionFactory connectionFactory)
        : IReceiptRepository, IRepository<ReceiptDto>, IGetMany<ReceiptDto>
    {
        private ISqlConnectionFactory _connectionFactory = connectionFactory;
        /// <summary>
        /// Every SQL statement goes through this store, using whichever connection and transaction
        /// the calling method supplies.
        /// </summary>
        private readonly ReceiptSqlStore _store = new ReceiptSqlStore();

        /// <summary>
        /// Saves without invoice figures: the private overload receives null for both the amount
        /// paid and the status and passes them on to ApplyReceiptEffectsAsync.
        /// </summary>
        public Task<FensatixResponse> SaveAsync(ReceiptDto receipt, int companyId)
        {
            return SaveAsync(receipt, companyId, null, null);
        }

        /// <summary>
        /// The arguments are reordered here, because the private overload takes companyId second
        /// and the invoice values last.
        /// </summary>
        public Task<FensatixResponse> SaveAsync(ReceiptDto receipt, decimal invoiceAmountPaid, int invoiceStatus, int companyId)
        {
            return SaveAsync(receipt, companyId, invoiceAmountPaid, invoiceStatus);
        }

        public Task<FensatixResponse> SaveReplayAsync(ReceiptDto receipt, int companyId)
        {
            // Passes preserveCreated as true, where a normal save passes false, so replayed
            // receipts are inserted with that flag set.
            return SaveReplayAsync(receipt, companyId, true);
        }

        /// <summary>
        /// Inserts only. Nothing is enqueued and nothing is committed, so the caller owns the
        /// transaction and must commit it.
        /// </summary>
        public async Task<FensatixResponse> SaveReplayAsync(
            ReceiptDto receipt,
            int companyId,
            SqlConnection connection,
            SqlTransaction transaction)
        {
            await _store.InsertAsync(receipt, companyId, true, connection, transaction);
            return new FensatixResponse(true, "Success");
        }

        /// <summary>
        /// Inserts like a replay, then applies the receipt's effects with no invoice override. No
        /// outbox record is written, so a receipt that came in from elsewhere is not queued again.
        /// </summary>
        public async Task<FensatixResponse> SaveInboundAsync(
            ReceiptDto receipt,
            int companyId,
            SqlConnection connection,
            SqlTransaction transaction)
        {
            await _store.InsertAsync(receipt, companyId, true, connection, transaction);
            await _store.ApplyReceiptEffectsAsync(receipt, null, null, connection, transaction);
            return new FensatixResponse(true, "Success");
        }

        public async Task<FensatixResponse> UpdateReplayAsync(
            ReceiptDto receipt,
            SqlConnection connection,
            SqlTransaction transaction)
        {
            // The store returns a nullable result, and null counts as "not updated". A false
            // response makes UpdateInTransactionAsync roll back instead of committing.
            var updated = await _store.UpdateReplayAsync(receipt, connection, transaction);
            return updated.HasValue
                ? new FensatixResponse(true, "Success")
                : new FensatixResponse(false, "Receipt was not updated.");
        }

        public async Task<FensatixResponse> DeleteReplayAsync(
            int receiptId,
            SqlConnection connection,
            SqlTransaction transaction)
        {
            var deleted = await _store.DeleteReplayAsync(receiptId, connection, transaction);
            return deleted.HasValue
                ? new FensatixResponse(true, "Success")
                : new FensatixResponse(false, "Receipt was not deleted.");
        }

        public async Task<FensatixResponse> DeleteAsync(ReceiptDto receipt, int deletedById, string deletedByName)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();
            try
            {
                // If the store reports false, the transaction is rolled back before anything is
                // enqueued, so no delete sync record is left behind.
                if (!await _store.DeleteWithReversalAsync(receipt, deletedById, deletedByName, connection, transaction))
                {
                    await transaction.RollbackAsync();
                    return new FensatixResponse(false, "Receipt was not deleted.");
                }
                // The payload carries who deleted the receipt together with the receipt itself.
                await Sync.OutboxSync.EnqueueDeleteAsync(
                    "receipt",
                    receipt.ID,
                    receipt.SessionId,
                    new { receipt, deletedById, deletedByName },
                    connection,
                    transaction);
                // The commit comes only after the outbox insert, so the delete and its sync entry
                // persist together or not at all.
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
        /// This is a read on its own connection with no transaction, and it returns null when the
        /// store finds nothing.
        /// </summary>
        public async Task<ReceiptDto?> RetrieveAsync(int receiptId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RetrieveAsync(receiptId, connection);
        }

        public async Task<IReadOnlyList<ReceiptDto>> GetManyAsync(int companyId, DateTime startDate, DateTime endDate)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.GetManyAsync(companyId, startDate, endDate, connection);
        }

        public async Task<IReadOnlyList<ReceiptDto>> GetReceiptsForLocationAsync(DateTime startDate, DateTime endDate,
            int locationId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.GetForLocationAsync(startDate, endDate, locationId, connection);
        }

        public async Task<IReadOnlyList<ReceiptDto>> GetReceiptsForSessionAsync(int sessionId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.GetForSessionAsync(sessionId, connection);
        }

        private async Task<FensatixResponse> SaveReplayAsync(ReceiptDto receipt, int companyId, bool preserveCreated)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();
            try
            {
                // Runs in its own transaction even though it is a single insert, so the same
                // rollback-and-rethrow handling applies.
                await _store.InsertAsync(receipt, companyId, preserveCreated, connection, transaction);
                await transaction.CommitAsync();
                return new FensatixResponse(true, "Success");
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        private async Task<FensatixResponse> SaveAsync(
            ReceiptDto receipt,
            int companyId,
            decimal? invoiceAmountPaid,
            int? invoiceStatus)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();
            try
            {
                // This check runs before the insert. If it throws, the catch below rolls back and
                // nothing is written.
                await _store.EnsureSaleIsNotProcessedAsync(receipt.AssociatedSaleId, connection, transaction);
                await _store.InsertAsync(receipt, companyId, false, connection, transaction);
                // The invoice values can be null here when the public two-argument SaveAsync was
                // used.
                await _store.ApplyReceiptEffectsAsync(receipt, invoiceAmountPaid, invoiceStatus, connection,
                    transaction);
                // The outbox row is written inside the same transaction as the insert and its
                // effects.
                await Sync.OutboxSync.EnqueueCreateAsync("receipt", receipt.ID, receipt.SessionId, receipt, connection,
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
        /// The explicit interface version copies the read-only result into a new List with a preset
        /// capacity. It never returns null, only an empty list when there are no receipts.
        /// </summary>
        async Task<List<ReceiptDto>?> IGetMany<ReceiptDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
        {
            var receipts = await GetManyAsync(companyId, startDate, endDate);
            var mapped = new List<ReceiptDto>(receipts.Count);
            foreach (var receipt in receipts) mapped.Add(receipt);
            return mapped;
        }

        Task<FensatixResponse> DataAccess.Abstractions.IRepository<ReceiptDto>.UpdateAsync(ReceiptDto item)
        {
            // Reuses the replay update as the write step and adds an outbox update of type
            // "receipt" when that step succeeds.
            return UpdateInTransactionAsync(
                item,
                "receipt",
                UpdateReplayAsync);
        }

        async Task<FensatixResponse> DataAccess.Abstractions.IRepository<ReceiptDto>.DeleteAsync(int id)
        {
            // The receipt is loaded first, in a separate connection, because DeleteAsync needs the
            // whole object. A missing id returns a failure without opening a transaction. The
            // deleter is recorded as 0 with a null name.
            var receipt = await RetrieveAsync(id);
            return receipt is null
                ? new FensatixResponse(false, "Receipt was not found.")
                : await DeleteAsync(receipt, 0, null);
        }

        private async Task<FensatixResponse> UpdateInTransactionAsync(
            ReceiptDto item,
            string entityType,
            Func<ReceiptDto, SqlConnection, SqlTransaction, Task<FensatixResponse>> update)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();
            try
            {
                // The delegate gets this method's connection and transaction and must not commit
                // them itself.
                var response = await update(item, connection, transaction);
                // Only a successful response gets an outbox record and a commit. A failure
                // response is rolled back and returned unchanged to the caller.
                if (response.Status)
                {
                    await Sync.OutboxSync.EnqueueUpdateAsync(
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
