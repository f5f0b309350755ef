/*
 * Holds a supplier's personal details, account number and opening and current balances, like
 * Client but without credit limit, copayer or visit tracking. Setters go through the inherited
 * SetProperty, and Name is derived from the first and other names.
 */
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.Transactions
{
    public interface ISupplier : IPerson,IInactivate, IBusinessObject, INamedBusinessObject
    {
        /// <summary>
        /// Opening Balance for Supplier
        /// </summary>
        public decimal OpeningBalance { get; set; }
        /// <summary>
        /// Current Balance for Supplier
        /// </summary>
        public decimal CurrentBalance { get; set; }

        public ISupplier ShallowCopy();
    }

    public class Supplier : NamedBusinessObject, IBusinessAccount, ISupplier

    {
        string firstName;
        string otherNames;
        string accountNumber = "";
        string email;
        string address;
        string phone;

        string country;
        string city;

        decimal openingBalance;
        decimal currentBalance;

        /// <summary>
        /// Joins first and other names with a space then trims, so a null OtherNames gives just the
        /// first name while "Bo" and "Lee" give "Bo Lee". Read-only: set FirstName or OtherNames.
        /// </summary>
        public override string Name { get => (firstName + " " + otherNames).Trim(); }


        public string AccountNumber { get => accountNumber; set => SetProperty(value, ref accountNumber); }
        public string FirstName { get => firstName; set => SetProperty(value, ref firstName); }
        public string OtherNames { get => otherNames; set => SetProperty(value, ref otherNames); }


        public string Email { get => email; set => SetProperty(value, ref email); }
        public string Address { get => address; set => SetProperty(value, ref address); }
        public string Phone { get => phone; set => SetProperty(value, ref phone); }
        public string Country { get => country; set => SetProperty(value, ref country); }
        public string City { get => city; set => SetProperty(value, ref city); }

        /// <summary>
        /// Opening Balance for Supplier
        /// </summary> 
        public decimal OpeningBalance { get => openingBalance; set => SetProperty(value, ref openingBalance); }
        /// <summary>
        /// Current Balance for Supplier
        /// </summary>
        public decimal CurrentBalance { get => currentBalance; set => SetProperty(value, ref currentBalance); }

        /// <summary>
        /// Both names are written to their fields directly, bypassing SetProperty; balances start
        /// at zero and the account number as an empty string.
        /// </summary>
        public Supplier(string firstName, int createdBy, string otherNames = null) 
        {
            this.firstName = firstName;

            associatedUser = createdBy;
            this.otherNames = otherNames;
        }

        /// <summary>
        /// MemberwiseClone gives a field-by-field copy, returned through the ISupplier interface.
        /// </summary>
        public ISupplier ShallowCopy()
        {
            return (Supplier)this.MemberwiseClone();
        }
    }
}
