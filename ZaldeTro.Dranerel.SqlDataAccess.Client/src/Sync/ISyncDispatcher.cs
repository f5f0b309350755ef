/*
 * Sends one outbox item to the remote side, with a hint for the remote entity id, and returns the
 * dispatch result.
 */
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

using System.Threading;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto.Sync;

public interface ISyncDispatcher
{
    Task<SyncDispatchResult> DispatchAsync(SyncOutboxItem item, string remoteEntityIdHint, CancellationToken cancellationToken);
}
