/*
 * Reads and writes one company's settings, which are spread across six tables and gathered into a
 * single FensatixSettingsDto, with each table's rows selected by company id. Saving runs five
 * UPDATE statements, one each for the policy, inventory, user-limit, print and window tables, all
 * on a connection and transaction that the caller supplies. The company table is only read, never
 * written. Loading sends all six SELECTs in one batch and walks the result sets in the same order
 * to fill one DTO.
 */
using ZaldeTro.Dranerel.dto.Base;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Base {
  /// <summary>
  /// Holds no state, so one instance can serve any number of companies and connections.
  /// </summary>
  public sealed class FensatixSettingsSqlStore {
    /// <summary>
    /// Runs the five table updates in a fixed order on the caller's connection and transaction, so
    /// committing or rolling back all of them together is the caller's job. An exception from any
    /// step stops the sequence and leaves the earlier updates pending in the transaction.
    /// </summary>
    public async Task UpdateAsync(FensatixSettingsDto settings, int companyId, SqlConnection c, SqlTransaction t) {
      await UpdateCompanyPolicyAsync(settings, companyId, c, t);
      await UpdateInventorySettingsAsync(settings, companyId, c, t);
      await UpdateUserLimitsAsync(settings, companyId, c, t);
      await UpdatePrintOptionsAsync(settings, companyId, c, t);
      await UpdateWindowSettingsAsync(settings, companyId, c, t);
    }

    /// <summary>
    /// Writes the thirteen company_policy columns from the DTO in a single UPDATE. The row count
    /// from ExecuteNonQueryAsync is ignored, so a company with no company_policy row changes
    /// nothing and raises no error; the other update methods behave the same way.
    /// </summary>
    public async Task UpdateCompanyPolicyAsync(FensatixSettingsDto s, int companyId, SqlConnection c, SqlTransaction t) {
      await using SqlCommand q = c.CreateCommand();
      // Each command must be enlisted in the caller's transaction, because SqlClient refuses to
      // run a command on a connection that has a pending local transaction unless the command is
      // attached to it.
      q.Transaction = t;
      q.Parameters.AddWithValue("@company_id", companyId);
      q.Parameters.AddWithValue("@enable_copayment", s.EnableCopayment);
      q.Parameters.AddWithValue("@enable_discount", s.EnableDiscount);
      q.Parameters.AddWithValue("@enable_returns", s.EnableReturns);
      q.Parameters.AddWithValue("@enable_fulltrust", s.EnableFullTrust);
      q.Parameters.AddWithValue("@admin_is_trusted", s.AdminIsTrustedPro);
      q.Parameters.AddWithValue("@allow_purchase", s.AllowSalesToMakePurchase);
      q.Parameters.AddWithValue("@update_product", s.UpdateProductDetailsOnPurchase);
      q.Parameters.AddWithValue("@closewithshortage", s.CloseWithShortage);
      // This is the only decimal value in the policy table; LoadAsync reads it back with
      // GetDecimal at ordinal 8.
      q.Parameters.AddWithValue("@maxallowableshortage", s.MaxAllowableShortage);
      q.Parameters.AddWithValue("@printreceiptafterpayment", s.PrintReceiptOnPayment);
      q.Parameters.AddWithValue("@showcustomerbalanceoninvoice", s.ShowCustomerBalanceOnReceipt);
      q.Parameters.AddWithValue("@enable_wholesale", s.EnableWholesale);
      q.Parameters.AddWithValue("@hidecustomerhistory", s.HideCustomerHistory);
      // Each parameter name must match a placeholder in this text, and the WHERE clause limits the
      // write to the given company's row or rows.
      q.CommandText = @"
            update company_policy set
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
            where company_id = @company_id";
      await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Updates the four inventory_settings flags for the company.
    /// </summary>
    public async Task UpdateInventorySettingsAsync(FensatixSettingsDto s, int companyId, SqlConnection c, SqlTransaction t) {
      await using SqlCommand q = c.CreateCommand();
      q.Transaction = t;
      q.Parameters.AddWithValue("@company_id", companyId);
      q.Parameters.AddWithValue("@roundup_prices", s.RoundUpPrices);
      q.Parameters.AddWithValue("@sell_expired_item", s.SellExpiredItem);
      q.Parameters.AddWithValue("@negative_inventory", s.AllowNegativeInventory);
      q.Parameters.AddWithValue("@update_inventory_quantity", s.NonAdminCanUpdateInventoryQuantity);
      q.CommandText = @"
            update inventory_settings set
                allow_negative_inventory = @negative_inventory,
                sell_expired_item = @sell_expired_item,
                roundup_prices = @roundup_prices,
                nonadmin_can_Update_inventory_quantity = @update_inventory_quantity
            where company_id = @company_id";
      await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Updates the four user_limits permission flags, which govern what non-admin users and
    /// cashiers may view or do.
    /// </summary>
    public async Task UpdateUserLimitsAsync(FensatixSettingsDto s, int companyId, SqlConnection c, SqlTransaction t) {
      await using SqlCommand q = c.CreateCommand();
      q.Transaction = t;
      q.Parameters.AddWithValue("@company_id", companyId);
      q.Parameters.AddWithValue("@allowuserstoviewowntotals", s.AllowUsersToViewOwnTotals);
      q.Parameters.AddWithValue("@allowuserstoviewhistory", s.AllowUsersToViewHistory);
      q.Parameters.AddWithValue("@allowcashiertomakepayment", s.EnablePaymentByCashier);
      q.Parameters.AddWithValue("@allowcashiertomaketransfer", s.EnableInterAccountTransferByCashier);
      q.CommandText = @"
            update user_limits set
                allowuserstoviewowntotals = @allowuserstoviewowntotals,
                allowuserstoviewhistory = @allowuserstoviewhistory,
                allowcashiertomakepayment = @allowcashiertomakepayment,
                allowcashiertomaketransfer = @allowcashiertomaketransfer
            where company_id = @company_id";
      await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Updates print_options: the four print-mode strings plus the item and barcode visibility
    /// flags for paid and unpaid invoices.
    /// </summary>
    public async Task UpdatePrintOptionsAsync(FensatixSettingsDto s, int companyId, SqlConnection c, SqlTransaction t) {
      await using SqlCommand q = c.CreateCommand();
      q.Transaction = t;
      q.Parameters.AddWithValue("@company_id", companyId);
      q.Parameters.AddWithValue("@default_option", s.DefaultPrintOption);
      q.Parameters.AddWithValue("@sales", s.SalesPrintOption);
      q.Parameters.AddWithValue("@cashregister", s.CashRegisterPrintOption);
      q.Parameters.AddWithValue("@pickup", s.PickUpPrintOption);
      q.Parameters.AddWithValue("@showitemsinunpaidinvoice", s.ShowItemsInUnpaidInvoice);
      q.Parameters.AddWithValue("@showitemsinpaidinvoice", s.ShowItemsInPaidInvoice);
      q.Parameters.AddWithValue("@showbarcodeinunpaidinvoice", s.ShowBarcodeInUnpaidInvoice);
      q.Parameters.AddWithValue("@showbarcodeinpaidinvoice", s.ShowBarcodeInPaidInvoice);
      q.CommandText = @"
            update print_options set
                default_option = @default_option,
                sales = @sales,
                cashregister = @cashregister,
                pickup = @pickup,
                showitemsinunpaidinvoice = @showitemsinunpaidinvoice,
                showitemsinpaidinvoice = @showitemsinpaidinvoice,
                showbarcodeinunpaidinvoice = @showbarcodeinunpaidinvoice,
                showbarcodeinpaidinvoice = @showbarcodeinpaidinvoice
            where company_id = @company_id";
      await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Updates the four panel-visibility flags in window_settings.
    /// </summary>
    public async Task UpdateWindowSettingsAsync(FensatixSettingsDto s, int companyId, SqlConnection c, SqlTransaction t) {
      await using SqlCommand q = c.CreateCommand();
      q.Transaction = t;
      q.Parameters.AddWithValue("@company_id", companyId);
      q.Parameters.AddWithValue("@showhistorypanel", s.ShowHistoryPanel);
      q.Parameters.AddWithValue("@showqueuepanel", s.ShowQueuePanel);
      q.Parameters.AddWithValue("@showostrackerpanel", s.ShowOSTrackerPanel);
      // The parameter and column names differ from the DTO property name; all three must stay as
      // written for the write to line up with what LoadAsync reads back.
      q.Parameters.AddWithValue("@showexpiryhostlistpanel", s.ShowExpiryHotlist);
      q.CommandText = @"
            update window_settings set
                showhistorypanel = @showhistorypanel,
                showqueuepanel = @showqueuepanel,
                showostrackerpanel = @showostrackerpanel,
                showexpiryhostlistpanel = @showexpiryhostlistpanel
            where company_id = @company_id";
      await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Returns null only when the first result set, company_policy, has no row for the company. If
    /// that row exists but a later table has none, the matching loop body never runs and those DTO
    /// properties keep their initial values. For example, a company that has a policy row but no
    /// print_options row still gets a DTO, with default print settings.
    /// </summary>
    public async Task<FensatixSettingsDto?> LoadAsync(int companyId, SqlConnection c) {
      // No transaction is attached here, so this must be called on a connection without a pending
      // local transaction.
      await using SqlCommand q = c.CreateCommand();
      q.Parameters.AddWithValue("@company_id", companyId);
      // The six SELECTs run as one batch and produce six result sets in this order. The column
      // order in each SELECT is the ordinal contract for the GetX calls below, so adding, removing
      // or reordering a column here needs the same change in the reading code.
      q.CommandText = @"
            select enable_copayment, enable_discount, enable_returns, enable_fulltrust, admin_is_trusted_pro,
                   allow_sales_to_make_purchase, update_product_details_on_purchase, closewithshortage,
                   maxallowableshortage, printreceiptafterpayment, showcustomerbalanceoninvoice,
                   enable_wholesale, hidecustomerhistory
            from company_policy where company_id = @company_id;
            select allow_negative_inventory, sell_expired_item, roundup_prices, nonadmin_can_Update_inventory_quantity
            from inventory_settings where company_id = @company_id;
            select allowuserstoviewowntotals, allowuserstoviewhistory, allowcashiertomakepayment, allowcashiertomaketransfer
            from user_limits where company_id = @company_id;
            select default_option, sales, cashregister, pickup, showitemsinunpaidinvoice, showitemsinpaidinvoice,
                   showbarcodeinunpaidinvoice, showbarcodeinpaidinvoice
            from print_options where company_id = @company_id;
            select showhistorypanel, showqueuepanel, showostrackerpanel, showexpiryhostlistpanel
            from window_settings where company_id = @company_id;
            select company_affiliation, company_name, company_address, company_phone, company_logo, receipt_footer
            from company where id = @company_id";

      // HasRows reports on the current result set only, which is still the first one,
      // company_policy.
      await using SqlDataReader r = await q.ExecuteReaderAsync();
      if (!r.HasRows) {
        return null;
      }

      // CompanyId is copied from the argument, because none of the queries return it.
      var s = new FensatixSettingsDto { CompanyId = companyId };
      // If a table holds several rows for one company, each row overwrites the last and the final
      // row wins; the same holds for every loop below.
      while (await r.ReadAsync()) {
        s.EnableCopayment = r.GetBoolean(0);
        s.EnableDiscount = r.GetBoolean(1);
        s.EnableReturns = r.GetBoolean(2);
        s.EnableFullTrust = r.GetBoolean(3);
        s.AdminIsTrustedPro = r.GetBoolean(4);
        s.AllowSalesToMakePurchase = r.GetBoolean(5);
        s.UpdateProductDetailsOnPurchase = r.GetBoolean(6);
        s.CloseWithShortage = r.GetBoolean(7);
        s.MaxAllowableShortage = r.GetDecimal(8);
        s.PrintReceiptOnPayment = r.GetBoolean(9);
        s.ShowCustomerBalanceOnReceipt = r.GetBoolean(10);
        s.EnableWholesale = r.GetBoolean(11);
        s.HideCustomerHistory = r.GetBoolean(12);
      }

      // NextResultAsync moves to the next SELECT in the batch. Its return value is not checked, so
      // these calls must stay one per SELECT and in the same order as the batch.
      await r.NextResultAsync();
      while (await r.ReadAsync()) {
        s.AllowNegativeInventory = r.GetBoolean(0);
        s.SellExpiredItem = r.GetBoolean(1);
        s.RoundUpPrices = r.GetBoolean(2);
        s.NonAdminCanUpdateInventoryQuantity = r.GetBoolean(3);
      }

      await r.NextResultAsync();
      while (await r.ReadAsync()) {
        s.AllowUsersToViewOwnTotals = r.GetBoolean(0);
        s.AllowUsersToViewHistory = r.GetBoolean(1);
        s.EnablePaymentByCashier = r.GetBoolean(2);
        s.EnableInterAccountTransferByCashier = r.GetBoolean(3);
      }

      await r.NextResultAsync();
      while (await r.ReadAsync()) {
        // The print options are read as strings and are not checked against any fixed set of
        // values.
        s.DefaultPrintOption = r.GetString(0);
        s.SalesPrintOption = r.GetString(1);
        s.CashRegisterPrintOption = r.GetString(2);
        s.PickUpPrintOption = r.GetString(3);
        s.ShowItemsInUnpaidInvoice = r.GetBoolean(4);
        s.ShowItemsInPaidInvoice = r.GetBoolean(5);
        s.ShowBarcodeInUnpaidInvoice = r.GetBoolean(6);
        s.ShowBarcodeInPaidInvoice = r.GetBoolean(7);
      }

      await r.NextResultAsync();
      while (await r.ReadAsync()) {
        s.ShowHistoryPanel = r.GetBoolean(0);
        s.ShowQueuePanel = r.GetBoolean(1);
        s.ShowOSTrackerPanel = r.GetBoolean(2);
        s.ShowExpiryHotlist = r.GetBoolean(3);
      }

      // The company result set comes from the company table, matched on id rather than company_id.
      await r.NextResultAsync();
      while (await r.ReadAsync()) {
        // Only the company columns are checked for DBNull. A NULL in any of them becomes an empty
        // string, so callers always see a non-null value for these six fields.
        s.CompanyAffiliation = r[0] is DBNull ? string.Empty : r.GetString(0);
        s.CompanyName = r[1] is DBNull ? string.Empty : r.GetString(1);
        s.CompanyAddress = r[2] is DBNull ? string.Empty : r.GetString(2);
        s.CompanyPhone = r[3] is DBNull ? string.Empty : r.GetString(3);
        s.CompanyLogo = r[4] is DBNull ? string.Empty : r.GetString(4);
        s.ReceiptFooter = r[5] is DBNull ? string.Empty : r.GetString(5);
      }

      // The reader and the command are both disposed through await using when the method returns.
      return s;
    }
  }
}
