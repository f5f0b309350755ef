/*
 * Feed worker settings, defaulting to batches of 100, a 15-second poll, 5 attempts, a 30-second
 * retry delay and advancing the cursor past dead letters.
 */
namespace MelveRo.Sync.Feed
{
    internal sealed class SyncFeedWorkerOptions
    {
        public bool AllowLocalhost { get; init; }
        public int BatchSize { get; init; } = 100;
        public TimeSpan PollInterval { get; init; } = TimeSpan.FromSeconds(15);
        public int MaxAttempts { get; init; } = 5;
        public TimeSpan RetryDelay { get; init; } = TimeSpan.FromSeconds(30);
        public bool AdvanceCursorOnDeadLetter { get; init; } = true;
    }
}
