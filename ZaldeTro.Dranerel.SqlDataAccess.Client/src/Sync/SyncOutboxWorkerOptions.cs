/*
 * Settings for an outbox worker, with defaults of 50 rows per batch, a 5-second poll and a
 * 30-second lease.
 */
using System;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync
{
    public class SyncOutboxWorkerOptions
    {
        public int BatchSize { get; set; } = 50;

        public TimeSpan PollInterval { get; set; } = TimeSpan.FromSeconds(5);

        public TimeSpan LeaseDuration { get; set; } = TimeSpan.FromSeconds(30);
    }
}
