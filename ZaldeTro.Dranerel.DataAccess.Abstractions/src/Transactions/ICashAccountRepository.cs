/*
 * Cash account repository: generic repository plus refresh over CashAccountDTO records.
 */
using ZaldeTro.Dranerel.dto.Transactions;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions
{
	public interface ICashAccountRepository : IRepository<CashAccountDTO>, IRefreshable<CashAccountDTO>
	{
	}
}
