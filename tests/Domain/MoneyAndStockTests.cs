/*
 * Tests the domain model's money and stock rules without storage. It covers sale, purchase and
 * write-off totals with discounts, VAT and profit, and the copayment split and how insured sales
 * apply it. It also covers VAT rounding, the fuzzy item search, deep copies, and receipts and
 * payments that update the document they pay. The rest covers paying through the current session,
 * stock batch quantities and markup. Transactions read the static current session, so each test
 * first makes a fresh one current, and the shared collection keeps other tests from changing it
 * meanwhile. RecordingSession keeps recorded transactions in memory, or fails on demand.
 */
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Transactions;
using Product = ZaldeTro.Dranerel.Inventory.Product;
using Service = ZaldeTro.Dranerel.Service.Service;

namespace Dranerel.Tests.Domain;

[Collection("ActivitySession")]
public class MoneyAndStockTests
{
    /// <summary>
    /// Runs before every test, since xUnit builds a new instance per test. Each test therefore
    /// starts with session 7 at location 1, even after a router test has put a RecordingSession in
    /// its place.
    /// </summary>
    public MoneyAndStockTests() => Make.Session();

    // Job 1: a sale's totals with line discounts, document discount, other charges and VAT.
    [Fact]
    public void Sale_totals_combine_line_and_document_discounts_charges_and_vat()
    {
        // The taxed line is 3 units at 100 with 16 percent VAT and cost 60; the plain line is 2
        // units at 50 with cost 20 and no VAT.
        var taxed = Make.Stock(Make.Product(1, "Paracetamol", vatable: true, vatRate: 0.16m), 1, unitPrice: 100m, unitCost: 60m);
        var plain = Make.Stock(Make.Product(2, "Bandage"), 2, unitPrice: 50m, unitCost: 20m);
        var sale = new Sale(Make.Client(), 1, Make.Location());

        sale.CartItems.Add(new CartItem(taxed, 3, DiscountType.Percent, 10m));   // 300 - 30
        sale.CartItems.Add(new CartItem(plain, 2, DiscountType.Amount, 20m));    // 100 - 20
        sale.OtherCharges = 30m;
        sale.Discount = 10m;
        sale.AmountPaid = 100m;

        Assert.Equal(370m, sale.TotalAmount);                 // 270 + 80 + 30 - 10
        Assert.Equal(60m, sale.Vat);                          // 16 rounds to 20 a unit, times 3
        Assert.Equal(430m, sale.VatInclusiveTotal);
        // The balance is the VAT-inclusive total less the amount paid: 430 - 100.
        Assert.Equal(330m, sale.Balance);
        Assert.Equal(60m, sale.CumulativeDiscountAllowed);    // 10 + 30 + 20
        Assert.Equal(370m - (162m + 20m), sale.Profit);       // cost lines: 180 less 10 %, 40 less 20
    }

    [Fact]
    public void Cart_line_reprices_when_quantity_changes_inside_a_sale()
    {
        var sale = new Sale(Make.Client(), 1, Make.Location());
        var line = new CartItem(Make.Stock(Make.Product(1, "Gauze"), 1, 25m), 1);
        sale.CartItems.Add(line);

        // The quantity changes after the line has joined the sale, and the sale total follows it:
        // 4 x 25.
        line.Quantity = 4;

        Assert.Equal(100m, sale.TotalAmount);
    }

    [Fact]
    public void Purchase_totals_by_cost_not_by_selling_price()
    {
        var purchase = new Purchase(new Supplier("Acme", 1) { ID = 5 }, 1, Make.Location());
        var line = new CartItem(Make.Stock(Make.Product(1, "Gauze"), 1, unitPrice: 25m, unitCost: 15m), 2);
        purchase.CartItems.Add(line);
        purchase.OtherCharges = 5m;

        // The line is changed after it was added, and the recomputed total must still use unit
        // cost 15, not price 25.
        line.Quantity = 3;

        Assert.Equal(50m, purchase.TotalAmount);   // 3 x 15 + 5
    }

