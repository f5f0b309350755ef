/*
 * Purchase repository: generic repository, bulk retrieval, and the ICreditable contract over
 * PurchaseDto.
 */
using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
	public interface IPurchaseRepository : IRepository<PurchaseDto>, IGetMany<PurchaseDto>, ICreditable<PurchaseDto>
	{
	}
}
