using System.Diagnostics;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Pharmacy;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.dto.Sync;

namespace MelveRo.Sync.Feed;

/// <summary>
/// Routes one feed item to the handler of its entity type, inside the caller's connection and
/// transaction (<see cref="SyncFeedApplyScope"/>), and refreshes the matching cache afterwards.
/// </summary>
internal sealed class SyncFeedApplicator
{
    private readonly Dictionary<string, ISyncFeedHandler> _handlers = new(StringComparer.OrdinalIgnoreCase);

    public SyncFeedApplicator(IEnumerable<ISyncFeedHandler> handlers)
    {
        // The first handler registered for a type serves it.
        foreach (var handler in handlers)
        {
            if (!_handlers.ContainsKey(handler.EntityType))
                _handlers.Add(handler.EntityType, handler);
        }
    }

    /// <summary>
    /// Applies the item and returns the entity type whose cache needs a refresh; null when no handler
    /// serves the type (the item is skipped). Handler failures propagate so the caller rolls back.
    /// </summary>
    public async Task<string?> ApplyOneAsync(SyncFeedItem item, int companyId, SyncFeedApplyContext context, CancellationToken ct)
    {
        if (!_handlers.TryGetValue(item.EntityType.Trim(), out var handler))
        {
            Trace.TraceWarning("[SyncFeedApplicator] No handler for '{0}' eventId={1}; skipped.", item.EntityType, item.EventId);
            return null;
        }

        using (SyncFeedApplyScope.Push(context))
        {
            await handler.ApplyAsync(item, companyId, ct);
        }
        return handler.EntityType;
    }

    /// <summary>
    /// Reloads the cache that holds the given entity type, so later items and the screens see the
    /// applied rows. Transaction types have no cache; those that move stock reload the inventory.
    /// </summary>
    public static async Task RefreshCacheAsync(string feature, int companyId)
    {
        switch (feature.Trim().ToLowerInvariant())
        {
            case "applicationuser": await App.Get<CachedApplicationUserRepository>().RefreshAsync(companyId); break;
            case "businesslocation": await App.Get<CachedBusinessLocationRepository>().RefreshAsync(companyId); break;
            case "copayer":
            case "copayment": await App.Get<CachedCopayerRepository>().RefreshAsync(companyId); break;
            case "client": await App.Get<CachedClientRepository>().RefreshAsync(companyId); break;
            case "supplier": await App.Get<CachedSupplierRepository>().RefreshAsync(companyId); break;
            case "expense": await App.Get<CachedExpenseRepository>().RefreshAsync(companyId); break;
            case "cashaccount": await App.Get<CachedCashAccountRepository>().RefreshAsync(companyId); break;
            case "product": await App.Get<CachedProductRepository>().RefreshAsync(companyId); break;
            case "service": await App.Get<CachedServiceRepository>().RefreshAsync(companyId); break;
            case "drug": await App.Get<CachedDrugRepository>().RefreshAsync(companyId); break;
            case "drugproduct": await App.Get<CachedDrugProductRepository>().RefreshAsync(companyId); break;
            case "sale": case "purchase": case "returnsin": case "returnsout": case "adjustment":
            case "inventorytransfer": case "siv": case "srv":
            case "inventory": await App.Get<CachedInventoryRepository>().RefreshAsync(companyId); break;
        }
    }
}
