/*
 * Keeps a BindingList and an ID dictionary of Expense objects mapped from an inner expense
 * repository, and RefreshAsync rebuilds them wholesale. Every other call, including
 * GetDefaultExpenseAsync, goes straight to the inner repository.
 */
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.DtoMapper.Transactions;
using System.ComponentModel;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions
{
    public class CachedExpenseRepository : IExpenseRepository
    {
        private readonly IExpenseRepository inner;
        private readonly int defaultExpenseID;
        private readonly BindingList<Expense> all = new();
        private readonly Dictionary<int, Expense> allById = new();

        /// <summary>
        /// Looks up defaultExpenseID in the cache and falls back to the first expense when that ID
        /// is absent; on an empty cache, First throws InvalidOperationException.
        /// </summary>
        public Expense Default
            => allById.TryGetValue(defaultExpenseID, out var cached) ? allById[defaultExpenseID] : all.First();

        public BindingList<Expense> All => all;
        public Dictionary<int, Expense> AllById => allById;

        public CachedExpenseRepository(IExpenseRepository inner)
        {
            this.inner = inner;
        }

        public Task<ExpenseDTO> GetDefaultExpenseAsync(int companyId) => inner.GetDefaultExpenseAsync(companyId);
        public Task<ExpenseDTO> RetrieveAsync(int id) => inner.RetrieveAsync(id);
        public Task<FensatixResponse> SaveAsync(ExpenseDTO entity, int companyId) => inner.SaveAsync(entity, companyId);
        public Task<FensatixResponse> UpdateAsync(ExpenseDTO entity) => inner.UpdateAsync(entity);
        public Task<FensatixResponse> DeleteAsync(int id) => inner.DeleteAsync(id);

        /// <summary>
        /// Maps first and clears after, so an exception from the mapper keeps the previous cache.
        /// Null mappings are skipped, and for repeated IDs the dictionary keeps the last one while
        /// the list keeps all of them.
        /// </summary>
        private void ProcessDtos(IEnumerable<ExpenseDTO> dtoList)
        {
            var processed = new List<Expense>();

            foreach (var dto in dtoList)
            {
                var b = ExpenseDtoMapper.FromDto(dto, dto.AssociatedUser);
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

        public async Task<IEnumerable<ExpenseDTO>> RefreshAsync(int companyId)
        {
            IEnumerable<ExpenseDTO> dtoList = await inner.RefreshAsync(companyId);
            // A null result from the inner repository leaves the cache untouched and is returned
            // as-is.
            if (dtoList != null)
                ProcessDtos(dtoList);
            return dtoList;
        }
    }
}
