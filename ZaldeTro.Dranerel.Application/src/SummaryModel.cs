/*
 * Dashboard model holding sales, cash, credit and stock figures, plus grouped and ranked lists for
 * display. Every property setter delegates to SetProperty, which writes the backing field and
 * raises PropertyChanged with the property's name only when the new value differs from the stored
 * one. SummaryItem is the header-and-value pair that fills the grouped and ranked collections. The
 * model computes nothing itself; callers assign each figure or collection.
 */
using ZaldeTro.Dranerel.MonetaryTransactions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZaldeTro.Dranerel.Application
{
    /// <summary>
    /// A label-and-amount row used in the summary collections. It raises no change notification, so
    /// editing Header or Value after it is shown is not reported to bindings.
    /// </summary>
    public class SummaryItem
    {
        public string Header { get; set; }
        public decimal Value { get; set; }

        public SummaryItem(string header, decimal value)
        {
            Header = header;
            Value = value;
        }
    }

    public class SummaryModel : INotifyPropertyChanged
    {
        public SummaryModel()
        {

        }
        /// <summary>
        /// Backing fields for the scalar figures; they start at zero and change only through their
        /// property setters.
        /// </summary>
        decimal _totalCash;
        decimal _cashAtHand;
        decimal _cashAtBank;

        decimal _todaycollections;
        decimal _todaycredits;
        decimal _totalCredits;
        int _creditorCount;
        int _customerCount;
        decimal _customerDeposits;
        decimal _todaymargin;
        decimal _unpaidpurchases;
        decimal _stockvalueAtCost;
        decimal _stockvalueAtSale;
        int _itemscount;
        decimal _pendingsales;
        decimal _thisweeksales;
        decimal _thismonthsales;
        decimal _thisyearsales;
        /// <summary>
        /// The collections start as empty instances, never null, so bindings can attach at once.
        /// The ObservableCollection ones report their own adds and removes; the List ones do not.
        /// </summary>
        ObservableCollection<SummaryItem> todaySalesByLocation = new ObservableCollection<SummaryItem>();
        ObservableCollection<SummaryItem> thisWeekSalesByDay = new ObservableCollection<SummaryItem>();
        ObservableCollection<SummaryItem> thisMonthSalesByDate = new ObservableCollection<SummaryItem>();
        ObservableCollection<SummaryItem> thisYearSalesByMonth = new ObservableCollection<SummaryItem>();
        ObservableCollection<Receipt> recentTransactions = new ObservableCollection<Receipt>();
        ObservableCollection<SummaryItem> topPerformingProductByAmount = new ObservableCollection<SummaryItem>();
        List<SummaryItem> topPerformingHour = new List<SummaryItem>();
        List<SummaryItem> topPerformingday = new List<SummaryItem>();
        List<SummaryItem> topPerformingMonth = new List<SummaryItem>();
        List<SummaryItem> topPerformingProductByQuantity = new List<SummaryItem>();
        List<SummaryItem> topPerformingProductGroup = new List<SummaryItem>();
        List<SummaryItem> topPerformingSalesperson = new List<SummaryItem>();
        List<SummaryItem> topPerformingExpense = new List<SummaryItem>();
        List<SummaryItem> topPerformingCustomer = new List<SummaryItem>();
        ObservableCollection<SummaryItem> stockValueByLocation = new ObservableCollection<SummaryItem>();
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Virtual so a subclass can hook every notification; CallerMemberName fills in the
        /// caller's name only when no name is passed.
        /// </summary>
        protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Takes the value first and the storage second. Object.Equals compares decimals and ints
        /// by value and collections by reference, and the method returns false without raising
        /// anything when they are equal.
        /// </summary>
        protected bool SetProperty<T>(T value, ref T storage, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Decimal equality ignores scale: with 5.0 stored, assigning 5.00 counts as equal, so
            // the stored 5.0 and its display are kept.
            if (Equals(storage, value))
            {
                return false;
            }
            storage = value;
            // The name captured by this method's own CallerMemberName is passed on explicitly, so
            // the event carries the property name, such as "TotalCash", not "SetProperty".
            NotifyPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Setters ignore SetProperty's result, so assigning an unchanged value simply raises
        /// nothing.
        /// </summary>
        public decimal TotalCash { 
            get => _totalCash;
            set
            {

                SetProperty(value, ref _totalCash);

            }
        }
        public decimal CashAtHand { 
            get => _cashAtHand;
            set
            {

                SetProperty(value, ref _cashAtHand);

            }
        }
        /// <summary>
        /// CashAtHand and CashAtBank are stored apart from TotalCash, and nothing here keeps
        /// TotalCash equal to their sum; callers set each one.
        /// </summary>
        public decimal CashAtBank { 
            get => _cashAtBank;
            set
            {

                SetProperty(value, ref _cashAtBank);

            }
        }
        /// <summary>
        /// The period sales figures are independent values, and the model derives no week, month or
        /// year total from another figure or from the grouped collections.
        /// </summary>
        public decimal ThisYearSales { 
            get => _thisyearsales;
            set
            {

                SetProperty(value, ref _thisyearsales);

            }
        }
        public decimal ThisMonthSales { 
            get => _thismonthsales;
            set
            {

                SetProperty(value, ref _thismonthsales);

            }
        }
        public decimal ThisWeekSales { 
            get => _thisweeksales;
            set
            {

                SetProperty(value, ref _thisweeksales);

            }
        }
        public decimal PendingSales { 
            get => _pendingsales;
            set
            {

                SetProperty(value, ref _pendingsales);

            }
        }
        public int ItemsCount {
            get => _itemscount;
            set
            {

                SetProperty(value, ref _itemscount);

            }
        }
        public int CustomerCount {
            get => _customerCount;
            set
            {

                SetProperty(value, ref _customerCount);

            }
        }
        public int CreditorCount {
            get => _creditorCount;
            set
            {

                SetProperty(value, ref _creditorCount);

            }
        }
        public decimal StockValueAtCost {
            get => _stockvalueAtCost;
            set
            {

                SetProperty(value, ref _stockvalueAtCost);

            }
        }
        public decimal StockValueAtSale {
            get => _stockvalueAtSale;
            set
            {

                SetProperty(value, ref _stockvalueAtSale);

            }
        }
        /// <summary>
        /// Assigning a different collection raises PropertyChanged for this property, while
        /// assigning the same instance again is ignored. To refresh the rows, either edit the
        /// existing collection or supply a new one.
        /// </summary>
        public ObservableCollection<SummaryItem> StockValueByLocation
        {
            get => stockValueByLocation;
            set
            {

                SetProperty(value, ref stockValueByLocation);

            }
        }
        public decimal UnpaidPurchases
        {
            get => _unpaidpurchases;
            set
            {

                SetProperty(value, ref _unpaidpurchases);

            }
        }
        public decimal TodayCollections
        {
            get => _todaycollections;
            set
            {

                SetProperty(value, ref _todaycollections);

            }
        }
        public decimal TodayCredits
        {
            get => _todaycredits;
            set
            {

                SetProperty(value, ref _todaycredits);

            }
        }
        public decimal TotalCredits
        {
            get => _totalCredits;
            set
            {

                SetProperty(value, ref _totalCredits);

            }
        }
        public decimal CustomerDeposits
        {
            get => _customerDeposits;
            set
            {

                SetProperty(value, ref _customerDeposits);

            }
        }
        public decimal TodayMargin
        {
            get => _todaymargin;
            set
            {

                SetProperty(value, ref _todaymargin);

            }
        }
        public ObservableCollection<SummaryItem> TodaySalesByLocation
        {
            get => todaySalesByLocation;
            set
            {

                SetProperty(value, ref todaySalesByLocation);

            }
        }
        /// <summary>
        /// Rows appear in the order callers add them; the model neither sorts nor totals them.
        /// </summary>
        public ObservableCollection<SummaryItem> ThisWeekSalesByDay
        {
            get => thisWeekSalesByDay;
            set
            {

                SetProperty(value, ref thisWeekSalesByDay);

            }
        }
        public ObservableCollection<SummaryItem> ThisMonthSalesByDate
        {
            get => thisMonthSalesByDate;
            set
            {

                SetProperty(value, ref thisMonthSalesByDate);

            }
        }
        public ObservableCollection<SummaryItem> ThisYearSalesByMonth
        {
            get => thisYearSalesByMonth;
            set
            {

                SetProperty(value, ref thisYearSalesByMonth);

            }
        }
        /// <summary>
        /// The top-performer Lists raise no notification when rows are added, removed or reordered
        /// in place, so a bound view keeps the old rows until a new list instance is assigned.
        /// </summary>
        public List<SummaryItem> TopPerformingHour
        {
            get => topPerformingHour;
            set
            {

                SetProperty(value, ref topPerformingHour);

            }
        }
        public List<SummaryItem> TopPerformingday
        {
            get => topPerformingday;
            set
            {

                SetProperty(value, ref topPerformingday);

            }
        }
        public List<SummaryItem> TopPerformingMonth
        {
            get => topPerformingMonth;
            set
            {

                SetProperty(value, ref topPerformingMonth);

            }
        }
        public List<SummaryItem> TopPerformingProductByQuantity
        {
            get => topPerformingProductByQuantity;
            set
            {

                SetProperty(value, ref topPerformingProductByQuantity);

            }
        }
        /// <summary>
        /// An ObservableCollection, unlike most top-performer lists, so in-place edits to it do
        /// reach a bound view.
        /// </summary>
        public ObservableCollection<SummaryItem> TopPerformingProductByAmount
        {
            get => topPerformingProductByAmount;
            set
            {

                SetProperty(value, ref topPerformingProductByAmount);

            }
        }
        public List<SummaryItem> TopPerformingProductGroup
        {
            get => topPerformingProductGroup;
            set
            {

                SetProperty(value, ref topPerformingProductGroup);

            }
        }
        public List<SummaryItem> TopPerformingSalesperson
        {
            get => topPerformingSalesperson;
            set
            {

                SetProperty(value, ref topPerformingSalesperson);

            }
        }
        public List<SummaryItem> TopPerformingExpense
        {
            get => topPerformingExpense;
            set
            {

                SetProperty(value, ref topPerformingExpense);

            }
        }
        public List<SummaryItem> TopPerformingCustomer
        {
            get => topPerformingCustomer;
            set
            {

                SetProperty(value, ref topPerformingCustomer);

            }
        }
        /// <summary>
        /// Holds Receipt objects directly rather than SummaryItem rows, so a view can bind to
        /// receipt fields; reassignment uses reference equality like the other collections.
        /// </summary>
        public ObservableCollection<Receipt> RecentTransactions
        {
            get => recentTransactions;
            set
            {

                SetProperty(value, ref recentTransactions);

            }
        }
    }
}
