using ZaldeTro.Dranerel.dto.Sync;


namespace MelveRo.Sync.Feed;

// ─────────────────────────────────────────────────────────────
// Remote authorization wiring.
// ─────────────────────────────────────────────────────────────
internal interface IRemoteAuthorizationCoordinator
{
    /// <summary>
    /// Ensures a remote JWT exists and is either valid or refreshed successfully.
    /// Returns false when the user/session cannot authorize remote sync.
    /// </summary>
    Task<bool> EnsureAuthorizedAsync(CancellationToken ct);
}

internal interface ISyncFeedHandler
{
    /// <summary>
    /// Entity type name the handler serves; feed items are routed by it.
    /// </summary>
    string EntityType { get; }

    /// <summary>
    /// Applies one feed item for the given company. The inbox decides first whether it is applied,
    /// skipped, retried or dead-lettered.
    /// </summary>
    Task ApplyAsync(
        SyncFeedItem item,
        int companyId,
        CancellationToken ct);
}
