/*
 * Wraps a set of sales together with a count, a total and a profit that the caller passes in.
 * These figures are get-only and are not recomputed from Transactions, so they match the sales
 * only if the caller made them match.
 */
namespace ZaldeTro.Dranerel.dto.Transactions.Inventory;

public class SaleTransactionReportDto(int numberOfTransactions, decimal totalOfTransactions, decimal profit, IEnumerable<SaleDto> transactions)
{
    public int NumberOfTransactions { get; } = numberOfTransactions;

    public decimal TotalOfTransactions { get; } = totalOfTransactions;

    public decimal Profit { get; } = profit;

    public IEnumerable<SaleDto> Transactions { get; } = transactions;
}
