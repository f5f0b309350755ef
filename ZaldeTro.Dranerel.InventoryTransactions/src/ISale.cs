/*
 * Describes a sale invoice with status, customer, due date, amount paid, derived profit and
 * cumulative discount, plus deep copying and copayer charges.
 */
using System;
using System.Collections.Specialized;
using ZaldeTro.Dranerel.Transactions;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    ///<inheritdoc/>
    public interface ISale : IInventoryTransaction, IPayableTransaction
    {
        InvoiceStatus Status { get; set; }
        IClient Customer { get; set; }

        DateTime DueDate { get; set; }
        decimal AmountPaid { get; set; }
        decimal Profit { get; }

        decimal CumulativeDiscountAllowed { get; }

        /// <summary>
        /// Its signature fits NotifyCollectionChangedEventHandler, so it can be subscribed to
        /// CartItems.CollectionChanged.
        /// </summary>
        void Cartitems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e);
        ISale DeepCopy();

        decimal GetCopayerCharges();
    }
}
