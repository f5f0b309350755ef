/*
 * Reports how one pushed operation was handled. Status starts as "applied", and the result can
 * also carry a duplicate-replay flag, a remote ID, response JSON and a message.
 */
namespace ZaldeTro.Dranerel.dto.Sync;

public sealed class SyncPushResult
{
    public string Status { get; set; } = "applied";
    public string EntityType { get; set; } = string.Empty;
    public string Operation { get; set; } = string.Empty;
    public string? RemoteEntityId { get; set; }
    public string? ResponseJson { get; set; }
    public bool IsDuplicateReplay { get; set; }
    public string? Message { get; set; }
}
