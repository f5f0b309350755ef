/*
 * Unit tests for the pharmacy domain model and its DTO mappers. They cover parsing of dose,
 * indication and age strings, stock-count valuation and discrepancy netting, trading parties and
 * binned sales, domain-to-DTO round trips, and the JSON shapes of sync feed pages and saleable
 * DTOs. Each test builds objects through the Make helpers or constructors, runs one parser, mapper
 * or serializer, and asserts on the fields that come back. The constructor calls Make.Session
 * before every test. Membership of the ActivitySession collection keeps these tests from running
 * in parallel with other classes in that collection.
 */
using System.Text.Json;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Bin;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.DtoMapper;
using ZaldeTro.Dranerel.DtoMapper.Base;
using ZaldeTro.Dranerel.DtoMapper.Inventory;
using ZaldeTro.Dranerel.DtoMapper.Transactions;
using ZaldeTro.Dranerel.Pharmacy;
using ZaldeTro.Dranerel.Stocktaking;
using ZaldeTro.Dranerel.Transactions;
using Product = ZaldeTro.Dranerel.Inventory.Product;
using Service = ZaldeTro.Dranerel.Service.Service;

namespace Dranerel.Tests.Domain;

/// <summary>
/// xUnit runs every class in the same named collection one after another, so whatever Make.Session
/// sets up is not shared by concurrently running tests.
/// </summary>
[Collection("ActivitySession")]
public class PharmacyStockDtoTests
{
    /// <summary>
    /// xUnit creates a fresh instance for every test, so this runs once before each test method.
    /// </summary>
    public PharmacyStockDtoTests() => Make.Session();

    // Job 17: clinical strings.
    [Fact]
    public void Indication_parses_condition_dose_and_age()
    {
        // The parts are condition, dose and age, separated by semicolons; the "Fever" result shows
        // that spaces around each part are trimmed. The null-forgiving operator is needed because
        // FromString returns null for input it rejects.
        var indication = DrugIndication.FromString("Fever ; 500 mg ; 6 Months")!;

        Assert.Equal("Fever", indication.Condition);
        // This passes only if DrugDosage compares equal by amount and unit, because a new instance
        // is built for the comparison.
        Assert.Equal(new DrugDosage(500m, "mg"), indication.Dosage);
        // Age's ToString gives back the count followed by a capitalised unit.
        Assert.Equal("6 Months", indication.Age.ToString());
    }

    /// <summary>
    /// With no space, "2.5ml" shows that the decimal point counts as part of the number. A bare
    /// number such as "10" gets the unit "Unit(s)".
    /// </summary>
    [Theory]
    [InlineData("5mg", 5, "mg")]
    [InlineData("2.5ml", 2.5, "ml")]
    [InlineData("10", 10, "Unit(s)")]
    public void Dosage_without_a_space_splits_at_the_first_non_digit(string text, decimal amount, string unit)
        => Assert.Equal(new DrugDosage(amount, unit), DrugDosage.FromString(text));

    /// <summary>
    /// Each case is rejected: "mg" has no leading number, "5 mg daily" has a third word, and "five
    /// mg" spells the number as a word.
    /// </summary>
    [Theory]
    [InlineData("mg")]
    [InlineData("5 mg daily")]
    [InlineData("five mg")]
    public void Dosage_that_cannot_be_read_is_null(string text) => Assert.Null(DrugDosage.FromString(text));

    [Fact]
    public void Indication_with_too_many_parts_or_a_bad_dose()
    {
        // Four parts is more than the parser accepts, so the whole indication is rejected, not
        // just the extra part.
        Assert.Null(DrugIndication.FromString("a;b;c;d"));
        // An unreadable dose does not reject the indication: two parts are accepted, the condition
        // is kept and Dosage is left null.
        var noDose = DrugIndication.FromString("Pain;lots")!;
        Assert.Equal("Pain", noDose.Condition);
        Assert.Null(noDose.Dosage);
    }

    [Fact]
    public void Age_reads_units_and_labels()
    {
        // Unit words are matched regardless of case, and the output normalises them to a capital
        // first letter.
        Assert.Equal("2 Years", Age.FromString("2 years").ToString());
        Assert.Equal("3 Weeks", Age.FromString("3 WEEKS").ToString());
        Assert.Equal("Adult", Age.FromString("Adult").ToString());
        // Age can be compared with an int through ==, so "18 Years" equals 18.
        Assert.True(Age.FromString("18 Years") == 18);
    }

