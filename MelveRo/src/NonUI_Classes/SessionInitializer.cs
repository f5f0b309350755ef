/*
 * Reloads the cached lookup repositories for one company after login. Each refresh is awaited
 * before the next one starts, so they run one at a time in the listed order, and an exception
 * stops the rest.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Pharmacy;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;

namespace MelveRo.NonUI_Classes
{
    /// <summary>
    /// Post-login cache loading: every cached repository is refreshed for the
    /// given company.
    /// </summary>
    public static class SessionInitializer
    {
        public static async Task CacheDataAsync(int companyId)
        {
            await App.Get<CachedItemGroupRepository>().RefreshAsync(companyId);
            await App.Get<CachedProductRepository>().RefreshAsync(companyId);
            await App.Get<CachedServiceRepository>().RefreshAsync(companyId);
            await App.Get<CachedDrugRepository>().RefreshAsync(companyId);
            await App.Get<CachedDrugProductRepository>().RefreshAsync(companyId);
            await App.Get<CachedShelfLocationRepository>().RefreshAsync(companyId);
            await App.Get<CachedInventoryRepository>().RefreshAsync(companyId);
            await App.Get<CachedCopayerRepository>().RefreshAsync(companyId);
            await App.Get<CachedClientRepository>().RefreshAsync(companyId);
            await App.Get<CachedSupplierRepository>().RefreshAsync(companyId);
            await App.Get<CachedExpenseRepository>().RefreshAsync(companyId);
            // The configured default cash account id is assigned before this repository's own
            // refresh runs.
            App.Get<CachedCashAccountRepository>().defaultCashAccountID = App.Settings.DefaultCashAccount;
            await App.Get<CachedCashAccountRepository>().RefreshAsync(companyId);
        }
    }
}
