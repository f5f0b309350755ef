namespace ZaldeTro.Dranerel.dto.Sync;

/// <summary>
/// One event of the central feed. QueueId is its position in the feed (the cursor), EventId its
/// unique key, and PayloadJson the entity's DTO as JSON text.
/// </summary>
public sealed class SyncFeedItem
{
    public string EventId { get; set; } = string.Empty;
    public long QueueId { get; set; }
    public string EntityType { get; set; } = string.Empty;
    public string Operation { get; set; } = string.Empty;
    public string? RemoteEntityId { get; set; }
    public string PayloadJson { get; set; } = string.Empty;
    public string? SourceClientId { get; set; }
    public string? SourceSystem { get; set; }
}
