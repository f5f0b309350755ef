/*
 * Declares data access for activity sessions. Beyond the generic members inherited from
 * IRepository, it opens, closes and reopens sessions and lists a company's sessions by state.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Application
{
	public interface IActivitySessionRepository : IRepository<ActivitySessionDTO>
	{
		/// <summary>
		/// The device name is optional and defaults to null when a caller omits it.
		/// </summary>
		Task<ActivitySessionDTO> InitializeAsync(ApplicationUserDTO user, BusinessLocationDTO location, int companyId, string deviceName = null);
		Task<bool> CloseAsync(ActivitySessionDTO session);
		Task<FensatixResponse> ReOpenAsync(int sessionId);
		Task<IReadOnlyList<ActivitySessionDTO>> GetAllSessionsAsync(int companyId);
		Task<IReadOnlyList<ActivitySessionDTO>> GetOpenSessionsAsync(int companyId);
		Task<IReadOnlyList<ActivitySessionDTO>> GetClosedSessionsAsync(int companyId);
		Task<ActivitySessionDTO> GetCurrentSessionAsync(ApplicationUserDTO user, BusinessLocationDTO location, int companyId);
	}
}
