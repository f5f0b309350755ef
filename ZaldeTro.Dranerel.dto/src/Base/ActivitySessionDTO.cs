/*
 * Holds one activity session's identity, host user and device, its time span and a set of money
 * totals, several of them split into cash and bank figures. Every member is a plain settable
 * property with no logic, so nothing here ties the figures to one another.
 */
using System;

namespace ZaldeTro.Dranerel.dto.Base;

public class ActivitySessionDTO
{
    public int ID { get; set; }
    public int LocationId { get; set; }

    public int HostUserId { get; set; }

    public string HostDevice { get; set; } = string.Empty;
    public DateTime StartTime { get; set; }

    public DateTime EndTime { get; set; }
    /// <summary>
    /// Duration is stored on its own and is not computed from StartTime and EndTime, so whoever
    /// sets one of the three must keep the others in step.
    /// </summary>
    public TimeSpan Duration { get; set; }

    public int Status { get; set; }

    //Totals
    public decimal TotalSales { get; set; }
    public decimal TotalReturns { get; set; }
    public decimal TotalPurchases { get; set; }
    public decimal TotalWalletSales { get; set; }
    public decimal TotalCashReceipts { get; set; }
    public decimal TotalBankReceipts { get; set; }
    /// <summary>
    /// Refunds, purchases and expenses each have a cash and a bank figure but no combined property,
    /// so any overall figure has to be added up by the reader.
    /// </summary>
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
}
