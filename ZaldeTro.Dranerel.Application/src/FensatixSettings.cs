/*
 * Holds one company's configuration as a flat set of string, boolean, integer and decimal values
 * that a user interface can bind to and watch for edits. The constructor takes only the company id
 * from its caller and writes a default into every other field directly, so building the object
 * raises no change events. After that, every public setter goes through SetProperty, which stores
 * the value and raises PropertyChanged only when the value actually differs. Subscribers see each
 * change synchronously on the thread that called the setter, named by the property's own name.
 */
using System.ComponentModel;

namespace ZaldeTro.Dranerel.Application
{
    /// <summary>
    /// Implementing INotifyPropertyChanged lets binding code or any other listener refresh itself
    /// after a setter runs, without polling the values.
    /// </summary>
    public class FensatixSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields are written only by the constructor and by SetProperty; assigning them
        /// directly anywhere else would skip the change event.
        /// </summary>
        int companyId;
        string companyName;
        string companyAddress;
        string companyPhone;
        string companyLogo;
        string receiptFooter;
        string companyAffiliation;

        /// <summary>
        /// Feature switches; each is read and written through a matching public boolean property of
        /// the same name.
        /// </summary>
        bool updateProductDetailsOnPurchase;
        bool enableCopayment;
        bool enableDiscount;
        bool enableReturns;
        bool enableFullTrust;
        bool adminIsTrustedPro;
        bool allowNegativeInventory;
        bool sellExpiredItem;
        bool roundUpPrices;
        bool nonAdminCanUpdateInventoryQuantity;
        bool allowSalesToMakePurchase;
        bool allowUsersToViewOwnTotals;
        bool enablePaymentByCashier;
        bool enableInterAccountTransferByCashier;

        /// <summary>
        /// These strings all start empty rather than null, so readers that format or compare them
        /// do not meet a null right after construction.
        /// </summary>
        string installationID;
        string defaultPrintOption;
        string salesPrintOption;
        string cashRegisterPrintOption;
        string pickUpPrintOption;

        bool hideCustomerHistory;
        bool allowUsersToViewHistory;
        bool showHistoryPanel;
        bool showQueuePanel;
        bool showOSTrackerPanel;
        bool showExpiryHotlist;
        int defaultCustomer;
        int defaultCashAccount;
        bool showItemsInUnpaidInvoice;
        bool showItemsInPaidInvoice;
        bool showBarcodeInUnpaidInvoice;
        bool showBarcodeInPaidInvoice;
        int defaultWindow;
        bool autoSubmitPayment;

        /// <summary>
        /// The shortage values are separate fields with separate events, so changing
        /// CloseWithShortage does not touch MaxAllowableShortage or notify on it.
        /// </summary>
        bool closeWithShortage;
        decimal maxAllowableShortage;
        bool printRefunds;
        bool printReceiptOnPayment;
        bool enableWholesale;
        bool showCustomerBalanceOnReceipt;

        /// <summary>
        /// Only the id comes from the caller; every other value starts from the fixed defaults
        /// below until code assigns the properties.
        /// </summary>
        public FensatixSettings(int companyId)
        {
            // Writing the field rather than the CompanyId property skips SetProperty, and no
            // handler could be attached yet in any case.
            this.companyId = companyId;
            companyName = "SAMPLE TRADERS, LIMITED";
            companyAddress = "1, Example Street, Sample Town";
            companyPhone = "00000000000";
            companyLogo = ""; // Provide a default value
            receiptFooter = "Thank you for choosing us";
            companyAffiliation = "";
            updateProductDetailsOnPurchase = true;
            enableCopayment = false;
            enableDiscount = false;
            enableReturns = true;
            enableFullTrust = false;
            adminIsTrustedPro = false;
            allowNegativeInventory = false;
            sellExpiredItem = false;
            roundUpPrices = true;
            nonAdminCanUpdateInventoryQuantity = true;
            allowSalesToMakePurchase = false;
            allowUsersToViewOwnTotals = true;
            enablePaymentByCashier = true;
            enableInterAccountTransferByCashier = true;

            // Empty strings here are stored as they are; SetProperty treats a later assignment of
            // null as a change, because object.Equals("", null) is false.
            installationID = "";
            defaultPrintOption = "";
            salesPrintOption = "";
            cashRegisterPrintOption = "";
            pickUpPrintOption = "";

            hideCustomerHistory = true;
            allowUsersToViewHistory = true;
            showHistoryPanel = true;
            showQueuePanel = true;
            showOSTrackerPanel = true;
            showExpiryHotlist = true;
            defaultCustomer = 1;
            defaultCashAccount = 1;
            showItemsInUnpaidInvoice = false;
            showItemsInPaidInvoice = true;
            showBarcodeInUnpaidInvoice = true;
            showBarcodeInPaidInvoice = false;
            defaultWindow = 0;
            autoSubmitPayment = false;
            closeWithShortage = true;
            // Decimal literal default; since decimal equality ignores scale, assigning 100.00
            // later is equal to this value and raises no event.
            maxAllowableShortage = 100;
            printRefunds = false;
            printReceiptOnPayment = false;
            enableWholesale = false;
            showCustomerBalanceOnReceipt = false;
        }

