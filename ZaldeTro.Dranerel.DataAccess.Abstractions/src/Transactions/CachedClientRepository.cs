/*
 * Caches clients from an inner client repository in a BindingList and an ID dictionary, and
 * rebuilds both on each RefreshAsync. Every other call goes straight to the inner repository. Each
 * client is mapped with its copayer taken from the copayer cache, so that cache must be refreshed
 * before this one.
 */
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.DtoMapper.Transactions;
using System.ComponentModel;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions
{
    public class CachedClientRepository : IClientRepository
    {
        private readonly IClientRepository inner;
        private readonly CachedCopayerRepository cachedCopayerRepository;
        private readonly int defaultClientID;
        private readonly Client defaultClient;
        private readonly BindingList<Client> all = new();
        private readonly Dictionary<int, Client> allById = new();

        /// <summary>
        /// A non-null defaultClient wins. Otherwise the client with defaultClientID is used, and
        /// failing that the first cached one, which throws InvalidOperationException when the cache
        /// is empty.
        /// </summary>
        public Client Default
        {
            get
            {
                if (defaultClient is not null)
                    return defaultClient;

                return allById.TryGetValue(defaultClientID, out var cached) ? allById[defaultClientID] : all.First();
            }
        }
        public BindingList<Client> All => all;
        public Dictionary<int, Client> AllById => allById;

        public CachedClientRepository(IClientRepository inner, CachedCopayerRepository cachedCopayerRepository)
        {
            this.inner = inner;
            this.cachedCopayerRepository = cachedCopayerRepository;
        }

        public Task<ClientDTO> GetDefaultClientAsync(int companyId) => inner.GetDefaultClientAsync(companyId);
        public Task<bool> CheckIfDefaultAsync(int clientId) => inner.CheckIfDefaultAsync(clientId);
        public Task<ClientDTO> RetrieveAsync(int id) => inner.RetrieveAsync(id);
        public Task<FensatixResponse> SaveAsync(ClientDTO entity, int companyId) => inner.SaveAsync(entity, companyId);
        public Task<FensatixResponse> UpdateAsync(ClientDTO entity) => inner.UpdateAsync(entity);
        public Task<FensatixResponse> DeleteAsync(int id) => inner.DeleteAsync(id);

        private void ProcessDtos(IEnumerable<ClientDTO> dtoList)
        {
            var processed = new List<Client>();

            foreach (var dto in dtoList)
            {
                // The indexer throws KeyNotFoundException if the copayer ID is not in the copayer
                // cache. Because this happens before the clear, such a throw leaves the old client
                // cache in place.
                Copayer copayer = dto.CopayerId is not null ? cachedCopayerRepository.AllById[(int)dto.CopayerId] : null;
                var b = ClientDtoMapper.FromDto(dto, dto.AssociatedUser, copayer);
                if (b is not null)
                    processed.Add(b);
            }

            All.Clear();
            AllById.Clear();

            foreach (var item in processed)
            {
                All.Add(item);
                AllById[item.ID] = item;
            }
        }

        public async Task<IEnumerable<ClientDTO>> RefreshAsync(int companyId)
        {
            IEnumerable<ClientDTO> dtoList = await inner.RefreshAsync(companyId);
            // A null result from the inner repository keeps the current cache and is handed back
            // to the caller unchanged.
            if (dtoList != null)
                ProcessDtos(dtoList);
            return dtoList;
        }
    }
}
