/*
 * Names an item group and can point to a parent group, which lets groups form a tree. The
 * parameterised constructor sets the name and the creating user.
 */
namespace ZaldeTro.Dranerel.dto.InventoryManagement;

public class ItemGroupDTO
{
    public int ID { get; set; }
    /// <summary>
    /// Defaults to the local clock time at construction.
    /// </summary>
    public DateTime Created { get; set; } = DateTime.Now;
    public int AssociatedUser { get; set; }
    public bool IsInactive { get; set; }
    public string AssociatedUserName { get; set; } = "";
    public string Name { get; set; } = "";
    public ItemGroupDTO? ParentGroup { get; set; }

    public ItemGroupDTO()
    {
    }

    public ItemGroupDTO(string groupName, int createdBy, int _parentGroupID = 0, ItemGroupDTO? _parentGroup = null)
    {
        Name = groupName;
        AssociatedUser = createdBy;
    }
}
