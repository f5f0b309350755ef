/*
 * Adds a name and an inactive flag to BusinessObject; ToString returns Name, and equality needs
 * the same runtime type and id.
 */
using System.Runtime.CompilerServices;

namespace ZaldeTro.Dranerel.Base;
public abstract class NamedBusinessObject : BusinessObject, INamedBusinessObject, IEquatable<NamedBusinessObject>, IInactivate
{
    /// <summary>
    /// Starts empty, so ToString gives an empty string rather than null.
    /// </summary>
    protected string name = string.Empty;

    public virtual string Name
    {
        get => name;
        set => SetProperty(value, ref name);
    }

    protected bool isInactive = false;
    public bool IsInactive
    {
        get => isInactive;
        set => SetProperty(value, ref isInactive);
    }

    public bool Active
    {
        get => !isInactive;
        // Stores the inverse in isInactive; the notification is raised under the name "Active",
        // not "IsInactive".
        set => SetProperty(!value, ref isInactive);
    }

    public DateTime CreatedOn => created;

    public async Task ActivateAsync(string queryString)
    { 
    }

    public async Task InActivateAsync(string queryString)
    {
    }

    public override string ToString() => Name;
    public bool Equals(NamedBusinessObject other) => other != null && this.GetType() == other.GetType() && other.id == this.id;
    public override bool Equals(object obj) => obj is NamedBusinessObject other && this.Equals(other);
    public override int GetHashCode() => id.GetHashCode();
}
