/*
 * Keeps activity sessions for a user at a business location in SQL, writing each create, close or
 * reopen together with an outbox entry in one transaction so the row change and the entry commit
 * or roll back together. Methods without connection parameters open their own connection per call;
 * the replay methods instead join a connection and transaction supplied by the caller, and the
 * IRepository save, update and delete wrap them through RunInTransactionAsync. Status 0 marks an
 * open session and 1 a closed one, matching the list filters and the close and reopen steps.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Application;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Base;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Base;

public sealed class ActivitySessionRepository : IActivitySessionRepository, DataAccess.Abstractions.IRepository<ActivitySessionDTO>
{
    /// <summary>
    /// Used to create a fresh connection for every operation; no connection is kept open between
    /// calls.
    /// </summary>
    private ISqlConnectionFactory _connectionFactory;
    private readonly ActivitySessionSqlStore _store;
    public ActivitySessionRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new ActivitySessionSqlStore();
    }

    /// <summary>
    /// Returns the open session for this user and location if one exists, otherwise inserts a new
    /// one; lookup, insert and outbox entry share one transaction, so a failure in any of them
    /// rolls back all three.
    /// </summary>
    public async Task<ActivitySessionDTO> InitializeAsync(ApplicationUserDTO user, BusinessLocationDTO location, int companyId, string? deviceName = null)
    {
        // Inactive user or location is rejected before any connection is opened.
        if (user.IsInactive) throw new InvalidOperationException("User is Inactive");
        if (location.IsInactive) throw new InvalidOperationException("Location is Inactive");
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        await using SqlTransaction transaction = c.BeginTransaction();
        try
        {
            ActivitySessionDTO? existing = await _store.FindOpenAsync(user.ID, location.ID, c, transaction);
            if (existing is not null)
            {
                // The found path commits an otherwise empty transaction to end it cleanly and
                // writes no outbox entry, since nothing changed.
                await transaction.CommitAsync();
                return existing;
            }

            ActivitySessionDTO session = new() { HostUserId = user.ID, LocationId = location.ID };
            // A null, empty or whitespace device name falls back to the machine name, so "  " is
            // stored as Environment.MachineName.
            await _store.InsertOpenAsync(session, companyId, string.IsNullOrWhiteSpace(deviceName) ? Environment.MachineName : deviceName, c, transaction);
            await OutboxSync.EnqueueCreateAsync("activitysession", session.ID, session.ID, session, c, transaction);
            await transaction.CommitAsync();
            return session;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Despite the name, this can create a session: with no open one it inserts a new row through
    /// InitializeAsync.
    /// </summary>
    public Task<ActivitySessionDTO> GetCurrentSessionAsync(ApplicationUserDTO user, BusinessLocationDTO location, int companyId)
        => InitializeAsync(user, location, companyId, Environment.MachineName);

    /// <summary>
    /// The replay methods only touch the row inside the caller's transaction; they neither commit
    /// nor enqueue outbox entries.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(ActivitySessionDTO session, int companyId, SqlConnection c, SqlTransaction t)
    {
        await _store.InsertReplayAsync(session, companyId, c, t);
        return FensatixResponse.Success;
    }

    public async Task<FensatixResponse> UpdateReplayAsync(ActivitySessionDTO session, SqlConnection c, SqlTransaction t)
    {
        int? rows = await _store.UpdateReplayAsync(session, c, t);
        // Only a null result counts as failure, so a returned count of zero still reports success.
        return rows is null ? new FensatixResponse(false, "Activity session was not updated.") : FensatixResponse.Success;
    }

    public async Task<FensatixResponse> DeleteReplayAsync(int sessionId, SqlConnection c, SqlTransaction t)
    {
        int? rows = await _store.DeleteReplayAsync(sessionId, c, t);
        return rows is null ? new FensatixResponse(false, "Activity session was not deleted.") : FensatixResponse.Success;
    }

    public async Task<bool> CloseAsync(ActivitySessionDTO session)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();

        await using SqlTransaction t = c.BeginTransaction();
        try
        {
            // A null transition means the store did not close the session; the transaction is
            // rolled back and false returned.
            SessionTransitionResult? transition = await _store.CloseAsync(session.ID, c, t);
            if (transition is null)
            {
                await t.RollbackAsync();
                return false;
            }

            // The caller's DTO is updated in place before enqueueing so the outbox payload carries
            // status 1 and the end time the store recorded.
            session.Status = 1;
            session.EndTime = transition.EndTime;
            await OutboxSync.EnqueueUpdateAsync("activitysession", session.ID, session.ID, session, c, t);
            await t.CommitAsync();
            return true;
        }
        catch
        {
            await t.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> ReOpenAsync(int sessionId)
    {
        // A zero ID is rejected before any database access.
        if (sessionId == 0) throw new InvalidOperationException("Invalid Session ID");
        // The snapshot is read on its own connection before the transaction starts; if it is null
        // the reopen still runs but no outbox entry is written.
        ActivitySessionDTO? reopened = await RetrieveAsync(sessionId);
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        await using SqlTransaction transaction = c.BeginTransaction();
        try
        {
            int? rows = await _store.ReopenAsync(sessionId, c, transaction);
            if (rows is null)
            {
                await transaction.RollbackAsync();
                return new FensatixResponse(false, "Failure; session was not reopened.");
            }

            if (reopened is not null)
            {
                // Only the status is reset on the snapshot; other fields, such as the end time, go
                // to the outbox as they were read.
                reopened.Status = 0;
                await OutboxSync.EnqueueUpdateAsync("activitysession", sessionId, sessionId, reopened, c, transaction);
            }

            await transaction.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<ActivitySessionDTO?> RetrieveAsync(int sessionId)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        // A single read, so no transaction is opened.
        return await _store.RetrieveAsync(sessionId, c);
    }

    public async Task<IReadOnlyList<ActivitySessionDTO>> GetAllSessionsAsync(int companyId)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        // A null status filter returns every session for the company; the open and closed lists
        // pass 0 and 1.
        return await _store.GetManyAsync(companyId, null, c);
    }

    public async Task<IReadOnlyList<ActivitySessionDTO>> GetOpenSessionsAsync(int companyId)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetManyAsync(companyId, 0, c);
    }

    public async Task<IReadOnlyList<ActivitySessionDTO>> GetClosedSessionsAsync(int companyId)
    {
        await using SqlConnection c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetManyAsync(companyId, 1, c);
    }

    /// <summary>
    /// The explicit interface members forward to the public methods, only widening the result to a
    /// nullable type.
    /// </summary>
    async Task<ActivitySessionDTO?> IActivitySessionRepository.InitializeAsync(ApplicationUserDTO user, BusinessLocationDTO location, int companyId, string deviceName)
        => await InitializeAsync(user, location, companyId, deviceName);

    async Task<ActivitySessionDTO?> IActivitySessionRepository.GetCurrentSessionAsync(ApplicationUserDTO user, BusinessLocationDTO location, int companyId)
        => await GetCurrentSessionAsync(user, location, companyId);

    async Task<IReadOnlyList<ActivitySessionDTO>> IActivitySessionRepository.GetAllSessionsAsync(int companyId)
        => await GetAllSessionsAsync(companyId);

    async Task<IReadOnlyList<ActivitySessionDTO>> IActivitySessionRepository.GetOpenSessionsAsync(int companyId)
        => await GetOpenSessionsAsync(companyId);

    async Task<IReadOnlyList<ActivitySessionDTO>> IActivitySessionRepository.GetClosedSessionsAsync(int companyId)
        => await GetClosedSessionsAsync(companyId);

    /// <summary>
    /// Each IRepository write runs its replay method inside a transaction of its own via
    /// RunInTransactionAsync.
    /// </summary>
    Task<FensatixResponse> DataAccess.Abstractions.IRepository<ActivitySessionDTO>.SaveAsync(ActivitySessionDTO session, int companyId)
        => RunInTransactionAsync((c, t) => SaveReplayAsync(session, companyId, c, t));

    Task<FensatixResponse> DataAccess.Abstractions.IRepository<ActivitySessionDTO>.UpdateAsync(ActivitySessionDTO session)
        => RunInTransactionAsync((c, t) => UpdateReplayAsync(session, c, t));

    Task<FensatixResponse> DataAccess.Abstractions.IRepository<ActivitySessionDTO>.DeleteAsync(int id)
        => RunInTransactionAsync((c, t) => DeleteReplayAsync(id, c, t));

    /// <summary>
    /// Commits only when the operation's response has Status true; a false response rolls back and
    /// is still returned, and an exception rolls back and is rethrown. For example, an update whose
    /// store call returns null yields the "not updated" response with nothing committed.
    /// </summary>
    private async Task<FensatixResponse> RunInTransactionAsync(Func<SqlConnection, SqlTransaction, Task<FensatixResponse>> operation)
    {
        await using SqlConnection connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using SqlTransaction transaction = connection.BeginTransaction();
        try
        {
            FensatixResponse response = await operation(connection, transaction);
            if (response.Status)
                await transaction.CommitAsync();
            else
                await transaction.RollbackAsync();
            return response;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }
}
