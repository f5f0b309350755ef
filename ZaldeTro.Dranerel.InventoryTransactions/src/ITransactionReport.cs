/*
 * Summarises transactions of one BusinessTransaction type as a count, total value, profit and the
 * transactions themselves. RefundStatus lists refund states.
 */
using System.Collections.Generic;
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public interface ITransactionReport<T> where T : BusinessTransaction
    {
        int NumberOfTransactions { get; }
        decimal TotalOfTransactions { get; }
        decimal Profit { get; }
        IEnumerable<T> Transactions { get; }
    }

    public enum RefundStatus
    {
        AwaitingApproval,
        Approved,
        Completed
    }
}
