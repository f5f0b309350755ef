/*
 * Text codes for sync push results, in lowercase snake_case. Applied and Unsupported have no
 * matching enum member, and changing any value changes every comparison using it.
 */
namespace ZaldeTro.Dranerel.dto.Sync;

public static class SyncPushStatuses
{
    public const string Applied = "applied";
    public const string DuplicateReplay = "duplicate_replay";
    public const string InProgress = "in_progress";
    public const string Conflict = "conflict";
    public const string Unsupported = "unsupported";
    public const string FailedRetryable = "failed_retryable";
    public const string FailedPermanent = "failed_permanent";
}
