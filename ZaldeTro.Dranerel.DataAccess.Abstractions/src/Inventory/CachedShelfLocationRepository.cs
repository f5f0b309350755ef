/*
 * Mirrors the wrapped repository's shelf location names in a BindingList so bound views are
 * notified. RefreshAsync replaces the contents only when the wrapped call returns a list; on null
 * it keeps the old names and returns null.
 */
using System.ComponentModel;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

public class CachedShelfLocationRepository : IShelfLocationRepository
{
    private readonly IShelfLocationRepository inner;

    public CachedShelfLocationRepository(IShelfLocationRepository shelfLocationRepository)
    {
        inner = shelfLocationRepository;
        all = [];
    }

    public BindingList<string> All { get => all; }

    public async Task<IEnumerable<string>> RefreshAsync(int companyId)
    {
        var list = await inner.RefreshAsync(companyId);
        if (list != null)
        {
            All.Clear();
            foreach (var item in list)
            {
                All.Add(item);
            }
        }

        return list;
    }

    private readonly BindingList<string> all;
}
