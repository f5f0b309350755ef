/*
 * Reads and writes cash accounts in SQL Server, getting a new connection from the factory for each
 * public call and handing the row work to a CashAccountSqlStore. Create, update and delete run in
 * one transaction together with an outbox entry, so the row change and its sync record commit or
 * roll back as a unit. The Replay overloads queue no outbox entry. Those Replay overloads that
 * take a connection and transaction run inside the caller's transaction and leave commit and
 * rollback to the caller. GetHistory stands apart and builds an account statement with a single
 * query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary
{
    public sealed class CashAccountRepository : ICashAccountRepository
    {
        /// <summary>
        /// Supplies a new connection per call; each method that asks for one opens it itself and
        /// disposes it at the end.
        /// </summary>
        readonly ISqlConnectionFactory _connectionFactory;
        /// <summary>
        /// Built in the constructor rather than injected; it takes the connection and transaction
        /// as arguments on every call, so it holds no connection of its own.
        /// </summary>
        private readonly CashAccountSqlStore _store;

        /// <summary>
        /// Returns one page of the account's statement as a DataTable, newest first. It reports
        /// progress in three steps that add up to 100: 25 once the connection is open, 75 once the
        /// query has run, and 100 once the rows are loaded. A null reporter is skipped.
        /// </summary>
        public async Task<DataTable> GetHistory(int acctid,  DateTime fromDate,  DateTime toDate,
                                                int pageNumber, int pageSize,  IProgress<int> progress = null)
        {
            int progressCount = 0;
            await using SqlConnection connection = _connectionFactory.Create();
            await using SqlCommand command = connection.CreateCommand();

            await connection.OpenAsync();
            progressCount += 25;
            progress?.Report(progressCount);

            command.Parameters.AddWithValue("@acctid", acctid);
            command.Parameters.AddWithValue("@fromdate", fromDate);
            command.Parameters.AddWithValue("@todate", toDate);
            // Pages start at 1: page 3 with a size of 20 skips the first 40 rows, since (3 - 1) *
            // 20 = 40. A page number below 1 gives a negative offset.
            command.Parameters.AddWithValue("@offset", (pageNumber - 1) * pageSize);
            command.Parameters.AddWithValue("@pagesize", pageSize);

// Each union branch turns one source into statement rows with the same seven columns. The opening
// balance, receipts and transfers in carry positive amounts, while payments and transfers out are
// negated. The running balance is a cumulative sum over every row of the account in date order, so
// it counts all history, not just the requested range. For example, an opening balance of 100, a
// receipt of 50 and then a payment of 30 give balances of 100, 150 and 120. Rows are numbered
// oldest first and sorted descending before the page is taken.
command.CommandText =
@"with AllTransactions as (
                select 
                    a.created as [Date],
                    'Opening Balance' as [Transaction],
                    concat(b.firstname, ' ', b.othernames) as Staff,
					'' Explanation,
                    'B/F' as [Paid to/Received From],
                    a.acctname as Account,
                    isnull(openingbalance, 0) as Amount
                from cashacct a
                inner join person b on a.userass = b.id
                where a.id = @acctid

                union all  

                select b.created, 'Receipt', concat(c.firstname, ' ', c.othernames), 
				b.explanation, concat(d.firstname, ' ', d.othernames), 
				acctname, amount
                from cashacct a
                inner join receipt b on a.id = b.acctid
                inner join person c on a.userass = c.id
				inner join person d on b.custid = d.id
                where a.id = @acctid

                union all  

                select b.created, 'Customer Payment', concat(c.firstname, ' ', c.othernames), 
				b.explanation, concat(d.firstname, ' ', d.othernames), 
				acctname, -amount
                from cashacct a
                inner join payment b on a.id = b.acctid
                inner join person c on a.userass = c.id
				inner join person d on b.custid = d.id
                where a.id = @acctid and b.custid is not null

                union all

                select b.created, 'Supplier Payment', concat(c.firstname, ' ', c.othernames), 
				b.explanation, concat(d.suppname, ' ', d.othernames), 
				acctname, -amount
                from cashacct a
                inner join payment b on a.id = b.acctid
                inner join person c on a.userass = c.id
				inner join supplier d on b.suppid = d.id
                where a.id = @acctid and b.suppid is not null

                union all

				select b.created, 'Expense Payment', concat(c.firstname, ' ', c.othernames), 
				b.explanation, d.expname, 
				acctname, -amount
                from cashacct a
                inner join payment b on a.id = b.acctid
                inner join person c on a.userass = c.id
				inner join expenseitems d on b.expenseid = d.id
                where a.id = @acctid and b.suppid is not null

                union all

                select b.created, 'Transfer In', concat(c.firstname, ' ', c.othernames), 
				b.explanation, d.acctname, 
				a.acctname, amount
                from cashacct a
                inner join interaccounttransfer b on a.id = b.toaccount
                inner join person c on a.userass = c.id
				inner join cashacct d on b.fromaccount = d.id
                where b.toaccount = @acctid

                union all

                select b.created, 'Transfer Out', concat(c.firstname, ' ', c.othernames), 
				b.explanation, d.acctname, 
				a.acctname, -amount
                from cashacct a
                inner join interaccounttransfer b on a.id = b.fromaccount
                inner join person c on a.userass = c.id
				inner join cashacct d on b.toaccount = d.id
                where b.fromaccount = @acctid
            ),

            ordered_transactions as 
            (select 
                row_number() over(order by [Date]) as sno,
                *,
                sum(Amount) over(order by [Date] rows between unbounded preceding and current row) as [Running Balance]
            from AllTransactions
            order by sno desc
            offset @offset rows fetch next @pagesize rows only)

                select 
                *
            from ordered_transactions where Date between @fromdate and @todate
            order by sno desc;";
            await using SqlDataReader reader = await command.ExecuteReaderAsync();
                progressCount += 50;
                progress?.Report(progressCount);
                DataTable dt = new DataTable();
                // Load reads every remaining row and takes its columns from the result schema,
                // which includes sno and Running Balance.
                dt.Load(reader);
                progressCount += 25;
                progress?.Report(progressCount);

                return dt;
        }

        /// <summary>
        /// Only the connection factory is injected; the store is created locally.
        /// </summary>
        public CashAccountRepository(ISqlConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
            _store = new CashAccountSqlStore();
        }

        /// <summary>
        /// Normal create: inserts the row and queues an outbox create record in the same
        /// transaction.
        /// </summary>
        public Task<FensatixResponse> SaveAsync(CashAccountDTO account, int companyId)
        {
            return SaveAsync(account, companyId, preserveReplayState: false);
        }

        /// <summary>
        /// Same insert on its own connection and transaction, but it keeps the replay state and
        /// queues no outbox record.
        /// </summary>
        public Task<FensatixResponse> SaveReplayAsync(CashAccountDTO account, int companyId)
        {
            return SaveAsync(account, companyId, preserveReplayState: true);
        }

        /// <summary>
        /// Inserts inside the caller's open transaction without committing it. Any failure comes
        /// back as an exception, so the response returned here is always a success.
        /// </summary>
        public async Task<FensatixResponse> SaveReplayAsync(CashAccountDTO account, int companyId, SqlConnection connection, SqlTransaction transaction)
        {
            await _store.InsertAsync(account, companyId, preserveReplayState: true, connection, transaction);
            return new FensatixResponse(true, "Success");
        }

        /// <summary>
        /// Normal update, which also queues an outbox update record when a row was changed.
        /// </summary>
        public Task<FensatixResponse> UpdateAsync(CashAccountDTO account)
        {
            return UpdateAsync(account, preserveReplayState: false);
        }

        /// <summary>
        /// Runs in the caller's transaction. A null id from the store means no row was updated; it
        /// becomes a failed response rather than an exception, and the caller decides whether to
        /// roll back.
        /// </summary>
        public async Task<FensatixResponse> UpdateReplayAsync(CashAccountDTO account, SqlConnection connection, SqlTransaction transaction)
        {
            int? updatedId = await _store.UpdateAsync(account, preserveReplayState: true, connection, transaction);
            return updatedId.HasValue
                ? new FensatixResponse(true, "Success")
                : new FensatixResponse(false, "Cash account row was not updated.");
        }

        /// <summary>
        /// Reads the current row first, on a separate connection, so the outbox delete record can
        /// carry the account as it was before the delete.
        /// </summary>
        public async Task<FensatixResponse> DeleteAsync(int accountId)
        {
            var deletedEntity = await RetrieveAsync(accountId);

            await using SqlConnection connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using SqlTransaction transaction = connection.BeginTransaction();

            try
            {
                var response = await DeleteReplayAsync(accountId, connection, transaction);
                if (response.Status)
                {
                    // If the account was not found by the earlier read, no outbox record is
                    // queued, but a successful delete still commits.
                    if (deletedEntity != null)
                    {
                        await OutboxSync.EnqueueDeleteAsync("cashaccount", accountId, null, deletedEntity, connection, transaction);
                    }
                    await transaction.CommitAsync();
                }
                else
                {
                    // The store reported no deleted row, so the transaction is abandoned and the
                    // failed response is returned.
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

        /// <summary>
        /// Deletes inside the caller's transaction; as in UpdateReplayAsync, a null id becomes a
        /// failed response.
        /// </summary>
        public async Task<FensatixResponse> DeleteReplayAsync(int accountId, SqlConnection connection, SqlTransaction transaction)
        {
            var deletedId = await _store.DeleteAsync(accountId, connection, transaction);
            return deletedId.HasValue
                ? new FensatixResponse(true, "Success")
                : new FensatixResponse(false, "Cash account row was not deleted.");
        }

        /// <summary>
        /// Uses a short-lived connection with no transaction and returns the store's result as is.
        /// </summary>
        public async Task<CashAccountDTO> RetrieveAsync(int accountId)
        {
            await using SqlConnection connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RetrieveAsync(accountId, connection);
        }

        public async Task<IReadOnlyList<CashAccountDTO>> RefreshAsync(int companyId)
        {
            await using SqlConnection connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RefreshAsync(companyId, connection);
        }

        /// <summary>
        /// Explicit interface implementation that passes the read-only list on as an IEnumerable to
        /// IRefreshable callers.
        /// </summary>
        async Task<IEnumerable<CashAccountDTO>> ZaldeTro.Dranerel.DataAccess.Abstractions.IRefreshable<CashAccountDTO>.RefreshAsync(int companyId)
        {
            return await RefreshAsync(companyId);
        }

        /// <summary>
        /// The caller supplies the connection and transaction; nothing is opened, committed or
        /// rolled back here.
        /// </summary>
        public Task ApplyBalanceDeltaAsync(int accountId, decimal amount, SqlConnection connection, SqlTransaction transaction)
        {
            return _store.ApplyBalanceDeltaAsync(accountId, amount, connection, transaction);
        }

        /// <summary>
        /// Shared body of SaveAsync and SaveReplayAsync. The insert, and the outbox create record
        /// when replay state is not kept, run in one transaction, so a failure in either rolls both
        /// back before the exception is rethrown.
        /// </summary>
        private async Task<FensatixResponse> SaveAsync(CashAccountDTO account, int companyId, bool preserveReplayState)
        {
            await using SqlConnection connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using SqlTransaction transaction = connection.BeginTransaction();

            try
            {
                await _store.InsertAsync(account, companyId, preserveReplayState, connection, transaction);

                if (!preserveReplayState)
                {
                    // account.ID is read after the insert and used as the outbox key.
                    await OutboxSync.EnqueueCreateAsync("cashaccount", account.ID, null, account, connection, transaction);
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
        /// Commits only when the store reports an updated id; otherwise it rolls back and returns
        /// the failed response. An exception rolls back and is rethrown.
        /// </summary>
        private async Task<FensatixResponse> UpdateAsync(CashAccountDTO account, bool preserveReplayState)
        {
            await using SqlConnection connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using SqlTransaction transaction = connection.BeginTransaction();

            try
            {
                var updatedId = await _store.UpdateAsync(account, preserveReplayState, connection, transaction);
                var response = updatedId.HasValue
                    ? new FensatixResponse(true, "Success")
                    : new FensatixResponse(false, "Cash account row was not updated.");

                if (response.Status)
                {
                    if (!preserveReplayState)
                    {
                        await OutboxSync.EnqueueUpdateAsync("cashaccount", account.ID, null, account, connection, transaction);
                    }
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
