/*
 * Shelf-location contract that, like item groups, refreshes plain strings only.
 */
namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory
{
	public interface IShelfLocationRepository : IRefreshable<string>
	{
	}
}
