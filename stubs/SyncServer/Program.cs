// Stands in for the central sync API (the central office's server) that the tills' sync code calls
// (MelveRo Sync/: SyncFeedHttpClient, ApiSyncDispatcher): POST /api/auth/bootstrap,
// POST /api/auth/login, POST /api/sync/push and GET /api/sync/feed.
// The central office's company, settings, locations and users come from a JSON data file of its own
// (--data <path>); what it accepted since (central ids, pushes, the feed) is kept in a state file
// (--state <path>, default <data>.state.json), so a restart keeps the ids the tills have mapped.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
string dataPath = Path.GetFullPath(builder.Configuration["data"] ?? "syncserver-data.json");
string statePath = Path.GetFullPath(builder.Configuration["state"] ?? dataPath + ".state.json");
var central = new Central(dataPath, statePath);
var app = builder.Build();

app.MapPost("/api/auth/bootstrap", async (HttpRequest request) =>
{
    var body = await ReadObjectAsync(request);
    if (body is null) return Results.BadRequest();
    return central.Bootstrap(
        Central.Str(body, "username") ?? "",
        Central.Str(body, "password") ?? "",
        Central.Int(body, "selectedRemoteLocationId"));
});

app.MapPost("/api/auth/login", async (HttpRequest request, int? locationId) =>
{
    var body = await ReadObjectAsync(request);
    if (body is null) return Results.BadRequest();
    return central.Login(Central.Str(body, "username") ?? "", Central.Str(body, "password") ?? "", locationId ?? 0);
});

app.MapPost("/api/sync/push", async (HttpRequest request) =>
{
    if (!central.IsAuthorized(request)) return Results.Unauthorized();
    var body = await ReadObjectAsync(request);
    if (body is null) return Results.BadRequest();
    return central.Push(body);
});

app.MapGet("/api/sync/feed", (HttpRequest request, long? cursor, int? batchSize) =>
{
    if (!central.IsAuthorized(request)) return Results.Unauthorized();
    return central.Feed(cursor ?? 0, batchSize ?? 100);
});

app.Run();

static async Task<JsonObject?> ReadObjectAsync(HttpRequest request)
{
    try { return await JsonNode.ParseAsync(request.Body) as JsonObject; }
    catch (JsonException) { return null; }
}

/// <summary>The central office: its data file, the ids it hands out, the pushes it took and its feed.</summary>
sealed class Central
{
    const string ServerBackfill = "server-backfill";

