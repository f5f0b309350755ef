using System.Text.Json.Nodes;
using ZaldeTro.Dranerel.dto.Sync;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

/// <summary>
/// Rewrites a queued outbound payload's local foreign keys to Central ids before push.
/// </summary>
/// <remarks>
/// <para>
/// An outbox row stores the payload the feature serialised when it was queued — that payload
/// carries Branch-local foreign keys as plain scalars (<c>CustomerId</c>, <c>LocationId</c>,
/// <c>Item</c>...), which must be replaced by the ids Central knows.
/// </para>
/// <para>
/// Translation is field-wise and fails closed: a referenced entity with no mapping yet yields
/// an unmapped result instead of a payload. Pushing the raw local id instead would
/// write the wrong entity silently on Central.
/// </para>
/// </remarks>
public sealed class OutboundPayloadTranslator
{
    /// <summary>
    /// Applied to every entity type ahead of its type-specific rules; a payload that lacks one of
    /// these fields is left untouched by that rule.
    /// </summary>
    private static readonly Rule[] UniversalRules =
    [
        new(RuleKind.Scalar, "AssociatedUser", "applicationuser"),
        new(RuleKind.Scalar, "LocationId", "businesslocation"),
        new(RuleKind.Scalar, "SessionId", "activitysession"),
        new(RuleKind.Scalar, "DeletedById", "applicationuser"),
    ];

    // A rule whose target is unmapped makes the whole translation report unmapped, so a wrong
    // target stalls sync rather than corrupting it.
    private static readonly Dictionary<string, Rule[]> TypeRules = new(StringComparer.OrdinalIgnoreCase)
    {
        ["sale"] = [new(RuleKind.Scalar, "CustomerId", "client"), new(RuleKind.CartItems, "CartItems", "")],
        ["returnsin"] = [new(RuleKind.Scalar, "CustomerId", "client"), new(RuleKind.Scalar, "ReferenceSale", "sale"), new(RuleKind.CartItems, "CartItems", "")],
        ["purchase"] = [new(RuleKind.Scalar, "SupplierId", "supplier"), new(RuleKind.CartItems, "CartItems", "")],
        ["returnsout"] = [new(RuleKind.Scalar, "SupplierId", "supplier"), new(RuleKind.Scalar, "ReferencePurchase", "purchase"), new(RuleKind.CartItems, "CartItems", "")],
        ["purchaseorder"] = [new(RuleKind.Scalar, "SupplierId", "supplier"), new(RuleKind.CartItems, "CartItems", "")],
        ["adjustment"] = [new(RuleKind.Scalar, "ExpenseAccountId", "expense"), new(RuleKind.CartItems, "CartItems", "")],
        ["inventorytransfer"] = [new(RuleKind.Scalar, "FromLocationId", "businesslocation"), new(RuleKind.Scalar, "ToLocationId", "businesslocation"), new(RuleKind.CartItems, "CartItems", "")],
        ["siv"] = [new(RuleKind.Scalar, "DestinationID", "businesslocation"), new(RuleKind.CartItems, "CartItems", "")],
        ["srv"] = [new(RuleKind.CartItems, "CartItems", "")],
        ["requisition"] = [new(RuleKind.CartItems, "CartItems", "")],
        ["recurringsale"] = [new(RuleKind.Scalar, "SaleId", "sale")],
        ["receipt"] = [new(RuleKind.Scalar, "AccountId", "cashaccount"), new(RuleKind.Scalar, "CustomerId", "client"), new(RuleKind.Scalar, "AssociatedSaleId", "sale")],
        ["customerpayment"] = [new(RuleKind.Scalar, "AccountId", "cashaccount"), new(RuleKind.Scalar, "CustomerId", "client"), new(RuleKind.Scalar, "AssociatedReturnsInId", "returnsin")],
        ["supplierpayment"] = [new(RuleKind.Scalar, "AccountId", "cashaccount"), new(RuleKind.Scalar, "SupplierId", "supplier"), new(RuleKind.Scalar, "PurchaseId", "purchase")],
        ["expensepayment"] = [new(RuleKind.Scalar, "AccountId", "cashaccount"), new(RuleKind.Scalar, "ExpenseId", "expense")],
        ["cashtransfer"] = [new(RuleKind.Scalar, "AccountId", "cashaccount"), new(RuleKind.Scalar, "ToAccountId", "cashaccount")],
        ["inventory"] = [new(RuleKind.Scalar, "ProductId", "product")],
        ["client"] = [new(RuleKind.Scalar, "CopayerId", "copayer")],
        ["copayment"] =
        [
            new(RuleKind.Scalar, "CopayerId", "copayer"),
            new(RuleKind.CopaymentItem, "ItemId", ""),
        ],
        ["businesslocation"] = [new(RuleKind.Scalar, "AdministratorId", "applicationuser")],
        ["activitysession"] = [new(RuleKind.Scalar, "HostUserId", "applicationuser")],
        ["drugproduct"] =
        [
            new(RuleKind.IntArray, "ActiveIngredientIds", "drug"),
            new(RuleKind.IntArray, "ActiveIngredients", "drug"),
        ],
        ["applicationuser"] = [new(RuleKind.IntArray, "LocationIds", "businesslocation")],
    };

