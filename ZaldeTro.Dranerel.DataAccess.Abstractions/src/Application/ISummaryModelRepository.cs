/*
 * Declares building a summary for one location or for all of a company's locations. Each call
 * takes a SummaryModelDTO and returns one.
 */
using ZaldeTro.Dranerel.dto.Base;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Application
{
	public interface ISummaryModelRepository
	{
		Task<SummaryModelDTO> GetSummaryForLocationAsync(SummaryModelDTO model, int locationId);
		Task<SummaryModelDTO> GetSummaryForAllLocationsAsync(SummaryModelDTO model, int companyId);
	}
}
