/*
 * Declares the outbox queue lifecycle: claim a batch of ready items under a lease of the given
 * length, then close each one by its id. Each item is marked succeeded with its remote id, set to
 * retry with an error and a next attempt time, or dead-lettered with an error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto.Sync;

public interface ISyncOutboxStore
{
    Task<IReadOnlyList<SyncOutboxItem>> ClaimReadyBatchAsync(
        int maxBatchSize,
        TimeSpan leaseDuration,
        CancellationToken cancellationToken);

    Task MarkSucceededAsync(
        long outboxId,
        string? remoteEntityId,
        CancellationToken cancellationToken);

    Task MarkRetryAsync(
        long outboxId,
        string error,
        DateTime nextAttemptAt,
        CancellationToken cancellationToken);

    Task MarkDeadLetterAsync(
        long outboxId,
        string error,
        CancellationToken cancellationToken);
}
