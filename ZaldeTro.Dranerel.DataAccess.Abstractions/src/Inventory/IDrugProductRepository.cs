/*
 * Drug product repository: generic repository plus refresh over DrugProductDTO records.
 */
using ZaldeTro.Dranerel.dto.Pharmacy;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory
{
	public interface IDrugProductRepository : IRepository<DrugProductDTO>, IRefreshable<DrugProductDTO>
	{
	}
}
