/*
 * Declares generic create, read, update and delete by integer id. Only save takes a company id,
 * and the writes return FensatixResponse.
 */
using ZaldeTro.Dranerel.Base;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions
{
	public interface IRepository<T> where T: class
	{
		Task<T> RetrieveAsync(int id);
		Task<FensatixResponse> SaveAsync(T entity, int companyId);
		Task<FensatixResponse> UpdateAsync(T entity);
		Task<FensatixResponse> DeleteAsync(int id);
	}
}
