/*
 * Models a party that pays part of the price of sold items, and the coverage records it holds. A
 * Copayer keeps a list of Copayment entries, each pairing a business object with a percentage from
 * 0 to 100. Covers finds the entry matching an inventory item, product or service by runtime type
 * and ID. Copayment raises its own change notifications and defines equality on the same
 * type-and-ID pair.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.Transactions
{
    public interface ICopayer : IBusinessObject, INamedBusinessObject, IInactivate
    {
        #region Public Properties

        List<ICopayment> ItemsCovered { get; }
        decimal CurrentBalance { get; }
        decimal OpeningBalance { get; set; }
        #endregion Public Properties

        #region Public Methods

        Task<ICopayment> Covers(ISaleable item);
        #endregion Public Methods
    }

    public class Copayer : NamedBusinessObject, ICopayer
    {
        #region Fields

        string email;
        string contact;
        string address;
        string phone;
        /// <summary>
        /// Internal, so code in this assembly can change the balance; outside callers only read it
        /// through CurrentBalance.
        /// </summary>
        internal decimal currentBalance;
        decimal openingBalance;
        /// <summary>
        /// Created empty in the constructor and handed out as-is by ItemsCovered, so callers add or
        /// remove coverage on this very list.
        /// </summary>
        internal List<ICopayment> itemsCovered;

        #endregion Fields

        #region Constructors

        public Copayer(string fullName,decimal currentBalance, int createdBy)
        {
            Name = fullName;
            associatedUser = createdBy;
            this.currentBalance = currentBalance;
            this.itemsCovered = new List<ICopayment>();
        }
        #endregion Constructors

        #region Properties
        public decimal CurrentBalance { get => currentBalance; }
        public List<ICopayment> ItemsCovered { get => itemsCovered; }
        public string Email { get => email; set => SetProperty(value, ref email); }
        public string Contact { get => contact; set => SetProperty(value, ref contact); }
        public string Address { get => address; set => SetProperty(value, ref address); }
        public string Phone { get => phone; set => SetProperty(value, ref phone); }
        public decimal OpeningBalance { get => openingBalance; set => SetProperty(value, ref openingBalance); }

        #endregion

        #region Methods
        /// <summary>
        /// Builds a (type, ID) key, searches synchronously and wraps the answer in a completed
        /// task. A stock entry is keyed by its product, so an Inventory whose Product has ID 7
        /// finds the coverage stored for product 7. Types are compared with ==, so the covered
        /// item's runtime type must match exactly. Other item kinds and items with no entry both
        /// yield null; a null item throws.
        /// </summary>
        public Task<ICopayment> Covers(ISaleable item)
        {
            ArgumentNullException.ThrowIfNull(item, nameof(item));
            var coverageKey = item switch
            {
                Inventory.Inventory stock => (typeof(Inventory.Product), stock.Product.ID),
                Inventory.Product product => (typeof(Inventory.Product), product.ID),
                Service.Service service => (typeof(Service.Service), service.ID),
                _ => ((Type, int)?)null
            };

            if (coverageKey == null)
            {
                return Task.FromResult<ICopayment>(null);
            }

            var result = itemsCovered
                .FirstOrDefault(candidate => candidate.Item.GetType() == coverageKey.Value.Item1 &&
                                             candidate.Item.ID == coverageKey.Value.Item2);

            return Task.FromResult(result);
        }

        /// <summary>
        /// The copy shares the original's itemsCovered list.
        /// </summary>
        public Copayer ShallowCopy()
        {
            return (Copayer)MemberwiseClone();
        }
        #endregion
    }

    public interface ICopayment
    {
        IBusinessObject Item { get; set; }
        decimal PercentageCovered { get; set; }
    }

    public class Copayment : ICopayment, INotifyPropertyChanged,IEquatable<Copayment>
    {
        protected IBusinessObject item;
        protected decimal copayPercent;
        public IBusinessObject Item { get => item; set => SetProperty(value,ref item); }
        public decimal PercentageCovered
        {
            get => copayPercent;
            set
            {
                // Bounds are inclusive: 0 and 100 pass, while -1 or 100.5 throw.
                if (value < 0 || value > 100)
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Coverage percentage must be between 0 and 100.");
                SetProperty(value,ref copayPercent);
            }
        }

        /// <summary>
        /// The percentage goes through its property so the range check applies here too; the item
        /// is stored directly.
        /// </summary>
        public Copayment(IBusinessObject _item, decimal percentCoverage)
        {
            item = _item;
            PercentageCovered = percentCoverage;
        }

        /// <summary>
        /// Uses object.Equals and returns false without raising PropertyChanged when the value is
        /// unchanged.
        /// </summary>
        protected bool SetProperty<T>(T value, ref T storage, [CallerMemberName] string propertyName = "")
        {
            if (Equals(storage, value)) return false;
            storage = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new(propertyName));

        public Copayment ShallowCopy() => (Copayment)this.MemberwiseClone();
        /// <summary>
        /// Equal when both items share runtime type and ID; the percentage is ignored. The hash
        /// uses only the item ID, which equal copayments share.
        /// </summary>
        public bool Equals(Copayment other)
        {
            return other is not null && Item.GetType().Equals( other.Item.GetType()) && Item.ID.Equals(other.Item.ID);
        }

        public override int GetHashCode()
        {
            return item.ID.GetHashCode();
        }

        public override bool Equals(object obj) => obj is Copayment other && Equals(other);
    }
}
