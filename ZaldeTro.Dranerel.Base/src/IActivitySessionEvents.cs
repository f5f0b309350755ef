/*
 * Events for a session's transactions being added, removed or altered; the alteration event
 * carries both the old and the new transaction.
 */
using System;

namespace ZaldeTro.Dranerel.Base
{
    public interface IActivitySessionEvents
    {
        event EventHandler<BusinessTransaction> TransactionAdded;
        event EventHandler<BusinessTransaction> TransactionRemoved;
        event EventHandler<TransactionChangedEventArgs> TransactionAltered;
    }
}
