/*
 * Item-group contract that only refreshes values of type string.
 */
namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory
{
	public interface IItemGroupRepository : IRefreshable<string>
	{
	}
}
