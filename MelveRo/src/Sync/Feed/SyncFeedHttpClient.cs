using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Text.Json;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Sync;

namespace MelveRo.Sync.Feed
{
    /// <summary>
    /// Lightweight HTTP client for fetching sync feed payloads from /api/sync/feed.
    /// </summary>
    internal sealed class SyncFeedHttpClient
    {
        private readonly HttpClient _http;

        public SyncFeedHttpClient(SyncApiConfig config, RemoteAuthorizationSession authorizationSession)
        {
            // The trailing slash matters: without it, relative endpoints would replace the last
            // path segment of BaseUrl instead of appending to it.
            _http = new HttpClient(new RemoteAuthorizationHandler(authorizationSession))
            {
                BaseAddress = new Uri(config.BaseUrl.TrimEnd('/') + "/"),
                Timeout = TimeSpan.FromSeconds(30)
            };
        }

        /// <summary>
        /// Get a page of sync feed entries from the given cursor.
        /// </summary>
        /// <param name="cursor">Starting position (LogId)</param>
        /// <param name="batchSize">Max entries to fetch</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>SyncFeedPage with entries and next_cursor</returns>
        public async Task<SyncFeedPage> FetchPageAsync(long cursor, int batchSize, CancellationToken ct)
        {
            var endpoint = $"api/sync/feed?cursor={cursor}&batchSize={batchSize}";
            using var response = await _http.GetAsync(endpoint, ct);
            // 401 is checked before EnsureSuccessStatusCode so callers get a distinct exception
            // they can handle by reauthenticating.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                throw new SyncAuthorizationRequiredException();
            response.EnsureSuccessStatusCode();
            var json = await response.Content.ReadAsStringAsync(ct);
            // A JSON null body yields an empty page rather than null, so callers need no null
            // check.
            return JsonSerializer.Deserialize<SyncFeedPage>(json, JsonOptions)
                ?? new SyncFeedPage();
        }

        /// <summary>
        /// Try to bootstrap login using a FensatixResponse wrapper.
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <param name="selectedRemoteLocationId">Optional selected location ID</param>
        /// <param name="clientId">Optional client ID</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>FensatixResponse with BootstrapLoginResponse or error</returns>
        public async Task<FensatixResponse<BootstrapLoginResponse>> TryBootstrapLoginAsync(string username, string password, int? selectedRemoteLocationId, string? clientId, CancellationToken ct)
        {
            var endpoint = "api/auth/bootstrap";
            var request = new BootstrapLoginRequest(username, password, selectedRemoteLocationId, clientId);

            using var response = await _http.PostAsJsonAsync(endpoint, request, ct);
            // Non-success statuses throw here instead of returning a failed FensatixResponse; only
            // parse errors are wrapped.
            response.EnsureSuccessStatusCode();

            var json = await response.Content.ReadAsStringAsync(ct);
            try
            {
                // A JSON null body deserializes to null, which still returns success with Data
                // null.
                var responseObj = JsonSerializer.Deserialize<BootstrapLoginResponse>(json, JsonOptions);
                return new FensatixResponse<BootstrapLoginResponse>(true, "Success") { Data = responseObj };
            }
            catch (Exception)
            {
                // If parsing fails, return structured error
                return new FensatixResponse<BootstrapLoginResponse>(false, "Deserialization failed");
            }
        }

        public async Task<MelveRo.NonUI_Classes.LoginResponse> GetBearerTokenAsync(string username, string password, int remoteLocationId, CancellationToken ct)
        {
            using var response = await _http.PostAsJsonAsync($"api/auth/login?locationId={remoteLocationId}", new { username, password }, ct);
            // A 401 here means rejected credentials, not an expired session, so it is reported as
            // a login rejection.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                throw new RemoteLoginRejectedException("Invalid remote username or password.");

            response.EnsureSuccessStatusCode();
            var login = await response.Content.ReadFromJsonAsync<MelveRo.NonUI_Classes.LoginResponse>(JsonOptions, ct)
                ?? throw new InvalidDataException("The remote login response was empty.");
            // A 200 response can still deny access; both the flag and a non-blank token are
            // required.
            if (!login.IsAuthenticated || string.IsNullOrWhiteSpace(login.Token))
                throw new RemoteLoginRejectedException(string.IsNullOrWhiteSpace(login.Message) ? "Remote login was not accepted." : login.Message);
            return login;
        }

        /// <summary>
        /// Case-insensitive matching accepts camelCase server fields; null properties are left out
        /// of request bodies.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new()
        {
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
        };
    }
}
