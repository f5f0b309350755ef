namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

/// <summary>
/// Outcome of sending one outbox item: success with the server's id, or a failure that is either
/// retried later or dead-lettered.
/// </summary>
public sealed class SyncDispatchResult
{
    public bool Success { get; private set; }
    public bool IsRetryable { get; private set; }
    public string? Error { get; private set; }
    public string? RemoteEntityId { get; private set; }

    public static SyncDispatchResult Succeeded(string? remoteEntityId) =>
        new() { Success = true, RemoteEntityId = remoteEntityId };

    public static SyncDispatchResult RetryableFailure(string error) =>
        new() { IsRetryable = true, Error = error };

    public static SyncDispatchResult PermanentFailure(string error) =>
        new() { Error = error };
}
