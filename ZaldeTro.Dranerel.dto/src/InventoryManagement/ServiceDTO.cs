/*
 * Represents a saleable service built on SaleableDTO. It has the same price, group and VAT fields
 * as stock items but no shelf, batch or markup data. The wholesale price reads through to the unit
 * price, expiry defaults to the end of a year three years ahead, and both constructors stamp Type
 * with the runtime class name.
 */
namespace ZaldeTro.Dranerel.dto.InventoryManagement;

public class ServiceDTO : SaleableDTO
{
    /// <summary>
    /// There is no separate wholesale rate, so changing UnitPrice changes the value read here as
    /// well.
    /// </summary>
    public decimal WholesalePrice => UnitPrice;
    public int UsageIndex { get; set; }
    public DateTime LastUsed { get; set; }
    public int LocationId { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal UnitCost { get; set; }
    public decimal QuantityOnHand { get; set; }
    public string Description { get; set; } = null!;
    public string UnitOfSale { get; set; } = "Pieces";
    public string Barcode { get; set; } = null!;
    public string Group { get; set; } = null!;
    /// <summary>
    /// Uses the current year plus three, so an object built in year Y expires on 31 December of
    /// Y+3.
    /// </summary>
    public DateTime ExpiryDate { get; set; } = new DateTime(DateTime.Now.Year + 3, 12, 31);
    public bool Vatable { get; set; }
    public decimal VatRate { get; set; }

    public ServiceDTO()
    {
        Type = GetType().ToString();
    }

    public ServiceDTO(string name, int createdBy, int locationId, decimal unitPrice, string unitOfSale, string group)
    {
        Name = name;
        UnitPrice = unitPrice;
        UnitOfSale = unitOfSale;
        AssociatedUser = createdBy;
        LocationId = locationId;
        Group = group;
        // Objects built with this constructor start with a quantity of 1, while the parameterless
        // constructor leaves it at 0.
        QuantityOnHand = 1;
        Type = GetType().ToString();
    }
}