    [Fact]
    public void Write_off_stays_at_cost_when_a_line_quantity_changes()
    {
        // A write-off is an Adjustment booked against an expense, here Damages.
        var writeOff = new Adjustment(new Expense("Damages", 1), 1, Make.Location());
        var line = new CartItem(Make.Stock(Make.Product(1, "Gauze"), 1, unitPrice: 1.5m, unitCost: 0.8m), 5);
        writeOff.CartItems.Add(line);

        line.Quantity = 12;

        Assert.Equal(9.6m, writeOff.TotalAmount);   // 12 x 0.80, not 12 x 1.50
    }

    [Fact]
    public void Zero_discount_of_any_type_leaves_the_line_whole()
    {
        var item = Make.Stock(Make.Product(1, "Gauze"), 1, 25m, 10m);

        var percent = new CartItem(item, 4, DiscountType.Percent, 0m);

        // With a zero percent discount the sale line is 4 x 25 = 100 and the cost is 4 x 10 = 40.
        Assert.Equal(100m, percent.LineTotal);
        Assert.Equal(40m, percent.TotalCost);
        Assert.Equal(0m, percent.TotalDiscount);
    }

    // Job 2: copayment split between customer and insurer.
    [Fact]
    public void Copayment_split_rounds_only_the_copayer_share()
    {
        // Gross unit 10.05, quantity 2, coverage 33 percent: 10.05 x 0.33 = 3.3165 rounds to 3.32
        // for the copayer. The customer unit takes the remainder, 6.73, and the copayer line is 2
        // x 3.32.
        var split = CopaymentCalculator.Calculate(10.05m, 2m, 33m);

        Assert.Equal(3.32m, split.CopayerUnitAmount);
        Assert.Equal(6.73m, split.CustomerUnitAmount);
        Assert.Equal(6.64m, split.CopayerLineAmount);
        Assert.Equal(split.GrossLineAmount, split.CustomerLineAmount + split.CopayerLineAmount);
    }

    [Theory]
    [InlineData(-1, 1, 10, "grossUnitAmount")]
    [InlineData(10, 0, 10, "quantity")]
    [InlineData(10, 1, 100.5, "coveragePercentage")]
    public void Copayment_split_rejects_values_out_of_range(decimal gross, decimal quantity, decimal coverage, string parameter)
    {
        // Each case breaks one argument: a negative price, a zero quantity or coverage above 100.
        // ParamName shows which argument was rejected.
        var ex = Assert.Throws<ArgumentOutOfRangeException>(() => CopaymentCalculator.Calculate(gross, quantity, coverage));
        Assert.Equal(parameter, ex.ParamName);
    }

    [Fact]
    public void Insured_sale_charges_the_customer_share_and_bills_the_copayer()
    {
        var product = Make.Product(4, "Insulin");
        var copayer = new Copayer("Health Fund", 0m, 1) { ID = 2 };
        // Covers 40 percent of Insulin. The split happens when the line is added to a sale whose
        // client has this copayer.
        copayer.ItemsCovered.Add(new Copayment(product, 40m));
        var client = Make.Client();
        client.Copayer = copayer;
        var sale = new Sale(client, 1, Make.Location());

        sale.CartItems.Add(new CartItem(Make.Stock(product, 9, 100m), 2));

        var line = sale.CartItems[0];
        // The price of 100 splits into 60 for the customer and 40 for the copayer. The sale total
        // uses the customer share, 2 x 60 = 120, and 2 x 40 = 80 is billed to the copayer.
        Assert.Equal(60m, line.UnitPrice);
        Assert.Equal(40m, line.CopayerUnitAmount);
        Assert.Equal(2, line.AppliedCopayerId);
        Assert.Equal(120m, sale.TotalAmount);
        Assert.Equal(80m, sale.GetCopayerCharges());
    }