    // Job 18: stock count and discrepancy report.
    [Fact]
    public void Discrepancy_report_nets_the_cost_and_sale_differences()
    {
        // Ten on hand but eight counted gives a shortage of 2. For the second item, one on hand
        // and four counted gives a surplus of 3.
        var short1 = Make.Stock(Make.Product(1, "Gauze"), 1, unitPrice: 5m, unitCost: 3.5m, onHand: 10m);
        var over = Make.Stock(Make.Product(2, "Tape"), 2, unitPrice: 4m, unitCost: 2m, onHand: 1m);
        var count = new StockTakeDocument { CreatedBy = Make.User(2, "Sam") };
        count.Items.Add(new StockItem(short1, 8m, Make.User()));
        count.Items.Add(new StockItem(over, 4m, Make.User()));

        // The report gets its items as a separate list, so the counted quantities here must match
        // the ones on the count for the totals to agree.
        var report = new StockDiscrepancyReport(count, new List<IDiscrepancyReportItem>
        {
            new DiscrepancyReportItem(short1, 8m), new DiscrepancyReportItem(over, 4m),
        });

        Assert.Equal(36m, count.TotalValueAtCost);            // 8 x 3.5 + 4 x 2
        // The sale value uses unit price in place of cost: 8 x 5 + 4 x 4 = 40 + 16.
        Assert.Equal(56m, count.TotalValueAtSale);
        // The difference is counted minus on hand: 8 - 10 = -2.
        Assert.Equal(-2m, report.ReportItems[0].DifferenceInQuantity);
        // Each item's quantity difference is multiplied by its unit cost: -2 x 3.5 and +3 x 2.
        Assert.Equal(-1m, report.NetDifferenceCost);          // -7 + 6
        // The same differences are priced at unit price: -2 x 5 and +3 x 4.
        Assert.Equal(2m, report.NetDifferenceSale);           // -10 + 12
        // The supervisor is taken from the count document's CreatedBy user, not from the users
        // recorded on its items.
        Assert.Equal("Sam", report.StockSupervisor);
    }

    /// <summary>
    /// The constructor rejects a null inventory item itself instead of failing later when
    /// quantities are computed.
    /// </summary>
    [Fact]
    public void Discrepancy_item_needs_an_inventory_item()
        => Assert.Throws<ArgumentNullException>(() => new DiscrepancyReportItem(null!, 1m));

    // Job 19: trading parties.
    [Fact]
    public void Client_is_named_from_its_parts_and_starts_without_a_credit_limit()
    {
        var client = new Client("Grace", 1);

        Assert.Equal("Grace", client.Name);
        // A new client holds -1 until a limit is assigned.
        Assert.Equal(-1m, client.CreditLimit);
        // Read through the interface, Name joins the client's name parts with a space, as the
        // two-part client in the round-trip test also shows.
        Assert.Equal("Grace Hopper", ((IClient)Make.Client()).Name);
        // An ID set in the initializer is what the ISupplier interface reports.
        Assert.Equal(5, ((ISupplier)new Supplier("Acme", 1) { ID = 5 }).ID);
    }

    // Job 20: the recycle bin keeps who deleted what and when.
    [Fact]
    public void Binned_sale_keeps_its_deletion_record()
    {
        var when = new DateTime(2026, 1, 2);
        // The constructor takes the deleting user's name and ID plus the deletion time, and the
        // interface exposes each of them unchanged.
        IDeletedBusinessTransaction binned = new DeletedSale(Make.Client(), 1, Make.Location(), "Sam", 2, when);

        Assert.Equal("Sam", binned.DeletedByName);
        Assert.Equal(2, binned.DeletedByID);
        Assert.Equal(when, binned.DeletedOn);
        // TypeName is the plain word for the binned kind, not a full CLR type name.
        Assert.Equal("Sale", binned.TypeName);
    }

    // Job 21: domain objects to DTOs and back.
    [Fact]
    public void Inventory_round_trips_through_its_dto()
    {
        // The VAT rate lives on the product, so it only comes back after the round trip because
        // the same product is handed to FromDto.
        var product = Make.Product(4, "Insulin", vatable: true, vatRate: 0.16m);
        var stock = Make.Stock(product, 9, unitPrice: 120m, unitCost: 80m, onHand: 7m);
        stock.BatchNo = "B-77";

        var dto = InventoryDtoMapper.ToDto(stock, "Ada")!;
        // The DTO carries only ProductId, so FromDto needs the product and location passed in to
        // rebuild the inventory object.
        var back = InventoryDtoMapper.FromDto(dto, 1, product, Make.Location())!;

        // The mapper stamps Type with the domain type's full name, unlike an InventoryDTO built
        // directly, whose Type names the DTO class.
        Assert.Equal(typeof(ZaldeTro.Dranerel.Inventory.Inventory).ToString(), dto.Type);
        Assert.Equal("Insulin", dto.Name);
        Assert.Equal(4, dto.ProductId);
        Assert.Equal((9, 120m, 80m, 7m, "B-77"), (back.ID, back.UnitPrice, back.UnitCost, back.QuantityOnHand, back.BatchNo));
        Assert.Equal(0.16m, back.VatRate);
    }

