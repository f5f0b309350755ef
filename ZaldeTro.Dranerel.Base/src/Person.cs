/*
 * Abstract base for individuals that builds the display name from the first and other names and
 * ties identity to the database ID. Property setters go through the inherited SetProperty so that
 * bindings can observe changes, while equality and hashing both use ID alone.
 */
using System;

namespace ZaldeTro.Dranerel.Base
{
    /// <summary>
    /// This class captures the information of an entity with an individual identity
    /// </summary>
    public abstract class Person : NamedBusinessObject, IPerson, IFormattable, IEquatable<Person>
    {
        #region Instance Variables
        protected string firstName;
        protected string otherNames;
        protected string address;
        protected string phone;
        protected string email;
        protected string country;
        protected string city;
        #endregion

        #region Instance Properties

        public string FirstName
        {
            get { return firstName; }
            set { SetProperty(value, ref firstName); }
        }
        public string OtherNames
        {
            get { return otherNames; }
            set { SetProperty(value, ref otherNames); }
        }
        public string Address
        {
            get { return address; }
            set { SetProperty(value, ref address); }
        }
        public string Country
        {
            get { return country; }
            set { SetProperty(value, ref country); }
        }
        public string City
        {
            get { return city; }
            set { SetProperty(value, ref city); }
        }
        public string Phone
        {
            get { return phone; }
            set { SetProperty(value, ref phone); }
        }
        public string Email
        {
            get { return email; }
            set { SetProperty(value, ref email); }
        }

        // expose mandatory contractual properties of a named business object
        public override string Name => $"{FirstName} {OtherNames}".Trim();

        #endregion

        #region Constructor
        /// <summary>
        /// Only the first name and the creator are set here, and the field is written directly
        /// rather than through SetProperty; the other personal fields start out null.
        /// </summary>
        public Person(string firstName, int createdby = 0)
        {
            this.firstName = firstName;
            associatedUser = createdby;
        }
        #endregion

        #region Overriden Methods
        /// <summary>
        /// Name trims the joined text, so FirstName "Ana" with a null OtherNames gives "Ana " and
        /// then "Ana".
        /// </summary>
        public override string ToString() => Name;

        /// <summary>
        /// The format and provider arguments are both ignored, and the result is the plain Name.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) => ToString();

        /// <summary>
        /// Any two Person instances with the same ID compare equal, including two that both still
        /// hold ID 0.
        /// </summary>
        public bool Equals(Person other)
        {
            return other != null && other.ID == this.ID;
        }

        public override bool Equals(object obj)
        {
            // Null and non-Person objects fail the as cast, so they compare unequal.
            var otherPerson = obj as Person;
            return otherPerson != null && Equals(otherPerson);
        }

        /// <summary>
        /// Hashes the ID alone, which keeps hash codes consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
        #endregion
    }

}
