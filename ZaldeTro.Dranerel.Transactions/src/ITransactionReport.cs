using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.Transactions
{
    /// <summary>
    /// Reports are restricted to business transaction types so every listed entry carries the
    /// shared transaction members.
    /// </summary>
    public interface ITransactionReport<T> where T:BusinessTransaction
    {
        /// <summary>
        /// The number of transactions carried out
        /// </summary>
        public int NumberOfTransactions { get; }
        /// <summary>
        /// The total monetary value of the transactions
        /// </summary>
        public decimal TotalOfTransactions { get; }
        /// <summary>
        /// Revenue-Expenses
        /// </summary>
        public decimal Profit { get; }
        /// <summary>
        /// The transactions the counts and totals are expected to be drawn from.
        /// </summary>
        public IEnumerable<T> Transactions { get; }
    }
}
