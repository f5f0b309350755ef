namespace MelveRo.Sync;

/// <summary>
/// Where the central sync API is and who this till is to it; read from the <c>SyncApi</c> section of
/// appsettings.json by Program.ReadConfig and registered as one shared instance.
/// </summary>
internal sealed class SyncApiConfig
{
    /// <summary>Absolute URL of the central API, e.g. <c>http://127.0.0.1:5080</c>.</summary>
    public string BaseUrl { get; set; } = string.Empty;

    /// <summary>Configured token; RemoteAuthorizationSession presents it while it holds no token of its own.</summary>
    public string BearerToken { get; set; } = string.Empty;

    /// <summary>This installation's device id (DeviceIdentityProvider); pushes carry it and the feed echoes it back.</summary>
    public string SourceClientId { get; set; } = string.Empty;

    /// <summary>True when the device id could not be persisted and was derived for this run only.</summary>
    public bool SourceClientIdIsEphemeral { get; set; }
}
