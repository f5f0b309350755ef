/*
 * Declares reloading the whole set of T for one company, returned as an enumerable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions
{
	public interface IRefreshable<T>
	{
		Task<IEnumerable<T>> RefreshAsync(int companyId);
	}
}
