/*
 * Reads a company's business transactions between two times through the activity summary query of
 * CashHandlingSessionSqlStore. Each call opens a fresh connection and starts no transaction. The
 * explicit IActivitySummaryRepository member only forwards to the public method, so both routes
 * run the same query.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Application;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;

public sealed class ActivitySummaryRepository : IActivitySummaryRepository
{
    private readonly ISqlConnectionFactory _connectionFactory;
    private readonly CashHandlingSessionSqlStore _store;

    public ActivitySummaryRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new CashHandlingSessionSqlStore();
    }

    public async Task<IReadOnlyList<MinimalBusinessTransactionDto>> GetTransactionsAsync(
        int companyId,
        DateTime startTime,
        DateTime endTime)
    {
        // Opened here and disposed on return, after the store has built its list; no transaction
        // is started for this read.
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetActivitySummaryAsync(companyId, startTime, endTime, connection);
    }

    async Task<IReadOnlyList<MinimalBusinessTransactionDto>> IActivitySummaryRepository.GetTransactionsAsync(
        int companyId,
        DateTime startTime,
        DateTime endTime)
    {
        // Forwards unchanged, so the interface and direct calls behave identically.
        return await GetTransactionsAsync(companyId, startTime, endTime);
    }
}
