namespace ZaldeTro.Dranerel.Base
{
    /// <summary>
    /// While every dranerel can have custom implementation of Name,
    /// a dranerel should not have two objects of different types with the same Name.
    /// Names together with usage index will serve as a useful tool for lookups
    /// </summary>
    public interface INamedBusinessObject
    {
        /// <summary>
        /// Read-only here; Person builds it from FirstName and OtherNames rather than storing it.
        /// </summary>
        string Name { get; }
    }
}
