/*
 * Builds the dedupe key for an outbox operation from the entity type, entity id, operation and,
 * for updates, a sequence number, after validating the inputs. Type and operation are trimmed and
 * lowercased, so calls that differ only in case or surrounding spaces get the same key.
 */
using System;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync
{
    /// <summary>
    /// Default payload mapper that produces deterministic dedup keys.
    /// Format: entityType:localEntityId:operation:localUpdateSeq:vN
    /// </summary>
    public class SyncPayloadMapper : ISyncPayloadMapper
    {
        public string BuildClientOperationKey(string entityType, long localEntityId, string operation, int? localUpdateSeq = null, short version = 1)
        {
            if (string.IsNullOrWhiteSpace(entityType))
            {
                throw new ArgumentException("Entity type is required", nameof(entityType));
            }

            // Ids of zero or below throw, so only positive local ids can be turned into keys.
            if (localEntityId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(localEntityId), "Local entity id must be positive");
            }

            if (string.IsNullOrWhiteSpace(operation))
            {
                throw new ArgumentException("Operation is required", nameof(operation));
            }

            var normalizedEntityType = entityType.Trim().ToLowerInvariant();
            var normalizedOperation = operation.Trim().ToLowerInvariant();

            // Only 'update' includes the sequence, and it throws when none is given. ("
            // DrugProduct ", 42, "Update", 3) gives drugproduct:42:update:3:v1. With "delete", the
            // same inputs give drugproduct:42:delete:v1, because the sequence is ignored for other
            // operations.
            var key = normalizedOperation == "update"
                ? localUpdateSeq.HasValue
                    ? $"{normalizedEntityType}:{localEntityId}:{normalizedOperation}:{localUpdateSeq.Value}:v{version}"
                    : throw new ArgumentException("localUpdateSeq is required for update operation", nameof(localUpdateSeq))
                : $"{normalizedEntityType}:{localEntityId}:{normalizedOperation}:v{version}";

            return key;
        }
    }
}
