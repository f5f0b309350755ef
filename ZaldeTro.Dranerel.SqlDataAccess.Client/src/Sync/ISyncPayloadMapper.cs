/*
 * Builds an operation key from entity type, local id, operation, optional update sequence and
 * version.
 */
namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

public interface ISyncPayloadMapper
{
    string BuildClientOperationKey(
        string entityType,
        long localEntityId,
        string operation,
        int? localUpdateSeq = null,
        short version = 1);
}
