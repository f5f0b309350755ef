using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZaldeTro.Dranerel.Base;
public abstract class BusinessObject : IBusinessObject, IEquatable<BusinessObject>, INotifyPropertyChanged
{

    private static readonly Type typeCache = typeof(BusinessObject);

    public LocalId LocalId { get; set; } = new LocalId();

    protected int id;
    public int ID
    {
        get => id;
        set => SetProperty(value, ref id);
    }


    /// <summary>
    /// Time when this object was Created
    /// </summary>
    protected DateTime created = DateTime.Now;
    public DateTime Created
    {
        get => created;
        set => SetProperty(value, ref created);
    }
    protected int associatedUser;

    /// <summary>
    /// The user that added this object to the database (legacy) ;that is why the naming convention is AssociatedUser and not CreatedBy
    /// </summary>
    public int AssociatedUser
    {
        get => associatedUser;
    }

    private bool saved;
    public bool Saved
    {
        get => saved;
        set => SetProperty(value, ref saved);
    }


    /// <summary>
    /// Helper method to simplify property change notification
    /// </summary>
    protected bool SetProperty<T>(T value, ref T storage, [CallerMemberName] string propertyName = "")
    {
        if (EqualityComparer<T>.Default.Equals(storage, value))
            return false;

        storage = value;
        NotifyPropertyChanged(propertyName);
        return true;
    }

    protected BusinessObject()
    {
    }

    public override bool Equals(object obj) => obj is BusinessObject other && Equals(other);
    public override int GetHashCode() => ID.GetHashCode();
    /// <summary>
    /// typeCache always holds BusinessObject, so this prints "BusinessObject: 5" for every subclass
    /// with ID 5, not the subclass name.
    /// </summary>
    public override string ToString() => $"{typeCache.Name}: {ID}";

    /// <summary>
    /// Objects of different concrete types are never equal, even when they share an ID.
    /// </summary>
    public bool Equals(BusinessObject other) => other != null && other.GetType() == GetType() && ID.Equals(other.ID);

    public static bool operator ==(BusinessObject left, BusinessObject right)
    {
        if (ReferenceEquals(left, right)) return true;
        if (left is null || right is null) return false;
        return left.Equals(right);
    }

    public static bool operator !=(BusinessObject left, BusinessObject right) => !(left == right);

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// The cache is static and shared by every instance, so every access to it is taken
    /// under a lock on the dictionary.
    /// </summary>
    private static readonly Dictionary<string, PropertyChangedEventArgs> eventArgsCache = [];

    protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChangedEventArgs eventArgs;
        lock (eventArgsCache)
        {
            if (!eventArgsCache.TryGetValue(propertyName, out eventArgs))
            {
                eventArgs = new PropertyChangedEventArgs(propertyName);
                eventArgsCache[propertyName] = eventArgs;
            }
        }

        PropertyChanged?.Invoke(this, eventArgs);
    }
}
