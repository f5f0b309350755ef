namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

/// <summary>
/// One row of sync_entity_map: a local id and the central id it maps to, per entity type.
/// </summary>
public sealed class SyncEntityMap
{
    public string EntityType { get; set; } = string.Empty;
    public long LocalEntityId { get; set; }
    public string? RemoteEntityId { get; set; }
}