    private readonly IEntityMappingStore entityMap;
    public OutboundPayloadTranslator(IEntityMappingStore entityMap) => this.entityMap = entityMap;

    public async Task<OutboundTranslationResult> TranslateAsync(
        SyncOutboxItem item,
        string remoteEntityId,
        CancellationToken ct)
    {
        JsonNode? node;
        // An unparsable payload is passed through unchanged as Ok rather than held back, so it is
        // pushed as queued.
        try { node = JsonNode.Parse(item.PayloadJson); }
        catch { return OutboundTranslationResult.Ok(item.PayloadJson); }
        // A JSON array or scalar at the root has no fields to rewrite and is likewise pushed
        // unchanged.
        if (node is not JsonObject rootObject) return OutboundTranslationResult.Ok(item.PayloadJson);

        // An entity type with no entry runs only the universal rules; the lookup ignores case.
        TypeRules.TryGetValue(item.EntityType, out var specific);
        var rules = UniversalRules.Concat(specific ?? []).ToArray();

        // Some payloads nest their foreign keys under a property:
        // rules also apply to immediate child objects.
        var candidates = new List<JsonObject> { rootObject };
        // Only one level deep: a foreign key nested two objects down is never rewritten.
        foreach (var child in rootObject.ToList())
            if (child.Value is JsonObject childObject) candidates.Add(childObject);

        foreach (var candidate in candidates)
        {
            foreach (var rule in rules)
            {
                // The first unmapped reference stops the whole translation, and fields already
                // rewritten are discarded because no payload is returned.
                var unmapped = rule.Kind switch
                {
                    RuleKind.Scalar => await ApplyScalarAsync(candidate, rule, ct),
                    RuleKind.IntArray => await ApplyIntArrayAsync(candidate, rule, ct),
                    RuleKind.CartItems => await ApplyCartItemsAsync(candidate, rule.Field, ct),
                    RuleKind.CopaymentItem => await ApplyCopaymentItemAsync(candidate, rule.Field, ct),
                    _ => null,
                };
                // Fails closed: the caller receives a description of the missing reference instead
                // of a payload.
                if (unmapped is not null) return OutboundTranslationResult.Unmapped(unmapped);
            }

            // A created row's own Id is local; give it its Central id so the orchestrator's
            // stored map reads remote == central.
            if (!string.IsNullOrWhiteSpace(remoteEntityId)
                && int.TryParse(remoteEntityId, out var selfCentral)
                && TryGetProperty(candidate, "ID", out var selfKey)
                && candidate[selfKey] is JsonValue)
            {
                // Runs after the rules so a rule can never treat the row's own id as a foreign
                // key; a non-numeric remoteEntityId leaves the local id in place.
                candidate[selfKey] = selfCentral;
            }
        }

        // A sale body carries the sale's own id at the root (SaleId); it gets the Central id too.
        if (string.Equals(item.EntityType, "sale", StringComparison.OrdinalIgnoreCase)
            && !string.IsNullOrWhiteSpace(remoteEntityId)
            && int.TryParse(remoteEntityId, out var saleCentralId)
            && TryGetProperty(rootObject, "SaleId", out var saleIdKey)
            && rootObject[saleIdKey] is JsonValue)
        {
            // A sale whose remoteEntityId is empty or not an int keeps its local SaleId.
            rootObject[saleIdKey] = saleCentralId;
        }

        // Serialises the mutated tree, so property order and the payload's own key casing are
        // preserved.
        return OutboundTranslationResult.Ok(rootObject.ToJsonString());
    }

    // Returns the unmapped reference's description, or null when the field rewrote cleanly.
    private async Task<string?> ApplyScalarAsync(JsonObject candidate, Rule rule, CancellationToken ct)
    {
        if (!TryGetProperty(candidate, rule.Field, out var key)) return null;
        // Null, non-numeric, string-typed or non-positive values (for example 0 meaning "none")
        // are skipped, not treated as unmapped.
        if (candidate[key] is not JsonValue value || !value.TryGetValue(out int localId) || localId <= 0) return null;
        var remote = await ResolveAsync(rule.TargetType, localId, ct);
        if (remote is null) return $"{rule.TargetType} {localId} (field {rule.Field})";
        candidate[key] = remote.Value;
        return null;
    }

    /// <summary>
    /// Rewrites each element in place; an unmapped element at index 2 reports "drug 7 (field
    /// ActiveIngredientIds[2])" and the array is left half-rewritten, which is harmless because no
    /// payload is returned.
    /// </summary>
    private async Task<string?> ApplyIntArrayAsync(JsonObject candidate, Rule rule, CancellationToken ct)
    {
        if (!TryGetProperty(candidate, rule.Field, out var key)) return null;
        if (candidate[key] is not JsonArray array) return null;
        for (var i = 0; i < array.Count; i++)
        {
            // Non-int or non-positive elements are kept as they are.
            if (array[i] is not JsonValue value || !value.TryGetValue(out int localId) || localId <= 0) continue;
            var remote = await ResolveAsync(rule.TargetType, localId, ct);
            if (remote is null) return $"{rule.TargetType} {localId} (field {rule.Field}[{i}])";
            array[i] = remote.Value;
        }
        return null;
    }

