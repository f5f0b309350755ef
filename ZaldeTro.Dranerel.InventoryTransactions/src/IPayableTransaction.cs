/*
 * Adds a read-only balance for payable transactions and a source or destination label for store
 * transactions. InvoiceStatus enumerates invoice states.
 */
namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public interface IPayableTransaction : IInventoryTransaction
    {
        decimal Balance { get; }
    }

    public interface IStoreTransaction : IInventoryTransaction
    {
        string SourceDestination { get; }
    }

    public enum InvoiceStatus
    {
        Unpaid,
        Credit,
        Paid,
        Dispensed,
        Reprint
    }
}
