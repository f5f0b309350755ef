/*
 * Holds the figures of a sales report as the caller supplies them: the count, the total, the
 * profit and the sales themselves. Nothing is computed or checked here. The transactions sequence
 * is kept by reference and not copied, so a lazy query is re-run each time it is enumerated.
 */
using System.Collections.Generic;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class SaleTransactionReport : ITransactionReport<Sale>
    {
        readonly int numberOfTransactions;
        readonly decimal totalOfTransactions;
        readonly decimal profit;
        readonly IEnumerable<Sale> transactions;

        public SaleTransactionReport(int numberOfTransactions, decimal totalOfTransactions, decimal profit, IEnumerable<Sale> transactions)
        {
            this.numberOfTransactions = numberOfTransactions;
            this.totalOfTransactions = totalOfTransactions;
            this.profit = profit;
            this.transactions = transactions;
        }

        public int NumberOfTransactions => numberOfTransactions;

        public decimal TotalOfTransactions => totalOfTransactions;

        public decimal Profit => profit;

        public IEnumerable<Sale> Transactions => transactions;
    }
}
