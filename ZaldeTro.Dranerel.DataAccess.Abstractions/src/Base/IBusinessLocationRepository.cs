/*
 * Declares data access for business locations. It combines the generic repository and refresh
 * contracts with activation and inactivation, which return no result.
 */
using ZaldeTro.Dranerel.dto.Base;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Base
{
	public interface IBusinessLocationRepository : IRepository<BusinessLocationDTO>, IRefreshable<BusinessLocationDTO>
	{
		Task ActivateAsync (BusinessLocationDTO location);
		Task InActivateAsync (BusinessLocationDTO location);
	}
}
