/*
 * Holds a client's personal details, account number, balances, credit limit and optional copayer,
 * with most setters routed through the inherited SetProperty. The displayed name is built from the
 * first and other names, and the last-visit text comes from a date that only SetLastVisit writes.
 */
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.Transactions
{
    public interface IClient : IPerson, IInactivate, IBusinessObject, INamedBusinessObject
    {
        #region Properties

        ICopayer Copayer { get; set; }
        decimal CreditLimit { get; set; }
        decimal CurrentBalance { get; set; }
        decimal OpeningBalance { get; set; }

        IClient ShallowCopy();

        string LastVisit { get; }

        #endregion Properties
    }

    public class Client : NamedBusinessObject, IBusinessAccount, IClient
    {
        #region Private Fields

        string firstName;
        string otherNames;
        string accountNumber = "";
        decimal openingBalance;
        decimal currentBalance;
        decimal creditLimit;
        ICopayer copayer;
        string email;
        string address;
        string phone;
        string country;
        string city;
        DateTime lastVisit;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The first name goes straight into its field while the other names and credit limit pass
        /// through their setters; a new client starts with a credit limit of -1 and no visit
        /// recorded.
        /// </summary>
        public Client(string _firstName, int createdBy, string otherNames = null)
        {
            firstName = _firstName;
            OtherNames = otherNames;

            CreditLimit = -1;
            associatedUser = createdBy;
        }
        #endregion Public Constructors

        /// <summary>
        /// Joins first and other names with a space and trims, so "Ann" with null other names gives
        /// "Ann". There is no setter; change FirstName or OtherNames instead.
        /// </summary>
        public override string Name { get => (firstName + " " + otherNames).Trim(); }
        /// <summary>
        /// Rounds the days since the stored visit, so a visit 2.6 days ago gives "3 Days ago";
        /// Math.Round rounds halves to even, so 2.5 gives 2. Before SetLastVisit is called the
        /// field holds DateTime's default, giving a very large count.
        /// </summary>
        public string LastVisit { get => Math.Round((DateTime.Now - lastVisit).TotalDays) + " Days ago"; }
        public string AccountNumber { get => accountNumber; set => SetProperty(value, ref accountNumber); }
        public string FirstName { get => firstName; set => SetProperty(value, ref firstName); }
        public string OtherNames { get => otherNames; set => SetProperty(value, ref otherNames); }
        public ICopayer Copayer { get => copayer; set => SetProperty(value, ref copayer); }
        public decimal CreditLimit { get => creditLimit; set => SetProperty(value, ref creditLimit); }
        public string Email { get => email; set => SetProperty(value, ref email); }
        public string Address { get => address; set => SetProperty(value, ref address); }
        public string Phone { get => phone; set => SetProperty(value, ref phone); }
        public string Country { get => country; set => SetProperty(value, ref country); }
        public string City { get => city; set => SetProperty(value, ref city); }

        /// <summary>
        /// Current Balance
        /// </summary>
        public decimal CurrentBalance { get => currentBalance; set => SetProperty(value, ref currentBalance); }
        /// <summary>
        /// Opening Balance
        /// </summary>
        public decimal OpeningBalance { get => openingBalance; set => SetProperty(value, ref openingBalance); }

        #region Public Methods

        /// <summary>
        /// MemberwiseClone copies every field, so the copy and the original refer to the same
        /// ICopayer object and edits to it show through both.
        /// </summary>
        public IClient ShallowCopy()
        {
            IClient client = (IClient)this.MemberwiseClone();
            client.Copayer = this.Copayer;
            return client;
        }
        #endregion Public Methods

        /// <summary>
        /// Writes the field directly, bypassing SetProperty.
        /// </summary>
        public void SetLastVisit(DateTime lastVisit)
        {
            this.lastVisit = lastVisit;
        }
    }
}
