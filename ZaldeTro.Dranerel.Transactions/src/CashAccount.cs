using ZaldeTro.Dranerel.Base;
namespace ZaldeTro.Dranerel.Transactions
{
    #region Chart of account

    /// <summary>
    /// The numeric values follow declaration order starting at zero, so reordering or inserting
    /// members changes any stored integer value.
    /// </summary>
    public enum CashAccountType : int
    {    /*Account type are of an enum type*/
        CashAtHand,
        CashAtBank,
        Asset,
        Liability,
        Equity,
        Income,
        Expense,
    }

    public interface ICashAccount : IBusinessObject, INamedBusinessObject, IBusinessAccount
    {
        CashAccountType AccountType { get; set; }
        string Description { get; set; }
        ICashAccount ShallowCopy();
    }

    public class CashAccount : NamedBusinessObject, ICashAccount
    {
        string accountNumber;
        string description;
        CashAccountType accountType;
        decimal openingBalance;
        decimal currentBalance;
        /// <summary>
        /// Opening balance, if a credit (Asset/Expense) then negative if balance, positive if debit, if liability, the credit is positive and the debit is negative from slef calculation everything must be taken to decrease or increase
        /// </summary>
        public decimal OpeningBalance { get => openingBalance; set => SetProperty(value, ref openingBalance); }
        public decimal CurrentBalance { get => currentBalance; set => SetProperty(value, ref currentBalance); }

        public CashAccountType AccountType { get => accountType; set => SetProperty(value, ref accountType); }

        public virtual string Description { get => description; set => SetProperty(value, ref description); }
        /// <summary>
        /// This setter assigns the field directly, so changing the account number raises no change
        /// notification, unlike the other properties.
        /// </summary>
        public string AccountNumber { get => accountNumber; set => accountNumber = value; }

        /// <summary>
        /// The account number is set through the field and so raises no notification, while the
        /// name and description go through their setters.
        /// </summary>
        public CashAccount(string accountName, int createdBy, string acctNum = "", string desc = "")
        {
            Name = accountName;
            accountNumber = acctNum;
            Description = desc;
            associatedUser = createdBy;
        }

        /// <summary>
        /// Member-wise copy, so reference fields are shared with the original and the balances are
        /// copied as values.
        /// </summary>
        public ICashAccount ShallowCopy()
        {
            return (CashAccount)this.MemberwiseClone();
        }
    }
    #endregion
}
