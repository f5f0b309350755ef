using System.Diagnostics;
using System.Text;
using System.Text.Json;

namespace MelveRo.Sync.Feed;

/// <summary>
/// Decides after a rejected request whether the session can present another token: the stored one or
/// the configured one. A JWT whose <c>exp</c> has passed does not count; no credentials are kept, so
/// nothing can be refreshed without the user, and the answer is then false.
/// </summary>
internal sealed class RemoteAuthorizationCoordinator : IRemoteAuthorizationCoordinator
{
    private readonly RemoteAuthorizationSession _session;

    public RemoteAuthorizationCoordinator(RemoteAuthorizationSession session)
    {
        _session = session;
    }

    public async Task<bool> EnsureAuthorizedAsync(CancellationToken ct)
    {
        var token = await _session.GetTokenAsync(ct);
        if (token is null)
        {
            Trace.TraceWarning("[RemoteAuthorization] No remote token is held or configured; sign in to resume sync.");
            return false;
        }
        if (IsExpired(token))
        {
            Trace.TraceWarning("[RemoteAuthorization] The remote token has expired; sign in to resume sync.");
            await _session.ClearAsync(ct);
            return false;
        }
        return true;
    }

    /// <summary>True only for a JWT whose payload names an <c>exp</c> in the past; other tokens are taken as valid.</summary>
    private static bool IsExpired(string token)
    {
        var parts = token.Split('.');
        if (parts.Length != 3) return false;
        try
        {
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight((payload.Length + 3) / 4 * 4, '=');
            using var claims = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            return claims.RootElement.TryGetProperty("exp", out var exp)
                   && exp.TryGetInt64(out var seconds)
                   && DateTimeOffset.FromUnixTimeSeconds(seconds) <= DateTimeOffset.UtcNow;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
