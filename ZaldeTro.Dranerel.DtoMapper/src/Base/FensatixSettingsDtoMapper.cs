/*
 * Translates the application settings object to and from its DTO by copying each property by name
 * in both directions. The object holds company identity plus the switches for inventory, payments,
 * printing, returns, wholesale and panel visibility. The two methods mirror each other field for
 * field, so a round trip through the DTO preserves every listed setting. Neither method interprets
 * or validates values: print options, the default window, the default customer and cash account,
 * and the shortage limit all pass through unchanged.
 */
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.DtoMapper.Base
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own.
    /// </summary>
    public class FensatixSettingsDtoMapper
    {

        /// <summary>
        /// Every DTO property is filled from the same-named entity property. Adding a setting
        /// therefore means adding one line here and the matching line in FromDto. A setting copied
        /// in only one direction is lost on the round trip, because FromDto always builds a fresh
        /// object.
        /// </summary>
        public static FensatixSettingsDto ToDto(FensatixSettings entity)
        {
            // A null entity returns null, so callers must check the result before reading any
            // setting from it.
            if(entity is null)
                return null;

            // Company name, address, affiliation, logo, phone and receipt footer are the same six
            // fields CompanyInfoDtoMapper copies. The settings DTO therefore carries its own
            // separate copy of company identity alongside the flags.
            return new FensatixSettingsDto()
            {
                CompanyName = entity.CompanyName,
                CompanyAddress = entity.CompanyAddress,
                CompanyAffiliation = entity.CompanyAffiliation,
                CompanyLogo = entity.CompanyLogo,
                CompanyPhone = entity.CompanyPhone,
                ReceiptFooter = entity.ReceiptFooter,
                AdminIsTrustedPro = entity.AdminIsTrustedPro,
                AllowNegativeInventory = entity.AllowNegativeInventory,
                AllowSalesToMakePurchase = entity.AllowSalesToMakePurchase,
                AllowUsersToViewHistory = entity.AllowUsersToViewHistory,
                AllowUsersToViewOwnTotals = entity.AllowUsersToViewOwnTotals,
                AutoSubmitPayment = entity.AutoSubmitPayment,
                DefaultCashAccount = entity.DefaultCashAccount,
                EnableInterAccountTransferByCashier = entity.EnableInterAccountTransferByCashier,
                MaxAllowableShortage = entity.MaxAllowableShortage,
                NonAdminCanUpdateInventoryQuantity = entity.NonAdminCanUpdateInventoryQuantity,
                CashRegisterPrintOption = entity.CashRegisterPrintOption,
                CloseWithShortage = entity.CloseWithShortage,
                CompanyId = entity.CompanyId,
                DefaultCustomer = entity.DefaultCustomer,
                DefaultPrintOption = entity.DefaultPrintOption,
                DefaultWindow = entity.DefaultWindow,
                EnableCopayment = entity.EnableCopayment,
                EnableDiscount = entity.EnableDiscount,
                EnableFullTrust = entity.EnableFullTrust,
                EnablePaymentByCashier = entity.EnablePaymentByCashier,
                EnableReturns = entity.EnableReturns,
                EnableWholesale = entity.EnableWholesale,
                HideCustomerHistory = entity.HideCustomerHistory,
                InstallationID = entity.InstallationID,
                PickUpPrintOption = entity.PickUpPrintOption,
                PrintReceiptOnPayment = entity.PrintReceiptOnPayment,
                PrintRefunds = entity.PrintRefunds,
                RoundUpPrices = entity.RoundUpPrices,
                SalesPrintOption = entity.SalesPrintOption,
                SellExpiredItem = entity.SellExpiredItem,
                ShowBarcodeInPaidInvoice = entity.ShowBarcodeInPaidInvoice,
                ShowBarcodeInUnpaidInvoice = entity.ShowBarcodeInUnpaidInvoice,
                ShowCustomerBalanceOnReceipt = entity.ShowCustomerBalanceOnReceipt,
                ShowExpiryHotlist = entity.ShowExpiryHotlist,
                ShowHistoryPanel = entity.ShowHistoryPanel,
                ShowItemsInPaidInvoice = entity.ShowItemsInPaidInvoice,
                ShowItemsInUnpaidInvoice = entity.ShowItemsInUnpaidInvoice,
                ShowOSTrackerPanel = entity.ShowOSTrackerPanel,
                ShowQueuePanel = entity.ShowQueuePanel,
                UpdateProductDetailsOnPurchase = entity.UpdateProductDetailsOnPurchase
            };
        }

        /// <summary>
        /// Rebuilds settings from a DTO. A null DTO yields null. Otherwise a new FensatixSettings
        /// instance is always created; no existing instance is updated.
        /// </summary>
        public static FensatixSettings? FromDto(FensatixSettingsDto dto)
        {
            if (dto is not null)
            {
                // CompanyId goes to the constructor and is then assigned again in the initializer
                // with the same value. Object initializers run after the constructor, so for any
                // property the constructor might set, the DTO value is the one that remains.
                return new FensatixSettings(dto.CompanyId)
                {
                    CompanyName = dto.CompanyName,
                    CompanyAddress = dto.CompanyAddress,
                    CompanyAffiliation = dto.CompanyAffiliation,
                    CompanyLogo = dto.CompanyLogo,
                    CompanyPhone = dto.CompanyPhone,
                    ReceiptFooter = dto.ReceiptFooter,
                    AdminIsTrustedPro = dto.AdminIsTrustedPro,
                    AllowNegativeInventory = dto.AllowNegativeInventory,
                    AllowSalesToMakePurchase = dto.AllowSalesToMakePurchase,
                    AllowUsersToViewHistory = dto.AllowUsersToViewHistory,
                    AllowUsersToViewOwnTotals = dto.AllowUsersToViewOwnTotals,
                    AutoSubmitPayment = dto.AutoSubmitPayment,
                    DefaultCashAccount = dto.DefaultCashAccount,
                    EnableInterAccountTransferByCashier = dto.EnableInterAccountTransferByCashier,
                    MaxAllowableShortage = dto.MaxAllowableShortage,
                    NonAdminCanUpdateInventoryQuantity = dto.NonAdminCanUpdateInventoryQuantity,
                    CashRegisterPrintOption = dto.CashRegisterPrintOption,
                    CloseWithShortage = dto.CloseWithShortage,
                    CompanyId = dto.CompanyId,
                    DefaultCustomer = dto.DefaultCustomer,
                    DefaultPrintOption = dto.DefaultPrintOption,
                    DefaultWindow = dto.DefaultWindow,
                    EnableCopayment = dto.EnableCopayment,
                    EnableDiscount = dto.EnableDiscount,
                    EnableFullTrust = dto.EnableFullTrust,
                    EnablePaymentByCashier = dto.EnablePaymentByCashier,
                    EnableReturns = dto.EnableReturns,
                    EnableWholesale = dto.EnableWholesale,
                    HideCustomerHistory = dto.HideCustomerHistory,
                    InstallationID = dto.InstallationID,
                    PickUpPrintOption = dto.PickUpPrintOption,
                    PrintReceiptOnPayment = dto.PrintReceiptOnPayment,
                    PrintRefunds = dto.PrintRefunds,
                    RoundUpPrices = dto.RoundUpPrices,
                    SalesPrintOption = dto.SalesPrintOption,
                    SellExpiredItem = dto.SellExpiredItem,
                    ShowBarcodeInPaidInvoice = dto.ShowBarcodeInPaidInvoice,
                    ShowBarcodeInUnpaidInvoice = dto.ShowBarcodeInUnpaidInvoice,
                    ShowCustomerBalanceOnReceipt = dto.ShowCustomerBalanceOnReceipt,
                    ShowExpiryHotlist = dto.ShowExpiryHotlist,
                    ShowHistoryPanel = dto.ShowHistoryPanel,
                    ShowItemsInPaidInvoice = dto.ShowItemsInPaidInvoice,
                    ShowItemsInUnpaidInvoice = dto.ShowItemsInUnpaidInvoice,
                    ShowOSTrackerPanel = dto.ShowOSTrackerPanel,
                    ShowQueuePanel = dto.ShowQueuePanel,
                    UpdateProductDetailsOnPurchase = dto.UpdateProductDetailsOnPurchase
                };
    }
            // Reached only when the DTO is null.
            return null;
        }
    }
}
