/*
 * Declares reading and updating a company's info record by company id, with the update reporting
 * its outcome as a FensatixResponse.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Application
{
	public interface ICompanyRepository
	{
		Task<FensatixResponse> UpdateCompanyInfo(CompanyInfoDTO companyInfo, int companyId);
		Task<CompanyInfoDTO> GetCompanyInfo(int companyId);
	}
}
