/*
 * Keeps suppliers mapped from an inner repository's DTOs in a BindingList and an ID dictionary,
 * which each RefreshAsync replaces wholesale. Lookups, saves, updates and deletes pass through to
 * the inner repository and leave the cache as loaded.
 */
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.DtoMapper.Transactions;
using System.ComponentModel;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions
{
    public class CachedSupplierRepository : ISupplierRepository
    {
        private readonly ISupplierRepository inner;
        private readonly int defaultSupplierID;
        private readonly BindingList<Supplier> all = new();
        private readonly Dictionary<int, Supplier> allById = new();

        /// <summary>
        /// Typed as ISupplier although the cache holds Supplier. Returns the supplier with
        /// defaultSupplierID, or else the first cached one, and throws InvalidOperationException
        /// when the cache is empty.
        /// </summary>
        public ISupplier Default
            => allById.TryGetValue(defaultSupplierID, out var cached) ? allById[defaultSupplierID] : all.First();

        public BindingList<Supplier> All => all;
        public Dictionary<int, Supplier> AllById => allById;

        public CachedSupplierRepository(ISupplierRepository inner)
        {
            this.inner = inner;
        }

        public Task<SupplierDTO> GetDefaultSupplierAsync(int companyId) => inner.GetDefaultSupplierAsync(companyId);
        public Task<SupplierDTO> RetrieveAsync(int id) => inner.RetrieveAsync(id);
        public Task<FensatixResponse> SaveAsync(SupplierDTO entity, int companyId) => inner.SaveAsync(entity, companyId);
        public Task<FensatixResponse> UpdateAsync(SupplierDTO entity) => inner.UpdateAsync(entity);
        public Task<FensatixResponse> DeleteAsync(int id) => inner.DeleteAsync(id);

        /// <summary>
        /// A mapping exception escapes before the clear, which keeps the old cache; DTOs mapped to
        /// null are not cached.
        /// </summary>
        private void ProcessDtos(IEnumerable<SupplierDTO> dtoList)
        {
            var processed = new List<Supplier>();

            foreach (var dto in dtoList)
            {
                var b = SupplierDtoMapper.FromDto(dto, dto.AssociatedUser);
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

        public async Task<IEnumerable<SupplierDTO>> RefreshAsync(int companyId)
        {
            // Returns the inner result even when it is null, in which case the cache is not
            // changed.
            IEnumerable<SupplierDTO> dtoList = await inner.RefreshAsync(companyId);
            if (dtoList != null)
                ProcessDtos(dtoList);
            return dtoList;
        }

    }
}
