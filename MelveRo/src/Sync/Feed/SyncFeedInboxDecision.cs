/*
 * Outcomes for a sync feed inbox item: apply, skip, dead-letter or retry.
 */
using Microsoft.Data.SqlClient;
using System.Text.Json;

namespace MelveRo.Sync.Feed;

internal enum SyncFeedInboxDecision
{
    Apply,
    AlreadyApplied,
    DeadLettered,
    RetryLater,
}
