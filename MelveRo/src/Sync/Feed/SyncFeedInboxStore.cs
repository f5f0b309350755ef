/*
 * Tracks each inbound feed event in dbo.sync_feed_inbox, keyed by source system and event id, so
 * that a delivery is applied at most once and failed deliveries are retried or parked.
 * TryBeginAsync and MarkAppliedAsync run on the caller's connection and transaction, so the row
 * lock taken by the check is held until the caller commits. RecordFailureAsync writes on its own
 * connection rather than in the caller's transaction. The stored status decides the outcome: 3
 * skips the event, 4 reports it dead-lettered, and 2 waits until next_attempt_utc.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.dto.Sync;

namespace MelveRo.Sync.Feed;

/// <summary>
/// SQL persistence for inbound sync-feed delivery idempotency.
/// </summary>
internal sealed class SyncFeedInboxStore(ISqlConnectionFactory factory)
{
    public async Task<SyncFeedInboxDecision> TryBeginAsync(SqlConnection connection, SqlTransaction transaction,
        string sourceSystem, SyncFeedItem item, CancellationToken ct)
    {
        // UPDLOCK with HOLDLOCK keeps the row locked until the transaction ends, or the key range
        // locked when no row exists yet. Concurrent deliveries of the same event therefore queue
        // here instead of both inserting or both deciding to apply.
        await using var command = new SqlCommand(
            """
            SELECT status, next_attempt_utc
            FROM dbo.sync_feed_inbox WITH (UPDLOCK, HOLDLOCK)
            WHERE source_system = @source_system AND event_id = @event_id;
            """,
            connection,
            transaction);
        command.Parameters.AddWithValue("@source_system", sourceSystem);
        command.Parameters.AddWithValue("@event_id", item.EventId);

        byte? status = null;
        DateTime? nextAttemptUtc = null;
        // The reader is closed in its own block because the same command object is reused for the
        // write below.
        await using (var reader = await command.ExecuteReaderAsync(ct))
        {
            if (await reader.ReadAsync(ct))
            {
                status = reader.GetByte(0);
                nextAttemptUtc = reader.IsDBNull(1) ? null : reader.GetDateTime(1);
            }
        }

        if (status == 3) return SyncFeedInboxDecision.AlreadyApplied;
        if (status == 4) return SyncFeedInboxDecision.DeadLettered;
        // A status of 2 with a null next_attempt_utc compares false and falls through to Apply.
        // For example, next attempt 10:05 and now 10:00 gives RetryLater.
        if (status == 2 && nextAttemptUtc > DateTime.UtcNow)
            return SyncFeedInboxDecision.RetryLater;

        // The two key parameters from the select stay on the command, and these are added to them.
        command.Parameters.AddWithValue("@queue_id", item.QueueId);
        command.Parameters.AddWithValue("@entity_type", item.EntityType);
        command.Parameters.AddWithValue("@operation", item.Operation);
        command.Parameters.AddWithValue("@remote_entity_id", item.RemoteEntityId ?? (object)DBNull.Value);
        // With no row, one is inserted with status 1 and attempt_count 1. An existing row with any
        // other status, such as 1 or a 2 whose delay has passed, is reset to status 1. The reset
        // bumps attempt_count and clears last_error and next_attempt_utc.
        command.CommandText = status is null
            ? """
              INSERT INTO dbo.sync_feed_inbox
                  (source_system, event_id, queue_id, entity_type, operation, remote_entity_id, status, attempt_count)
                  VALUES (@source_system, @event_id, @queue_id, @entity_type, @operation, @remote_entity_id, 1, 1);
              """
            : """
              UPDATE dbo.sync_feed_inbox
                  SET status = 1, attempt_count = attempt_count + 1, last_error = NULL,
                      queue_id = @queue_id, next_attempt_utc = NULL, updated_utc = SYSUTCDATETIME()
                  WHERE source_system = @source_system AND event_id = @event_id;
              """;
        await command.ExecuteNonQueryAsync(ct);
        return SyncFeedInboxDecision.Apply;
    }

    /// <summary>
    /// It only updates an existing row, so it relies on TryBeginAsync having created the row in the
    /// same transaction. If no row exists, zero rows change and no error is raised.
    /// </summary>
    public static async Task MarkAppliedAsync(SqlConnection connection, SqlTransaction transaction,
        string sourceSystem, string eventId, CancellationToken ct)
    {
        await using var command = new SqlCommand(
            """
            UPDATE dbo.sync_feed_inbox
            SET status = 3, applied_utc = SYSUTCDATETIME(), updated_utc = SYSUTCDATETIME(), last_error = NULL
            WHERE source_system = @source_system AND event_id = @event_id;
            """,
            connection,
            transaction);
        command.Parameters.AddWithValue("@source_system", sourceSystem);
        command.Parameters.AddWithValue("@event_id", eventId);
        await command.ExecuteNonQueryAsync(ct);
    }

    public async Task<bool> RecordFailureAsync(string sourceSystem, SyncFeedItem item, string error,
        int maxAttempts, TimeSpan retryDelay, CancellationToken ct)
    {
        await using var connection = factory.Create();
        await connection.OpenAsync(ct);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@source_system", sourceSystem);
        command.Parameters.AddWithValue("@event_id", item.EventId);
        command.Parameters.AddWithValue("@queue_id", item.QueueId);
        command.Parameters.AddWithValue("@entity_type", item.EntityType);
        command.Parameters.AddWithValue("@operation", item.Operation);
        command.Parameters.AddWithValue("@remote_entity_id", item.RemoteEntityId ?? (object)DBNull.Value);
        // Long messages are cut to their first 2000 characters.
        command.Parameters.AddWithValue("@error", error.Length <= 2000 ? error : error[..2000]);
        // A maxAttempts below 1 counts as 1. The delay keeps whole seconds only, so 90.7s gives
        // 90, and a negative delay gives 0.
        command.Parameters.AddWithValue("@max_attempts", Math.Max(1, maxAttempts));
        command.Parameters.AddWithValue("@retry_delay_seconds", Math.Max(0, (int)retryDelay.TotalSeconds));
        // A matched row moves to status 4 once attempt_count + 1 reaches max_attempts, otherwise
        // to 2 with a new next_attempt_utc. For example, count 2 and max 3 gives 3 >= 3, so status
        // 4 and a null next attempt. A new row is dead-lettered at once only when max_attempts is
        // 1.
        command.CommandText =
            """
            MERGE dbo.sync_feed_inbox WITH (HOLDLOCK) AS target
            USING (SELECT @source_system source_system, @event_id event_id) source
            ON target.source_system = source.source_system AND target.event_id = source.event_id
            WHEN MATCHED THEN UPDATE SET
                status = CASE WHEN attempt_count + 1 >= @max_attempts THEN 4 ELSE 2 END,
                attempt_count = attempt_count + 1, last_error = @error,
                next_attempt_utc = CASE WHEN attempt_count + 1 >= @max_attempts THEN NULL
                    ELSE DATEADD(SECOND, @retry_delay_seconds, SYSUTCDATETIME()) END,
                updated_utc = SYSUTCDATETIME()
            WHEN NOT MATCHED THEN INSERT
                (source_system, event_id, queue_id, entity_type, operation, remote_entity_id,
                 status, attempt_count, last_error, next_attempt_utc)
                VALUES (@source_system, @event_id, @queue_id, @entity_type, @operation, @remote_entity_id,
                    CASE WHEN @max_attempts <= 1 THEN 4 ELSE 2 END, 1, @error,
                    CASE WHEN @max_attempts <= 1 THEN NULL ELSE DATEADD(SECOND, @retry_delay_seconds, SYSUTCDATETIME()) END);

            SELECT CAST(CASE WHEN status = 4 THEN 1 ELSE 0 END AS bit)
            FROM dbo.sync_feed_inbox
            WHERE source_system = @source_system AND event_id = @event_id;
            """;
        var result = await command.ExecuteScalarAsync(ct);
        // Returns true when the row now has status 4.
        return Convert.ToBoolean(result);
    }
}
