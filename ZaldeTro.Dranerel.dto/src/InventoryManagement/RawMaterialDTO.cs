/*
 * Labels an inventory record as a raw material and adds no members; the parameterless constructor
 * relies on InventoryDTO to store the runtime type name.
 */
namespace ZaldeTro.Dranerel.dto.InventoryManagement;

public class RawMaterialDTO : InventoryDTO
{
    public RawMaterialDTO()
    {
    }

    public RawMaterialDTO(int productId, string name, int createdBy, int _location, string locationName, string shelf, decimal markup = 0)
       : base(productId, name, createdBy, _location, locationName, shelf, markup)
    {
        throw new Exception("Jordan");
    }
}
