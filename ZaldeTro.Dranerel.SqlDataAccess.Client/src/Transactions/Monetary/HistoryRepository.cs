/*
 * Reads paged customer or supplier transaction history between two dates: each call opens its own
 * connection and passes it, with the page and date filters, to a HistorySqlStore.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Application;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;

public sealed class HistoryRepository : IHistoryRepository
{
    /// <summary>
    /// A new connection is created for each call and disposed when that call finishes.
    /// </summary>
    private ISqlConnectionFactory _connectionFactory;
    private readonly HistorySqlStore _store;

    /// <summary>
    /// The store is built here and reused by both queries.
    /// </summary>
    public HistoryRepository(ISqlConnectionFactory connectionFactory) { _connectionFactory = connectionFactory; _store = new HistorySqlStore(); }

    public async Task<IReadOnlyList<TransactionHistoryItem>> GetCustomerTransactionHistoryAsync(
        int id, int page, int size, DateTime from, DateTime to)
    {
        // Read-only, so no transaction is opened.
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetCustomerHistoryAsync(id, page, size, from, to, c);
    }

    public async Task<IReadOnlyList<TransactionHistoryItem>> GetSupplierTransactionHistoryAsync(
        int id, int page, int size, DateTime from, DateTime to)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetSupplierHistoryAsync(id, page, size, from, to, c);
    }

    /// <summary>
    /// The interface members only forward to the public methods with the same arguments, so both
    /// paths give the same results.
    /// </summary>
    async Task<IReadOnlyList<TransactionHistoryItem>> IHistoryRepository.GetCustomerTransactionHistoryAsync(
        int clientId, int pageNumber, int pageSize, DateTime fromDate, DateTime toDate)
        => await GetCustomerTransactionHistoryAsync(clientId, pageNumber, pageSize, fromDate, toDate);

    async Task<IReadOnlyList<TransactionHistoryItem>> IHistoryRepository.GetSupplierTransactionHistoryAsync(
        int supplierId, int pageNumber, int pageSize, DateTime fromDate, DateTime toDate)
        => await GetSupplierTransactionHistoryAsync(supplierId, pageNumber, pageSize, fromDate, toDate);
}
