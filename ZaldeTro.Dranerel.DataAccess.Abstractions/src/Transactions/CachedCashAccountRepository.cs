/*
 * Wraps another cash account repository and keeps an in-memory list and ID lookup of mapped
 * CashAccount objects, which only RefreshAsync fills. Retrieve, save, update and delete pass
 * straight through to the inner repository. All is a BindingList, so bound controls see its
 * changes, and AllById holds the same objects keyed by ID. Save, update and delete do not touch
 * the cache, so it stays as loaded until the next refresh.
 */
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.DtoMapper.Transactions;
using System.ComponentModel;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions
{
    public class CachedCashAccountRepository : ICashAccountRepository
    {
        private readonly ICashAccountRepository inner;
        /// <summary>
        /// The settings' default cash account, set by the program's session start (MelveRo); with
        /// no account of that ID, Default falls back to the first listed account.
        /// </summary>
        public int defaultCashAccountID;
        private readonly BindingList<CashAccount> all = new();
        private readonly Dictionary<int, CashAccount> allById = new();

        /// <summary>
        /// If the default ID is not found and the list is empty, First throws
        /// InvalidOperationException, so read Default only after a refresh has loaded at least one
        /// account.
        /// </summary>
        public CashAccount Default
            => allById.TryGetValue(defaultCashAccountID, out var cached) ? allById[defaultCashAccountID] : all.First();

        public BindingList<CashAccount> All => all;
        public Dictionary<int, CashAccount> AllById => allById;

        public CachedCashAccountRepository(ICashAccountRepository inner)
        {
            this.inner = inner;
        }

        public Task<CashAccountDTO> RetrieveAsync(int id) => inner.RetrieveAsync(id);
        public Task<FensatixResponse> SaveAsync(CashAccountDTO entity, int companyId) => inner.SaveAsync(entity, companyId);
        public Task<FensatixResponse> UpdateAsync(CashAccountDTO entity) => inner.UpdateAsync(entity);
        public Task<FensatixResponse> DeleteAsync(int id) => inner.DeleteAsync(id);

        private void ProcessDtos(IEnumerable<CashAccountDTO> dtoList)
        {
            // All DTOs are mapped before the cache is cleared, so a mapping that throws leaves the
            // old contents in place; DTOs the mapper turns into null are dropped.
            var processed = new List<CashAccount>();

            foreach (var dto in dtoList)
            {
                var b = CashAccountDtoMapper.FromDto(dto, dto.AssociatedUser);
                if (b is not null)
                    processed.Add(b);
            }

            All.Clear();
            AllById.Clear();

            foreach (var item in processed)
            {
                All.Add(item);
                // With duplicate IDs, All keeps both entries while AllById keeps the later one.
                AllById[item.ID] = item;
            }
        }

        public async Task<IEnumerable<CashAccountDTO>> RefreshAsync(int companyId)
        {
            IEnumerable<CashAccountDTO> dtoList = await inner.RefreshAsync(companyId);
            if (dtoList != null)
                ProcessDtos(dtoList);
            return dtoList;
        }
    }
}
