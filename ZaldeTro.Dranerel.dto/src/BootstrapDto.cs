/*
 * Defines a login exchange that also delivers startup data. The request record carries credentials
 * plus optional location and client ids, and the response joins the authentication result to user,
 * company, settings, allowed locations and a sync feed page.
 */
using System.Collections.Generic;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Sync;

namespace ZaldeTro.Dranerel.dto;

public sealed record BootstrapLoginRequest(
    string Username,
    string Password,
    int? SelectedRemoteLocationId,
    string? ClientId
);

public sealed class BootstrapLoginResponse
{
    public bool IsAuthenticated { get; init; }
    /// <summary>
    /// The init-only defaults keep Message, Token and AllowedLocations non-null when a response
    /// leaves them out.
    /// </summary>
    public string Message { get; init; } = "";
    public string Token { get; init; } = "";
    public bool RequiresLocationSelection { get; init; }
    public ApplicationUserDTO? User { get; init; }
    public CompanyInfoDTO? Company { get; init; }
    public FensatixSettingsDto? Settings { get; init; }
    public IReadOnlyList<BusinessLocationDTO> AllowedLocations { get; init; } = System.Array.Empty<BusinessLocationDTO>();
    public int? SelectedRemoteLocationId { get; init; }
    public SyncFeedPage? SyncFeed { get; init; }
    public long FeedCursor { get; init; }
    public int SnapshotVersion { get; init; }
}
