using System.Net.Http;
using System.Net.Http.Headers;

namespace MelveRo.Sync;

/// <summary>
/// Holds the remote JWT for the process, shared by the push and feed clients. The token is kept
/// through <see cref="IRemoteTokenStore"/>, so it outlives a restart; while none is held the
/// configured <see cref="SyncApiConfig.BearerToken"/> is presented.
/// </summary>
internal sealed class RemoteAuthorizationSession
{
    private readonly IRemoteTokenStore _store;
    private readonly SyncApiConfig _config;
    private readonly SemaphoreSlim _gate = new(1, 1);
    private string? _token;
    private bool _loaded;

    public RemoteAuthorizationSession(IRemoteTokenStore store, SyncApiConfig config)
    {
        _store = store;
        _config = config;
    }

    /// <summary>The token to present: the one held, else the stored one, else the configured one; null when none.</summary>
    internal async Task<string?> GetTokenAsync(CancellationToken ct)
    {
        await _gate.WaitAsync(ct);
        try
        {
            if (!_loaded)
            {
                _token = await _store.LoadAsync(ct);
                _loaded = true;
            }
            if (!string.IsNullOrWhiteSpace(_token)) return _token;
            return string.IsNullOrWhiteSpace(_config.BearerToken) ? null : _config.BearerToken;
        }
        finally { _gate.Release(); }
    }

    internal async Task SetAsync(string token, CancellationToken ct)
    {
        await _gate.WaitAsync(ct);
        try
        {
            _token = token;
            _loaded = true;
            await _store.SaveAsync(token, ct);
        }
        finally { _gate.Release(); }
    }

    /// <summary>Forgets the held token (and its stored copy), so a rejected token is never presented again.</summary>
    internal async Task ClearAsync(CancellationToken ct)
    {
        await _gate.WaitAsync(ct);
        try
        {
            _token = null;
            _loaded = true;
            await _store.ClearAsync(ct);
        }
        finally { _gate.Release(); }
    }
}

/// <summary>
/// Adds <c>Authorization: Bearer</c> with the session's token to every request. It is handed straight
/// to <c>new HttpClient(...)</c>, so it brings its own inner handler. A 401 is passed back as it is:
/// the callers decide what it means.
/// </summary>
internal sealed class RemoteAuthorizationHandler : DelegatingHandler
{
    private readonly RemoteAuthorizationSession _session;

    public RemoteAuthorizationHandler(RemoteAuthorizationSession session)
        : base(new HttpClientHandler())
    {
        _session = session;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var token = await _session.GetTokenAsync(cancellationToken);
        if (token is not null)
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return await base.SendAsync(request, cancellationToken);
    }
}
