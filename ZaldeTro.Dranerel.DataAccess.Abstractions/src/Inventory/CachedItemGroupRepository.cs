/*
 * Mirrors the wrapped repository's item group names in a BindingList so bound views are notified.
 * RefreshAsync replaces the contents only when the wrapped call returns a list; on null it keeps
 * the old names and returns null.
 */
using System.ComponentModel;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

public class CachedItemGroupRepository : IItemGroupRepository
{
    private readonly IItemGroupRepository inner;

    public CachedItemGroupRepository(IItemGroupRepository itemGroupRepository)
    {
        inner = itemGroupRepository;
        all = [];
    }

    public BindingList<string> All { get => all; }

    private readonly BindingList<string> all;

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
}
