/*
 * Checks the application layer's accounting objects and helpers. It covers session and period
 * totals, settings mapping, passcode hashing and generation, authenticated string encryption, user
 * roles, location identity, result objects and a BindingList helper. ActivitySession and
 * ActivitySummary are fed MinimalBusinessTransaction records built by Tx, and the tests trace how
 * each transaction type and account name moves their totals. The Security and EncryptionHelper
 * tests check output formats, and check that altered data or a wrong key makes decryption throw.
 */
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.Base;

namespace Dranerel.Tests.Domain;

public class SessionsSecurityTests
{
    /// <summary>
    /// Every record is dated today and has the same party. The default account "N/A" matches no
    /// cash account, so such a record moves only the type totals, as the 1000 sale shows.
    /// </summary>
    private static MinimalBusinessTransaction Tx(string type, decimal amount, string account = "N/A", int id = 1)
        => new MinimalBusinessTransaction(id, type, "Party", amount, DateTime.Today) { AccountType = account };

    // Job 9: an activity session keeps live totals.
    [Fact]
    public void Session_totals_follow_the_recorded_transactions()
    {
        var session = new ActivitySession(Make.User(), Make.Location());

        session.AddTransaction(Tx("Sale", 1000m, id: 1));
        session.AddTransaction(Tx("Receipt", 500m, "Cash", 2));
        session.AddTransaction(Tx("Receipt", 300m, "Bank", 3));
        session.AddTransaction(Tx("Expense Payment", 200m, "Cash", 4));
        session.AddTransaction(Tx("Cash Transfer", 100m, "Cash", 5));
        // A pending purchase still counts toward TotalPurchases, and it is also listed in
        // PendingTransactions.
        session.AddTransaction(new MinimalBusinessTransaction(6, "Purchase", "Acme", 250m, DateTime.Today) { Pending = true });

        Assert.Equal(1000m, session.TotalSales);
        Assert.Equal(250m, session.TotalPurchases);
        // Receipts are totalled whatever their account, 500 + 300.
        Assert.Equal(800m, session.TotalReceipts);
        // CashBalance is the 800 of receipts minus the 200 expense.
        Assert.Equal(600m, session.CashBalance);
        Assert.Equal(400m, session.CashAtHandBalance);     // 500 - 200 - (-100)
        Assert.Equal(300m, session.CashAtBankBalance);
        Assert.Equal(6, session.TransactionHistory.Count);
        Assert.Equal(6, Assert.Single(session.PendingTransactions).ID);
    }

    [Fact]
    public void Session_credit_sale_splits_paid_part_from_credit_and_reset_clears()
    {
        var session = new ActivitySession(Make.User(), Make.Location());
        // For a credit sale of 1000 with 400 still owed, the 400 goes to TotalCredits and the 600
        // paid part to TotalSales.
        session.AddCreditSale(new MinimalBusinessTransaction(1, "Sale", "Grace", 1000m, DateTime.Today) { Balance = 400m });
        // A non-sale given to AddCreditSale changes no total and is not recorded at all, so the
        // history keeps only one entry.
        session.AddCreditSale(Tx("Receipt", 50m, "Cash"));

        Assert.Equal(400m, session.TotalCredits);
        Assert.Equal(600m, session.TotalSales);
        Assert.Single(session.TransactionHistory);

        // ResetTransactions zeroes the totals and empties the history.
        session.ResetTransactions();
        Assert.Equal(0m, session.TotalSales);
        Assert.Equal(0m, session.TotalCredits);
        Assert.Empty(session.TransactionHistory);
    }

