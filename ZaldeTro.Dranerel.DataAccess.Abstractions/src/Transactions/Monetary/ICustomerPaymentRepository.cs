/*
 * Customer payment repository contract: generic repository operations plus bulk retrieval through
 * IGetMany.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary
{
	public interface ICustomerPaymentRepository : IRepository<CustomerPaymentDto>, IGetMany<CustomerPaymentDto>
	{
	}
}
