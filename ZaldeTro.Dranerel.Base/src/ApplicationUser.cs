/*
 * Represents a user as an IPrincipal: IsInRole checks a role-name array that SetUserRoles replaces
 * and AddUserRole extends, and the user's locations are kept only as IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Principal;

namespace ZaldeTro.Dranerel.Base;
public class ApplicationUser : Person, IApplicationUser, IPrincipal, IEquatable<ApplicationUser>, IEquatable<IApplicationUser>
{
    public int CompanyId { get; set; }
    internal string[] userRoles = [];

    internal readonly List<int> locationIDs = new List<int>();
    public List<int> LocationIDs => locationIDs;

    public Identity Identity { get; set; }
    IIdentity IPrincipal.Identity => Identity;

    public ApplicationUser() : base("", 0)
    {

    }

    public ApplicationUser(string firstname, string email, string othernames = null, int createdby = 0) : base(firstname, createdby)
    {
        this.OtherNames = othernames;
        this.Email = email;
        // The new Identity starts unauthenticated with authentication type "Custom".
        this.Identity = new Identity(this.Name, "Custom", false);
    }

    public void SetIdentity(Identity identity)
    {
        this.Identity = identity;
    }

    public bool IsInRole(string role)
    {
        return userRoles.Contains(role);
    }

    public void SetUserRoles(string[] roles)
    {
        userRoles = roles;
    }

    public void AddUserRole(string role)
    {
        // Builds a new array on each call; duplicate roles are kept, and IsInRole matching is
        // case-sensitive.
        userRoles = userRoles.Append(role).ToArray();
    }

    /// <summary>
    /// The copy shares the locationIDs list, the current role array and the Identity object with
    /// the original; AddUserRole on the copy swaps only the copy's own array.
    /// </summary>
    public ApplicationUser ShallowCopy() => (ApplicationUser)MemberwiseClone();

    public List<BusinessLocation> GetLocations()
    {
        // Each BusinessLocation returned carries only its ID; every other field keeps its
        // constructor default, such as an empty string.
        return locationIDs.Select(x => new BusinessLocation { ID = x }).ToList();
    }

    public bool Equals(IApplicationUser other) => other != null && ID == other.ID;
    public bool Equals(ApplicationUser other) => other != null && ID == other.ID;
    public override bool Equals(object obj) => obj is ApplicationUser other && other.id == id;
    public override int GetHashCode() => id.GetHashCode();
    public override string ToString() => base.ToString();
}
