/*
 * Results of beginning work on a sync inbox entry, valued 0 through 5.
 */
namespace ZaldeTro.Dranerel.dto.Sync;

public enum SyncInboxBeginStatus
{
    Started = 0,
    DuplicateCompleted = 1,
    InProgress = 2,
    Conflict = 3,
    FailedRetryable = 4,
    FailedPermanent = 5
}
