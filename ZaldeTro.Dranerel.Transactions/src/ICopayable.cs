/*
 * Exposes the ID, name and unit price of an item that can be copaid.
 */
namespace ZaldeTro.Dranerel.Transactions
{
    public interface ICopayable
    {
        int ID { get; }
        string Name { get; }
        decimal UnitPrice { get; }
    }
}
