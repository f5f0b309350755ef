/*
 * Writes pending sync operations into the sync_outbox table through a command the caller supplies,
 * so each row joins whatever connection and transaction that command already carries. Each public
 * method picks an operation name and hands off to EnqueueAsync. EnqueueAsync builds a dedupe key
 * through the payload mapper, appends uniquely named parameters to the command, replaces its text
 * with an insert and runs it. Updates first run a locked query on the same command for the next
 * per-entity sequence number, which becomes part of the key. A duplicate key on insert is logged
 * as a warning and reported as false instead of an exception.
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync
{
    public static class SyncOutboxEnqueuer
    {
        /// <summary>
        /// Enqueue a create operation for a local entity.
        /// </summary>
        public static Task<bool> EnqueueCreateAsync(
            SqlCommand command,
            ISyncPayloadMapper payloadMapper,
            string entityType,
            long localEntityId,
            int? sessionId,
            string payloadJson,
            short payloadVersion = 1)
        {
            // A null sequence keeps creates out of the numbering, so with SyncPayloadMapper a
            // repeated create for the same entity type and id builds the same key as the first.
            return EnqueueAsync(command, payloadMapper, entityType, localEntityId, sessionId, payloadJson, "create", null, payloadVersion);
        }

        /// <summary>
        /// Enqueue an update operation for a local entity.
        /// Each update gets a sequentially incremented localUpdateSeq.
        /// </summary>
        public static async Task<bool> EnqueueUpdateAsync(
            SqlCommand command,
            ISyncPayloadMapper payloadMapper,
            string entityType,
            long localEntityId,
            int? sessionId,
            string payloadJson,
            short payloadVersion = 1)
        {
            // Get next sequence number with row lock to prevent race conditions.
            var seq = await NextUpdateSequenceAsync(command, entityType, localEntityId);
            // The sequence query and the insert run one after another on the same command. The
            // command must be enlisted in a transaction, or the lock taken by the query is gone
            // before the insert runs.
            return await EnqueueAsync(command, payloadMapper, entityType, localEntityId, sessionId, payloadJson, "update", seq, payloadVersion);
        }

        /// <summary>
        /// Enqueue a delete operation for a local entity.
        /// </summary>
        public static Task<bool> EnqueueDeleteAsync(
            SqlCommand command,
            ISyncPayloadMapper payloadMapper,
            string entityType,
            long localEntityId,
            int? sessionId,
            string payloadJson,
            short payloadVersion = 1)
        {
            // Deletes carry no sequence number either, so repeated deletes of one entity share one
            // key.
            return EnqueueAsync(command, payloadMapper, entityType, localEntityId, sessionId, payloadJson, "delete", null, payloadVersion);
        }

        /// <summary>
        /// Returns one more than the highest update sequence already queued for this entity. With
        /// rows 1 and 2 present it returns 3; with none, isnull turns the null max into 0 and it
        /// returns 1. Only rows with operation 'update' are counted, so creates and deletes do not
        /// advance the numbering.
        /// </summary>
        private static async Task<int> NextUpdateSequenceAsync(SqlCommand command, string entityType, long localEntityId)
        {
            // Parameters accumulate on the shared command, which is reused for the insert
            // afterwards, so a fresh guid suffix keeps these names from colliding with ones added
            // earlier.
            var guid = Guid.NewGuid().ToString("N");
            var entityTypeParam = $"@sync_entity_type_{guid}";
            var localEntityIdParam = $"@sync_local_entity_id_{guid}";

            command.Parameters.AddWithValue(entityTypeParam, entityType);
            command.Parameters.AddWithValue(localEntityIdParam, localEntityId);

            // updlock with holdlock keeps the read range locked until the surrounding transaction
            // ends, so a second writer computing the next number for the same entity waits instead
            // of reading the same max.
            command.CommandText =
                $"""
                select isnull(max(local_update_seq), 0) + 1
                from sync_outbox with (updlock, holdlock)
                where entity_type = {entityTypeParam}
                  and local_entity_id = {localEntityIdParam}
                  and operation = 'update'
                """;

            var result = await command.ExecuteScalarAsync();
            // The aggregate without grouping always yields one row, so in practice the value comes
            // from the query, and the fallback of 1 matches what isnull gives when no rows exist.
            return result is null ? 1 : (int)result;
        }

        private static async Task<bool> EnqueueAsync(
            SqlCommand command,
            ISyncPayloadMapper payloadMapper,
            string entityType,
            long localEntityId,
            int? sessionId,
            string payloadJson,
            string operation,
            int? localUpdateSeq,
            short payloadVersion)
        {
            // Deterministic key for dedupe across retries/offline recovery.
            var clientOperationKey = payloadMapper.BuildClientOperationKey(entityType, localEntityId, operation, localUpdateSeq);

            // A new suffix per call lets several enqueues, and an update's sequence query, share
            // one command without parameter name clashes.
            var guid = Guid.NewGuid().ToString("N");
            var entityTypeParam = $"@sync_entity_type_{guid}";
            var operationParam = $"@sync_operation_{guid}";
            var localEntityIdParam = $"@sync_local_entity_id_{guid}";
            var sessionIdParam = $"@sync_session_id_{guid}";
            var payloadParam = $"@sync_payload_{guid}";
            var payloadVersionParam = $"@sync_payload_version_{guid}";
            var clientOperationKeyParam = $"@sync_operation_key_{guid}";
            var localUpdateSeqParam = $"@sync_local_update_seq_{guid}";

            command.Parameters.AddWithValue(entityTypeParam, entityType);
            command.Parameters.AddWithValue(operationParam, operation);
            command.Parameters.AddWithValue(localEntityIdParam, localEntityId);
            // A missing session id or sequence is sent as DBNull so the column gets SQL NULL; a
            // plain null parameter value would be treated as not supplied.
            command.Parameters.AddWithValue(sessionIdParam, (object?)sessionId ?? DBNull.Value);
            command.Parameters.AddWithValue(payloadParam, payloadJson);
            command.Parameters.AddWithValue(payloadVersionParam, payloadVersion);
            command.Parameters.AddWithValue(clientOperationKeyParam, clientOperationKey);
            command.Parameters.AddWithValue(localUpdateSeqParam, (object?)localUpdateSeq ?? DBNull.Value);

            // The row starts with status 0, attempt count 0 and a next-attempt time of now, so it
            // is due at once; all three timestamps come from the server clock via getdate().
            command.CommandText =
                $"""
                insert into sync_outbox (entity_type, operation, local_entity_id, session_id, payload_json, payload_version,
                    client_operation_key, local_update_seq, status, attempt_count, next_attempt_utc, created_utc, updated_utc)
                values ({entityTypeParam}, {operationParam}, {localEntityIdParam}, {sessionIdParam}, {payloadParam}, {payloadVersionParam},
                    {clientOperationKeyParam}, {localUpdateSeqParam}, 0, 0, getdate(), getdate(), getdate())
                """;

            // Only unique key and unique index violations (SQL Server errors 2627 and 2601) become
            // false. Any other failure propagates to the caller, whose transaction handling
            // decides what happens next.
            try
            {
                await command.ExecuteNonQueryAsync();
                return true;
            }
            catch (SqlException ex) when (ex.Number == 2627 || ex.Number == 2601) // duplicate key
            {
                Trace.TraceWarning(
                    "Sync outbox dedupe: {0} {1} for localEntityId={2} was NOT enqueued because clientOperationKey={3} already exists.",
                    operation, entityType, localEntityId, clientOperationKey);
                return false;
            }
        }
    }
}
