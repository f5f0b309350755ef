/*
 * Carries the outcome of applying one pushed action. The response JSON defaults to "{}" and the
 * payload version to 1, with an optional remote ID, an optional feed payload and an optional
 * AfterCommit callback.
 */
namespace ZaldeTro.Dranerel.dto.Sync;

public sealed class SyncPushDomainActionResult
{
    public string ResponseJson { get; set; } = "{}";
    public string? RemoteEntityId { get; set; }
    public short PayloadVersion { get; set; } = 1;
    public string? FeedPayloadJson { get; set; }
    public Action? AfterCommit { get; set; }
}
