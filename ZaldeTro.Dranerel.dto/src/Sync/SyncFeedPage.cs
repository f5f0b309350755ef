/*
 * Returns one page of sync feed items with a long cursor, a has-more flag and a server timestamp.
 * The setters are init-only, so a page cannot change once built, and Items starts as an empty
 * array.
 */
namespace ZaldeTro.Dranerel.dto.Sync;

public sealed class SyncFeedPage
{
    public IReadOnlyList<SyncFeedItem> Items { get; init; } = Array.Empty<SyncFeedItem>();
    public long NextCursor { get; init; }
    public bool HasMore { get; init; }
    public DateTime ServerTime { get; init; }
}
