/*
 * Contract for a session's running money totals over a time window. Transactions come in through
 * AddTransaction or AddCreditSale, and ResetTransactions clears them. The decimal properties
 * report sums by channel (cash, bank, wallet) and by kind (sales, returns, purchases, expenses,
 * transfers, refunds).
 */
using System;

namespace ZaldeTro.Dranerel.Base
{
    public interface IActivityCollection
    {
        int ID { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }

        void ResetTransactions();
        void AddCreditSale(MinimalBusinessTransaction tx);
        void AddTransaction(MinimalBusinessTransaction tx);

        /// <summary>
        /// Every total here is get-only, so none of them can be set through this interface.
        /// </summary>
        decimal TotalSales { get;  }
        decimal TotalReturns { get;  }
        decimal TotalPurchases { get;  }
        decimal TotalWalletSales { get;  }
        decimal TotalCashReceipts { get;  }
        decimal TotalBankReceipts { get;  }
        decimal CashRefunds { get;  }
        decimal BankRefunds { get;  }
        decimal CashPurchase { get;  }
        decimal BankPurchase { get;  }
        decimal CashExpenses { get;  }
        decimal BankExpenses { get;  }
        decimal TotalCashTransfer { get;  }
        decimal TotalBankTransfer { get;  }
        decimal TotalCredits { get;  }
        decimal TotalDiscounts { get;  }
        decimal CashBalance { get;  }
        decimal CashAtHandBalance { get;  }
        decimal CashAtBankBalance { get;  }
        decimal TotalReceipts { get;  }
        decimal TotalPayments { get;  }
        decimal TotalCashPayments { get;  }
        decimal TotalBankPayments { get;  }
    }
}