    // Job 10: a period's summary.
    [Fact]
    public void Summary_totals_the_period_transactions()
    {
        var summary = new ActivitySummary(DateTime.Today, DateTime.Today.AddDays(1));

        summary.AddTransaction(Tx("Sale", 900m));
        summary.AddTransaction(Tx("Returns In", 100m));
        summary.AddTransaction(Tx("Customer Payment", 100m, "Cash"));
        summary.AddTransaction(Tx("Supplier Payment", 300m, "Bank"));
        summary.AddTransaction(Tx("Receipt", 700m, "Cash"));
        // The paid part of the credit sale, 500 - 200 = 300, joins the 900 sale to make the 1200
        // in TotalSales.
        summary.AddCreditSale(new MinimalBusinessTransaction(9, "Sale", "Grace", 500m, DateTime.Today) { Balance = 200m });

        Assert.Equal(1200m, summary.TotalSales);
        Assert.Equal(100m, summary.TotalReturns);
        Assert.Equal(200m, summary.TotalCredits);
        Assert.Equal(600m, summary.CashAtHandBalance);
        // The bank figure is the 300 supplier payment taken as an outflow.
        Assert.Equal(-300m, summary.CashAtBankBalance);
        // 600 + (-300): here CashBalance equals the hand and bank balances added together.
        Assert.Equal(300m, summary.CashBalance);
        Assert.Equal(6, summary.TransactionHistory.Count);
    }

    [Fact]
    public void Summary_ignores_unknown_types_and_accounts_but_keeps_them_in_history()
    {
        // Transactions passed to the constructor are seeded into the history only.
        var summary = new ActivitySummary(DateTime.Today, DateTime.Today, new[] { Tx("Sale", 10m) });

        // Type names are matched with exact case, so "sale" adds nothing.
        summary.AddTransaction(Tx("sale", 100m));
        // The account "cash" in lowercase also falls outside the totals, so even TotalReceipts
        // stays 0.
        summary.AddTransaction(Tx("Receipt", 100m, "cash"));
        // As with the session, a non-sale given to AddCreditSale is dropped, which leaves the
        // history at the seeded entry plus two.
        summary.AddCreditSale(Tx("Receipt", 100m, "Cash"));

        Assert.Equal(0m, summary.TotalSales);       // the seeded sale is history only
        Assert.Equal(0m, summary.TotalReceipts);
        Assert.Equal(3, summary.TransactionHistory.Count);

        summary.ResetTransactions();
        Assert.Empty(summary.TransactionHistory);
        // Reset empties the history but keeps the period's StartTime.
        Assert.Equal(DateTime.Today, summary.StartTime);
    }

    // Job 11: company settings mapped for storage.
    [Fact]
    public void Settings_round_trip_through_their_dto()
    {
        // The two flags are set to false on purpose, so the round trip shows false values
        // surviving and not only true ones.
        var settings = new FensatixSettings(3) { CompanyName = "Corner Pharmacy", EnableCopayment = true, RoundUpPrices = false, EnableReturns = false };

        var back = ZaldeTro.Dranerel.DtoMapper.Base.FensatixSettingsDtoMapper.FromDto(
            ZaldeTro.Dranerel.DtoMapper.Base.FensatixSettingsDtoMapper.ToDto(settings))!;

        Assert.Equal("Corner Pharmacy", back.CompanyName);
        Assert.True(back.EnableCopayment);
        Assert.False(back.RoundUpPrices);
        Assert.False(back.EnableReturns);
        Assert.Equal(3, back.CompanyId);
    }

    // Job 12: passcode hash and random passcode.
    [Fact]
    public void Passcode_hash_is_uppercase_sha512_hex()
    {
        // The expected string has 128 uppercase hex characters, two per byte of a 512-bit digest,
        // with no separators.
        Assert.Equal(
            "DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F",
            Security.GetHashString("abc"));
    }

    [Fact]
    public void Random_passcode_follows_the_fixed_pattern()
    {
        // Eight characters in a fixed order: lowercase consonant, uppercase consonant, symbol,
        // digit, symbol, uppercase vowel, symbol, digit. The letter ranges in the first two
        // classes skip the vowels.
        var pattern = new Regex(@"^[b-df-hj-np-tv-z][B-DF-HJ-NP-TV-Z][!@#$%^&*()_\-=+][0-9][!@#$%^&*()_\-=+][AEIOU][!@#$%^&*()_\-=+][0-9]$");

        // The passcode is random, so several draws are checked against the pattern.
        for (int i = 0; i < 20; i++)
            Assert.Matches(pattern, Security.GetRandomPassCode());
    }

