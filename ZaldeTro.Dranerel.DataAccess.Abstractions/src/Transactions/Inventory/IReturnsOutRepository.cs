/*
 * Returns-out repository: generic repository operations plus bulk retrieval through IGetMany.
 */
using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
	public interface IReturnsOutRepository : IRepository<ReturnsOutDto>, IGetMany<ReturnsOutDto>
	{
	}
}
