/*
 * Read-only ID and name, which ItemGroup implements for saleable groupings.
 */
namespace ZaldeTro.Dranerel.Inventory;
public interface ISaleableGroup
{
    int ID { get; }
    string Name { get; }
}