    // Sale/return cart lines: each Item is a product (Inventory) or a service; the row id is
    // the local inventory id.
    private async Task<string?> ApplyCartItemsAsync(JsonObject candidate, string field, CancellationToken ct)
    {
        if (!TryGetProperty(candidate, field, out var key)) return null;
        if (candidate[key] is not JsonArray cartItems) return null;
        foreach (var itemNode in cartItems)
        {
            // Malformed lines, or lines whose Item has no positive int ID, are skipped instead of
            // blocking the push.
            if (itemNode is not JsonObject line) continue;
            if (!TryGetProperty(line, "Item", out var itemKey)) continue;
            var saleable = line[itemKey];
            if (saleable is not JsonObject itemObject) continue;
            if (!TryGetProperty(itemObject, "ID", out var idKey)) continue;
            if (itemObject[idKey] is not JsonValue idValue
                || !idValue.TryGetValue(out int localId)
                || localId <= 0)
                continue;

            // Defaults to an inventory mapping; any Type string containing "Service" in any case,
            // such as "FoodService", switches the lookup to service.
            var targetType = "inventory";
            if (TryGetProperty(itemObject, "Type", out var typeKey)
                && itemObject[typeKey] is JsonValue typeValue
                && typeValue.TryGetValue(out string? typeName)
                && typeName is not null
                && typeName.Contains("Service", StringComparison.OrdinalIgnoreCase))
            {
                targetType = "service";
            }

            // The item's id must map before its copayer is looked at, so an unmapped item is
            // reported first.
            var remote = await ResolveAsync(targetType, localId, ct);
            if (remote is null) return $"{targetType} {localId} (cart item)";
            itemObject[idKey] = remote.Value;

            // The line's applied copayer is a local id as well.
            if (TryGetProperty(line, "AppliedCopayerId", out var copayerKey)
                && line[copayerKey] is JsonValue copayerValue
                && copayerValue.TryGetValue(out int localCopayerId)
                && localCopayerId > 0)
            {
                // A missing or zero AppliedCopayerId means no copayer and is left alone.
                var remoteCopayer = await ResolveAsync("copayer", localCopayerId, ct);
                if (remoteCopayer is null) return $"copayer {localCopayerId} (cart item allocation)";
                line[copayerKey] = remoteCopayer.Value;
            }
        }
        return null;
    }

    private async Task<string?> ApplyCopaymentItemAsync(JsonObject candidate, string field, CancellationToken ct)
    {
        if (!TryGetProperty(candidate, field, out var itemIdKey)) return null;
        if (candidate[itemIdKey] is not JsonValue itemIdValue
            || !itemIdValue.TryGetValue(out int localItemId)
            || localItemId <= 0)
            return null;

        // Unlike the other rules, an unreadable ItemType blocks the push, because without it the
        // id cannot be mapped to the right entity.
        if (!TryGetProperty(candidate, "ItemType", out var typeKey)
            || candidate[typeKey] is not JsonValue typeValue
            || !typeValue.TryGetValue(out int itemType))
            return "copayment item type";

        // Item type: Product = 0, Service = 1.
        var targetType = itemType switch
        {
            0 => "product",
            1 => "service",
            _ => string.Empty,
        };
        // Any value other than 0 or 1 holds the item back instead of guessing a target.
        if (targetType.Length == 0) return $"unsupported copayment item type {itemType}";

        var remote = await ResolveAsync(targetType, localItemId, ct);
        if (remote is null) return $"{targetType} {localItemId} (field {field})";
        candidate[itemIdKey] = remote.Value;
        return null;
    }

    private async Task<int?> ResolveAsync(string entityType, int localId, CancellationToken ct)
    {
        // A mapping whose RemoteEntityId is blank or not an int counts as unmapped, like a missing
        // mapping.
        var mapping = await entityMap.GetByLocalAsync(entityType, localId, ct);
        return mapping is not null && !string.IsNullOrWhiteSpace(mapping.RemoteEntityId)
            && int.TryParse(mapping.RemoteEntityId, out var n) ? n : (int?)null;
    }

    // Sync payloads are System.Text.Json written in either casing; rewritten fields must keep
    // the name the payload actually uses or the object gains duplicate, casing-split keys.
    private static bool TryGetProperty(JsonObject obj, string name, out string actualKey)
    {
        // Returns the first key that matches ignoring case; if a payload carries both "Id" and
        // "ID", only the first in document order is used.
        foreach (var pair in obj)
        {
            if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
            {
                actualKey = pair.Key;
                return true;
            }
        }

        // Callers read actualKey only when this returns true.
        actualKey = null!;
        return false;
    }

    private sealed record Rule(RuleKind Kind, string Field, string TargetType);

    private enum RuleKind
    {
        Scalar = 0,
        IntArray = 1,
        CartItems = 2,
        CopaymentItem = 3,
    }
}
