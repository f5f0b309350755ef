using System.Diagnostics;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.dto.Sync;
using Microsoft.Data.SqlClient;
using MelveRo.Sync;
using MelveRo.Sync.Feed;

namespace MelveRo.NonUI_Classes;

/// <summary>
/// Orchestrates the offline device's first-launch bootstrap: authenticates against the
/// central server, holds the returned token, and seeds the local database with the
/// server's reference data.
/// </summary>
internal class BootstrapCoordinator
{
    private readonly SyncFeedHttpClient _feedClient;
    private readonly SyncApiConfig _config;
    private readonly CompanyInfoRepository _companyInfoRepository;
    private readonly FensatixSettingsRepository _fensatixSettingsRepository;
    private readonly SyncFeedApplicator _feedApplicator;
    private readonly ISqlConnectionFactory _connectionFactory;
    private readonly SyncFeedInboxStore _inboxStore;
    private readonly SyncFeedWorkerOptions _feedWorkerOptions;
    private readonly IEntityMappingStore _entityMap;
    private readonly SqlBootstrapRepository _sqlBootstrapRepository;
    private readonly RemoteAuthorizationSession _authorizationSession;

    public BootstrapCoordinator(
        SyncFeedHttpClient feedClient,
        SyncApiConfig config,
        CompanyInfoRepository companyInfoRepository,
        FensatixSettingsRepository fensatixSettingsRepository,
        SyncInboxCursorStore cursorStore,
        SyncFeedApplicator applicator,
        ISqlConnectionFactory connectionFactory,
        SyncFeedInboxStore inboxStore,
        SyncFeedWorkerOptions feedWorkerOptions,
        IEntityMappingStore entityMap,
        SqlBootstrapRepository sqlBootstrapRepository,
        RemoteAuthorizationSession authorizationSession)
    {
        _feedClient = feedClient;
        _config = config;
        _companyInfoRepository = companyInfoRepository;
        _fensatixSettingsRepository = fensatixSettingsRepository;
        _feedApplicator = applicator;
        _connectionFactory = connectionFactory;
        _inboxStore = inboxStore;
        _feedWorkerOptions = feedWorkerOptions;
        _entityMap = entityMap;
        _sqlBootstrapRepository = sqlBootstrapRepository;
        _authorizationSession = authorizationSession;
    }

    /// <summary>
    /// Validates a signed-in server account for administrative sync configuration without
    /// creating or saving a store-enabled local <c>ApplicationUser</c>.
    /// </summary>
    public async Task<FensatixResponse> ConfigureSyncTokenAsync(
        string username,
        string passcode,
        int? selectedRemoteLocationId,
        CancellationToken ct)
    {
        var login = await _feedClient.TryBootstrapLoginAsync(
            username,
            passcode,
            selectedRemoteLocationId,
            _config.SourceClientId,
            ct);
        // Only an unsuccessful login call returns Failure here.
        if (!login.IsSuccessful) return FensatixResponse.Failure;
        if (!login.Data.IsAuthenticated)
        {
            return login.Data.RequiresLocationSelection
                ? FensatixResponse.Success
                : FensatixResponse.Failure;
        }

        // The token is intentionally not persisted here.
        return FensatixResponse.Success;
    }

    /// <summary>
    /// Validates credentials and materializes every bootstrap feed item inside its own
    /// transaction, then promotes the local security principal.
    /// </summary>
    /// <returns>The login response on success; the unsuccessful or location-selection response otherwise.</returns>
    public async Task<FensatixResponse<BootstrapLoginResponse>> BootstrapAsync(string username, string passcode, int? selectedRemoteLocationId, string sourceSystem, CancellationToken ct)
    {
        var output = await _feedClient.TryBootstrapLoginAsync(
            username,
            passcode,
            selectedRemoteLocationId,
            _config.SourceClientId,
            ct);
        // An unsuccessful login is handed back unchanged before anything local is written.
        if (!output.IsSuccessful) return output;
        // A location-selection reply also returns before any writes, so the caller can ask for a
        // location and call again with selectedRemoteLocationId.
        if (!output.Data.IsAuthenticated && output.Data.RequiresLocationSelection) return output;

        // The token is checked before any local write, so a missing token leaves the local
        // database untouched.
        if (string.IsNullOrWhiteSpace(output.Data.Token))
        {
            throw new InvalidOperationException("Bootstrap authentication succeeded without returning an authorization token.");
        }

        // Hold the authorization token in the session so every protected access below
        // presents this account's token.
        await _authorizationSession.SetAsync(output.Data.Token, ct);

        // Materialize the trading identity and the operational settings.
        await _companyInfoRepository.SaveAsync(output.Data.Company, output.Data.User.CompanyId);
        // Both saves run outside the per-item feed transactions, so they stay written if a later
        // step throws.
        await _fensatixSettingsRepository.SaveAsync(output.Data.Settings, output.Data.User.CompanyId);

        // Each feed item commits on its own, so items applied before a failing one stay committed.
        await ApplyFeedAsync(output, sourceSystem, ct);

        // Promote the embedded principal only after its server-mapped records exist.
        int userLocalId = await _entityMap.GetLocalIdAsync("applicationuser", output.Data.User.ID.ToString(), ct)
                          ?? throw new InvalidOperationException($"Bootstrap feed did not map remote user {output.Data.User.ID}; cannot promote the security principal.");

        var locationLocalId = await _entityMap.GetLocalIdAsync("businesslocation", output.Data.SelectedRemoteLocationId?.ToString() ?? string.Empty, ct)
                              ?? throw new InvalidOperationException($"Bootstrap feed did not map remote business location {output.Data.SelectedRemoteLocationId}.");
        var authorizationLocationIds = new List<int> { locationLocalId };

        var repository = App.Get<ApplicationUserRepository>();
        // The whole user, as the feed stored it: the role change below is queued with it for the other tills.
        var localUserDto = await repository.RetrieveAsync(userLocalId);
        // The passcode used for the server login also becomes the local principal's passcode.
        var principalResult = await repository.MakeSecurityPrincipal(localUserDto, passcode, authorizationLocationIds);
        if (!principalResult.Status) throw new InvalidOperationException("Bootstrap failed to promote the local security principal: " + principalResult.Response);

        // The bootstrap user is given only the "Super" role.
        var roleResult = await repository.ChangeRolesAsync(localUserDto, new[] { "Super" });
        if (!roleResult.Status) throw new InvalidOperationException("Bootstrap failed to assign roles to the local user: " + roleResult.Response);

        // The built-in rows (0004_seed.sql) were made by person 1, who is no user and never mapped:
        // they become the bootstrap user's, so they and what refers to them can be pushed.
        await using (var connection = _connectionFactory.Create())
        {
            await connection.OpenAsync(ct);
            await using var command = new SqlCommand("update person set userass=@user where userass=1; update supplier set userass=@user where userass=1; "
                + "update expenseitems set userass=@user where userass=1; update cashacct set userass=@user where userass=1", connection);
            command.Parameters.AddWithValue("@user", userLocalId);
            await command.ExecuteNonQueryAsync(ct);
        }

        // Queue the till's own data from before sync for upload (SyncUploadBackfiller); what the
        // feed just applied is mapped and skipped. A failure leaves the bootstrap to run again.
        await SyncUploadBackfiller.RunAsync(output.Data.User.CompanyId, ct: ct);

        // Record the terminal bootstrap status; a failed write aborts the bootstrap.
        var decision = await _sqlBootstrapRepository.SetBootstrapStatus(LocalBootstrapStatus.Normal);
        if (!decision.Status) throw new InvalidOperationException("Bootstrap completed but the bootstrap status could not be persisted.");

        return output;
    }

