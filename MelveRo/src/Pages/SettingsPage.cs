/*
 * Shows the application-wide settings on a page whose checkboxes, combo boxes and text box are
 * two-way bound by property name to the shared App.Settings object. Most admin-only controls are
 * disabled for signed-in users outside the Super and Admin roles. Saving persists that same
 * object, converted to a DTO, for the current company. The page also supplies its own
 * property-change plumbing for the page base type.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZaldeTro.Dranerel.SqlDataAccess.Client;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using System.Runtime.CompilerServices;
using MelveRo.NonUI_Classes;
using System.ComponentModel;
using System.Threading;

namespace MelveRo.Pages
{
    public partial class SettingsPage : IFensatixPage
    {
        /// <summary>
        /// Raised by NotifyPropertyChanged; with no subscribers it stays null and nothing is
        /// raised.
        /// </summary>
        public override event PropertyChangedEventHandler PropertyChanged;

        public SettingsPage()
        {
            InitializeComponent();
            // Each string must match an App.Settings property name exactly. The checkbox's Checked
            // state, or the text of a combo box or text box, is read from and written back to that
            // property on the shared object.
            EnableCopaymentCheckBox.DataBindings.Add("Checked", App.Settings, "EnableCopayment");
            EnableDiscountCheckBox.DataBindings.Add("Checked", App.Settings, "EnableDiscount");
            EnableReturnsCheckBox.DataBindings.Add("Checked", App.Settings, "EnableReturns");
            EnableFullTrustCheckBox.DataBindings.Add("Checked", App.Settings, "EnableFullTrust");
            AdminIsTrustedCheckBox.DataBindings.Add("Checked", App.Settings, "AdminIsTrustedPro");
            AllowNegativeInventoryCheckBox.DataBindings.Add("Checked", App.Settings, "AllowNegativeInventory");
            AllowSellExpiredCheckBox.DataBindings.Add("Checked", App.Settings, "SellExpiredItem");
            RoundUpPriceCheckBox.DataBindings.Add("Checked", App.Settings, "RoundUpPrices");
            AllowUsersToUpdateInventoryQtyCheckBox.DataBindings.Add("Checked", App.Settings, "NonAdminCanUpdateInventoryQuantity");
            AllowDispenserToMakePurchaseCheckBox.DataBindings.Add("Checked", App.Settings, "AllowSalesToMakePurchase");
            UpdateProductDetailsOnPurchaseCheckBox.DataBindings.Add("Checked", App.Settings, "UpdateProductDetailsOnPurchase");
            AllowUsersToviewOwnTotalsCheckBox.DataBindings.Add("Checked", App.Settings, "AllowUsersToViewOwnTotals");
            AllowUsersToViewHistoryCheckBox.DataBindings.Add("Checked", App.Settings, "AllowUsersToViewHistory");
            EnableCashierPaymentCheckBox.DataBindings.Add("Checked", App.Settings, "EnablePaymentByCashier");
            EnableCashierTransferCheckBox.DataBindings.Add("Checked", App.Settings, "EnableInterAccountTransferByCashier");
            HideCustomerHxCheckBox.DataBindings.Add("Checked", App.Settings, "HideCustomerHistory");
            // The combo boxes are DropDownList, so only one of the four listed item texts can be
            // chosen.
            DefaultPrintOptionComboBox.DataBindings.Add("Text", App.Settings, "DefaultPrintOption");
            SalesPrintOptionComboBox.DataBindings.Add("Text", App.Settings, "SalesPrintOption");
            CashPrintOptionComboBox.DataBindings.Add("Text", App.Settings, "CashRegisterPrintOption");
            PickUpPrintOptionComboBox.DataBindings.Add("Text", App.Settings, "PickUpPrintOption");
            AllowedShortageTextBox.DataBindings.Add("Text", App.Settings, "MaxAllowableShortage");
            ShowItemsInUnpaidCheckBox.DataBindings.Add("Checked", App.Settings, "ShowItemsInUnpaidInvoice");
            ShowItemsInPaidCheckBox.DataBindings.Add("Checked", App.Settings, "ShowItemsInPaidInvoice");
            ShowBarcodeInUnpaidCheckBox.DataBindings.Add("Checked", App.Settings, "ShowBarcodeInUnpaidInvoice");
            ShowBarcodeInPaidCheckBox.DataBindings.Add("Checked", App.Settings, "ShowBarcodeInPaidInvoice");
            CloseWithShortageCheckBox.DataBindings.Add("Checked", App.Settings, "CloseWithShortage");
            EnableWholesaleCheckBox.DataBindings.Add("Checked", App.Settings, "EnableWholesale");
            PrintReceiptCheckBox.DataBindings.Add("Checked", App.Settings, "PrintReceiptOnPayment");
            ShowCustomerBalanceCheckBox.DataBindings.Add("Checked", App.Settings, "ShowCustomerBalanceOnReceipt");
            // Disabling applies only to an authenticated principal in neither role. A null
            // principal or identity, or an unauthenticated one, leaves every control enabled. The
            // print-option combo boxes, the ticket checkboxes and the hide-history checkbox are
            // never disabled here.
            if (Thread.CurrentPrincipal is not null
                && Thread.CurrentPrincipal.Identity is not null
                && Thread.CurrentPrincipal.Identity.IsAuthenticated
                && !Thread.CurrentPrincipal.IsInRole("Super")
                && !Thread.CurrentPrincipal.IsInRole("Admin"))
            {
                EnableCopaymentCheckBox.Enabled = false;
                EnableDiscountCheckBox.Enabled = false;
                EnableReturnsCheckBox.Enabled = false;
                EnableFullTrustCheckBox.Enabled = false;
                AdminIsTrustedCheckBox.Enabled = false;
                AllowNegativeInventoryCheckBox.Enabled = false;
                AllowSellExpiredCheckBox.Enabled = false;
                RoundUpPriceCheckBox.Enabled = false;
                AllowUsersToUpdateInventoryQtyCheckBox.Enabled = false;
                AllowDispenserToMakePurchaseCheckBox.Enabled = false;
                UpdateProductDetailsOnPurchaseCheckBox.Enabled = false;
                AllowUsersToviewOwnTotalsCheckBox.Enabled = false;
                AllowUsersToViewHistoryCheckBox.Enabled = false;
                EnableCashierPaymentCheckBox.Enabled = false;
                EnableCashierTransferCheckBox.Enabled = false;
                AllowedShortageTextBox.Enabled = false;
                CloseWithShortageCheckBox.Enabled = false;
                EnableWholesaleCheckBox.Enabled = false;
            }
        }

        /// <summary>
        /// async void because it is an event handler. The save call sends the whole App.Settings
        /// object, holding whatever values the bindings have written into it, and nothing is saved
        /// if the user picks Cancel.
        /// </summary>
        private async void Button8_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Sure?", "Comfirm submission!", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                await App.Get<FensatixSettingsRepository>().SaveAsync(DataAccess.DtoBridge.ToDto(App.Settings), DataAccess.DtoBridge.CurrentCompanyId);
                // Reached only after the awaited save completes; an exception from the save skips
                // it.
                MessageBox.Show("Success", "Tavin Says:");
            }

        }

        #region Board
        /// <summary>
        /// A call made while IsBusy is already true returns at once. Otherwise IsBusy is set and
        /// then cleared with no work between them.
        /// </summary>
        public override async Task ReloadDataAsync()
        {

            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            IsBusy = false;
            return;
        }

        /// <summary>
        /// Object.Equals also treats two nulls as equal. For example, storage 5 and value 5 returns
        /// false with no event, while storage 5 and value 6 stores 6, raises the event for
        /// propertyName and returns true.
        /// </summary>
        protected override bool SetProperty<T>(T value, ref T storage, string propertyName)
        {
            if (Object.Equals(storage, value))
                return false;

            storage = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// When called from a property setter without an argument, the compiler supplies that
        /// property's name.
        /// </summary>
        protected override void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