    /// <summary>Entity types the tills have a feed handler for; pushes of other types get no feed event.</summary>
    static readonly HashSet<string> FeedTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        "activitysession", "applicationuser", "businesslocation", "client", "supplier", "copayer", "copayment",
        "expense", "cashaccount", "product", "service", "drug", "drugproduct", "inventory", "sale", "purchase",
        "returnsin", "returnsout", "adjustment", "inventorytransfer", "purchaseorder", "requisition", "siv", "srv",
        "cashtransfer", "receipt", "customerpayment", "supplierpayment", "expensepayment",
    };

    /// <summary>
    /// The rows every till seeds for itself (MelveRo/Data/Migrations/0004_seed.sql), by type and
    /// name: the company has one of each, which each till's copy maps to.
    /// </summary>
    static readonly Dictionary<string, string> BuiltInRows = new()
    {
        ["client"] = "Walk-in Customer", ["supplier"] = "General Supplier", ["expense"] = "General Expenses", ["cashaccount"] = "Cash",
    };

    readonly object _gate = new();
    readonly JsonObject _data;
    readonly string _statePath;
    readonly State _state;

    public Central(string dataPath, string statePath)
    {
        _data = JsonNode.Parse(File.ReadAllText(dataPath)) as JsonObject
                ?? throw new InvalidDataException($"{dataPath} does not hold a JSON object.");
        _statePath = statePath;
        _state = File.Exists(statePath)
            ? JsonSerializer.Deserialize<State>(File.ReadAllText(statePath))!
            : new State { Secret = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)) };
    }

    int CompanyId => Int(_data, "companyId") ?? 1;

    IEnumerable<JsonObject> Locations => (Node(_data, "locations") as JsonArray ?? new JsonArray()).OfType<JsonObject>();

    /// <summary>The data file's users, then the users the tills pushed with a passcode.</summary>
    IEnumerable<JsonObject> Users => (Node(_data, "users") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
        .Concat(_state.PushedUsers.Select(u => (JsonObject)JsonNode.Parse(u)!));

    // ---------------------------------------------------------------- auth

    /// <summary>User name is the user's Email (the tills log in by it); password as Security.GetHashString hashes it.</summary>
    JsonObject? Authenticate(string username, string password)
    {
        string hash = HashString(password);
        lock (_gate)
            return Users.FirstOrDefault(u =>
                string.Equals(Str(u, "Email"), username, StringComparison.OrdinalIgnoreCase)
                && string.Equals(Str(u, "PasswordHash"), hash, StringComparison.OrdinalIgnoreCase)
                && !(Node(u, "IsInactive")?.GetValueKind() == JsonValueKind.True));
    }

    /// <summary>SHA-512 over the UTF-8 bytes as 128 upper-case hex digits (Security.GetHashString in ZaldeTro.Dranerel.Base).</summary>
    static string HashString(string text) => Convert.ToHexString(SHA512.HashData(Encoding.UTF8.GetBytes(text)));

    /// <summary>The user as the tills' ApplicationUserDTO: no password hash, the office's company id.</summary>
    JsonObject UserDto(JsonObject user)
    {
        var dto = (JsonObject)user.DeepClone();
        Remove(dto, "PasswordHash");
        Set(dto, "CompanyId", CompanyId);
        return dto;
    }

    string IssueToken(JsonObject user)
    {
        var header = B64(Encoding.UTF8.GetBytes("""{"alg":"HS256","typ":"JWT"}"""));
        var claims = new JsonObject
        {
            ["sub"] = Int(user, "ID"),
            ["name"] = Str(user, "Email"),
            ["exp"] = DateTimeOffset.UtcNow.AddHours(12).ToUnixTimeSeconds(),
        };
        var payload = B64(Encoding.UTF8.GetBytes(claims.ToJsonString()));
        return $"{header}.{payload}.{Sign(header + "." + payload)}";
    }

    string Sign(string text) => B64(HMACSHA256.HashData(Convert.FromBase64String(_state.Secret), Encoding.UTF8.GetBytes(text)));

    static string B64(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>A token this server signed and that has not expired, or one of the data file's service tokens.</summary>
    public bool IsAuthorized(HttpRequest request)
    {
        string header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return false;
        string token = header["Bearer ".Length..].Trim();
        if ((Node(_data, "bearerTokens") as JsonArray)?.Any(t => t?.GetValue<string>() == token) == true) return true;
        var parts = token.Split('.');
        if (parts.Length != 3 || !CryptographicOperations.FixedTimeEquals(
                Encoding.ASCII.GetBytes(Sign(parts[0] + "." + parts[1])), Encoding.ASCII.GetBytes(parts[2])))
            return false;
        try
        {
            string json = Encoding.UTF8.GetString(Convert.FromBase64String(
                parts[1].Replace('-', '+').Replace('_', '/').PadRight((parts[1].Length + 3) / 4 * 4, '=')));
            return Int64(JsonNode.Parse(json)!.AsObject(), "exp") > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        catch (Exception) { return false; }
    }

    public IResult Bootstrap(string username, string password, int? selectedLocationId)
    {
        var user = Authenticate(username, password);
        if (user is null)
            return Results.Json(new JsonObject { ["isAuthenticated"] = false, ["message"] = "Invalid username or password." }, statusCode: 401);

        var allowedIds = (Node(user, "LocationIDs") as JsonArray)?.Select(n => n!.GetValue<int>()).ToHashSet();
        var allowed = Locations.Where(l => allowedIds is null || allowedIds.Count == 0 || allowedIds.Contains(Int(l, "ID") ?? 0)).ToList();
        if (selectedLocationId is null && allowed.Count == 1) selectedLocationId = Int(allowed[0], "ID");
        if (selectedLocationId is null)
        {
            if (allowed.Count == 0)
                return Results.Json(new JsonObject { ["isAuthenticated"] = false, ["message"] = "The user has no location." }, statusCode: 401);
            return Results.Json(new JsonObject
            {
                ["isAuthenticated"] = false,
                ["requiresLocationSelection"] = true,
                ["message"] = "Select a location.",
                ["allowedLocations"] = new JsonArray(allowed.Select(l => (JsonNode)l.DeepClone()).ToArray()),
            });
        }
        if (!allowed.Any(l => Int(l, "ID") == selectedLocationId))
            return Results.Json(new JsonObject { ["isAuthenticated"] = false, ["message"] = "The user may not work at that location." }, statusCode: 401);

        int userId = Int(user, "ID") ?? 0;
        var items = new JsonArray();
        long head;
        lock (_gate)
        {
            head = _state.Feed.Count == 0 ? 0 : _state.Feed[^1].QueueId;
            // Snapshot of the office's own users and locations, applied by the till's replay path.
            // QueueId 0 leaves the till's cursor before the live feed, which it then reads in full.
            foreach (var u in (Node(_data, "users") as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var dto = UserDto(u);
                Set(dto, "AssociatedUser", 0);
                items.Add(SnapshotItem("applicationuser", Int(u, "ID") ?? 0, dto));
            }
            foreach (var l in Locations)
            {
                var dto = (JsonObject)l.DeepClone();
                if ((Int(dto, "AssociatedUser") ?? 0) <= 0) Set(dto, "AssociatedUser", userId);
                items.Add(SnapshotItem("businesslocation", Int(l, "ID") ?? 0, dto));
            }
        }

        var settings = (Node(_data, "settings") as JsonObject)?.DeepClone() as JsonObject ?? new JsonObject();
        Set(settings, "CompanyId", CompanyId);
        return Results.Json(new JsonObject
        {
            ["isAuthenticated"] = true,
            ["message"] = "",
            ["token"] = IssueToken(user),
            ["requiresLocationSelection"] = false,
            ["user"] = UserDto(user),
            ["company"] = Node(_data, "company")?.DeepClone() ?? new JsonObject(),
            ["settings"] = settings,
            ["allowedLocations"] = new JsonArray(allowed.Select(l => (JsonNode)l.DeepClone()).ToArray()),
            ["selectedRemoteLocationId"] = selectedLocationId,
            ["syncFeed"] = new JsonObject
            {
                ["items"] = items,
                ["nextCursor"] = head,
                ["hasMore"] = false,
                ["serverTime"] = DateTime.UtcNow,
            },
            ["feedCursor"] = head,
            ["snapshotVersion"] = 1,
        });
    }

    static JsonObject SnapshotItem(string entityType, int id, JsonObject payload) => new()
    {
        ["eventId"] = $"snapshot-{entityType}-{id}",
        ["queueId"] = 0,
        ["entityType"] = entityType,
        ["operation"] = "create",
        ["remoteEntityId"] = id.ToString(),
        ["payloadJson"] = payload.ToJsonString(),
        ["sourceClientId"] = null,
        ["sourceSystem"] = ServerBackfill,
    };

    public IResult Login(string username, string password, int locationId)
    {
        var user = Authenticate(username, password);
        if (user is null)
            return Results.Json(new JsonObject { ["isAuthenticated"] = false, ["message"] = "Invalid username or password." }, statusCode: 401);
        return Results.Json(new JsonObject
        {
            ["isAuthenticated"] = true,
            ["user"] = UserDto(user),
            ["token"] = IssueToken(user),
            ["role"] = Node(user, "Role")?.DeepClone() ?? new JsonArray(),
            ["message"] = "",
            ["businessLocationID"] = locationId,
        });
    }

    // ---------------------------------------------------------------- push and feed

    public IResult Push(JsonObject body)
    {
        string? clientId = Str(body, "sourceClientId");
        string? operationKey = Str(body, "clientOperationKey");
        string entityType = (Str(body, "entityType") ?? "").Trim().ToLowerInvariant();
        string operation = (Str(body, "operation") ?? "").Trim().ToLowerInvariant();
        string? hint = Str(body, "remoteEntityIdHint");
        if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(operationKey) || entityType.Length == 0
            || operation is not ("create" or "update" or "delete"))
            return Results.Json(new JsonObject { ["status"] = "failed_permanent", ["message"] = "Incomplete push." }, statusCode: 400);

        lock (_gate)
        {
            // Idempotent per (sourceClientId, clientOperationKey): a replay gets the first answer again.
            string key = clientId + "\n" + operationKey;
            if (_state.Pushes.TryGetValue(key, out var first))
            {
                var replay = JsonNode.Parse(first)!.AsObject();
                replay["status"] = "duplicate_replay";
                replay["isDuplicateReplay"] = true;
                return Results.Json(replay);
            }

            var known = _state.Known.TryGetValue(entityType, out var k) ? k : _state.Known[entityType] = KnownFromData(entityType);
            string id;
            // A till's own copy of a built-in row: the one central row of its kind, and no feed item.
            string? builtIn = operation == "create" && BuiltInRows.TryGetValue(entityType, out var name)
                && Str(Node(body, "payload") as JsonObject ?? new JsonObject(), "Name") == name ? entityType : null;
            if (builtIn is not null && _state.BuiltIn.TryGetValue(builtIn, out var shared))
                id = shared;
            else if (operation == "create")
            {
                long next = (_state.Counters.TryGetValue(entityType, out var c) ? c : known.Select(long.Parse).DefaultIfEmpty(0).Max()) + 1;
                _state.Counters[entityType] = next;
                id = next.ToString();
                known.Add(id);
                if (builtIn is not null) _state.BuiltIn[builtIn] = id;
            }
            else
            {
                if (hint is null || !known.Contains(hint))
                    return Results.Json(new JsonObject { ["status"] = "failed_permanent", ["message"] = $"Unknown {entityType} {hint}." }, statusCode: 404);
                id = hint;
                if (operation == "delete") known.Remove(id);
            }

            var payload = Unwrap(entityType, Node(body, "payload") as JsonObject);
            if (operation != "delete") SetId(payload, int.Parse(id));
            if (entityType == "applicationuser" && operation != "delete") RememberUser(body, payload);

            if (FeedTypes.Contains(entityType) && builtIn is null)
            {
                _state.Feed.Add(new FeedEvent
                {
                    EventId = Guid.NewGuid().ToString(),
                    QueueId = (_state.Feed.Count == 0 ? 0 : _state.Feed[^1].QueueId) + 1,
                    EntityType = entityType,
                    Operation = operation,
                    RemoteEntityId = id,
                    PayloadJson = payload.ToJsonString(),
                    SourceClientId = clientId,
                    // Updates and deletes take the tills' replay path, which applies them inside the
                    // feed transaction without queueing them for upload again (no echo between tills).
                    SourceSystem = operation == "create" ? "central-api" : ServerBackfill,
                });
            }

            var result = new JsonObject
            {
                ["status"] = "applied",
                ["entityType"] = entityType,
                ["operation"] = operation,
                ["remoteEntityId"] = id,
                ["responseJson"] = "{}",
                ["isDuplicateReplay"] = false,
                ["message"] = null,
            };
            _state.Pushes[key] = result.ToJsonString();
            Save();
            return Results.Json(result);
        }
    }

    /// <summary>Central ids the data file already holds for the office's users and locations.</summary>
    HashSet<string> KnownFromData(string entityType) => entityType switch
    {
        "applicationuser" => Users.Select(u => (Int(u, "ID") ?? 0).ToString()).ToHashSet(),
        "businesslocation" => Locations.Select(l => (Int(l, "ID") ?? 0).ToString()).ToHashSet(),
        _ => new HashSet<string>(),
    };

    /// <summary>
    /// The flat entity the feed carries: update wrappers ({original, replacement}, {original, updated},
    /// {Before, After}, {record}) and the user save request ({ApplicationUser, Passcode, LocationIds})
    /// give their new state.
    /// </summary>
    static JsonObject Unwrap(string entityType, JsonObject? payload)
    {
        payload ??= new JsonObject();
        string[] wrappers = entityType == "applicationuser"
            ? ["ApplicationUser"]
            : ["replacement", "updated", "after", "record"];
        foreach (var name in wrappers)
            if (Node(payload, name) is JsonObject inner)
                return (JsonObject)inner.DeepClone();
        return (JsonObject)payload.DeepClone();
    }

    static void SetId(JsonObject payload, int id)
    {
        Set(payload, "ID", id);
        if (Node(payload, "SaleId") is not null) Set(payload, "SaleId", id);
    }

    /// <summary>A user pushed with a passcode can log in here (and bootstrap another till) afterwards.</summary>
    void RememberUser(JsonObject body, JsonObject dto)
    {
        var request = Node(body, "payload") as JsonObject;
        string? passcode = request is null ? null : Str(request, "Passcode");
        int id = Int(dto, "ID") ?? 0;
        var stored = _state.PushedUsers.Select(u => JsonNode.Parse(u)!.AsObject()).FirstOrDefault(u => Int(u, "ID") == id);
        if (string.IsNullOrEmpty(passcode) && stored is null) return;
        var user = (JsonObject)dto.DeepClone();
        Set(user, "PasswordHash", string.IsNullOrEmpty(passcode) ? Str(stored!, "PasswordHash") : HashString(passcode));
        if (request is not null && Node(request, "LocationIds") is JsonArray ids) Set(user, "LocationIDs", ids.DeepClone());
        _state.PushedUsers.RemoveAll(u => Int(JsonNode.Parse(u)!.AsObject(), "ID") == id);
        _state.PushedUsers.Add(user.ToJsonString());
    }

    public IResult Feed(long cursor, int batchSize)
    {
        batchSize = Math.Clamp(batchSize, 1, 1000);
        lock (_gate)
        {
            var page = _state.Feed.Where(e => e.QueueId > cursor).OrderBy(e => e.QueueId).Take(batchSize).ToList();
            long next = page.Count == 0 ? cursor : page[^1].QueueId;
            return Results.Json(new
            {
                items = page,
                nextCursor = next,
                hasMore = _state.Feed.Any(e => e.QueueId > next),
                serverTime = DateTime.UtcNow,
            });
        }
    }

    void Save()
    {
        string temp = _statePath + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(_state));
        File.Move(temp, _statePath, overwrite: true);
    }

    // ---------------------------------------------------------------- JSON helpers (names ignore case)

    public static JsonNode? Node(JsonObject o, string name) =>
        o.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

    public static string? Str(JsonObject o, string name) => Node(o, name) switch
    {
        JsonValue v when v.GetValueKind() == JsonValueKind.String => v.GetValue<string>(),
        JsonValue v when v.GetValueKind() == JsonValueKind.Number => v.ToJsonString(),
        _ => null,
    };

    public static int? Int(JsonObject o, string name) =>
        Node(o, name) is JsonValue v && v.GetValueKind() == JsonValueKind.Number ? v.GetValue<int>()
        : int.TryParse(Str(o, name), out var n) ? n : null;

    static long Int64(JsonObject o, string name) => Node(o, name) is JsonValue v ? v.GetValue<long>() : 0;

    static void Remove(JsonObject o, string name)
    {
        foreach (var key in o.Select(p => p.Key).Where(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)).ToList())
            o.Remove(key);
    }

    static void Set(JsonObject o, string name, JsonNode? value)
    {
        string key = o.Select(p => p.Key).FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)) ?? name;
        o[key] = value;
    }
}

sealed class State
{
    public string Secret { get; set; } = "";
    public Dictionary<string, long> Counters { get; set; } = new();
    public Dictionary<string, HashSet<string>> Known { get; set; } = new();
    /// <summary>The central id of each built-in row, by entity type.</summary>
    public Dictionary<string, string> BuiltIn { get; set; } = new();
    /// <summary>First answer per sourceClientId + "\n" + clientOperationKey.</summary>
    public Dictionary<string, string> Pushes { get; set; } = new();
    public List<string> PushedUsers { get; set; } = new();
    public List<FeedEvent> Feed { get; set; } = new();
}

sealed class FeedEvent
{
    public string EventId { get; set; } = "";
    public long QueueId { get; set; }
    public string EntityType { get; set; } = "";
    public string Operation { get; set; } = "";
    public string? RemoteEntityId { get; set; }
    public string PayloadJson { get; set; } = "";
    public string? SourceClientId { get; set; }
    public string? SourceSystem { get; set; }
}
