namespace MelveRo.Sync.Feed;

/// <summary>
/// Registered beside <see cref="SyncFeedHttpClient"/> for the server-backfill direction (feed items
/// whose source system is <see cref="SyncFeedApplyContext.ServerBackfillSourceSystem"/>). Nothing
/// calls it yet, so it holds no endpoint.
/// </summary>
internal sealed class SyncBackfillHttpClient
{
}
