/*
 * Contract for a business location with contact details, store and inventory flags, an
 * administrator, and an async lookup of child locations. LocationID is separate from the ID that
 * IBusinessObject supplies.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.Base
{
    public interface IBusinessLocation : IBusinessObject, INamedBusinessObject, IInactivate
    {
        int LocationID { get; set; }
        bool IsStore { get; set; }
        bool ContainsInventory { get; set; }
        string Email { get; set; }
        string Country { get; set; }
        string City { get; set; }
        string Address { get; set; }
        string Phone { get; set; }
        ApplicationUser Administrator { get; set; }

        Task<List<BusinessLocation>> GetChildLocations();
    }
    
}