    // Job 13: authenticated encryption.
    [Fact]
    public void Encryption_round_trips_with_a_fresh_iv_each_time()
    {
        var first = EncryptionHelper.EncryptString("card 4111", "enc-key", "mac-key");
        var second = EncryptionHelper.EncryptString("card 4111", "enc-key", "mac-key");

        // The same text under the same keys encrypts differently each time, yet each result still
        // decrypts.
        Assert.NotEqual(first, second);
        Assert.Equal("card 4111", EncryptionHelper.DecryptString(first, "enc-key", "mac-key"));
    }

    [Fact]
    public void Decryption_refuses_altered_data_and_a_wrong_mac_key()
    {
        var cipher = EncryptionHelper.EncryptString("secret", "enc-key", "mac-key");
        var bytes = Convert.FromBase64String(cipher);
        // Flipping the lowest bit of the last decoded byte is enough to alter the data.
        bytes[bytes.Length - 1] ^= 1;
        var altered = Convert.ToBase64String(bytes);

        // Altered data makes decryption throw CryptographicException instead of returning text.
        Assert.Throws<CryptographicException>(() => EncryptionHelper.DecryptString(altered, "enc-key", "mac-key"));
        // The unaltered ciphertext also fails under a different MAC key.
        Assert.Throws<CryptographicException>(() => EncryptionHelper.DecryptString(cipher, "enc-key", "other-key"));
    }

    // Job 14: users and roles.
    [Fact]
    public void User_roles_can_be_set_and_added()
    {
        var user = new ApplicationUser("Ada", "ada@example.test", "Lovelace");
        user.SetUserRoles(new[] { AvailableRoles.Cashier.ToString() });
        // The role added afterwards sits alongside the role that was set, so both answer IsInRole.
        user.AddUserRole(AvailableRoles.Super.ToString());

        Assert.True(user.IsInRole("Super"));
        Assert.True(user.IsInRole("Cashier"));
        Assert.False(user.IsInRole("Admin"));
        // Identity.Name joins the first and last names.
        Assert.Equal("Ada Lovelace", user.Identity.Name);
    }

    // Job 15: locations are the same location by ID.
    [Fact]
    public async Task Locations_compare_by_id_and_have_no_children_in_memory()
    {
        var main = Make.Location(4, "Main");
        var renamed = Make.Location(4, "Main Street");

        // == compares locations by ID, so a different name still counts as the same location.
        Assert.True(main == renamed);
        // Equals, which Assert.NotEqual relies on, is false when the IDs differ.
        Assert.NotEqual(main, Make.Location(5, "Main"));
        // For a location held only in memory, GetChildLocations completes with an empty
        // collection.
        Assert.Empty(await main.GetChildLocations());
    }

    // Job 16: result objects and list helpers.
    [Fact]
    public void Responses_carry_their_status_message_and_data()
    {
        var typed = new FensatixResponse<int>(true, "Success") { Data = 42 };

        // ToString prints the status, a colon and the message.
        Assert.Equal("True: Success", FensatixResponse.Success.ToString());
        Assert.False(FensatixResponse.Failure.Status);
        Assert.True(typed.IsSuccessful);
        Assert.Equal(42, typed.Data);
        // A default typed response has a false status and an empty message.
        Assert.Equal("False: ", new FensatixResponse<int>().ToString());
    }

    [Fact]
    public void Binding_list_replace_keeps_the_position_and_fails_for_a_missing_item()
    {
        var list = new BindingList<string> { "a", "b", "c" };

        // Replace puts the new item at the old item's index, so the order of the list is kept.
        list.Replace("b", "x");

        Assert.Equal(new[] { "a", "x", "c" }, list);
        // If the item to replace is not in the list, Replace throws ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => list.Replace("zz", "y"));
    }
}
