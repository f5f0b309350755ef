/*
 * Replays cloud activity session events onto local records and links each remote session ID to a
 * local one in the entity mapping store. Create, update, delete and the close and reopen
 * transitions all consult that store first, and all but delete run MapAsync. MapAsync deserializes
 * the payload and swaps its remote host user and location IDs for local ones, using the mapping
 * store and the two cached repositories. Writes go through the replay helpers inside the current
 * transaction, with a mapping added after a create and removed after a delete.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace MelveRo.Sync.Feed.Handlers
{
    /// <summary>
    /// Applies cloud activitysession events to local session records.
    /// </summary>
    internal sealed class ActivitySessionFeedHandler : SyncFeedHandlerBase
    {
        private readonly ActivitySessionRepository repo;
        private readonly CachedApplicationUserRepository cachedUsers;
        private readonly CachedBusinessLocationRepository cachedLocations;
        /// <summary>
        /// Shared remote-to-local ID lookup, keyed by entity type, used here for sessions, users
        /// and locations.
        /// </summary>
        private readonly IEntityMappingStore entityMap;

        public ActivitySessionFeedHandler(
            ActivitySessionRepository repo,
            CachedApplicationUserRepository cachedUsers,
            CachedBusinessLocationRepository cachedLocations,
            IEntityMappingStore entityMap)
        {
            this.repo = repo;
            this.cachedUsers = cachedUsers;
            this.cachedLocations = cachedLocations;
            this.entityMap = entityMap;
        }

        /// <summary>
        /// Key under which session mappings are stored and looked up in the mapping store.
        /// </summary>
        public override string EntityType => "activitysession";

        protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
        {
            // A create whose remote ID is already mapped was applied before, so replaying it would
            // insert a duplicate session; an empty remote ID skips this check and also gets no
            // mapping afterwards.
            if (!string.IsNullOrEmpty(item.RemoteEntityId)
                && await entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
            {
                AlreadyApplied(EntityType, item.RemoteEntityId!);
                return;
            }

            var dto = await MapAsync(item, ct);
            if (dto is null)
                return;

            EnsureReplaySucceeded(
                await SaveReplayInCurrentTransactionAsync(repo, dto, companyId),
                EntityType,
                item.RemoteEntityId);

            // The mapping is recorded only when the saved record has a positive ID and there is a
            // remote ID, so later updates and deletes for this remote ID can find the local row.
            if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
                await UpsertMappingAsync(entityMap, EntityType, dto.ID, item.RemoteEntityId!, ct);
        }

        protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
        {
            // An update for a remote ID with no mapping, such as one whose create was never
            // applied here, is logged and dropped rather than inserted.
            var localId = await entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
            if (localId is null)
            {
                LogUnknownRemote(EntityType, item.RemoteEntityId, "update");
                return;
            }

            var dto = await MapAsync(item, ct);
            if (dto is null)
                return;

            // ID is set after MapAsync because MapAsync builds a fresh DTO whose ID comes from the
            // payload; without this the update would target the payload's ID instead of the mapped
            // local row.
            dto.ID = localId.Value;
            EnsureReplaySucceeded(
                await UpdateReplayInCurrentTransactionAsync(repo, dto, companyId),
                EntityType,
                item.RemoteEntityId);
        }

        protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
        {
            var localId = await entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
            if (localId is null)
            {
                LogUnknownRemote(EntityType, item.RemoteEntityId, "delete");
                return;
            }

            EnsureReplaySucceeded(
                await DeleteReplayInCurrentTransactionAsync<ActivitySessionDTO>(repo, localId.Value, companyId),
                EntityType,
                item.RemoteEntityId);
            // The mapping is removed only after the delete result has gone through
            // EnsureReplaySucceeded.
            await RemoveMappingAsync(entityMap, EntityType, localId.Value, ct);
        }

        public override async Task ApplyAsync(SyncFeedItem item, int companyId, CancellationToken ct)
        {
            // Trimming and lowercasing lets values such as " Close " match; every other operation
            // goes to the base implementation.
            var operation = item.Operation.Trim().ToLowerInvariant();
            if (operation is "close" or "reopen")
                await ApplyTransitionAsync(item, operation, companyId, ct);
            else
                await base.ApplyAsync(item, companyId, ct);
        }

        /// <summary>
        /// Handles close and reopen exactly like an update, replaying the whole mapped payload; the
        /// transition name is used only in the unknown-remote log.
        /// </summary>
        private async Task ApplyTransitionAsync(SyncFeedItem item, string transition, int companyId, CancellationToken ct)
        {
            var localId = await entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
            if (localId is null)
            {
                LogUnknownRemote(EntityType, item.RemoteEntityId, transition);
                return;
            }

            var dto = await MapAsync(item, ct);
            if (dto is null)
                return;

            dto.ID = localId.Value;
            EnsureReplaySucceeded(
                await UpdateReplayInCurrentTransactionAsync(repo, dto, companyId),
                EntityType,
                item.RemoteEntityId);
        }

        /// <summary>
        /// Each reference is resolved in two steps, remote ID to local ID through the mapping store
        /// and then local ID to entity through the cache; a miss at either step throws, failing the
        /// item instead of saving a session that points at a user or location not present locally.
        /// </summary>
        private async Task<ActivitySessionDTO?> MapAsync(SyncFeedItem item, CancellationToken ct)
        {
            var dto = Deserialize<ActivitySessionDTO>(item);
            var hostUserIdStr = await entityMap.GetLocalIdAsync("applicationuser", dto.HostUserId.ToString(), ct);
            ApplicationUser? user = hostUserIdStr is not null
                ? cachedUsers.AllById.GetValueOrDefault(hostUserIdStr.Value)
                : null;
            if (user is null)
                throw new InvalidOperationException(
                    $"ActivitySession eventId={item.EventId}: remote user {dto.HostUserId} is not available locally.");

            var locationIdStr = await entityMap.GetLocalIdAsync("businesslocation", dto.LocationId.ToString(), ct);
            BusinessLocation? location = locationIdStr is not null
                ? cachedLocations.AllById.GetValueOrDefault(locationIdStr.Value)
                : null;
            if (location is null)
                throw new InvalidOperationException(
                    $"ActivitySession eventId={item.EventId}: remote location {dto.LocationId} is not available locally.");

            // The payload's remote IDs are replaced by the local entities' IDs, so a remote host
            // 900 mapped to local user 12 is saved as 12.
            dto.HostUserId = user.ID;
            dto.LocationId = location.ID;
            return dto;
        }
    }
}