        /// <summary>
        /// Stays null until a listener subscribes; handlers are invoked in the order they were
        /// attached.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected and virtual, so a derived class can override it to add behaviour to every
        /// notification, because SetProperty always routes through here.
        /// </summary>
        protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The null-conditional call makes raising the event a no-op when nothing has
            // subscribed, instead of throwing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Generic helper that all setters share; it returns true only when the stored value
        /// changed, though the setters here ignore that result.
        /// </summary>
        protected bool SetProperty<T>(T value, ref T storage, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // object.Equals handles nulls and uses the type's own Equals, so strings compare by
            // content: setting CompanyName to an equal string leaves storage alone and raises
            // nothing.
            if (object.Equals(storage, value)) return false;
            // The field is updated before the event fires, so a handler that reads the property
            // back gets the new value.
            storage = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Each setter passes its name through nameof, which keeps the event's property name equal
        /// to the property even if the setter is moved or renamed; the CallerMemberName default
        /// would give the same name from inside a setter.
        /// </summary>
        public int CompanyId { get { return companyId; } set { SetProperty(value, ref companyId,nameof(CompanyId) ); } }
        public string CompanyName { get { return companyName; } set { SetProperty(value, ref companyName,nameof(CompanyName) ); } }
        public string CompanyAddress { get { return companyAddress; } set { SetProperty(value, ref companyAddress,nameof(CompanyAddress) ); } }
        public string CompanyPhone { get { return companyPhone; } set { SetProperty(value, ref companyPhone,nameof(CompanyPhone) ); } }
        public string ReceiptFooter { get { return receiptFooter; } set { SetProperty(value, ref receiptFooter,nameof(ReceiptFooter) ); } }
        public string CompanyAffiliation { get { return companyAffiliation; } set { SetProperty(value, ref companyAffiliation,nameof(CompanyAffiliation) ); } }
        public string CompanyLogo { get { return companyLogo; } set { SetProperty(value, ref companyLogo,nameof(CompanyLogo) ); } }
        /// <summary>
        /// Expression-bodied form of the same getter and setter pattern; it behaves exactly like
        /// the single-line properties around it.
        /// </summary>
        public bool UpdateProductDetailsOnPurchase
        {
            get => updateProductDetailsOnPurchase;
            set => SetProperty(value, ref updateProductDetailsOnPurchase, nameof(UpdateProductDetailsOnPurchase));
        }
        public bool EnableCopayment { get { return enableCopayment; } set { SetProperty(value, ref enableCopayment,nameof(EnableCopayment) ); } }
        public bool EnableDiscount { get { return enableDiscount; } set { SetProperty(value, ref enableDiscount,nameof(EnableDiscount) ); } }
        public bool EnableReturns { get { return enableReturns; } set { SetProperty(value, ref enableReturns,nameof(EnableReturns) ); } }
        public bool EnableFullTrust { get { return enableFullTrust; } set { SetProperty(value, ref enableFullTrust,nameof(EnableFullTrust) ); } }
        public bool AdminIsTrustedPro { get { return adminIsTrustedPro; } set { SetProperty(value, ref adminIsTrustedPro,nameof(AdminIsTrustedPro) ); } }
        public bool AllowNegativeInventory { get { return allowNegativeInventory; } set { SetProperty(value, ref allowNegativeInventory,nameof(AllowNegativeInventory) ); } }
        public bool SellExpiredItem { get { return sellExpiredItem; } set { SetProperty(value, ref sellExpiredItem,nameof(SellExpiredItem) ); } }
        public bool RoundUpPrices { get { return roundUpPrices; } set { SetProperty(value, ref roundUpPrices,nameof(RoundUpPrices) ); } }
        public bool NonAdminCanUpdateInventoryQuantity { get { return nonAdminCanUpdateInventoryQuantity; } set { SetProperty(value, ref nonAdminCanUpdateInventoryQuantity,nameof(NonAdminCanUpdateInventoryQuantity) ); } }
        public bool AllowSalesToMakePurchase { get { return allowSalesToMakePurchase; } set { SetProperty(value, ref allowSalesToMakePurchase,nameof(AllowSalesToMakePurchase) ); } }
        public bool AllowUsersToViewOwnTotals { get { return allowUsersToViewOwnTotals; } set { SetProperty(value, ref allowUsersToViewOwnTotals,nameof(AllowUsersToViewOwnTotals) ); } }
        public bool EnablePaymentByCashier { get { return enablePaymentByCashier; } set { SetProperty(value, ref enablePaymentByCashier,nameof(EnablePaymentByCashier) ); } }
        public bool EnableInterAccountTransferByCashier { get { return enableInterAccountTransferByCashier; } set { SetProperty(value, ref enableInterAccountTransferByCashier,nameof(EnableInterAccountTransferByCashier) ); } }

        /// <summary>
        /// Setting an id string to the same text it already holds raises no event, so repeated
        /// loads of identical values do not trigger listeners.
        /// </summary>
        public string InstallationID { get { return installationID; } set { SetProperty(value, ref installationID,nameof(InstallationID) ); } }
        public string DefaultPrintOption { get { return defaultPrintOption; } set { SetProperty(value, ref defaultPrintOption,nameof(DefaultPrintOption) ); } }
        public string SalesPrintOption { get { return salesPrintOption; } set { SetProperty(value, ref salesPrintOption,nameof(SalesPrintOption) ); } }
        public string CashRegisterPrintOption { get { return cashRegisterPrintOption; } set { SetProperty(value, ref cashRegisterPrintOption,nameof(CashRegisterPrintOption) ); } }
        public string PickUpPrintOption { get { return pickUpPrintOption; } set { SetProperty(value, ref pickUpPrintOption,nameof(PickUpPrintOption) ); } }
        public bool HideCustomerHistory { get { return hideCustomerHistory; } set { SetProperty(value, ref hideCustomerHistory,nameof(HideCustomerHistory) ); } }
        public bool AllowUsersToViewHistory { get { return allowUsersToViewHistory; } set { SetProperty(value, ref allowUsersToViewHistory,nameof(AllowUsersToViewHistory) ); } }
        public bool ShowHistoryPanel { get { return showHistoryPanel; } set { SetProperty(value, ref showHistoryPanel,nameof(ShowHistoryPanel) ); } }
        public bool ShowQueuePanel { get { return showQueuePanel; } set { SetProperty(value, ref showQueuePanel,nameof(ShowQueuePanel) ); } }
        public bool ShowOSTrackerPanel { get { return showOSTrackerPanel; } set { SetProperty(value, ref showOSTrackerPanel,nameof(ShowOSTrackerPanel) ); } }
        public bool ShowExpiryHotlist { get { return showExpiryHotlist; } set { SetProperty(value, ref showExpiryHotlist,nameof(ShowExpiryHotlist) ); } }
        /// <summary>
        /// Integer settings compare as boxed values inside SetProperty, so assigning the current
        /// number again does nothing while any other number stores and notifies.
        /// </summary>
        public int DefaultCustomer { get { return defaultCustomer; } set { SetProperty(value, ref defaultCustomer,nameof(DefaultCustomer) ); } }
        public int DefaultCashAccount { get { return defaultCashAccount; } set { SetProperty(value, ref defaultCashAccount,nameof(DefaultCashAccount) ); } }
        public bool ShowItemsInUnpaidInvoice { get { return showItemsInUnpaidInvoice; } set { SetProperty(value, ref showItemsInUnpaidInvoice,nameof(ShowItemsInUnpaidInvoice) ); } }
        public bool ShowItemsInPaidInvoice { get { return showItemsInPaidInvoice; } set { SetProperty(value, ref showItemsInPaidInvoice,nameof(ShowItemsInPaidInvoice) ); } }
        public bool ShowBarcodeInUnpaidInvoice { get { return showBarcodeInUnpaidInvoice; } set { SetProperty(value, ref showBarcodeInUnpaidInvoice,nameof(ShowBarcodeInUnpaidInvoice) ); } }
        public bool ShowBarcodeInPaidInvoice { get { return showBarcodeInPaidInvoice; } set { SetProperty(value, ref showBarcodeInPaidInvoice,nameof(ShowBarcodeInPaidInvoice) ); } }
        /// <summary>
        /// There is no range check on this or any other integer setting; whatever value is assigned
        /// is stored and announced as it is.
        /// </summary>
        public int DefaultWindow { get { return defaultWindow; } set { SetProperty(value, ref defaultWindow,nameof(DefaultWindow) ); } }
        public bool AutoSubmitPayment { get { return autoSubmitPayment; } set { SetProperty(value, ref autoSubmitPayment,nameof(AutoSubmitPayment) ); } }
        public bool CloseWithShortage { get { return closeWithShortage; } set { SetProperty(value, ref closeWithShortage,nameof(CloseWithShortage) ); } }
        /// <summary>
        /// No lower or upper bound is enforced, so a negative amount is accepted and notified like
        /// any other value; callers that need a limit must check it themselves.
        /// </summary>
        public decimal MaxAllowableShortage { get { return maxAllowableShortage; } set { SetProperty(value, ref maxAllowableShortage,nameof(MaxAllowableShortage) ); } }
        public bool PrintRefunds { get { return printRefunds; } set { SetProperty(value, ref printRefunds,nameof(PrintRefunds) ); } }
        public bool PrintReceiptOnPayment { get { return printReceiptOnPayment; } set { SetProperty(value, ref printReceiptOnPayment,nameof(PrintReceiptOnPayment) ); } }
        public bool EnableWholesale { get { return enableWholesale; } set { SetProperty(value, ref enableWholesale,nameof(EnableWholesale) ); } }
        /// <summary>
        /// Trailing setting of the group; like every property above it, it raises PropertyChanged
        /// with its own name only when the boolean flips, for example false to true, and never on a
        /// repeat assignment.
        /// </summary>
        public bool ShowCustomerBalanceOnReceipt { get { return showCustomerBalanceOnReceipt; } set { SetProperty(value, ref showCustomerBalanceOnReceipt,nameof(ShowCustomerBalanceOnReceipt) ); } }  
    }
}
