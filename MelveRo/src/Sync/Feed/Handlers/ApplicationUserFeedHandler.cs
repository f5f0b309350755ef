/*
 * Replays cloud application user events onto local user records and keeps the remote-to-local
 * mapping under the applicationuser key, which ActivitySessionFeedHandler reads to resolve a
 * session's host user. Payloads are deserialized as they arrive, with no reference translation,
 * and updates and deletes are logged and skipped when no local ID is mapped.
 */
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace MelveRo.Sync.Feed.Handlers
{
    /// <summary>
    /// Applies cloud applicationuser events. Remote IDs are resolved to local IDs
    /// through the entity mapping store.
    /// </summary>
    internal sealed class ApplicationUserFeedHandler : SyncFeedHandlerBase
    {
        private readonly ApplicationUserRepository repo;
        private readonly IEntityMappingStore entityMap;

        public ApplicationUserFeedHandler(
            ApplicationUserRepository repo,
            IEntityMappingStore entityMap)
        {
            this.repo = repo;
            this.entityMap = entityMap;
        }

        public override string EntityType => "applicationuser";

        protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
        {
            // Skips a create already mapped for this remote ID so a replayed event does not add a
            // second user.
            if (!string.IsNullOrEmpty(item.RemoteEntityId)
                && await entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
            {
                AlreadyApplied(EntityType, item.RemoteEntityId!);
                return;
            }

            var dto = Deserialize<ApplicationUserDTO>(item);
            EnsureReplaySucceeded(
                await SaveReplayInCurrentTransactionAsync(repo, dto, companyId),
                EntityType,
                item.RemoteEntityId);

            // Mapping is stored only for a positive local ID and a non-empty remote ID; without
            // it, later updates, deletes and session host lookups for this user do not resolve.
            if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
                await UpsertMappingAsync(entityMap, EntityType, dto.ID, item.RemoteEntityId!, ct);
        }

        protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
        {
            var localId = await entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);
            if (localId is null)
            {
                LogUnknownRemote(EntityType, item.RemoteEntityId, "update");
                return;
            }

            var dto = Deserialize<ApplicationUserDTO>(item);
            // Overwrites the payload's ID with the mapped local one so the update hits the local
            // row.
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
                await DeleteReplayInCurrentTransactionAsync<ApplicationUserDTO>(repo, localId.Value, companyId),
                EntityType,
                item.RemoteEntityId);
            // Removed only after the delete result has been checked.
            await RemoveMappingAsync(entityMap, EntityType, localId.Value, ct);
        }
    }
}
