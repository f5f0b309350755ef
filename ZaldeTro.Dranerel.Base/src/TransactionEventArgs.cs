/*
 * Event data that wraps one transaction through its IBusinessTransaction interface and is
 * read-only once constructed.
 */
using System;

namespace ZaldeTro.Dranerel.Base
{
    public class TransactionEventArgs: EventArgs
    {
        private readonly IBusinessTransaction transaction;

        public TransactionEventArgs(IBusinessTransaction transaction) => this.transaction = transaction;

        public IBusinessTransaction Transaction => transaction;
    }

}
