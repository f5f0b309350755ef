namespace ZaldeTro.Dranerel.dto.InventoryManagement;

/// <summary>
/// Base of InventoryDTO and ServiceDTO. A cart line refers to its item by ID and Type, the full
/// name of the item's DTO type.
/// </summary>
public class SaleableDTO
{
    public int ID { get; set; }
    public string Type { get; set; } = "";
    public string Name { get; set; } = "";
    public DateTime Created { get; set; } = DateTime.Now;
    public int AssociatedUser { get; set; }
    public string AssociatedUserName { get; set; } = "";
    public bool IsInactive { get; set; }
}
