/*
 * Declares storage for links between a local entity id and its remote id, keyed by entity type.
 * Lookups run both ways: from a local id to the full mapping, or from a remote id to whether a
 * link exists or to its local id.
 */
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

using System.Threading;
using System.Threading.Tasks;

public interface IEntityMappingStore
{
    Task<SyncEntityMap?> GetByLocalAsync(
        string entityType,
        long localEntityId,
        CancellationToken cancellationToken);

    Task UpsertAsync(
        string entityType,
        long localEntityId,
        string remoteEntityId,
        CancellationToken cancellationToken);
    /// <summary>
    /// This overload, like the second RemoveAsync, takes a connection and transaction so the
    /// mapping write can be part of the caller's own transaction.
    /// </summary>
    Task UpsertAsync(
    Microsoft.Data.SqlClient.SqlConnection connection,
    Microsoft.Data.SqlClient.SqlTransaction transaction,
    string entityType,
    long localEntityId,
    string remoteEntityId,
    CancellationToken cancellationToken);
    Task<bool> ExistsByRemoteAsync(string entityType, string remoteEntityId, CancellationToken ct);
    Task<int?> GetLocalIdAsync(string entityType, string remoteEntityId, CancellationToken ct);
    Task RemoveAsync(string entityType, int localId, CancellationToken ct);

    Task RemoveAsync(
        Microsoft.Data.SqlClient.SqlConnection connection,
        Microsoft.Data.SqlClient.SqlTransaction transaction,
        string entityType,
        int localId,
        CancellationToken ct);
}
