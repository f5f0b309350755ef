/*
 * Declares expense data access: generic CRUD and refresh, plus fetching a company's default
 * expense.
 */
using ZaldeTro.Dranerel.dto.Transactions;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions
{
	public interface IExpenseRepository : IRepository<ExpenseDTO>, IRefreshable<ExpenseDTO>
	{
		Task<ExpenseDTO> GetDefaultExpenseAsync(int companyId);
	}
}
