/*
 * Defines a catalogue product that is not tied to a location: reorder thresholds, opening balance,
 * default markup percentage, group, barcode and VAT settings. Both constructors apply the same
 * threshold defaults.
 */
namespace ZaldeTro.Dranerel.dto.InventoryManagement;

public class ProductDTO
{
    public int ID { get; set; }
    public DateTime Created { get; set; } = DateTime.Now;
    public int AssociatedUser { get; set; }
    public bool IsInactive { get; set; }
    public string AssociatedUserName { get; set; } = "";
    public string Name { get; set; } = "";
    public decimal OrderLevel { get; set; }
    public decimal OptimumQuantity { get; set; }
    public decimal EmergencyOrderLevel { get; set; }
    public decimal OpeningBalance { get; set; }
    public decimal DefaultMarkUpPercent { get; set; }
    /// <summary>
    /// "Ungrouped" applies only to the parameterless constructor, because the other constructor
    /// overwrites Group with its argument.
    /// </summary>
    public string Group { get; set; }="Ungrouped";
    public string? Barcode { get; set; }
    public bool Vatable { get; set; }
    public decimal VatRate { get; set; }

    public ProductDTO()
    {
        // These defaults keep EmergencyOrderLevel below OrderLevel, and OrderLevel below
        // OptimumQuantity (2 < 10 < 20). The second constructor repeats them instead of chaining
        // to this one, so any change must be made in both places.
        OrderLevel = 10;
        OptimumQuantity = 20;
        EmergencyOrderLevel = 2;
    }

    public ProductDTO(string name, int associatedUser, string group, int openingBalance = 0)
    {
        Name = name;
        AssociatedUser = associatedUser;
        OrderLevel = 10;
        OptimumQuantity = 20;
        EmergencyOrderLevel = 2;
        // The int argument widens to decimal, so only whole opening balances can be passed here;
        // assign the property directly for a fraction.
        OpeningBalance = openingBalance;
        Group = group;
    }
}
