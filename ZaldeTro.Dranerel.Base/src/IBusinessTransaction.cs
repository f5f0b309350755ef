/*
 * Shared shape of money transactions: party, date, amount, location, type and status, on top of
 * the IBusinessObject key and creation data.
 */
using System;

namespace ZaldeTro.Dranerel.Base
{
    /// <summary>
    /// This interface defines properties shared by money transactions
    /// </summary>
    public interface IBusinessTransaction : IBusinessObject
    {
        INamedBusinessObject Party { get; }
        System.DateTime TransactionDate { get; set; }
        decimal TotalAmount { get; set; }
        /// <summary>
        /// TypeInfo bundles the full name, short name and prefix of the transaction type.
        /// </summary>
        TransactionTypeInfo TypeInfo { get; }
        string TypeName { get; }
        bool IsPending { get; }
        IBusinessLocation Location { get; }
        string TransactionStatus { get; }
    }
}
