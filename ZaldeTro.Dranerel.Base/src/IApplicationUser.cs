/*
 * Contract for an application user: a named person who can be made inactive, who also acts as an
 * IPrincipal, and who belongs to one company and a list of locations.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace ZaldeTro.Dranerel.Base
{
    public interface IApplicationUser : IBusinessObject, INamedBusinessObject, IPrincipal, IPerson, IInactivate, IEquatable<IApplicationUser>
    {
        int CompanyId { get; set; }

        List<int> LocationIDs { get; }

        List<BusinessLocation> GetLocations();
    }
}
