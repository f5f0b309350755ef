/*
 * Event data for an altered transaction, holding the transaction before and after the change; both
 * are fixed at construction.
 */
using System;

namespace ZaldeTro.Dranerel.Base
{
    public class TransactionChangedEventArgs : EventArgs
    {
        public BusinessTransaction OldTransaction { get; }
        public BusinessTransaction NewTransaction { get; }

        public TransactionChangedEventArgs(BusinessTransaction oldTx, BusinessTransaction newTx)
        {
            OldTransaction = oldTx;
            NewTransaction = newTx;
        }
    }
}
