/*
 * Reads cash handling session data through a CashHandlingSessionSqlStore, getting a new connection
 * from the factory for each call and disposing it afterwards. Both methods return one page of
 * minimal transaction records, and the store does the paging.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary
{
    public sealed class CashHandlingSessionRepository : ICashHandlingSessionRepository
    {
        readonly ISqlConnectionFactory _connectionFactory;
        private readonly CashHandlingSessionSqlStore _store;

        public CashHandlingSessionRepository(ISqlConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
            _store = new CashHandlingSessionSqlStore();
        }

        /// <summary>
        /// Passes sessionId and the paging values to the store and returns the page it produces.
        /// </summary>
        public async Task<IReadOnlyList<MinimalBusinessTransactionDto>> RestoreAllTransactionsAsync(int sessionId, int pageNumber, int pageSize)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.GetSessionTransactionsAsync(sessionId, pageNumber, pageSize, connection);
        }

        /// <summary>
        /// Fetches one page of the store's cashier queue for the given company.
        /// </summary>
        public async Task<IReadOnlyList<MinimalBusinessTransactionDto>> RefreshCashierQueueAsync(int companyId, int pageNumber, int pageSize)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.GetCashierQueueAsync(companyId, pageNumber, pageSize, connection);
        }
    }
}
