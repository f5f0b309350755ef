/*
 * Records an expense account as a named, inactivatable business object with account number,
 * description, opening and current balance and account type, each set through SetProperty.
 */
using ZaldeTro.Dranerel.Base;
namespace ZaldeTro.Dranerel.Transactions
{
    #region Expense
    public class Expense : NamedBusinessObject, IInactivate
    {
        #region Private Fields

        private string accountNumber;
        private string description;
        private decimal openingBalance;
        private decimal currentBalance;
        private CashAccountType accountType;
        #endregion Private Fields

        #region Public Properties

        public string AccountNumber { get => accountNumber; set => SetProperty(value, ref accountNumber); }
        public string Description { get => description; set => SetProperty(value, ref description); }
        public decimal OpeningBalance { get => openingBalance; set => SetProperty(value, ref openingBalance); }
        public decimal CurrentBalance { get => currentBalance; set => SetProperty(value, ref currentBalance); }
        public CashAccountType AccountType { get => accountType; set => SetProperty(value, ref accountType); }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Only the name and creating user are set; balances start at zero and AccountType at its
        /// default, CashAtHand, the enum's first member.
        /// </summary>
        public Expense(string name, int createdBy) { Name = name; associatedUser = createdBy; }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// MemberwiseClone copies each field, all of them values or strings here.
        /// </summary>
        public Expense ShallowCopy() => (Expense)MemberwiseClone();

        #endregion Public Methods
    }
    #endregion
}
