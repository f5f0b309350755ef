/*
 * Carries an application user's profile, contact details, role names, company and the location IDs
 * the user is linked to.
 */
namespace ZaldeTro.Dranerel.dto.Base;

public class ApplicationUserDTO
{
    public int ID { get; set; }
    /// <summary>
    /// Defaults to the local clock time at the moment the object is built, not at the moment it is
    /// saved.
    /// </summary>
    public DateTime Created { get; set; } = DateTime.Now;
    public int AssociatedUser { get; set; }
    public string AssociatedUserName { get; set; } = "";
    public bool IsInactive { get; set; }

    public string FirstName { get; set; } = string.Empty;
    /// <summary>
    /// Joins FirstName and OtherNames with a space and then trims, so a null OtherNames gives just
    /// the first name: "Ann" + " " + null is "Ann ", which trims to "Ann".
    /// </summary>
    public string Name => (FirstName + " " + OtherNames).Trim();

    public string? OtherNames { get; set; }
    public List<int> LocationIDs { get; set; } = new List<int>();
    public Identity Identity { get; set; } = new Identity();

    public string? Address { get; set; }
    public string? Country { get; set; }
    public string? City { get; set; }
    public string? Phone { get; set; }
    public string? Email { get; set; }

    public string[] Role { get; set; } = Array.Empty<string>();

    public int CompanyId { get; set; }
}
