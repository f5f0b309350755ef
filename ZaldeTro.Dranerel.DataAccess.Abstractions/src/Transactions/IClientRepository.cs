/*
 * Declares client data access: generic CRUD and refresh, fetching a company's default client, and
 * checking whether a client id is the default.
 */
using ZaldeTro.Dranerel.dto.Transactions;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions
{
	public interface IClientRepository : IRepository<ClientDTO>, IRefreshable<ClientDTO>
	{
		Task<ClientDTO> GetDefaultClientAsync(int companyId);

		Task<bool> CheckIfDefaultAsync(int clientId);
	}
}
