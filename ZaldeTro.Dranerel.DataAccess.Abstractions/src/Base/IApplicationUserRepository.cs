/*
 * Declares data access for application users. Besides the generic members and company-wide refresh
 * inherited from IRepository and IRefreshable, it looks users up by credentials and saves them
 * with a passcode and a location list. It also changes their roles, passcodes and active state.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Base
{
	public interface IApplicationUserRepository : IRepository<ApplicationUserDTO>, IRefreshable<ApplicationUserDTO>
	{
		/// <summary>
		/// The location argument is optional and defaults to null.
		/// </summary>
		Task<ApplicationUserDTO> GetUserByUsernameAndPassword(string username, string passcode, BusinessLocationDTO location = null);
		Task<FensatixResponse> SaveAsync(ApplicationUserDTO user, string passCode, List<int> locationIds, int companyId);
		Task<FensatixResponse> UpdateAsync(ApplicationUserDTO user, List<int> locationIds);
		Task<FensatixResponse> ChangeRolesAsync(ApplicationUserDTO user, string[] newRoles);
		Task<FensatixResponse> ChangePassCodeAsync(ApplicationUserDTO user, string oldPassCode, string newPassCode);
		Task<FensatixResponse> ResetPassCodeAsync(ApplicationUserDTO user);
		Task ActivateAsync(ApplicationUserDTO user);
		Task InActivateAsync(ApplicationUserDTO user);
	}
}