    [Fact]
    public void Service_round_trips_and_drops_the_rate_of_an_untaxed_service()
    {
        // A VAT rate is set on the service, yet the DTO carries 0, so the mapper does not send the
        // rate for this service.
        var service = new Service("X-Ray", 2, Make.Location(4), 900m, "Scan", "Imaging") { ID = 6, Barcode = "XR", VatRate = 0.16m, UsageIndex = 3 };

        var dto = ServiceDtoMapper.ToDto(service, "Ada")!;
        // Only LocationId travels in the DTO, so the location object is supplied again here.
        var back = ServiceDtoMapper.FromDto(dto, 2, Make.Location(4))!;

        // Unlike the inventory mapper, the service mapper leaves Type as the DTO class name.
        Assert.Equal(typeof(ServiceDTO).ToString(), dto.Type);
        Assert.Equal(0m, dto.VatRate);
        Assert.Equal(4, dto.LocationId);
        Assert.Equal(("X-Ray", 900m, "Scan", "Imaging", "XR", 3), (back.Name, back.UnitPrice, back.UnitOfSale, back.Group, back.Barcode, back.UsageIndex));
    }

    [Fact]
    public void Drug_product_sends_ingredients_as_ids_under_both_names()
    {
        var product = new DrugProduct("Co-amoxiclav", 1, "Antibiotics") { ID = 3, IsBranded = true };
        // Ingredients are held as Drug objects, and only their IDs are meant to reach the DTO.
        product.ActiveIngredients.Add(new Drug("Amoxicillin") { ID = 10 });
        product.ActiveIngredients.Add(new Drug("Clavulanate") { ID = 11 });

        var dto = DrugProductDtoMapper.ToDto(product)!;
        // Serialising and reading back the JSON checks that the wire form binds to
        // ActiveIngredientIds. The in-memory DTO exposes the same IDs as ActiveIngredients, in
        // insertion order.
        var json = JsonSerializer.Deserialize<DrugProductDTO>(JsonSerializer.Serialize(dto))!;

        Assert.Equal(new[] { 10, 11 }, dto.ActiveIngredients);
        Assert.Equal(new[] { 10, 11 }, json.ActiveIngredientIds);
        Assert.True(json.IsBranded);
    }

    [Fact]
    public void Copayer_round_trips_its_cover_through_the_resolvers()
    {
        var product = Make.Product(4, "Insulin");
        var service = new Service("Consultation", 1, Make.Location(), 500m, "Visit", "Clinic") { ID = 8 };
        var copayer = new Copayer("Health Fund", 250m, 1) { ID = 2 };
        // One cover entry points at a product and one at a service, so both resolver paths are
        // exercised.
        copayer.ItemsCovered.Add(new Copayment(product, 40m));
        copayer.ItemsCovered.Add(new Copayment(service, 70m));

        var dto = CopayerDtoMapper.ToDto(copayer, "Ada")!;
        // The resolvers turn the IDs stored in the DTO back into objects: product 4 and service 8
        // resolve, and any other ID gives null.
        var back = CopayerDtoMapper.FromDto(dto, 1, id => id == 4 ? product : null, id => id == 8 ? service : null)!;
        // With no resolvers supplied, no cover entry can be rebuilt, so the rebuilt copayer ends
        // with an empty ItemsCovered.
        var dropped = CopayerDtoMapper.FromDto(dto, 1)!;

        Assert.Equal(250m, back.CurrentBalance);
        Assert.Equal(new[] { 40m, 70m }, back.ItemsCovered.Select(x => x.PercentageCovered));
        // Assert.Same proves that the resolver's own instance is reused and that entry order is
        // kept.
        Assert.Same(service, back.ItemsCovered[1].Item);
        Assert.Empty(dropped.ItemsCovered);
    }

    [Fact]
    public void Copayer_cover_of_an_unsupported_item_cannot_be_sent()
    {
        var copayer = new Copayer("Health Fund", 0m, 1);
        // A location is neither a product nor a service, so the mapper has no ID kind to send it
        // as.
        copayer.ItemsCovered.Add(new Copayment(Make.Location(), 10m));

        Assert.Throws<ArgumentException>(() => CopayerDtoMapper.ToDto(copayer, "Ada"));
    }

