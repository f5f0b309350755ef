using System;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.InventoryTransactions;

namespace ZaldeTro.Dranerel.MonetaryTransactions
{

    /// <summary>
    /// The movement of cash from one account to another.
    /// </summary>
    public class CashTransfer : MonetaryTransaction
    {
        #region Attributes

        private CashAccount _toaccount;

        /// <summary>
        /// In a transfer txn the party is the account that receives the cash
        /// </summary>
        public override INamedBusinessObject Party
        {
            get { return _toaccount; }

        }
        #endregion

        #region Properties
        /// <summary>
        /// The account to be credited with the specified amount
        /// </summary>
        public CashAccount ToAccount
        {
            get { return _toaccount; }
            set { SetProperty<CashAccount>(value, ref _toaccount); }
        }
        public override string TypeName
        {
            get { return this.TypeInfo.ShortName; }
        }
        /// <summary>
        /// A transfer is never pending; it takes effect as soon as it is recorded.
        /// </summary>
        public override bool IsPending
        {
            get { return false; }
        }

        public override string TransactionStatus{get;}
        #endregion

        #region Constructors
        public CashTransfer(int createdBy, CashAccount fromAccount, CashAccount toAccount, IBusinessLocation location, decimal amount = 0, string transactionStatus = "Original")
        {
            // The type info is created before anything else so that TypeName, which reads its
            // ShortName, is usable as soon as construction ends.
            typeInfo = new TransactionTypeInfo("Cash Transfer", "Transfer", "TRF");
            this.TransactionDate = System.DateTime.Now;
            // The base account field holds the source of the cash; the receiving account is kept
            // separately and also serves as the Party.
            _account = fromAccount;
            _toaccount = toAccount;
            associatedUser = createdBy;
            this.location = location;
            this.TotalAmount = amount;
            sessionID = ActivitySession.CurrentSession.ID;
            // TransactionStatus has only a getter, so it can be set here in the constructor and
            // nowhere else.
            TransactionStatus = transactionStatus;
        }
        #endregion
    }
}