    [Fact]
    public void Stored_or_copayment_disabled_sales_keep_their_prices()
    {
        var product = Make.Product(4, "Insulin");
        var copayer = new Copayer("Health Fund", 0m, 1) { ID = 2 };
        copayer.ItemsCovered.Add(new Copayment(product, 40m));
        var client = Make.Client();
        client.Copayer = copayer;
        // ID 30 marks a stored sale. Neither this sale nor the one with copayment turned off
        // applies the 40 percent split, so both keep the full 100.
        var stored = new Sale(client, 1, Make.Location()) { ID = 30 };
        var disabled = new Sale(client, 1, Make.Location()) { CopaymentEnabled = false };

        stored.CartItems.Add(new CartItem(Make.Stock(product, 9, 100m), 1));
        disabled.CartItems.Add(new CartItem(Make.Stock(product, 9, 100m), 1));

        Assert.Equal(100m, stored.TotalAmount);
        Assert.Equal(100m, disabled.TotalAmount);
        Assert.Equal(0m, disabled.GetCopayerCharges());
    }

    [Fact]
    public async Task Copayer_cover_maps_a_stock_batch_to_its_product_and_finds_services()
    {
        var product = Make.Product(4, "Insulin");
        // The product and the service both have ID 4, yet each gets its own coverage, so cover is
        // not matched by ID alone.
        var service = new Service("Consultation", 1, Make.Location(), 500m, "Visit", "Clinic") { ID = 4 };
        var copayer = new Copayer("Health Fund", 0m, 1);
        copayer.ItemsCovered.Add(new Copayment(product, 40m));
        copayer.ItemsCovered.Add(new Copayment(service, 70m));

        // Batch 99 is not a product ID, so the match goes from the batch to its product.
        Assert.Equal(40m, (await copayer.Covers(Make.Stock(product, 99, 10m))).PercentageCovered);
        Assert.Equal(70m, (await copayer.Covers(service)).PercentageCovered);
        // A product with no entry gets null, and a coverage above 100 is refused as soon as the
        // Copayment is built.
        Assert.Null(await copayer.Covers(Make.Stock(Make.Product(5, "Other"), 4, 10m)));
        Assert.Throws<ArgumentOutOfRangeException>(() => new Copayment(product, 101m));
    }

    // Job 3: VAT on a single item.
    [Fact]
    public void Vat_is_a_fraction_of_the_price_rounded_to_the_nearest_ten()
    {
        var product = Make.Product(1, "Syrup", vatable: true, vatRate: 0.16m);

        // 1234 x 0.16 = 197.44, rounded to 200; the halfway value -15 goes to -20, away from zero.
        Assert.Equal(200m, product.GetVatAmount(1234m));
        Assert.Equal(-20m, ZaldeTro.Dranerel.Inventory.Product.RoundToNearest10(-15m));
    }

    [Fact]
    public void Vat_per_unit_is_zero_for_items_that_are_not_vatable()
    {
        var untaxed = Make.Stock(Make.Product(1, "Bread", vatable: false, vatRate: 0.16m), 1, 1000m);
        var service = new Service("Delivery", 1, Make.Location(), 1000m, "Trip", "Logistics") { Vatable = true, VatRate = 0.16m };

        // The item is not vatable, so its 0.16 rate is ignored and the VAT-inclusive price stays
        // 1000. The vatable service adds 1000 x 0.16 = 160.
        Assert.Equal(0m, untaxed.VatPerUnit);
        Assert.Equal(1000m, untaxed.VatInclusiveUnitPrice);
        Assert.Equal(160m, service.VatPerUnit);
        Assert.Equal(1160m, service.VatInclusiveUnitPrice);
    }

    // Job 4: fuzzy item search.
    [Fact]
    public async Task Item_search_ranks_exact_word_prefix_substring_and_shared_letters()
    {
        // Every item is a stock batch priced 1 under a product with the given name and ID.
        ISaleable Item(int id, string name) => Make.Stock(Make.Product(id, name), id, 1m);
        var items = new List<ISaleable>
        {
            Item(1, "Vitamin C"), Item(2, "Amoxicillin Syrup"), Item(3, "Paracetamol 500mg"),
            Item(4, "Para"), Item(5, "Tabs Para"), Item(6, "Comparable"),
        };

        var ranked = await InventoryTransaction.FindMatchesAsync(items, "para");

        // Scores run from exact name 100, whole word 90, prefix 85 and substring 80 down to the
        // last two, which share letters only and score 70 and 35.
        Assert.Equal(new[] { "Para", "Tabs Para", "Paracetamol 500mg", "Comparable", "Amoxicillin Syrup", "Vitamin C" },
            ranked.Select(r => r.Item.Name));
        // The scores are doubles, so they are rounded to six places before comparing.
        Assert.Equal(new[] { 100d, 90d, 85d, 80d, 70d, 35d }, ranked.Select(r => Math.Round(r.Score, 6)));
        // The third argument caps how many matches come back.
        Assert.Equal(2, (await InventoryTransaction.FindMatchesAsync(items, "para", 2)).Count);
    }

