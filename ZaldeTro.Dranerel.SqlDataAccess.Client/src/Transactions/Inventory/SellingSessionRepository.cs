/*
 * Reads a selling session's client wallet sales through SellingSessionSqlStore. Each call opens
 * its own connection, passes it to the store and disposes it when the call finishes.
 */
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

public sealed class SellingSessionRepository
{
    private ISqlConnectionFactory _connectionFactory;
    private readonly SellingSessionSqlStore _store;

    public SellingSessionRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new SellingSessionSqlStore();
    }

    public async Task<IReadOnlyList<SaleDto>> GetClientWalletSalesAsync(int sessionId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetClientWalletSalesAsync(sessionId, connection);
    }
}
