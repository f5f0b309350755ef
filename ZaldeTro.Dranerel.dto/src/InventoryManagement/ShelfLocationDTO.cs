/*
 * Names a shelf and can link a parent shelf both by ID and by object, which lets shelves nest. The
 * parameterised constructor copies both links from its arguments, and their defaults of 0 and null
 * leave no parent set.
 */
namespace ZaldeTro.Dranerel.dto.InventoryManagement;

public class ShelfLocationDTO
{
    public int ID { get; set; }
    public DateTime Created { get; set; } = DateTime.Now;
    public int AssociatedUser { get; set; }
    public bool IsInactive { get; set; }
    public string AssociatedUserName { get; set; } = "";
    public string Name { get; set; } = string.Empty;
    public int ParentShelfId { get; set; }
    public ShelfLocationDTO? ParentShelf { get; set; }

    public ShelfLocationDTO()
    {
    }

    public ShelfLocationDTO(string shelfName, int user, int _parentShelfID = 0, ShelfLocationDTO? _parentShelf = null)
    {
        Name = shelfName;
        AssociatedUser = user;
        // The ID and the object reference are stored separately, and nothing checks that they name
        // the same shelf.
        ParentShelfId = _parentShelfID;
        ParentShelf = _parentShelf;
    }
}
