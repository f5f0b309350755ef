/*
 * Carries a business location and has no behavior. Created takes the local time when the object is
 * built, and the two name strings start empty rather than null.
 */
namespace ZaldeTro.Dranerel.dto.Base;

public class BusinessLocationDTO
{
    public int ID { get; set; }
    public DateTime Created { get; set; } = DateTime.Now;
    public int AssociatedUser { get; set; }
    public string AssociatedUserName { get; set; } = "";
    public bool IsInactive { get; set; }

    public string? Name { get; set; }
    public int LocationID { get; set; }
    public bool IsStore { get; set; }
    public bool ContainsInventory { get; set; }
    public string? Email { get; set; }
    public string? Country { get; set; }
    public string? City { get; set; }
    public string? Address { get; set; }
    public string? Phone { get; set; }
    public int AdministratorId { get; set; }
    public string AdministratorName { get; set; } = "";
}
