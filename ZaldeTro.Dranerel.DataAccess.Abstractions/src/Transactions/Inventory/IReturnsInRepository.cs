/*
 * Declares returns-in data access: generic CRUD, date-range listing, and approval of one return by
 * id.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory
{
	public  interface IReturnsInRepository : IRepository<ReturnsInDto>, IGetMany<ReturnsInDto>
	{
        Task<FensatixResponse> ApproveAsync(int id);
	}
}
