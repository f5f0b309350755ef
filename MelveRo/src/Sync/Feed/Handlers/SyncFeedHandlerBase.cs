/*
 * Base class for sync feed handlers: it routes each feed item by its operation text to create,
 * update or delete hooks that subclasses implement, and logs then rethrows any failure. Helpers
 * read the item's JSON payload whole, from a nested object, or as one integer field, with property
 * names matched case-insensitively. The save, update, delete and mapping-write helpers all take
 * their connection and transaction from SyncFeedApplyScope.Current, so they must be called while
 * that scope is set, and they then share one transaction. Resolve helpers turn remote ids into
 * local ids through the entity mapping store, treating ids of zero or below as absent.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace MelveRo.Sync.Feed.Handlers;

/// <summary>
/// Subclasses supply EntityType and the three operation hooks; ApplyAsync is virtual, so a subclass
/// may replace the dispatch entirely.
/// </summary>
internal abstract class SyncFeedHandlerBase : ISyncFeedHandler
{
    /// <summary>
    /// Shared by every deserialization helper; case-insensitive matching lets a payload key
    /// "locationId" fill a LocationId property.
    /// </summary>
    protected static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
    {
        PropertyNameCaseInsensitive = true
    };

    public abstract string EntityType { get; }

    public virtual async Task ApplyAsync(SyncFeedItem item, int companyId, CancellationToken ct)
    {
        try
        {
            // Operation is trimmed and lowercased before matching, so " UPDATE " reaches
            // OnUpdateAsync; a null Operation throws inside the try and is logged and rethrown
            // like any other failure.
            switch (item.Operation.Trim().ToLowerInvariant())
            {
                case "create":
                    await OnCreateAsync(item, companyId, ct);
                    break;
                case "update":
                    await OnUpdateAsync(item, companyId, ct);
                    break;
                case "delete":
                    await OnDeleteAsync(item, companyId, ct);
                    break;
                default:
                    // An unknown operation only logs a warning and returns normally, so the caller
                    // cannot tell it apart from a handled item.
                    Trace.TraceWarning(
                        "[SyncFeed] Unknown operation '{0}' for {1} eventId={2}",
                        item.Operation,
                        EntityType,
                        item.EventId);
                    break;
            }
        }
        catch (Exception e)
        {
            Trace.TraceError(
                "[SyncFeed] {0} {1} eventId={2} failed: {3}",
                item.Operation,
                EntityType,
                item.EventId,
                e);
            // The bare rethrow keeps the original stack trace and lets the caller abandon the
            // transaction after the failure is logged.
            throw;
        }
    }

    protected abstract Task OnCreateAsync(SyncFeedItem item, int companyId, CancellationToken ct);

    protected abstract Task OnUpdateAsync(SyncFeedItem item, int companyId, CancellationToken ct);

    protected abstract Task OnDeleteAsync(SyncFeedItem item, int companyId, CancellationToken ct);

    protected static T Deserialize<T>(SyncFeedItem item)
    {
        var dto = JsonSerializer.Deserialize<T>(item.PayloadJson, JsonOptions);
        // A payload that is the JSON literal null ends up here; malformed JSON instead throws
        // JsonException from the serializer.
        if (dto is null)
        {
            throw new InvalidOperationException(
                $"Payload for {item.EntityType}/{item.Operation} eventId={item.EventId} deserialized to null.");
        }

        return dto;
    }

    protected static T DeserializeNestedOrRoot<T>(
        SyncFeedItem item,
        string nestedProperty)
    {
        using var document = JsonDocument.Parse(item.PayloadJson);
        var root = document.RootElement;
        // The nested value is used only when it exists and is an object: with nestedProperty
        // "data", {"data":{"Id":5}} yields {"Id":5}, while {"data":7} falls back to the whole
        // root.
        var payloadElement = TryGetProperty(root, nestedProperty, out var nested)
                             && nested.ValueKind == JsonValueKind.Object
            ? nested
            : root;
        var dto = JsonSerializer.Deserialize<T>(payloadElement, JsonOptions);
        if (dto is null)
        {
            throw new InvalidOperationException(
                $"Payload for {item.EntityType}/{item.Operation} eventId={item.EventId} deserialized to null.");
        }

        return dto;
    }

    /// <summary>
    /// Accepts a JSON number that fits in Int32 or a string that parses as one, so 42 and "42" both
    /// return 42; a missing field or a value such as 4.5, "abc" or true throws.
    /// </summary>
    protected static int ReadPayloadInt32(
        SyncFeedItem item,
        string propertyName,
        string? nestedProperty = null)
    {
        using var document = JsonDocument.Parse(item.PayloadJson);
        var root = document.RootElement;
        // A null or whitespace nestedProperty skips the nested lookup and reads the field from the
        // root.
        if (!string.IsNullOrWhiteSpace(nestedProperty)
            && TryGetProperty(root, nestedProperty, out var nested)
            && nested.ValueKind == JsonValueKind.Object)
        {
            root = nested;
        }

        if (!TryGetProperty(root, propertyName, out var value))
        {
            throw new InvalidOperationException(
                $"Payload for {item.EntityType}/{item.Operation} is missing {propertyName}.");
        }

        // TryGetInt32 fails for fractions and for values beyond Int32, such as 3000000000; those
        // then fail the string check too and reach the final throw.
        if (value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out var numeric))
        {
            return numeric;
        }

        if (value.ValueKind == JsonValueKind.String
            && int.TryParse(value.GetString(), out numeric))
        {
            return numeric;
        }

        throw new InvalidOperationException($"Payload field {propertyName} is not a valid integer.");
    }

    /// <summary>
    /// Scans the object's properties in order and returns the first whose name matches ignoring
    /// case; EnumerateObject throws when the element is not a JSON object.
    /// </summary>
    private static bool TryGetProperty(
        JsonElement element,
        string propertyName,
        out JsonElement value)
    {
        foreach (var property in element.EnumerateObject())
        {
            if (string.Equals(property.Name, propertyName, StringComparison.OrdinalIgnoreCase))
            {
                value = property.Value;
                return true;
            }
        }

        // On a miss, value is the default element, whose ValueKind is Undefined.
        value = default;
        return false;
    }

    /// <summary>
    /// Only writes an informational trace; the result is true in every case.
    /// </summary>
    protected static bool AlreadyApplied(string entityType, string remoteId)
    {
        Trace.TraceInformation(
            "[SyncFeed] Skipping duplicate create for {0} remoteId={1}",
            entityType,
            remoteId);
        return true;
    }

    /// <summary>
    /// Turns a failed FensatixResponse into an exception, so the error reaches ApplyAsync and the
    /// transaction is not committed.
    /// </summary>
    protected static void EnsureReplaySucceeded(
        ZaldeTro.Dranerel.Base.FensatixResponse response,
        string entityType,
        string remoteId)
    {
        if (!response.Status)
        {
            throw new InvalidOperationException(
                $"Replay save failed for {entityType} remoteId={remoteId}: {response.Response}");
        }
    }

    protected static Task<ZaldeTro.Dranerel.Base.FensatixResponse>
        SaveReplayInCurrentTransactionAsync<T>(
            IRepository<T> repository,
            T entity,
            int companyId)
        where T : class
    {
        var context = SyncFeedApplyScope.Current;
        // The repository is cast to dynamic so SaveReplayAsync is bound at run time on the
        // concrete repository type; if no matching method exists a RuntimeBinderException is
        // thrown, and the result must be a Task of FensatixResponse for the cast to succeed.
        return (Task<ZaldeTro.Dranerel.Base.FensatixResponse>)((dynamic)repository).SaveReplayAsync(
            entity,
            companyId,
            context.Connection,
            context.Transaction);
    }

    protected static Task<ZaldeTro.Dranerel.Base.FensatixResponse>
        SaveInboundInCurrentTransactionAsync<T>(
            IRepository<T> repository,
            T entity,
            int companyId)
        where T : class
    {
        var context = SyncFeedApplyScope.Current;
        // A server backfill is saved through SaveReplayAsync, any other item through
        // SaveInboundAsync; both receive the same entity, company and scope connection.
        return context.IsServerBackfill
            ? (Task<ZaldeTro.Dranerel.Base.FensatixResponse>)((dynamic)repository).SaveReplayAsync(
                entity,
                companyId,
                context.Connection,
                context.Transaction)
            : (Task<ZaldeTro.Dranerel.Base.FensatixResponse>)((dynamic)repository).SaveInboundAsync(
                entity,
                companyId,
                context.Connection,
                context.Transaction);
    }

    protected static Task<ZaldeTro.Dranerel.Base.FensatixResponse>
        UpdateReplayInCurrentTransactionAsync<T>(
            IRepository<T> repository,
            T entity,
            int companyId)
        where T : class
    {
        var context = SyncFeedApplyScope.Current;
        // Updates run on the connection and transaction of the current apply scope.
        return (Task<ZaldeTro.Dranerel.Base.FensatixResponse>)((dynamic)repository).UpdateReplayAsync(
            entity,
            context.Connection,
            context.Transaction);
    }

    protected static Task<ZaldeTro.Dranerel.Base.FensatixResponse>
        DeleteReplayInCurrentTransactionAsync<T>(
            IRepository<T> repository,
            int localId,
            int companyId)
        where T : class
    {
        var context = SyncFeedApplyScope.Current;
        // As with updates, deletes run on the scope's connection and transaction.
        return (Task<ZaldeTro.Dranerel.Base.FensatixResponse>)((dynamic)repository).DeleteReplayAsync(
            localId,
            context.Connection,
            context.Transaction);
    }

    protected static Task UpsertMappingAsync(
        IEntityMappingStore entityMap,
        string entityType,
        long localId,
        string remoteId,
        CancellationToken ct)
    {
        var context = SyncFeedApplyScope.Current;
        // Writes the remote-to-local mapping on the same connection and transaction the save
        // helpers use.
        return entityMap.UpsertAsync(
            context.Connection,
            context.Transaction,
            entityType,
            localId,
            remoteId,
            ct);
    }

    protected static Task RemoveMappingAsync(
        IEntityMappingStore entityMap,
        string entityType,
        int localId,
        CancellationToken ct)
    {
        var context = SyncFeedApplyScope.Current;
        // Removes the mapping on the scope's connection and transaction, keyed by entity type and
        // local id.
        return entityMap.RemoveAsync(
            context.Connection,
            context.Transaction,
            entityType,
            localId,
            ct);
    }

    protected async Task<int?> ResolveLocationAsync(
        IEntityMappingStore entityMap,
        int remoteLocationId,
        CancellationToken ct)
    {
        // Ids of zero or below return null without querying the mapping store.
        if (remoteLocationId <= 0)
        {
            return null;
        }

        // The mapping is looked up by the id's decimal text, without the scope's connection or
        // transaction.
        var localId = await entityMap.GetLocalIdAsync(
            "businesslocation",
            remoteLocationId.ToString(),
            ct);
        return localId;
    }

    protected async Task<int?> ResolveLocalUserassAsync(
        IEntityMappingStore entityMap,
        int remoteUserass,
        CancellationToken ct)
    {
        // Like ResolveLocationAsync, but for the "applicationuser" mapping.
        if (remoteUserass <= 0)
            return null;

        var localId = await entityMap.GetLocalIdAsync("applicationuser", remoteUserass.ToString(), ct);
        return localId;
    }

    protected async Task<int> ResolveActivitySessionIdAsync(
        IEntityMappingStore entityMap,
        int remoteSessionId,
        CancellationToken ct)
    {
        // A session id of zero or below also throws here, since ResolveLocalEntityIdAsync returns
        // null for it.
        var localId = await ResolveLocalEntityIdAsync(entityMap, "activitysession", remoteSessionId, ct);
        if (!localId.HasValue)
        {
            throw new InvalidOperationException(
                $"Remote activity session {remoteSessionId} is not mapped locally.");
        }

        return localId.Value;
    }

    protected async Task<int?> ResolveLocalEntityIdAsync(
        IEntityMappingStore entityMap,
        string entityType,
        int remoteId,
        CancellationToken ct)
    {
        if (remoteId <= 0)
        {
            return null;
        }

        var localId = await entityMap.GetLocalIdAsync(entityType, remoteId.ToString(), ct);
        return localId;
    }

    protected async Task<int> ResolveRequiredLocalEntityIdAsync(
        IEntityMappingStore entityMap,
        string entityType,
        int remoteId,
        CancellationToken ct)
    {
        // Unlike ResolveLocalEntityIdAsync, a null result becomes an exception, so a non-positive
        // or unmapped remote id never yields a value.
        var localId = await ResolveLocalEntityIdAsync(entityMap, entityType, remoteId, ct);
        if (!localId.HasValue)
        {
            throw new InvalidOperationException(
                $"Remote {entityType} {remoteId} is not mapped locally.");
        }

        return localId.Value;
    }

    protected async Task<int> ResolveOptionalLocalEntityIdAsync(
        IEntityMappingStore entityMap,
        string entityType,
        int remoteId,
        CancellationToken ct)
    {
        // Zero stands for "no reference" here; a positive id that is unmapped still throws through
        // ResolveRequiredLocalEntityIdAsync.
        if (remoteId <= 0)
            return 0;

        return await ResolveRequiredLocalEntityIdAsync(entityMap, entityType, remoteId, ct);
    }

    protected async Task ResolveMonetaryTransactionReferencesAsync<TDto>(
        IEntityMappingStore entityMap,
        TDto dtoValue,
        CancellationToken ct)
    {
        // The DTO must expose settable LocationId and AccountId that cast to int; both are
        // overwritten in place with local ids, location first, so if the account lookup throws the
        // location is already local.
        dynamic dto = dtoValue!;
        dto.LocationId = await ResolveRequiredLocalEntityIdAsync(
            entityMap,
            "businesslocation",
            (int)dto.LocationId,
            ct);
        dto.AccountId = await ResolveRequiredLocalEntityIdAsync(
            entityMap,
            "cashaccount",
            (int)dto.AccountId,
            ct);
    }

    protected async Task<int> ResolveInventoryTransactionReferencesAsync<TCartItem>(
        IEntityMappingStore entityMap,
        int remoteLocationId,
        IEnumerable<TCartItem> cartItems,
        CancellationToken ct)
    {
        // An unmapped location, or one with id zero or below, throws before any cart item is
        // touched.
        var localLocationId = await ResolveLocationAsync(entityMap, remoteLocationId, ct)
                              ?? throw new InvalidOperationException(
                                  $"Remote business location {remoteLocationId} is not mapped locally.");

        foreach (var cartItem in cartItems)
        {
            dynamic item = cartItem!;
            // Item.Type is compared with the full name of InventoryDTO; a match maps as
            // "inventory" and every other type as "service".
            var itemType = (item.Item.Type == typeof(ZaldeTro.Dranerel.dto.InventoryManagement.InventoryDTO).ToString())
                ? "inventory"
                : "service";
            var remoteId = item.Item.ID;
            var localId = await ResolveLocalEntityIdAsync(entityMap, itemType, remoteId, ct)
                          ?? throw new InvalidOperationException(
                              $"Remote {itemType} {remoteId} is not mapped locally.");
            // Each item's ID is rewritten in place, so an exception partway through leaves the
            // earlier items holding local ids.
            item.Item.ID = localId;
        }

        return localLocationId;
    }

    protected static void LogUnknownRemote(
        string entityType,
        string remoteId,
        string operation)
    {
        // Always throws, naming the operation, entity type and remote id; called from a hook, it
        // is logged by the catch in ApplyAsync.
        throw new InvalidOperationException(
            $"Cannot apply {operation} for {entityType}: remoteId={remoteId} is not mapped locally.");
    }
}
