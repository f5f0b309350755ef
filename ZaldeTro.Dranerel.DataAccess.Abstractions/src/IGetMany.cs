/*
 * Declares fetching entities of a reference type for one company between a start date and an end
 * date.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions
{
	public interface IGetMany<T> where T : class
	{
		Task<List<T>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId);
	}
}