    /// <summary>
    /// Applies the login's embedded feed item by item, each on its own connection and transaction,
    /// and stops at the first failure.
    /// </summary>
    public async Task ApplyFeedAsync(FensatixResponse<BootstrapLoginResponse> output, string sourceSystem, CancellationToken ct)
    {
        var page = output.Data.SyncFeed;
        long cursor = output.Data.FeedCursor;
        Trace.TraceInformation("[SyncFeedWorker] Fetched {0} item(s) (cursor={1}→{2}), {3} external.",
            page.Items.Count, cursor, page.NextCursor, page.Items.Count);

        // Items run in ascending QueueId order, so the saved cursor never moves backwards.
        foreach (var item in page.Items.OrderBy(static x => x.QueueId))
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync(ct);
            await using var transaction = connection.BeginTransaction();
            SyncFeedInboxDecision? decision = null;
            var finished = false;
            try
            {
                // The inbox claim joins the item's transaction, so it is undone if the apply
                // fails.
                decision = await _inboxStore.TryBeginAsync(connection, transaction, sourceSystem, item, ct);
                if (decision == SyncFeedInboxDecision.Apply)
                {
                    var touchedEntity = await _feedApplicator.ApplyOneAsync(item, output.Data.User.CompanyId, new SyncFeedApplyContext(connection, transaction, SyncFeedApplyContext.IsServerBackfillSource(item.SourceSystem)), ct);
                    await SyncFeedInboxStore.MarkAppliedAsync(connection, transaction, sourceSystem, item.EventId, ct);
                    // The apply, the applied mark and the cursor commit together, so either all
                    // three persist or none do.
                    await SyncInboxCursorStore.SaveAsync(connection, transaction, sourceSystem, item.QueueId, ct);
                    await transaction.CommitAsync(ct);
                    finished = true;
                    // The cache is refreshed only after the commit, so it never reflects
                    // uncommitted rows.
                    if (touchedEntity != null)
                    {
                        await SyncFeedApplicator.RefreshCacheAsync(touchedEntity, output.Data.User.CompanyId);
                    }
                }
                else if (decision == SyncFeedInboxDecision.AlreadyApplied)
                {
                    // Already-applied items only advance the cursor, which lets a rerun pass them.
                    await SyncInboxCursorStore.SaveAsync(connection, transaction, sourceSystem, item.QueueId, ct);
                    await transaction.CommitAsync(ct);
                    finished = true;
                }
                else
                {
                    // Any other decision halts the whole bootstrap rather than skipping the item.
                    await transaction.RollbackAsync(ct);
                    finished = true;
                    throw new InvalidOperationException($"Bootstrap feed event {item.EventId} is {decision}; bootstrap cannot continue.");
                }
            }
            catch (Exception ex)
            {
                // CancellationToken.None lets the rollback still run when ct caused the failure.
                if (!finished) await transaction.RollbackAsync(CancellationToken.None);
                // A failure is recorded only for an item that reached Apply and was not committed. RecordFailureAsync
                // takes no connection, so the rolled-back transaction does not undo it.
                if (decision == SyncFeedInboxDecision.Apply && !finished)
                {
                    await _inboxStore.RecordFailureAsync(
                        sourceSystem,
                        item,
                        ex.ToString(),
                        _feedWorkerOptions.MaxAttempts,
                        _feedWorkerOptions.RetryDelay,
                        ct);
                }
                // Rethrowing keeps the stack trace, and the remaining items are not attempted.
                throw;
            }
        }
    }
}
