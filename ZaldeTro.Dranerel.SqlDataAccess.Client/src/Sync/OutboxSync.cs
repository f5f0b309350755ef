using System.Text.Json;
using ZaldeTro.Dranerel.dto.Sync;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

/// <summary>
/// Single-line integration seam for offline-sync outbox enqueueing.
/// </summary>
public static class OutboxSync
{
    /// <summary>
    /// Serialises <paramref name="payload"/> to JSON and enqueues a Create operation into sync.outbox_item.
    /// Call within an open SqlConnection and SqlTransaction before committing the local write.
    /// </summary>
    public static async Task<bool> EnqueueCreateAsync<T>(
        string entityType,
        long localEntityId,
        int? sessionId,
        T payload,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        // Runs the insert on the caller's connection and transaction so the outbox row commits or
        // rolls back together with the local write.
        await using var cmd = connection.CreateCommand();
        cmd.Transaction = transaction;
        // Serialises with default options, so the queued JSON uses the CLR property names, which
        // the translator matches ignoring case.
        return await SyncOutboxEnqueuer.EnqueueCreateAsync(
            cmd,
            PayloadMapper,
            entityType,
            localEntityId,
            sessionId,
            JsonSerializer.Serialize(payload),
            1);
    }

    /// <summary>
    /// Serialises <paramref name="payload"/> to JSON and enqueues an Update operation into sync.outbox_item.
    /// Call within an open SqlConnection and SqlTransaction before committing the local write.
    /// </summary>
    public static async Task<bool> EnqueueUpdateAsync<T>(
        string entityType,
        long localEntityId,
        int? sessionId,
        T payload,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        // Same transaction rule as create: enqueue before committing so a rollback also drops the
        // queued change.
        await using var cmd = connection.CreateCommand();
        cmd.Transaction = transaction;
        return await SyncOutboxEnqueuer.EnqueueUpdateAsync(
            cmd,
            PayloadMapper,
            entityType,
            localEntityId,
            sessionId,
            JsonSerializer.Serialize(payload),
            1);
    }

    /// <summary>
    /// Serialises <paramref name="payload"/> to JSON and enqueues a Delete operation into sync.outbox_item.
    /// Call within an open SqlConnection and SqlTransaction before committing the local write.
    /// </summary>
    public static async Task<bool> EnqueueDeleteAsync<T>(
        string entityType,
        long localEntityId,
        int? sessionId,
        T payload,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        // The delete still carries a full payload, so universal fields such as DeletedById are
        // translated before the push.
        await using var cmd = connection.CreateCommand();
        cmd.Transaction = transaction;
        return await SyncOutboxEnqueuer.EnqueueDeleteAsync(
            cmd,
            PayloadMapper,
            entityType,
            localEntityId,
            sessionId,
            JsonSerializer.Serialize(payload),
            1);
    }

    /// <summary>
    /// A single shared mapper for all calls; it is created once when the class is first used.
    /// </summary>
    private static readonly ISyncPayloadMapper PayloadMapper = new SyncPayloadMapper();
}
