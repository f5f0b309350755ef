/*
 * Caches copayers from an inner repository and keeps them current. RefreshAsync rebuilds the whole
 * BindingList and ID dictionary, and AddItemsCovered and ReplaceCoverageAsync re-read one copayer
 * after a successful write. Mapping resolves covered products and services through the product and
 * service caches, so those should be loaded first or the lookups yield default values. Saving,
 * updating and deleting single coverage entries, the DataTable queries and the plain CRUD calls
 * all go straight to the inner repository without touching the cache.
 */
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.DtoMapper.Transactions;
using System.ComponentModel;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions
{
    public class CachedCopayerRepository : ICopayerRepository
    {
        private readonly ICopayerRepository inner;
        private readonly CachedProductRepository products;
        private readonly CachedServiceRepository services;
        private readonly BindingList<Copayer> all = new();
        private readonly Dictionary<int, Copayer> allById = new();

        public BindingList<Copayer> All => all;
        public Dictionary<int, Copayer> AllById => allById;

        public CachedCopayerRepository(ICopayerRepository inner, CachedProductRepository products, CachedServiceRepository services)
        {
            this.inner = inner;
            this.products = products;
            this.services = services;
        }

        public async Task<FensatixResponse> AddItemsCovered(IEnumerable<Copayment> items, CopayerDTO copayer)
        {
            var response = await inner.AddItemsCovered(items, copayer);
            // A failed write leaves the cache as it was; only a true Status triggers the reload of
            // this copayer.
            if (response.Status)
            {
                await RefreshCachedCopayerAsync(copayer.ID);
            }
            return response;
        }

        public Task<IReadOnlyList<CopaymentDto>> RetrieveCoverageAsync(int copayerId) => inner.RetrieveCoverageAsync(copayerId);
        public Task<FensatixResponse> SaveCoverageAsync(CopaymentDto coverage) => inner.SaveCoverageAsync(coverage);
        public Task<FensatixResponse> UpdateCoverageAsync(CopaymentDto coverage) => inner.UpdateCoverageAsync(coverage);
        public Task<FensatixResponse> DeleteCoverageAsync(int coverageId) => inner.DeleteCoverageAsync(coverageId);

        public async Task<FensatixResponse> ReplaceCoverageAsync(int copayerId, IReadOnlyCollection<CopaymentDto> coverage)
        {
            var response = await inner.ReplaceCoverageAsync(copayerId, coverage);
            if (response.Status)
            {
                await RefreshCachedCopayerAsync(copayerId);
            }
            return response;
        }

        public Task<System.Data.DataTable> GetItemsCoveredAsync(CopayerDTO copayer) => inner.GetItemsCoveredAsync(copayer);
        public Task<System.Data.DataTable> GetRecentTransactionsAsync(CopayerDTO copayer) => inner.GetRecentTransactionsAsync(copayer);
        public Task<System.Data.DataTable> GetAllTransactionsAsync(CopayerDTO copayer) => inner.GetAllTransactionsAsync(copayer);

        public Task<CopayerDTO> RetrieveAsync(int id) => inner.RetrieveAsync(id);
        public Task<FensatixResponse> SaveAsync(CopayerDTO entity, int companyId) => inner.SaveAsync(entity, companyId);
        public Task<FensatixResponse> UpdateAsync(CopayerDTO entity) => inner.UpdateAsync(entity);
        public Task<FensatixResponse> DeleteAsync(int id) => inner.DeleteAsync(id);

        private void ProcessDtos(IEnumerable<CopayerDTO> dtoList)
        {
            var processed = new List<Copayer>();

            foreach (var dto in dtoList)
            {
                var copayer = Map(dto);
                if (copayer is not null)
                    processed.Add(copayer);
            }

            All.Clear();
            AllById.Clear();

            foreach (var item in processed)
            {
                All.Add(item);
                AllById[item.ID] = item;
            }
        }

        /// <summary>
        /// GetValueOrDefault returns the type's default instead of throwing when an ID is missing
        /// from the product or service cache, so a copayer still maps when some covered item is not
        /// cached.
        /// </summary>
        private Copayer Map(CopayerDTO dto) =>
            CopayerDtoMapper.FromDto(
                dto,
                dto.AssociatedUser,
                id => products.AllById.GetValueOrDefault(id),
                id => services.AllById.GetValueOrDefault(id));

        private async Task RefreshCachedCopayerAsync(int copayerId)
        {
            var dto = await inner.RetrieveAsync(copayerId);
            // A copayer that no longer comes back, or that maps to null, is left in the cache as
            // it was.
            if (dto is null) return;
            var refreshed = Map(dto);
            if (refreshed is null) return;

            // An existing entry is replaced at its own index, which keeps the list order and lets
            // the BindingList report an item change rather than a removal and an add; a copayer
            // not yet cached is appended.
            if (AllById.TryGetValue(copayerId, out var existing))
            {
                var index = All.IndexOf(existing);
                // If the old object is in AllById but not found in All, only the dictionary gets
                // the new object.
                if (index >= 0) All[index] = refreshed;
            }
            else
            {
                All.Add(refreshed);
            }

            AllById[copayerId] = refreshed;
        }

        public async Task<IEnumerable<CopayerDTO>> RefreshAsync(int companyId)
        {
            IEnumerable<CopayerDTO> dtoList = await inner.RefreshAsync(companyId);
            if (dtoList != null)
                ProcessDtos(dtoList);
            return dtoList;
        }
    }
}
