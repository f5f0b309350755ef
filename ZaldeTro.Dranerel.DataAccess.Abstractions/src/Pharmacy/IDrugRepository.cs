/*
 * Drug repository: generic repository operations plus refresh over DrugDto records.
 */
using ZaldeTro.Dranerel.dto.Pharmacy;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Pharmacy
{
	public interface IDrugRepository : IRepository<DrugDto>, IRefreshable<DrugDto>
	{
	}
}