    [Fact]
    public async Task Item_search_leaves_out_items_sharing_no_letter()
    {
        var items = new List<ISaleable> { Make.Stock(Make.Product(1, "Gauze"), 1, 1m) };

        // Gauze shares no letter with kiwi, so it is dropped rather than listed with a zero score.
        Assert.Empty(await InventoryTransaction.FindMatchesAsync(items, "kiwi"));
    }

    // Job 5: stock documents and their copies.
    [Fact]
    public void Deep_copy_of_a_sale_keeps_the_applied_split_and_detaches_its_lines()
    {
        var sale = new Sale(Make.Client(), 1, Make.Location());
        // UnitPrice and CopayerUnitAmount are set directly, as if a split had already been
        // applied.
        sale.CartItems.Add(new CartItem(Make.Stock(Make.Product(1, "Gauze"), 1, 50m), 2) { UnitPrice = 30m, CopayerUnitAmount = 20m });

        var copy = (Sale)sale.DeepCopy();
        // Changing the copy's quantity must neither redo the copy's split nor reach the original
        // line.
        copy.CartItems[0].Quantity = 5;

        Assert.Equal(30m, copy.CartItems[0].UnitPrice);
        Assert.Equal(20m, copy.CartItems[0].CopayerUnitAmount);
        Assert.Equal(2m, sale.CartItems[0].Quantity);
        Assert.True(sale.IsPending);
    }

    // Job 6: money movements update the document they pay.
    [Fact]
    public void Receipt_pays_a_sale_and_marks_it_paid_when_the_balance_is_cleared()
    {
        var sale = new Sale(Make.Client(), 1, Make.Location());
        sale.CartItems.Add(new CartItem(Make.Stock(Make.Product(1, "Gauze"), 1, 100m), 2));

        // Building a Receipt applies the payment to the sale. The total is 2 x 100 = 200, so after
        // 150 paid, 50 is left and the sale is still Unpaid.
        var part = new Receipt(1, sale.Customer, Make.Account(), Make.Location(), sale, 150m);
        Assert.Equal(50m, sale.Balance);
        Assert.Equal(InvoiceStatus.Unpaid, sale.Status);

        // The second receipt clears the rest, which turns the status to Paid.
        new Receipt(1, sale.Customer, Make.Account(), Make.Location(), sale, 50m);
        Assert.Equal(0m, sale.Balance);
        Assert.Equal(InvoiceStatus.Paid, sale.Status);
        Assert.Same(sale.Customer, part.Party);
    }

    [Fact]
    public void Refund_of_the_whole_return_completes_it()
    {
        var returns = new ReturnsIn(Make.Client(), 1, Make.Location());
        returns.CartItems.Add(new CartItem(Make.Stock(Make.Product(1, "Gauze"), 1, 40m), 2));

        // The refund equals the return's whole value, 2 x 40 = 80.
        new CustomerPayment(1, returns.Customer, Make.Account(), Make.Location(), returns, 80m);

        Assert.Equal(RefundStatus.Completed, returns.Status);
        Assert.False(returns.IsPending);
    }

