/*
 * Describes a business location with contact details, store and inventory flags, a separate
 * LocationID and an administrator; each public setter goes through SetProperty and raises
 * PropertyChanged. Equality, hashing and the == operators use the inherited ID, not LocationID.
 */
using System.Runtime.CompilerServices;


namespace ZaldeTro.Dranerel.Base;

public class BusinessLocation : NamedBusinessObject, IBusinessLocation, IEquatable<BusinessLocation>
{

    protected ApplicationUser administrator;
    protected bool isStore;
    protected int locationID;
    protected bool containsInventory;
    protected string email;
    protected string country;
    protected string city;
    protected string address;
    protected string phone;

    public int LocationID { get => locationID; set => SetProperty(value, ref locationID); }
    public bool IsStore { get => isStore; set => SetProperty(value, ref isStore); }

    public bool ContainsInventory { get => containsInventory; set => SetProperty(value, ref containsInventory); }

    public string Email { get => email; set => SetProperty(value, ref email); }

	public string Country { get => country; set => SetProperty(value, ref country); }

	public string City { get => city; set => SetProperty(value, ref city); }

	public string Address { get => address; set => SetProperty(value, ref address); }

	public string Phone { get => phone; set => SetProperty(value, ref phone); }
	public ApplicationUser Administrator { get => administrator; set => SetProperty(value, ref administrator); }

	public BusinessLocation ()
    {
        Email = "";
        Phone = "";
        Address = "";
        City = "";
        Country = "";
        created = DateTime.Now;
    }

    /// <summary>
    /// Name, administrator and associatedUser are written to fields directly, so only the string
    /// and LocationID setters raise notifications, and no listener can be attached yet inside the
    /// constructor.
    /// </summary>
    public BusinessLocation(string locationName, ApplicationUser _administrator, int _createdBy, int locationID)
    {
        name = locationName;
        administrator = _administrator;
        Email = "";
        Phone = "";
        Address = "";
        City = "";
        Country = "";
        created = DateTime.Now;
        associatedUser = _createdBy;
        LocationID = locationID;
    }

    public bool Equals(BusinessLocation other) => other != null && ID == other.ID;
    public override bool Equals(object obj) => obj is BusinessLocation other && Equals(other);
    public override int GetHashCode() => ID.GetHashCode();
    public override string ToString() => name;

    /// <summary>
    /// The static object.Equals returns true for two nulls and false when only one is null, then
    /// calls the virtual Equals.
    /// </summary>
    public static bool operator ==(BusinessLocation left, BusinessLocation right) => Equals(left, right);
    public static bool operator !=(BusinessLocation left, BusinessLocation right) => !Equals(left, right);

	public BusinessLocation Copy()
	{
		// MemberwiseClone shares the Administrator and LocalId objects, and also the
		// PropertyChanged subscribers, with the original.
		return (BusinessLocation)this.MemberwiseClone();
	}

    public Task<List<BusinessLocation>> GetChildLocations()
    {
        // Returns an already completed task holding an empty list.
        return Task.FromResult(new List<BusinessLocation>());
    }
}
