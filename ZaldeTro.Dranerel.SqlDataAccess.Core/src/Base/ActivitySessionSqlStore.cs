/*
 * Reads and writes activity sessions in the session_data table, where session_status 0 marks an
 * open session and 1 a closed one. Each write takes the caller's connection and transaction, so it
 * commits or rolls back with the caller's other work; the reads can run outside a transaction. The
 * open/close/reopen methods let the database supply start and end times, while the replay methods
 * write a session's values as given. Updates, deletes and reopens return the affected row's
 * company_id, or null when no row has that id, so callers can tell a miss from a hit. Every read
 * goes through SelectSql and Map, which depend on the same column order.
 */
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Base
{
    public sealed class ActivitySessionSqlStore
    {
        /// <summary>
        /// Map reads these columns by position, so reordering them requires changing Map's indexes
        /// to match.
        /// </summary>
        private const string SelectSql = """
            select id, locationid, userid, starttime, endtime, session_status, device
            from session_data
            """;

        public async Task<ActivitySessionDTO?> FindOpenAsync(int userId, int locationId, SqlConnection c,
            SqlTransaction? t = null)
        {
            await using var q = c.CreateCommand();
            q.Transaction = t;
            q.Parameters.AddWithValue("@userid", userId);
            q.Parameters.AddWithValue("@locationid", locationId);
            // Status 0 means open; with no order by, if several open rows match, whichever the
            // reader returns first is used.
            q.CommandText = SelectSql + " where userid = @userid and locationid = @locationid and session_status = 0";
            await using var r = await q.ExecuteReaderAsync();
            return await r.ReadAsync() ? Map(r) : null;
        }

        public async Task InsertOpenAsync(ActivitySessionDTO session, int companyId, string? deviceName,
            SqlConnection c, SqlTransaction t)
        {
            ArgumentNullException.ThrowIfNull(session);
            await using var q = c.CreateCommand();
            q.Transaction = t;
            q.Parameters.AddWithValue("@company_id", companyId);
            q.Parameters.AddWithValue("@userid", session.HostUserId);
            q.Parameters.AddWithValue("@locationid", session.LocationId);
            q.Parameters.AddWithValue("@device", (object?)deviceName ?? DBNull.Value);
            // starttime is not supplied, so its value comes from the table and is read back
            // through the output clause.
            q.CommandText = """
                insert into session_data (locationid, userid, device, company_id)
                output inserted.id, inserted.starttime
                values (@locationid, @userid, @device, @company_id)
                """;
            await using var r = await q.ExecuteReaderAsync();
            // A missing output row is an error rather than a null, because the caller's session
            // would otherwise keep an unset ID.
            if (!await r.ReadAsync()) throw new InvalidOperationException("Activity session insert returned no ID.");
            session.ID = r.GetInt32(0);
            session.StartTime = r.GetDateTime(1);
            session.Status = 0;
            // The passed session is updated in place to match the new row, so callers can use it
            // as the open session after the transaction commits.
            session.HostDevice = deviceName;
        }

        public async Task InsertReplayAsync(ActivitySessionDTO session, int companyId, SqlConnection c, SqlTransaction t)
        {
            ArgumentNullException.ThrowIfNull(session);
            await using var q = c.CreateCommand();
            q.Transaction = t;
            AddReplayParameters(q, session, companyId);
            // Unlike InsertOpenAsync, the times and status come from the session itself; only the
            // id and the stored start time are written back.
            q.CommandText = """
                insert into session_data (company_id, locationid, userid, device, starttime, endtime, session_status)
                output inserted.id, inserted.starttime
                values (@company_id, @locationid, @userid, @device, @starttime, @endtime, @status)
                """;
            await using var r = await q.ExecuteReaderAsync();
            if (!await r.ReadAsync()) throw new InvalidOperationException("Activity session replay insert returned no ID.");
            session.ID = r.GetInt32(0);
            session.StartTime = r.GetDateTime(1);
        }

        public async Task<int?> UpdateReplayAsync(ActivitySessionDTO session, SqlConnection c, SqlTransaction t)
        {
            ArgumentNullException.ThrowIfNull(session);
            await using var q = c.CreateCommand();
            q.Transaction = t;
            // No company id is passed, so @company_id is never added and the row keeps its
            // existing company.
            AddReplayParameters(q, session);
            q.Parameters.AddWithValue("@id", session.ID);
            q.CommandText = """
                update session_data set
                    locationid = @locationid,
                    userid = @userid,
                    device = @device,
                    starttime = @starttime,
                    endtime = @endtime,
                    session_status = @status
                output inserted.company_id
                where id = @id
                """;
            object? result = await q.ExecuteScalarAsync();
            // The output clause produces a row only when the id exists, so a null result means
            // nothing was updated.
            return result is null or DBNull ? null : Convert.ToInt32(result);
        }

        public async Task<int?> DeleteReplayAsync(int sessionId, SqlConnection c, SqlTransaction t)
        {
            await using var q = c.CreateCommand();
            q.Transaction = t;
            q.Parameters.AddWithValue("@id", sessionId);
            // The deleted row's company_id is returned, so callers know which company was affected
            // after the row is gone.
            q.CommandText = "delete from session_data output deleted.company_id where id = @id";
            object? result = await q.ExecuteScalarAsync();
            return result is null or DBNull ? null : Convert.ToInt32(result);
        }

        public async Task<SessionTransitionResult?> CloseAsync(int sessionId, SqlConnection c, SqlTransaction t)
        {
            await using var q = c.CreateCommand();
            q.Transaction = t;
            q.Parameters.AddWithValue("@id", sessionId);
            // The end time comes from the database server's clock, not the caller's, and is
            // returned so the caller can show or store it.
            q.CommandText = """
                update session_data
                set endtime = getdate(), session_status = 1
                output inserted.company_id, inserted.endtime
                where id = @id
                """;
            await using var r = await q.ExecuteReaderAsync();
            // No row means no session with that id; the caller gets null instead of an exception.
            if (!await r.ReadAsync()) return null;
            return new SessionTransitionResult(r.GetInt32(0), r.GetDateTime(1));
        }

        public async Task<int?> ReopenAsync(int sessionId, SqlConnection c, SqlTransaction t)
        {
            await using var q = c.CreateCommand();
            q.Transaction = t;
            q.Parameters.AddWithValue("@id", sessionId);
            // Reopening clears the end time, so the row again matches FindOpenAsync's status 0
            // filter.
            q.CommandText = """
                update session_data
                set endtime = null, session_status = 0
                output inserted.company_id
                where id = @id
                """;
            object? result = await q.ExecuteScalarAsync();
            return result is null or DBNull ? null : Convert.ToInt32(result);
        }

        public async Task<ActivitySessionDTO?> RetrieveAsync(int sessionId, SqlConnection c)
        {
            await using var q = c.CreateCommand();
            q.Parameters.AddWithValue("@id", sessionId);
            q.CommandText = SelectSql + " where id = @id";
            await using var r = await q.ExecuteReaderAsync();
            return await r.ReadAsync() ? Map(r) : null;
        }

        public async Task<IReadOnlyList<ActivitySessionDTO>> GetManyAsync(int companyId, int? status, SqlConnection c)
        {
            // A null status returns every session for the company; either way the newest start
            // time comes first.
            await using var q = c.CreateCommand();
            q.Parameters.AddWithValue("@company_id", companyId);
            if (status is not null) q.Parameters.AddWithValue("@status", status.Value);
            q.CommandText = status is null
                ? SelectSql + " where company_id = @company_id order by starttime desc"
                : SelectSql + " where company_id = @company_id and session_status = @status order by starttime desc";
            await using var r = await q.ExecuteReaderAsync();
            var list = new List<ActivitySessionDTO>();
            while (await r.ReadAsync()) list.Add(Map(r));
            return list;
        }

        /// <summary>
        /// companyId is optional because only the replay insert sets the company; the update leaves
        /// it unchanged.
        /// </summary>
        private static void AddReplayParameters(SqlCommand q, ActivitySessionDTO s, int? companyId = null)
        {
            if (companyId is not null) q.Parameters.AddWithValue("@company_id", companyId.Value);
            q.Parameters.AddWithValue("@locationid", s.LocationId);
            q.Parameters.AddWithValue("@userid", s.HostUserId);
            q.Parameters.AddWithValue("@device", (object?)s.HostDevice ?? DBNull.Value);
            q.Parameters.AddWithValue("@starttime", s.StartTime);
            // An open session stores no end time: with Status 0, @endtime is DBNull even if
            // EndTime holds a value, while Status 1 with EndTime 17:30 stores 17:30.
            q.Parameters.AddWithValue("@endtime", s.Status == 0 ? DBNull.Value : s.EndTime);
            q.Parameters.AddWithValue("@status", s.Status);
        }

        /// <summary>
        /// Null columns become defaults: a missing end time becomes DateTime.MinValue and a missing
        /// device becomes an empty string.
        /// </summary>
        private static ActivitySessionDTO Map(SqlDataReader r) => new()
        {
            ID = r.GetInt32(0), LocationId = r.GetInt32(1), HostUserId = r.GetInt32(2),
            StartTime = r.GetDateTime(3), EndTime = r[4] is DBNull ? DateTime.MinValue : r.GetDateTime(4),
            Status = r.GetInt32(5), HostDevice = r[6] is DBNull ? string.Empty : r.GetString(6)
        };
    }
}
