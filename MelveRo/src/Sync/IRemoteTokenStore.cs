namespace MelveRo.Sync;

/// <summary>
/// UI-side persistence for the remote sync JWT.
/// </summary>
internal interface IRemoteTokenStore
{
    /// <summary>
    /// Resolves to null when no token is held.
    /// </summary>
    Task<string?> LoadAsync(CancellationToken ct);

    Task SaveAsync(string token, CancellationToken ct);

    Task ClearAsync(CancellationToken ct);
}