    [Fact]
    public void Location_user_and_company_round_trip()
    {
        var admin = Make.User(5, "Lin");
        // The administrator is a full user object here, but only its ID reaches the DTO.
        var location = new BusinessLocation("Depot", admin, 1, 0) { ID = 12, IsStore = true, City = "Lagos" };
        var user = new ApplicationUser("Ada", "ada@example.test", "Lovelace") { ID = 3, CompanyId = 9 };
        // The same location ID is added twice, yet only one comes back after the round trip, so
        // the mapping drops duplicates.
        user.LocationIDs.AddRange([12, 12]);
        user.SetUserRoles(["Admin"]);
        var company = new CompanyInfo("Guild", "Corner Pharmacy", "1 Road", "555", "Thanks", "logo.png");

        // FromDto is given the administrator user again because the DTO holds only
        // AdministratorId.
        var locationBack = BusinessLocationDtoMapper.FromDto(BusinessLocationDtoMapper.ToDto(location), admin, 1)!;
        var userBack = ApplicationUserDtoMapper.FromDto(ApplicationUserDtoMapper.ToDto(user))!;
        var companyBack = CompanyInfoDtoMapper.FromDto(CompanyInfoDtoMapper.ToDto(company))!;

        Assert.Equal((12, "Depot", true, "Lagos"), (locationBack.ID, locationBack.Name, locationBack.IsStore, locationBack.City));
        Assert.Equal(5, BusinessLocationDtoMapper.ToDto(location)!.AdministratorId);
        // Name is rebuilt from the first and last name parts.
        Assert.Equal((3, 9, "Ada Lovelace"), (userBack.ID, userBack.CompanyId, userBack.Name));
        Assert.Equal(new[] { 12 }, userBack.LocationIDs);
        Assert.True(userBack.IsInRole("Admin"));
        Assert.Equal(("Guild", "Corner Pharmacy", "logo.png"), (companyBack.CompanyAffiliation, companyBack.CompanyName, companyBack.CompanyLogo));
    }

    [Fact]
    public void Client_and_cash_account_round_trip()
    {
        var client = new Client("Grace", 1, "Hopper") { ID = 11, CreditLimit = 5000m, City = "Accra" };
        var account = new CashAccount("Bank A", 1, "0012", "Main bank") { ID = 4, AccountType = CashAccountType.CashAtBank };

        // Both mappers take the round trip inline; the second FromDto argument matches the one
        // used on construction.
        var clientBack = ClientDtoMapper.FromDto(ClientDtoMapper.ToDto(client, "Ada"), 1)!;
        var accountBack = CashAccountDtoMapper.FromDto(CashAccountDtoMapper.ToDto(account, "Ada"), 1)!;

        // The rebuilt name joins both name parts, and the credit limit replaces the -1 a client
        // starts with.
        Assert.Equal((11, "Grace Hopper", 5000m, "Accra"), (clientBack.ID, clientBack.Name, clientBack.CreditLimit, clientBack.City));
        Assert.Equal((4, CashAccountType.CashAtBank, "0012"), (accountBack.ID, accountBack.AccountType, accountBack.AccountNumber));
    }

    // Job 22: wire formats.
    [Fact]
    public void Feed_page_reads_camel_case_items()
    {
        // The JSON uses camelCase names, and payloadJson holds a nested JSON document encoded as a
        // string.
        const string body = "{\"items\":[{\"eventId\":\"e1\",\"queueId\":17,\"entityType\":\"client\",\"operation\":\"create\"," +
                            "\"remoteEntityId\":\"57\",\"payloadJson\":\"{\\\"ID\\\":57}\",\"sourceClientId\":null,\"sourceSystem\":\"central-api\"}]," +
                            "\"nextCursor\":17,\"hasMore\":false,\"serverTime\":\"2025-01-01T12:00:00Z\"}";

        // Case-insensitive matching is what lets the camelCase names bind to the PascalCase
        // properties.
        var page = JsonSerializer.Deserialize<SyncFeedPage>(body, new JsonSerializerOptions { PropertyNameCaseInsensitive = true })!;

        var item = Assert.Single(page.Items);
        // queueId binds to a long, and a null sourceClientId does not stop the item from reading.
        Assert.Equal(("e1", 17L, "client", "create", "57", "central-api"), (item.EventId, item.QueueId, item.EntityType, item.Operation, item.RemoteEntityId, item.SourceSystem));
        // PayloadJson stays raw text, so it is parsed separately to reach the inner ID.
        Assert.Equal(57, JsonDocument.Parse(item.PayloadJson).RootElement.GetProperty("ID").GetInt32());
        Assert.Equal(17L, page.NextCursor);
    }

    [Fact]
    public void Saleable_dtos_name_their_own_type()
    {
        SaleableDTO line = new InventoryDTO(4, "Insulin", 1, 1, "Main", "A1");

        // Built directly, the DTO names its own class as Type.
        Assert.Equal(typeof(InventoryDTO).ToString(), line.Type);
        Assert.Equal("Insulin", line.Name);
        Assert.Equal(typeof(ServiceDTO).ToString(), new ServiceDTO("X-Ray", 1, 1, 900m, "Scan", "Imaging").Type);
    }
}
