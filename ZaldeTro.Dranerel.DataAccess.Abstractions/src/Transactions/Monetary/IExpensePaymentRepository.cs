/*
 * Expense payment repository contract: generic repository operations plus bulk retrieval through
 * IGetMany.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary
{
	public interface IExpensePaymentRepository : IRepository<ExpensePaymentDto>, IGetMany<ExpensePaymentDto>
	{
	}
}
