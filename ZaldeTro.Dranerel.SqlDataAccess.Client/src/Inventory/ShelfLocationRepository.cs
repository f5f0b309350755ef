/*
 * Reads the shelf location names for a company through an InventoryLookupSqlStore, opening a fresh
 * connection on each call and using no transaction.
 */
namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;

using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Inventory;

public sealed class ShelfLocationRepository : IShelfLocationRepository
{
    private ISqlConnectionFactory _connectionFactory;
    private readonly InventoryLookupSqlStore _store;

    /// <summary>
    /// Explicit IRefreshable&lt;string&gt; implementation that returns the list from RefreshAsync
    /// as an IEnumerable.
    /// </summary>
    async Task<IEnumerable<string>> IRefreshable<string>.RefreshAsync(int companyId)
        => await RefreshAsync(companyId);

    public ShelfLocationRepository(ISqlConnectionFactory connectionFactory)
    {
        this._connectionFactory = connectionFactory;
        _store = new InventoryLookupSqlStore();
    }

    public async Task<IReadOnlyList<string>> RefreshAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        // Each call queries the store again for the given companyId, since this class keeps no
        // copy of the result.
        return await _store.GetShelfLocationsAsync(companyId, connection);
    }
}
