/*
 * Saves and loads one company's settings. SaveAsync writes them itself as five MERGE upserts, into
 * company_policy, inventory_settings, user_limits, print_options and window_settings, all on one
 * command and one transaction. UpdateAsync and UpdateReplayAsync pass the write to
 * FensatixSettingsSqlStore: the first opens its own connection and transaction, and the second
 * runs on a connection and transaction the caller supplies. LoadSettings reads through the same
 * store, then makes sure the company row has an installation id and copies it onto the result.
 * Each connection this class opens comes from the injected ISqlConnectionFactory and is disposed
 * by the method that created it.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Application;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Base;
using Microsoft.Data.SqlClient;
using System;
using System.Data.Common;

using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Base;

/// <summary>
/// Holds no per-call state beyond its two readonly fields, so every call works on its own
/// connection or on the one it is given.
/// </summary>
public sealed class FensatixSettingsRepository(ISqlConnectionFactory connectionFactory) : IFensatixSettingsRepository
{
    private readonly ISqlConnectionFactory _connectionFactory = connectionFactory;
    /// <summary>
    /// Does the SQL for UpdateAsync, UpdateReplayAsync and LoadSettings. SaveAsync does not use it
    /// and writes its own statements instead.
    /// </summary>
    private readonly FensatixSettingsSqlStore _store = new();

    /// <summary>
    /// Upserts one row per table keyed by companyId and always returns Success once the commit is
    /// reached. For example, the first save for company 7 inserts the five rows, and a later save
    /// updates those same rows in place.
    /// </summary>
    public async Task<FensatixResponse> SaveAsync(FensatixSettingsDto settings, int companyId)
    {
        
        await using var newcon = _connectionFactory.Create();

        await using var command = newcon.CreateCommand();
        await newcon.OpenAsync();
        // The command must have this transaction set, because SqlClient will not run a command on
        // a connection that has a pending local transaction unless the command is enlisted in it.
        var transaction=  newcon.BeginTransaction();
        command.Transaction = transaction;
        // @company_id is added once and shared by all five statements, because each later step
        // only adds its own parameters to the same collection and changes CommandText.
        command.Parameters.AddWithValue("@company_id", companyId);
        command.Parameters.AddWithValue("@enable_copayment",settings.EnableCopayment);
        command.Parameters.AddWithValue("@enable_discount",settings.EnableDiscount);
        command.Parameters.AddWithValue("@enable_returns",settings.EnableReturns);
        command.Parameters.AddWithValue("@enable_fulltrust",settings.EnableFullTrust);
        command.Parameters.AddWithValue("@admin_is_trusted",settings.AdminIsTrustedPro);
        command.Parameters.AddWithValue("@allow_purchase",settings.AllowSalesToMakePurchase);
        command.Parameters.AddWithValue("@update_product",settings.UpdateProductDetailsOnPurchase);
        command.Parameters.AddWithValue("@closewithshortage",settings.CloseWithShortage);
        // MaxAllowableShortage is the one value in this block whose name does not mark it as a
        // flag, and it is passed through exactly as given.
        command.Parameters.AddWithValue("@maxallowableshortage",settings.MaxAllowableShortage);
        command.Parameters.AddWithValue("@printreceiptafterpayment",settings.PrintReceiptOnPayment);
        command.Parameters.AddWithValue("@showcustomerbalanceoninvoice",settings.ShowCustomerBalanceOnReceipt);
        command.Parameters.AddWithValue("@enable_wholesale", settings.EnableWholesale);
        command.Parameters.AddWithValue("@hidecustomerhistory", settings.HideCustomerHistory);
        // A MERGE keyed on company_id updates the company's row if one exists and inserts it
        // otherwise, so a company never needs to be set up before its first save.
        command.CommandText = @"
        MERGE company_policy AS target
        USING (SELECT @company_id AS company_id) AS source ON target.company_id = source.company_id
        WHEN MATCHED THEN
            UPDATE SET
                enable_copayment = @enable_copayment,
                enable_discount = @enable_discount,
                enable_returns = @enable_returns,
                enable_fulltrust = @enable_fulltrust,
                admin_is_trusted_pro = @admin_is_trusted,
                allow_sales_to_make_purchase = @allow_purchase,
                update_product_details_on_purchase = @update_product,
                closewithshortage = @closewithshortage,
                maxallowableshortage = @maxallowableshortage,
                printreceiptafterpayment = @printreceiptafterpayment,
                showcustomerbalanceoninvoice = @showcustomerbalanceoninvoice,
                enable_wholesale = @enable_wholesale,
                hidecustomerhistory = @hidecustomerhistory
        WHEN NOT MATCHED THEN
            INSERT (company_id, enable_copayment, enable_discount, enable_returns, enable_fulltrust,
                    admin_is_trusted_pro, allow_sales_to_make_purchase, update_product_details_on_purchase,
                    closewithshortage, maxallowableshortage, printreceiptafterpayment,
                    showcustomerbalanceoninvoice, enable_wholesale, hidecustomerhistory)
            VALUES (@company_id, @enable_copayment, @enable_discount, @enable_returns, @enable_fulltrust,
                    @admin_is_trusted, @allow_purchase, @update_product,
                    @closewithshortage, @maxallowableshortage, @printreceiptafterpayment,
                    @showcustomerbalanceoninvoice, @enable_wholesale, @hidecustomerhistory);";
        await command.ExecuteNonQueryAsync();

        // The earlier parameters stay on the command. This statement only refers to its own four
        // values and @company_id.
        command.Parameters.AddWithValue("@roundup_prices",settings.RoundUpPrices);
        command.Parameters.AddWithValue("@sell_expired_item",settings.SellExpiredItem);
        command.Parameters.AddWithValue("@negative_inventory",settings.AllowNegativeInventory);
        command.Parameters.AddWithValue("@update_inventory_quantity",settings.NonAdminCanUpdateInventoryQuantity);
        command.CommandText = @"
        MERGE inventory_settings AS target
        USING (SELECT @company_id AS company_id) AS source ON target.company_id = source.company_id
        WHEN MATCHED THEN
            UPDATE SET
                allow_negative_inventory = @negative_inventory,
                sell_expired_item = @sell_expired_item,
                roundup_prices = @roundup_prices,
                nonadmin_can_update_inventory_quantity = @update_inventory_quantity
        WHEN NOT MATCHED THEN
            INSERT (company_id, allow_negative_inventory, sell_expired_item, roundup_prices, nonadmin_can_update_inventory_quantity)
            VALUES (@company_id, @negative_inventory, @sell_expired_item, @roundup_prices, @update_inventory_quantity);";
        // Up to this point the first two upserts are still uncommitted inside the same
        // transaction.
        await command.ExecuteNonQueryAsync();

        // These four flags go to user_limits and follow the same pattern of adding parameters and
        // then swapping the text.
        command.Parameters.AddWithValue("@allowuserstoviewowntotals",settings.AllowUsersToViewOwnTotals);
        command.Parameters.AddWithValue("@allowuserstoviewhistory",settings.AllowUsersToViewHistory);
        command.Parameters.AddWithValue("@allowcashiertomakepayment",settings.EnablePaymentByCashier);
        command.Parameters.AddWithValue("@allowcashiertomaketransfer",settings.EnableInterAccountTransferByCashier);
        command.CommandText = @"
        MERGE user_limits AS target
        USING (SELECT @company_id AS company_id) AS source ON target.company_id = source.company_id
        WHEN MATCHED THEN
            UPDATE SET
                allowuserstoviewowntotals = @allowuserstoviewowntotals,
                allowuserstoviewhistory = @allowuserstoviewhistory,
                allowcashiertomakepayment = @allowcashiertomakepayment,
                allowcashiertomaketransfer = @allowcashiertomaketransfer
        WHEN NOT MATCHED THEN
            INSERT (company_id, allowuserstoviewowntotals, allowuserstoviewhistory, allowcashiertomakepayment, allowcashiertomaketransfer)
            VALUES (@company_id, @allowuserstoviewowntotals, @allowuserstoviewhistory, @allowcashiertomakepayment, @allowcashiertomaketransfer);";
        await command.ExecuteNonQueryAsync();

        // The three print option fields and the five show flags go to print_options, one column
        // for each value.
        command.Parameters.AddWithValue("@default_option",settings.DefaultPrintOption);
        command.Parameters.AddWithValue("@sales",settings.SalesPrintOption);
        command.Parameters.AddWithValue("@cashregister",settings.CashRegisterPrintOption);
        command.Parameters.AddWithValue("@pickup",settings.PickUpPrintOption);
        command.Parameters.AddWithValue("@showitemsinunpaidinvoice",settings.ShowItemsInUnpaidInvoice);
        command.Parameters.AddWithValue("@showitemsinpaidinvoice",settings.ShowItemsInPaidInvoice);
        command.Parameters.AddWithValue("@showbarcodeinunpaidinvoice",settings.ShowBarcodeInUnpaidInvoice);
        command.Parameters.AddWithValue("@showbarcodeinpaidinvoice",settings.ShowBarcodeInPaidInvoice);
        command.CommandText = @"
        MERGE print_options AS target
        USING (SELECT @company_id AS company_id) AS source ON target.company_id = source.company_id
        WHEN MATCHED THEN
            UPDATE SET
                default_option = @default_option,
                sales = @sales,
                cashregister = @cashregister,
                pickup = @pickup,
                showitemsinunpaidinvoice = @showitemsinunpaidinvoice,
                showitemsinpaidinvoice = @showitemsinpaidinvoice,
                showbarcodeinunpaidinvoice = @showbarcodeinunpaidinvoice,
                showbarcodeinpaidinvoice = @showbarcodeinpaidinvoice
        WHEN NOT MATCHED THEN
            INSERT (company_id, default_option, sales, cashregister, pickup,
                    showitemsinunpaidinvoice, showitemsinpaidinvoice,
                    showbarcodeinunpaidinvoice, showbarcodeinpaidinvoice)
            VALUES (@company_id, @default_option, @sales, @cashregister, @pickup,
                    @showitemsinunpaidinvoice, @showitemsinpaidinvoice,
                    @showbarcodeinunpaidinvoice, @showbarcodeinpaidinvoice);";
        await command.ExecuteNonQueryAsync();

        // ShowExpiryHotlist is stored in the column named showexpiryhostlistpanel, so the two
        // names must stay paired when either one is changed.
        command.Parameters.AddWithValue("@showhistorypanel",settings.ShowHistoryPanel);
        command.Parameters.AddWithValue("@showqueuepanel",settings.ShowQueuePanel);
        command.Parameters.AddWithValue("@showostrackerpanel",settings.ShowOSTrackerPanel);
        command.Parameters.AddWithValue("@showexpiryhostlistpanel",settings.ShowExpiryHotlist);
        command.CommandText = @"
        MERGE window_settings AS target
        USING (SELECT @company_id AS company_id) AS source ON target.company_id = source.company_id
        WHEN MATCHED THEN
            UPDATE SET
                showhistorypanel = @showhistorypanel,
                showqueuepanel = @showqueuepanel,
                showostrackerpanel = @showostrackerpanel,
                showexpiryhostlistpanel = @showexpiryhostlistpanel
        WHEN NOT MATCHED THEN
            INSERT (company_id, showhistorypanel, showqueuepanel, showostrackerpanel, showexpiryhostlistpanel)
            VALUES (@company_id, @showhistorypanel, @showqueuepanel, @showostrackerpanel, @showexpiryhostlistpanel);";
        await command.ExecuteNonQueryAsync();
        // All five upserts are committed together in one step, so readers never see one table
        // updated and another not.
        await transaction.CommitAsync();

        return FensatixResponse.Success;
    }

    /// <summary>
    /// The update is delegated to FensatixSettingsSqlStore inside a transaction owned by this method,
    /// and any failure rolls back before being rethrown.
    /// </summary>
    public async Task<FensatixResponse> UpdateAsync(
      FensatixSettingsDto       settings,   
      int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        // Because of await using, the transaction is disposed when the method leaves, on success
        // and on failure alike.
        await using var t = c.BeginTransaction();
        try
        {
            await _store.UpdateAsync(settings, companyId, c, t);     
            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            // The bare throw rethrows the original exception with its stack trace after the
            // rollback.
            await t.RollbackAsync(); throw;                
        }
    }

    /// <summary>
    /// The caller owns c and t. The connection must already be open and t must belong to it.
    /// Nothing here commits or rolls back, so the write only lasts if the caller commits t.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(FensatixSettingsDto settings, int companyId, SqlConnection c, SqlTransaction t)
    {
        await _store.UpdateAsync(settings, companyId, c, t);
        return FensatixResponse.Success;
    }

    /// <summary>
    /// Returns whatever the store loads for companyId, with InstallationID filled in from the
    /// company table whenever a settings object came back.
    /// </summary>
    public async Task<FensatixSettingsDto> LoadSettings(int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();  
        // The store may return null. The check below relies on that.
        var settings = await _store.LoadAsync(companyId, c);
        // The till keeps the installation id stored on its company row, given once and without '-',
        // since printed codes ("FENSATIX-installation-prefix-id") are read back split on '-'.
        await using var q = new SqlCommand("update company set installation_id = @installation_id where id = @company_id and installation_id is null; select installation_id from company where id = @company_id", c);
        // A new GUID is made on every call, but the "is null" condition means it is only written
        // the first time. Later calls read back the id already stored. Format "N" gives 32 hex
        // digits with no hyphens, which keeps the id whole when a printed code is split on '-'.
        q.Parameters.AddWithValue("@installation_id", Guid.NewGuid().ToString("N"));
        q.Parameters.AddWithValue("@company_id", companyId);
        // If settings is null, the batch never runs, so no installation id is stored for that
        // company on that call.
        if (settings is not null) settings.InstallationID = (string)await q.ExecuteScalarAsync();
        // Returns null when the store found no settings for the company.
        return settings;
    }


    
}
