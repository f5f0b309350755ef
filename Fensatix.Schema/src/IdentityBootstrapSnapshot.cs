/*
 * Local users and locations for one database; an item counts as mapped once its RemoteId is not
 * blank.
 */
namespace Fensatix.Schema;

public sealed record IdentityBootstrapItem(
    string EntityType,
    int LocalId,
    string Name,
    string Email,
    string? RemoteId,
    bool IsSuper
)
{
    public bool IsMapped => !string.IsNullOrWhiteSpace(RemoteId);
}

public sealed record IdentityBootstrapSnapshot(
    string DatabaseName,
    IReadOnlyList<IdentityBootstrapItem> Users,
    IReadOnlyList<IdentityBootstrapItem> Locations
)
{
    /// <summary>
    /// E.g. 2 unmapped users plus 1 unmapped location gives 3.
    /// </summary>
    public int UnmappedCount =>
        Users.Count(x => !x.IsMapped) + Locations.Count(x => !x.IsMapped);
}
