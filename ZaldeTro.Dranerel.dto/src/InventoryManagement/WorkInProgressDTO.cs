/*
 * Labels an inventory record as work in progress and adds no members; the parameterless
 * constructor relies on InventoryDTO to store the runtime type name.
 */
namespace ZaldeTro.Dranerel.dto.InventoryManagement;

public class WorkInProgressDTO : InventoryDTO
{
    public WorkInProgressDTO()
    {
    }

    public WorkInProgressDTO(int productId, string name, int createdBy, int _location, string locationname, string shelf, decimal markup = 0)
        : base(productId, name, createdBy, _location, locationname, shelf, markup)
    {
        throw new Exception("Jordan");
    }
}
