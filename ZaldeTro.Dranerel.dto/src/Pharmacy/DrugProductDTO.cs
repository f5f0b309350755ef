/*
 * Carries a drug product and has no behavior. Created takes the local time when the object is
 * built, and both lists start empty rather than null.
 */
namespace ZaldeTro.Dranerel.dto.Pharmacy;

/// <summary>
/// A drug product travels with its active ingredients as drug IDs. ActiveIngredients is the same
/// list as ActiveIngredientIds under its other name.
/// </summary>
public class DrugProductDTO
{
    public int ID { get; set; }
    public DateTime Created { get; set; } = DateTime.Now;
    public int AssociatedUser { get; set; }
    public bool IsInactive { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Group { get; set; } = string.Empty;
    public string? Barcode { get; set; }
    public string? Manufacturer { get; set; }
    public string? MAHolder { get; set; }
    public string? CountryManufactured { get; set; }
    public string? DosageForm { get; set; }
    public decimal OrderLevel { get; set; }
    public decimal OptimumQuantity { get; set; }
    public decimal EmergencyOrderLevel { get; set; }
    public decimal DefaultMarkUpPercent { get; set; }
    public decimal OpeningBalance { get; set; }
    public bool IsBranded { get; set; }
    public bool Vatable { get; set; }
    public decimal VatRate { get; set; }
    public List<string> Classes { get; set; } = new List<string>();
    public List<int> ActiveIngredientIds { get; set; } = new List<int>();
    /// <summary>
    /// Both properties hold one list object, so an item added through either shows in the other.
    /// Setting either one replaces the list for both, and setting null makes both null.
    /// </summary>
    public List<int> ActiveIngredients { get => ActiveIngredientIds; set => ActiveIngredientIds = value; }
}
