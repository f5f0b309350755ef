/*
 * Loads one company's item group names by opening a connection from the injected factory and
 * querying InventoryLookupSqlStore. The result is exposed both as a read-only list and through
 * IRefreshable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Inventory;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;

public sealed class ItemGroupRepository : IItemGroupRepository, IRefreshable<string>
{
    private readonly ISqlConnectionFactory _connectionFactory;
    private readonly InventoryLookupSqlStore _store;

    public ItemGroupRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new InventoryLookupSqlStore();
    }

    public async Task<IReadOnlyList<string>> RefreshAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetItemGroupsAsync(companyId, connection);
    }

    /// <summary>
    /// Adapts the list result to the IEnumerable signature by awaiting the public overload.
    /// </summary>
    async Task<IEnumerable<string>> IRefreshable<string>.RefreshAsync(int companyId)
        => await RefreshAsync(companyId);
}
