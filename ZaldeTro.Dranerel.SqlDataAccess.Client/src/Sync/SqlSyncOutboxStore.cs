/*
 * Moves outbox rows between states for a sending worker. A claim locks the rows that are due, or
 * whose lease has run out, and marks them claimed with one shared lease end in a single
 * transaction. The worker then settles each row with a success, retry or dead-letter update, and
 * each of these also clears the lease. A row not settled before its lease ends matches the claim
 * query again, so it can be handed out a second time. Every call opens its own connection, and
 * nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

/// <summary>
/// Claims and marks sync_outbox rows for the outbox worker. Status codes: 0 ready (the enqueuer's
/// insert, and a retry), 1 claimed under a lease, 2 sent, 3 dead-lettered. Times are server local
/// time, like the enqueuer's getdate().
/// </summary>
public sealed class SqlSyncOutboxStore : ISyncOutboxStore
{
    private const byte Ready = 0;
    private const byte Claimed = 1;
    private const byte Sent = 2;
    private const byte DeadLetter = 3;

    private readonly ISqlConnectionFactory _connectionFactory;

    public SqlSyncOutboxStore(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// Takes ready rows that are due, and claimed rows whose lease has ended, in id order, and
    /// leases them in one transaction.
    /// </summary>
    public async Task<IReadOnlyList<SyncOutboxItem>> ClaimReadyBatchAsync(int maxBatchSize, TimeSpan leaseDuration, CancellationToken cancellationToken)
    {
        var items = new List<SyncOutboxItem>();
        await using SqlConnection connection = _connectionFactory.Create();
        await connection.OpenAsync(cancellationToken);
        // The updlock and holdlock hints keep the selected rows locked until the commit below, so
        // a second claimer running the same query waits instead of taking the same rows. Disposing
        // the transaction without that commit, on an error or cancellation, rolls back every claim
        // in the batch.
        await using SqlTransaction transaction = (SqlTransaction)await connection.BeginTransactionAsync(cancellationToken);

        // This block closes the reader before the updates run, because the connection cannot start
        // another command while a reader is open on it unless multiple active result sets are
        // enabled.
        await using (SqlCommand select = connection.CreateCommand())
        {
            select.Transaction = transaction;
            // The server's getdate() decides what is due or expired, but the lease end is set
            // below from this process's clock, so the two clocks must agree for a lease to last as
            // long as asked. The fetch needs maxBatchSize of at least 1, since SQL Server rejects
            // a count of zero.
            select.CommandText =
                """
                select id, entity_type, operation, local_entity_id, session_id, payload_json, payload_version,
                    client_operation_key, local_update_seq, status, attempt_count, next_attempt_utc, last_error, remote_entity_id,
                    lease_until, created_utc, updated_utc
                from sync_outbox with (updlock, holdlock)
                where (status = @ready and next_attempt_utc <= getdate())
                   or (status = @claimed and lease_until <= getdate())
                order by id
                offset 0 rows fetch next @max_batch_size rows only
                """;
            select.Parameters.AddWithValue("@max_batch_size", maxBatchSize);
            select.Parameters.AddWithValue("@ready", Ready);
            select.Parameters.AddWithValue("@claimed", Claimed);
            await using SqlDataReader reader = await select.ExecuteReaderAsync(cancellationToken);
            while (await reader.ReadAsync(cancellationToken))
            {
                // Nullable columns are tested for DBNull before conversion, while last_error and
                // remote_entity_id use as, which turns DBNull into null.
                items.Add(new SyncOutboxItem
                {
                    Id = Convert.ToInt64(reader["id"]),
                    EntityType = (string)reader["entity_type"],
                    Operation = (string)reader["operation"],
                    LocalEntityId = reader["local_entity_id"] is DBNull ? null : Convert.ToInt64(reader["local_entity_id"]),
                    SessionId = reader["session_id"] is DBNull ? null : Convert.ToInt32(reader["session_id"]),
                    PayloadJson = (string)reader["payload_json"],
                    PayloadVersion = Convert.ToInt16(reader["payload_version"]),
                    ClientOperationKey = (string)reader["client_operation_key"],
                    LocalUpdateSeq = reader["local_update_seq"] is DBNull ? null : Convert.ToInt32(reader["local_update_seq"]),
                    Status = Convert.ToByte(reader["status"]),
                    AttemptCount = Convert.ToInt32(reader["attempt_count"]),
                    NextAttemptAt = (DateTime)reader["next_attempt_utc"],
                    LastError = reader["last_error"] as string,
                    RemoteEntityId = reader["remote_entity_id"] as string,
                    LeaseUntil = reader["lease_until"] is DBNull ? null : (DateTime)reader["lease_until"],
                    CreatedAt = (DateTime)reader["created_utc"],
                    UpdatedAt = (DateTime)reader["updated_utc"],
                });
            }
        }

        // One lease end, taken after the reads, is shared by the whole batch. With a five-minute
        // lease at 10:00:00, every row gets 10:05:00 and becomes claimable again then if it is
        // still unmarked. AddWithValue sends a DateTime as datetime, so the value is rounded to
        // 1/300 second.
        DateTime leaseUntil = DateTime.Now.Add(leaseDuration);
        foreach (SyncOutboxItem item in items)
        {
            await using SqlCommand claim = connection.CreateCommand();
            claim.Transaction = transaction;
            claim.CommandText = "update sync_outbox set status = @claimed, lease_until = @lease_until, updated_utc = getdate() where id = @id";
            claim.Parameters.AddWithValue("@claimed", Claimed);
            claim.Parameters.AddWithValue("@lease_until", leaseUntil);
            claim.Parameters.AddWithValue("@id", item.Id);
            await claim.ExecuteNonQueryAsync(cancellationToken);
            item.Status = Claimed;
            item.LeaseUntil = leaseUntil;
        }

        await transaction.CommitAsync(cancellationToken);
        return items;
    }

    /// <summary>
    /// Success does not count an attempt. The update matches on id only, so it applies whatever the
    /// row's status, even after the lease has run out and another claim has taken the row. A null
    /// remoteEntityId is stored as NULL.
    /// </summary>
    public Task MarkSucceededAsync(long outboxId, string? remoteEntityId, CancellationToken cancellationToken) =>
        ExecuteAsync(
            "update sync_outbox set status = @status, remote_entity_id = @remote_entity_id, last_error = null, lease_until = null, updated_utc = getdate() where id = @id",
            cancellationToken,
            ("@status", Sent), ("@remote_entity_id", (object?)remoteEntityId ?? DBNull.Value), ("@id", outboxId));

    /// <summary>
    /// Counts the attempt, releases the lease and makes the row ready again from nextAttemptAt.
    /// </summary>
    public Task MarkRetryAsync(long outboxId, string error, DateTime nextAttemptAt, CancellationToken cancellationToken) =>
        ExecuteAsync(
            "update sync_outbox set status = @status, attempt_count = attempt_count + 1, last_error = @last_error, next_attempt_utc = @next_attempt_utc, lease_until = null, updated_utc = getdate() where id = @id",
            cancellationToken,
            ("@status", Ready), ("@last_error", error), ("@next_attempt_utc", nextAttemptAt), ("@id", outboxId));

    /// <summary>
    /// Like a retry, this counts the attempt, but it leaves next_attempt_utc as it is. Status 3
    /// matches neither branch of the claim query, so the row is never claimed again.
    /// </summary>
    public Task MarkDeadLetterAsync(long outboxId, string error, CancellationToken cancellationToken) =>
        ExecuteAsync(
            "update sync_outbox set status = @status, attempt_count = attempt_count + 1, last_error = @last_error, lease_until = null, updated_utc = getdate() where id = @id",
            cancellationToken,
            ("@status", DeadLetter), ("@last_error", error), ("@id", outboxId));

    /// <summary>
    /// Runs one statement on a fresh connection with no transaction. The affected-row count is
    /// ignored, so an id with no row changes nothing and raises no error.
    /// </summary>
    private async Task ExecuteAsync(string sql, CancellationToken cancellationToken, params (string Name, object Value)[] parameters)
    {
        await using SqlConnection connection = _connectionFactory.Create();
        await connection.OpenAsync(cancellationToken);
        await using SqlCommand command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value);
        await command.ExecuteNonQueryAsync(cancellationToken);
    }
}
