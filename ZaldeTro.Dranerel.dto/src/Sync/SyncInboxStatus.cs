/*
 * Stored states of a sync inbox entry; numbering differs from SyncInboxBeginStatus, so casts
 * between them mismatch.
 */
namespace ZaldeTro.Dranerel.dto.Sync;

public enum SyncInboxStatus : byte
{
    InProgress = 0,
    Completed = 1,
    FailedRetryable = 2,
    FailedPermanent = 3
}
