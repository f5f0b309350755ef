/*
 * Replays service create, update and delete events from a sync feed, translating the payload's
 * location and associated-user ids to local ones before saving through ServiceRepository. A
 * service's location must resolve to a cached business location; when it does not, create and
 * update log a warning and drop the item without touching the store or the mapping. Create skips
 * remote ids that are already mapped and records the new mapping after the save. Update and delete
 * need an existing mapping, and delete removes it afterwards.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace MelveRo.Sync.Feed.Handlers;

internal sealed class ServiceFeedHandler : SyncFeedHandlerBase
{
  private readonly ServiceRepository _repo;
  /// <summary>
  /// Cached business locations keyed by local id; because the location lookup reads AllById, a
  /// location that is mapped but absent from this cache counts as unresolved.
  /// </summary>
  private readonly CachedBusinessLocationRepository _cachedLocations;
  private readonly IEntityMappingStore _entityMap;

  public ServiceFeedHandler(ServiceRepository repo, CachedBusinessLocationRepository cachedLocations,
                            IEntityMappingStore entityMap)
  {
    _repo = repo;
    _cachedLocations = cachedLocations;
    _entityMap = entityMap;
  }

  public override string EntityType => "service";

  protected override async Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct)
  {
    if (!string.IsNullOrEmpty(item.RemoteEntityId) &&
        await _entityMap.ExistsByRemoteAsync(EntityType, item.RemoteEntityId, ct))
    {
      AlreadyApplied(EntityType, item.RemoteEntityId);

      return;
    }

    var dto = Deserialize<ServiceDTO>(item);

    var location = await ResolveLocationAsync(dto.LocationId, item.EventId, ct);

    // Unlike business locations, a service is never saved with a fallback location id of 0; the
    // item is skipped, and ResolveLocationAsync has already traced the warning.
    if (location is null)
    {
      return;
    }

    var userId = await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct);

    dto.AssociatedUser = userId!.Value;
    dto.LocationId = location.ID;

    EnsureReplaySucceeded(await SaveReplayInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);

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

    var dto = Deserialize<ServiceDTO>(item);

    var location = await ResolveLocationAsync(dto.LocationId, item.EventId, ct);

    // An update whose location no longer resolves leaves the existing local service unchanged.
    if (location is null)
    {
      return;
    }

    var userId = await ResolveLocalUserassAsync(_entityMap, dto.AssociatedUser, ct);

    dto.AssociatedUser = userId!.Value;
    dto.LocationId = location.ID;
    dto.ID = localId!.Value;

    EnsureReplaySucceeded(await UpdateReplayInCurrentTransactionAsync(_repo, dto, companyId), EntityType, item.RemoteEntityId);
  }

  protected override async Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct)
  {
    var localId = await _entityMap.GetLocalIdAsync(EntityType, item.RemoteEntityId, ct);

    if (!localId.HasValue)
    {
      LogUnknownRemote(EntityType, item.RemoteEntityId, "delete");

      return;
    }

    EnsureReplaySucceeded(await DeleteReplayInCurrentTransactionAsync<ServiceDTO>(_repo, localId.Value, companyId), EntityType,
                          item.RemoteEntityId);

    await RemoveMappingAsync(_entityMap, EntityType, localId.Value, ct);
  }

  /// <summary>
  /// Looks up the businesslocation mapping for the remote id; for example, remote 15 mapped to
  /// local 3 returns cached location 3. A missing mapping or cache entry returns null after tracing
  /// a warning with the event id.
  /// </summary>
  private async Task<BusinessLocation> ResolveLocationAsync(int remoteLocationId, string eventId, CancellationToken ct)
  {
    var localId = await _entityMap.GetLocalIdAsync("businesslocation", remoteLocationId.ToString(), ct);
    var location = localId.HasValue ? _cachedLocations.AllById.GetValueOrDefault(localId.Value) : null;

    if (location is null)
    {
      Trace.TraceWarning("[SyncFeed] Service eventId={0}: remoteLocationId={1} not resolved â€” skipping.", eventId,
                         remoteLocationId);
    }

    return location;
  }
}
