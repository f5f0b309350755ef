using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.Transactions;

namespace Dranerel.Tests.Domain;

/// <summary>
/// Tests that create transactions read or set the static ActivitySession.CurrentSession, so they
/// share this collection and never run at the same time.
/// </summary>
[CollectionDefinition("ActivitySession")]
public class ActivitySessionCollection { }

/// <summary>Small builders for the domain objects the tests put together.</summary>
internal static class Make
{
    public static ApplicationUser User(int id = 1, string name = "Ada")
        => new ApplicationUser(name, name.ToLower() + "@example.test") { ID = id };

    public static BusinessLocation Location(int id = 1, string name = "Main")
        => new BusinessLocation(name, User(), 1, id) { ID = id };

    public static void Session(int id = 7)
        => ActivitySession.SetCurrentSession(new ActivitySession(User(), Location()) { ID = id });

    public static Product Product(int id, string name, bool vatable = false, decimal vatRate = 0m)
        => new Product(name, 1, "General") { ID = id, Vatable = vatable, VatRate = vatRate };

    public static ZaldeTro.Dranerel.Inventory.Inventory Stock(Product product, int id, decimal unitPrice, decimal unitCost = 0m, decimal onHand = 0m)
    {
        var stock = new ZaldeTro.Dranerel.Inventory.Inventory(product, 1, Location(), "A1") { ID = id, UnitCost = unitCost };
        stock.UnitPrice = unitPrice;
        stock.QuantityOnHand = onHand;
        return stock;
    }

    public static CashAccount Account(CashAccountType type = CashAccountType.CashAtHand)
        => new CashAccount("Till", 1) { ID = 3, AccountType = type };

    public static Client Client(string first = "Grace", string? other = "Hopper") => new Client(first, 1, other) { ID = 11 };
}
