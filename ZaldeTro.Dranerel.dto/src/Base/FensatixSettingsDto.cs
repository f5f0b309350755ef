/*
 * Carries application-wide settings: company details for receipts, feature switches for sales,
 * payments, panels and invoices, default customer, cash account and window, and print option
 * names. Each property is set on its own. The class derives nothing and enforces no link between
 * flags, such as CloseWithShortage and MaxAllowableShortage.
 */
using System;

namespace ZaldeTro.Dranerel.dto.Base
{
  public class FensatixSettingsDto
  {
    public string CompanyName { get; set; } = "Sample Trading Company Ltd";
    public string CompanyAddress { get; set; } = "1, Example Road, Sample Town";
    public string CompanyPhone { get; set; } = "+10000000000";
    public string ReceiptFooter { get; set; } = "Thanks for your patronage";
    public string CompanyAffiliation { get; set; } = "Sample Affiliate, Limited";
    /// <summary>
    /// CompanyLogo defaults to an empty string rather than null, so readers can test its length
    /// without a null check.
    /// </summary>
    public string CompanyLogo { get; set; } = string.Empty;
    public int CompanyId { get; set; }
    /// <summary>
    /// A new GUID string is generated for every instance constructed, so a stored value must be
    /// assigned over it or each new object reports a different InstallationID.
    /// </summary>
    public string InstallationID { get; set; } = Guid.NewGuid().ToString();

    public bool UpdateProductDetailsOnPurchase { get; set; }
    public bool EnableCopayment { get; set; }
    public bool EnableDiscount { get; set; }
    public bool EnableReturns { get; set; }


    public bool EnableFullTrust { get; set; }
    public bool AdminIsTrustedPro { get; set; }
    public bool AllowNegativeInventory { get; set; }
    public bool SellExpiredItem { get; set; }
    public bool RoundUpPrices { get; set; }
    public bool NonAdminCanUpdateInventoryQuantity { get; set; }
    public bool AllowSalesToMakePurchase { get; set; }
    public bool AllowUsersToViewOwnTotals { get; set; }
    public bool EnablePaymentByCashier { get; set; }
    public bool EnableInterAccountTransferByCashier { get; set; }
    public bool HideCustomerHistory { get; set; }
    public bool AllowUsersToViewHistory { get; set; }
    public bool ShowHistoryPanel { get; set; }
    public bool ShowQueuePanel { get; set; }
    public bool ShowOSTrackerPanel { get; set; }
    public bool ShowExpiryHotlist { get; set; }
    public int DefaultCustomer { get; set; }
    /// <summary>
    /// DefaultCashAccount starts at 1, while DefaultCustomer is left at the int default of 0.
    /// </summary>
    public int DefaultCashAccount { get; set; } = 1;



    public bool ShowItemsInUnpaidInvoice { get; set; }
    public bool ShowItemsInPaidInvoice { get; set; }
    public bool ShowBarcodeInUnpaidInvoice { get; set; }
    public bool ShowBarcodeInPaidInvoice { get; set; }
    public int DefaultWindow { get; set; }

    public bool AutoSubmitPayment { get; set; }
    public bool CloseWithShortage { get; set; }
    /// <summary>
    /// No range check is made here, so a negative or very large shortage limit is stored as given.
    /// </summary>
    public decimal MaxAllowableShortage { get; set; }
    public bool PrintRefunds { get; set; }
    public bool PrintReceiptOnPayment { get; set; }
    public bool EnableWholesale { get; set; }

    /// <summary>
    /// Print options are free strings with no validation, so any mismatch with the names a consumer
    /// expects passes unnoticed.
    /// </summary>
    public string DefaultPrintOption { get; set; } = "Custom";
    public string SalesPrintOption { get; set; } = "Print 1";
    public string CashRegisterPrintOption { get; set; } = "Print 2";
    public string PickUpPrintOption { get; set; } = "Custom";
    public bool ShowCustomerBalanceOnReceipt { get; set; }
  }
}
