/*
 * Holds one period's money totals as plain settable decimals, most split into cash and bank pairs,
 * with StartTime and EndTime marking the period. Nothing here computes or cross-checks the
 * figures, so a total and its cash and bank parts agree only if whatever fills them makes them
 * agree.
 */
using System;

namespace ZaldeTro.Dranerel.dto
{
    public class ActivitySummaryDto
    {
        public decimal TotalSales { get; set; }
        public decimal TotalReturns { get; set; }
        public decimal TotalPurchases { get; set; }
        public decimal TotalWalletSales { get; set; }
        public decimal TotalCashReceipts { get; set; }
        public decimal TotalBankReceipts { get; set; }
        public decimal CashRefunds { get; set; }
        public decimal BankRefunds { get; set; }
        public decimal CashPurchase { get; set; }
        public decimal BankPurchase { get; set; }
        public decimal CashExpenses { get; set; }
        public decimal BankExpenses { get; set; }
        public decimal TotalCashTransfer { get; set; }
        public decimal TotalBankTransfer { get; set; }
        public decimal TotalCredits { get; set; }
        public decimal TotalDiscounts { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
