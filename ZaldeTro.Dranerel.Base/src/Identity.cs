/*
 * A settable IIdentity; the parameterized constructor defaults to authentication type "Custom" and
 * not authenticated.
 */
using System.Security.Principal;

namespace ZaldeTro.Dranerel.Base;
public class Identity : IIdentity
{
    public string AuthenticationType {get; set;}
    public bool IsAuthenticated { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// Leaves all three members null or false.
    /// </summary>
    public Identity()
    {
    }

    public Identity(string name, string authenticationType = "Custom", bool isAuthenticated = false)
    {
        Name = name;
        AuthenticationType = authenticationType;
        IsAuthenticated = isAuthenticated;
    }
}
