/*
 * Describes one product's stock record at a location, built on SaleableDTO: pricing, batch and
 * expiry data, VAT settings and the quantity on hand. Two read-only totals multiply the quantity
 * on hand by the unit cost and by the unit price. Both constructors set the inherited Type to the
 * runtime class name, so each subclass is labelled as itself.
 */
namespace ZaldeTro.Dranerel.dto.InventoryManagement;

public class InventoryDTO : SaleableDTO
{
    /// <summary>
    /// Group, Description, Barcode and BatchNo start as null even though their types are
    /// non-nullable, while Shelf, UnitOfSale and LocationName start as empty strings.
    /// </summary>
    public string Group { get; set; } = null!;
    public string Description { get; set; } = null!;
    /// <summary>
    /// Recomputed on every read: UnitCost 2.50 with QuantityOnHand 4 gives 10.00, and
    /// TotalValueAtSale works the same way with UnitPrice.
    /// </summary>
    public decimal TotalValueAtCost => UnitCost * QuantityOnHand;
    public decimal TotalValueAtSale => UnitPrice * QuantityOnHand;
    public string Shelf { get; set; } = "";
    public string UnitOfSale { get; set; } = "";
    public string Barcode { get; set; } = null!;
    public int ProductId { get; set; }
    public decimal UnitCost { get; set; }
    public decimal MarkUp { get; set; }
    public DateTime LastUsed { get; set; }
    public string BatchNo { get; set; } = null!;
    public DateTime ManufacturingDate { get; set; }
    public DateTime ExpiryDate { get; set; }
    public int UsageIndex { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal WholesalePrice { get; set; }
    public decimal QuantityOnHand { get; set; }
    public decimal OpeningBalance { get; set; }
    public string LocationName { get; set; } = "";
    public int LocationId { get; set; }
    public bool Vatable { get; set; }
    public decimal VatRate { get; set; }

    public InventoryDTO()
    {
        // GetType() gives the runtime class, so a RawMaterialDTO built through this constructor
        // stores "ZaldeTro.Dranerel.dto.InventoryManagement.RawMaterialDTO" rather than the base
        // class name.
        Type = GetType().ToString();
    }

    public InventoryDTO(int productId, string productName, int createdBy, int locationId, string locationName, string shelf, decimal defaultMarkup = 0)
    {
        ProductId = productId;
        Name = productName;
        AssociatedUser = createdBy;
        LocationId = locationId;
        LocationName = locationName;
        MarkUp = defaultMarkup;
        // Replaces the empty initial unit with "Pieces", so records built through this constructor
        // always start with that unit.
        UnitOfSale = "Pieces";
        Shelf = shelf;
        Type = GetType().ToString();
    }
}
