/*
 * Records one queued outbound change: its entity type and operation, the serialized payload and
 * payload version, a client operation key, and retry bookkeeping such as a status byte, attempt
 * count, next-attempt time, last error and lease expiry. The class only holds these values and
 * enforces none of the retry or lease rules itself.
 */
namespace ZaldeTro.Dranerel.dto.Sync;

public class SyncOutboxItem
{
    public long Id { get; set; }
    public string EntityType { get; set; } = string.Empty;
    public string Operation { get; set; } = string.Empty;
    public long? LocalEntityId { get; set; }
    public int? SessionId { get; set; }
    public string PayloadJson { get; set; } = string.Empty;
    public short PayloadVersion { get; set; }
    public string ClientOperationKey { get; set; } = string.Empty;
    public int? LocalUpdateSeq { get; set; }
    public byte Status { get; set; }
    public int AttemptCount { get; set; }
    public DateTime NextAttemptAt { get; set; }
    public string? LastError { get; set; }
    public string? RemoteEntityId { get; set; }
    public DateTime? LeaseUntil { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
