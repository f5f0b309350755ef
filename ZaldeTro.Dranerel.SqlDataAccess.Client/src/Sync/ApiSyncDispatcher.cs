/*
 * Sends one outbox item to a remote HTTP API as a JSON POST and sorts the outcome into success,
 * retryable failure or permanent failure. DispatchAsync first checks the route, the operation and
 * the remote id, returning a permanent failure without any network call if one is missing. It then
 * wraps the stored payload in an envelope carrying the client id and operation key, posts it, and
 * maps the status code. On success, ExtractRemoteEntityId reads the remote id from the response
 * body, falling back to the caller's hint. OutboundTranslationResult carries either a translated
 * payload or the name of a dependency that could not be mapped.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto.Sync;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

public class ApiSyncDispatcher : ISyncDispatcher
{
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Maps an outbox entity type to the URI it is posted to. The lookup uses the dictionary's own
    /// key comparer, and an empty or whitespace route counts as missing.
    /// </summary>
    private readonly IReadOnlyDictionary<string, string> _entityRoutes;
    private readonly string _sourceClientId;

    /// <summary>
    /// Web defaults give camelCase names. The options are shared by every instance, so they are
    /// built only once.
    /// </summary>
    private static readonly JsonSerializerOptions SerializerOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

    /// <summary>
    /// Rejects a null client, null routes and a blank client id, so DispatchAsync can use all three
    /// without checks.
    /// </summary>
    public ApiSyncDispatcher(HttpClient httpClient, IReadOnlyDictionary<string, string> entityRoutes, string sourceClientId)
    {
        _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        _entityRoutes = entityRoutes ?? throw new ArgumentNullException(nameof(entityRoutes));
        _sourceClientId = string.IsNullOrWhiteSpace(sourceClientId)
            ? throw new ArgumentException("Source client id is required.", nameof(sourceClientId))
            : sourceClientId;
    }

    public async Task<SyncDispatchResult> DispatchAsync(SyncOutboxItem item, string? remoteEntityIdHint, CancellationToken cancellationToken)
    {
        // A missing route is permanent because retrying the same item would find the same missing
        // entry.
        if (!_entityRoutes.TryGetValue(item.EntityType, out var route) || string.IsNullOrWhiteSpace(route))
            return SyncDispatchResult.PermanentFailure($"No API route configured for entity type '{item.EntityType}'");

        // For example, " Update " becomes "update". The normalized form is what gets sent, while
        // error messages keep the original text.
        var normalizedOperation = item.Operation.Trim().ToLowerInvariant();
        if (normalizedOperation is not ("create" or "update" or "delete"))
            return SyncDispatchResult.PermanentFailure($"Unsupported operation '{item.Operation}'");

        // Create may omit the hint, but update and delete need it to address the remote record.
        if (normalizedOperation is "update" or "delete" && string.IsNullOrWhiteSpace(remoteEntityIdHint))
            return SyncDispatchResult.PermanentFailure($"Remote entity id is required for operation '{item.Operation}' on entity '{item.EntityType}'.");

        string requestBody;
        try
        {
            // Parsing embeds the payload as real JSON rather than as an escaped string. The
            // document must stay alive until Serialize has read RootElement, which the using scope
            // ensures.
            using var payloadDocument = JsonDocument.Parse(item.PayloadJson);
            requestBody = JsonSerializer.Serialize(new
            {
                sourceClientId = _sourceClientId,
                clientOperationKey = item.ClientOperationKey,
                entityType = item.EntityType,
                operation = normalizedOperation,
                remoteEntityIdHint = remoteEntityIdHint,
                payloadVersion = item.PayloadVersion,
                payload = payloadDocument.RootElement
            }, SerializerOptions);
        }
        catch (JsonException ex)
        {
            // Re-sending the same text would fail again, so this failure is permanent.
            return SyncDispatchResult.PermanentFailure($"Outbox payload is not valid JSON: {ex.Message}");
        }

        HttpResponseMessage response;
        try
        {
            using var content = new StringContent(requestBody, Encoding.UTF8, "application/json");
            // The content is disposed when the try block ends, after the post has completed.
            response = await _httpClient.PostAsync(route, content, cancellationToken);
        }
        catch (TaskCanceledException ex)
        {
            return SyncDispatchResult.RetryableFailure($"Request timed out: {ex.Message}");
        }
        catch (HttpRequestException ex)
        {
            return SyncDispatchResult.RetryableFailure($"Network error: {ex.Message}");
        }

        using (response)
        {
            // The body is read before the status checks so that the 409 and rejection messages can
            // include it.
            var responseBody = await response.Content.ReadAsStringAsync(cancellationToken);

            // 202 counts as a success status, so it must be checked before IsSuccessStatusCode or
            // it would be treated as done.
            if (response.StatusCode == System.Net.HttpStatusCode.Accepted)
                return SyncDispatchResult.RetryableFailure("Server is still processing this operation (202); will retry for the result.");

            // Without these two checks, 409 and 401 would fall through to the permanent rejection
            // below.
            if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
                return SyncDispatchResult.RetryableFailure($"Server reported a conflict (409): {responseBody}");

            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                return SyncDispatchResult.RetryableFailure("Not authenticated (401); will retry after re-authentication.");

            if ((int)response.StatusCode >= 500 || response.StatusCode == System.Net.HttpStatusCode.TooManyRequests || response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                return SyncDispatchResult.RetryableFailure($"Remote transient failure: {(int)response.StatusCode} {response.ReasonPhrase}");

            // Any remaining non-2xx status, such as 400 or 404, is permanent and reports the body.
            if (!response.IsSuccessStatusCode)
                return SyncDispatchResult.PermanentFailure($"Remote rejected request: {(int)response.StatusCode} {responseBody}");

            var remoteEntityIdFromResponse = ExtractRemoteEntityId(responseBody);
            // A body of {"remoteEntityId": 42} yields "42". An empty body or one without that
            // property falls back to the hint, which may be null for create.
            return SyncDispatchResult.Succeeded(string.IsNullOrWhiteSpace(remoteEntityIdFromResponse) ? remoteEntityIdHint : remoteEntityIdFromResponse);
        }
    }

    /// <summary>
    /// Returns the first top-level property named remoteEntityId or remote_entity_id, ignoring
    /// case. A number 42 becomes "42", a JSON null gives empty, and a non-object root or an empty
    /// body also gives empty.
    /// </summary>
    private static string ExtractRemoteEntityId(string? responseBody)
    {
        if (string.IsNullOrWhiteSpace(responseBody))
            return string.Empty;

        try
        {
            using var doc = JsonDocument.Parse(responseBody);
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
                return string.Empty;

            foreach (var property in doc.RootElement.EnumerateObject())
            {
                if (property.Name.Equals("remoteEntityId", StringComparison.OrdinalIgnoreCase) ||
                    property.Name.Equals("remote_entity_id", StringComparison.OrdinalIgnoreCase))
                    return property.Value.ValueKind == JsonValueKind.Null
                        ? string.Empty
                        : property.Value.ToString();
            }
        }
        catch (JsonException)
        {
            // ignore malformed response body and let caller use request hint fallback
        }

        return string.Empty;
    }
}

/// <summary>
/// Private init lets only the two factories set values: Ok holds a payload with Success true, and
/// Unmapped holds the dependency name with an empty payload.
/// </summary>
public sealed class OutboundTranslationResult
{
    public bool Success { get; private init; }
    public string PayloadJson { get; private init; } = string.Empty;
    public string? UnmappedDependency { get; private init; }

    public static OutboundTranslationResult Ok(string payloadJson)
    {
        return new OutboundTranslationResult { Success = true, PayloadJson = payloadJson };
    }

    public static OutboundTranslationResult Unmapped(string dependency)
    {
        return new OutboundTranslationResult { Success = false, UnmappedDependency = dependency };
    }
}
