/*
 * Applies business-location create, update and delete events from a sync feed to the local store,
 * translating remote ids in each payload to local ids through the entity mapping store. Create
 * skips items whose remote id is already mapped, replays the save, then records the new
 * remote-to-local mapping. Update and delete first look up the local id, and log and skip when
 * none exists. Delete removes the mapping only after the delete replay result has been checked.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MelveRo.Sync.Feed.Handlers;

internal sealed class BusinessLocationFeedHandler : SyncFeedHandlerBase
{
  private readonly CachedApplicationUserRepository _cachedUsers;
  private readonly IEntityMappingStore _entityMap;

  public BusinessLocationFeedHandler(IBusinessLocationRepository repo, CachedApplicationUserRepository cachedUsers,
                                     IEntityMappingStore entityMap)
  {
    _cachedUsers = cachedUsers;
    _entityMap = entityMap;
  }

  public override string EntityType => "businesslocation";

  protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
  {
    // An empty remote id bypasses the duplicate check, so such an item is always replayed but
    // never mapped afterwards.
    if (!string.IsNullOrEmpty(item.RemoteEntityId) &&
        await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
    {
      AlreadyApplied(EntityType, item.RemoteEntityId);

      return;
    }

    var dto = Deserialize<BusinessLocationDTO>(item);

    var admin = await ResolveAdminAsync(dto.AdministratorId, ct);
    var locationId = await ResolveLocationAsync(_entityMap, dto.LocationID, ct);
    var userId = await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct);

    // Unresolved admin or location ids become 0 rather than keeping the remote value; for example,
    // a remote AdministratorId of 42 with no applicationuser mapping ends up as 0.
    dto.AdministratorId = admin?.ID ?? 0;
    dto.AssociatedUser = userId!.Value;
    dto.LocationID = locationId ?? 0;

    EnsureReplaySucceeded(await SaveReplayInCurrentTransactionAsync(App.Get<BusinessLocationRepository>(), dto, companyId), EntityType,
                          item.RemoteEntityId);

    // dto.ID is read after the save; if it is not positive, no mapping is stored, and later
    // updates or deletes for that remote id are logged as unknown.
    if (dto.ID > 0 && !string.IsNullOrEmpty(item.RemoteEntityId))
    {
      await UpsertMappingAsync(_entityMap, EntityType, dto.ID, item.RemoteEntityId, ct);
    }
  }

  protected override async Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
  {
    var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);

    if (!localId.HasValue)
    {
      LogUnknownRemote(EntityType, item.RemoteEntityId, "update");

      return;
    }

    var dto = Deserialize<BusinessLocationDTO>(item);

    var admin = await ResolveAdminAsync(dto.AdministratorId, ct);
    var locationId = await ResolveLocationAsync(_entityMap, dto.LocationID, ct);
    var userId = await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct);

    dto.AdministratorId = admin?.ID ?? 0;
    dto.AssociatedUser = userId!.Value;
    dto.LocationID = locationId ?? 0;
    // The payload carries the remote side's id, so it is replaced with the mapped local id before
    // the update replay.
    dto.ID = localId!.Value;

    EnsureReplaySucceeded(await UpdateReplayInCurrentTransactionAsync(App.Get<BusinessLocationRepository>(), dto, companyId), EntityType,
                          item.RemoteEntityId);
  }

  /// <summary>
  /// Returns null for ids of 0 or below, when no applicationuser mapping exists, or when the mapped
  /// local id is missing from the cached user list.
  /// </summary>
  private async Task<ApplicationUser> ResolveAdminAsync(int remoteUserId, CancellationToken ct)
  {
    if (remoteUserId <= 0)
    {
      return null;
    }

    var localId = await _entityMap.GetLocalIdAsync("applicationuser", remoteUserId.ToString(), ct);

    return localId.HasValue ? _cachedUsers.AllById.GetValueOrDefault(localId.Value) : null;
  }

  protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
  {
    var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);

    if (!localId.HasValue)
    {
      LogUnknownRemote(EntityType, item.RemoteEntityId, "delete");

      return;
    }

    EnsureReplaySucceeded(await DeleteReplayInCurrentTransactionAsync<BusinessLocationDTO>(App.Get<BusinessLocationRepository>(), localId.Value, companyId),
                          EntityType, item.RemoteEntityId);

    await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
  }
}
