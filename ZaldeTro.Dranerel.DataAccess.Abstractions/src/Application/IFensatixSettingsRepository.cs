/*
 * Declares loading and updating one company's settings object by company id, with the update
 * returning a FensatixResponse.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Application
{
	public interface IFensatixSettingsRepository
	{
		Task<FensatixSettingsDto> LoadSettings(int companyId);

		Task<FensatixResponse> UpdateAsync(FensatixSettingsDto settings, int companyId);
	}
}