    [Fact]
    public void Supplier_payment_settles_the_purchase_it_pays()
    {
        var supplier = new Supplier("Acme", 1) { ID = 5 };
        var purchase = new Purchase(supplier, 1, Make.Location());
        purchase.CartItems.Add(new CartItem(Make.Stock(Make.Product(1, "Gauze"), 1, 25m, unitCost: 15m), 2));
        purchase.Discount = 5m;

        // The purchase total is 2 x 15 at cost less the discount of 5, giving 25, so this payment
        // clears it.
        new SupplierPayment(1, supplier, Make.Account(), Make.Location(), purchase, 25m);

        Assert.Equal(25m, purchase.TotalAmount);
        Assert.Equal(0m, purchase.Balance);
        Assert.Equal(InvoiceStatus.Paid, purchase.Status);
    }

    // Job 7: a payment through the current session.
    [Fact]
    public async Task Payment_router_records_a_receipt_for_the_sale_in_the_current_session()
    {
        var session = new RecordingSession();
        ActivitySession.SetCurrentSession(session);
        var sale = new Sale(Make.Client(), 1, Make.Location());
        sale.CartItems.Add(new CartItem(Make.Stock(Make.Product(1, "Gauze"), 1, 100m), 1));

        // Goes through the current session, the RecordingSession, so the receipt lands in its
        // Added list instead of storage.
        var response = await PaymentRouter.PayAsync(transaction: sale, amount: 60m, cashAccount: Make.Account(), "till");

        Assert.True(response.Status);
        var receipt = Assert.IsType<Receipt>(Assert.Single(session.Added));
        Assert.Equal(60m, receipt.TotalAmount);
        Assert.Equal("till", receipt.Explanation);
        // 100 - 60 = 40 is left, so the receipt was applied to the sale as well as recorded.
        Assert.Equal(40m, sale.Balance);
    }

    [Fact]
    public async Task Payment_router_turns_a_recording_failure_into_a_failed_response()
    {
        ActivitySession.SetCurrentSession(new RecordingSession { Fail = true });
        var returns = new ReturnsIn(Make.Client(), 1, Make.Location());

        // The customer is passed separately for the return, and this session's AddTransactionAsync
        // throws.
        var response = await PaymentRouter.PayAsync(transaction: returns, amount: 10m, customer: returns.Customer, cashAccount: Make.Account(), "");

        Assert.False(response.Status);
        // The exception's message is joined with ": Failed" and returned in the response, rather
        // than the exception escaping.
        Assert.Equal("disk full: Failed", response.Response);
    }

    // Job 8: stock in and out of a batch.
    [Fact]
    public void Stock_batch_moves_quantity_and_refuses_to_go_below_what_is_on_hand()
    {
        var stock = Make.Stock(Make.Product(1, "Gauze"), 1, 10m, onHand: 5m);

        // 5 + 3 = 8, then 8 - 6 = 2; cutting 4 from 2 returns false and leaves the quantity at 2.
        Assert.True(stock.RaiseQuantityOnHand(3m));
        Assert.True(stock.CutQuantityOnHand(6m));
        Assert.False(stock.CutQuantityOnHand(4m));
        Assert.Equal(2m, stock.QuantityOnHand);
        Assert.True(stock.CutQuantityOnHand(2m)); // the last units
        Assert.Equal(0m, stock.QuantityOnHand);
    }

    [Fact]
    public void Markup_sets_the_price_rounded_up_to_the_next_ten()
    {
        var stock = Make.Stock(Make.Product(1, "Gauze"), 1, 0m, unitCost: 123m);

        // Cost 123 plus 25 percent is 153.75, rounded up to 160.
        stock.MarkUp = 25m;

        Assert.Equal(160m, stock.UnitPrice);
    }

    /// <summary>
    /// A session that keeps each added transaction in Added. When Fail is set, it throws before
    /// keeping anything.
    /// </summary>
    private sealed class RecordingSession : ActivitySession
    {
        public RecordingSession() : base(Make.User(), Make.Location()) { }
        public bool Fail { get; init; }
        public List<BusinessTransaction> Added { get; } = [];

        public override Task<FensatixResponse> AddTransactionAsync(BusinessTransaction transaction)
        {
            if (Fail) throw new InvalidOperationException("disk full");
            Added.Add(transaction);
            return Task.FromResult(FensatixResponse.Success);
        }
    }
}
