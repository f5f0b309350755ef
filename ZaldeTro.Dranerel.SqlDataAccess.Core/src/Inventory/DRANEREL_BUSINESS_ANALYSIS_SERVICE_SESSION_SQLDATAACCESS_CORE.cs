using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Inventory
{
    /// <summary>
    /// Reads and writes the service table. Every write runs in the caller's transaction, and most
    /// writes report the owning company id so the caller knows which company was affected.
    /// </summary>
    public sealed class ServiceSqlStore
    {
        private const string SelectServiceSql = """
            select a.id, serv_name, cost, price, unitOfSale, expdate, barcode, [description],
                   groupname, business_location, a.isinactive, a.created, a.userass, usagecount,
                   lastused, concat(b.firstname, ' ', b.othernames) created_by, vatable, vatrate
            from [service] a
            inner join person b on a.userass = b.id
            """;

        public async Task InsertAsync(ServiceDTO service, int companyId, bool preserveReplayState,
            SqlConnection connection, SqlTransaction transaction)
        {
            // The name is checked before any command is built, so a blank name never reaches the
            // database.
            ArgumentNullException.ThrowIfNull(service);
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(transaction);
            if (string.IsNullOrWhiteSpace(service.Name)) throw new ArgumentException("Invalid Name!", nameof(service));

            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            AddWriteParameters(command, service);
            command.Parameters.AddWithValue("@company_id", companyId);

            if (preserveReplayState)
            {
                command.Parameters.AddWithValue("@usage_count", service.UsageIndex);
                command.Parameters.AddWithValue("@last_used", service.LastUsed);
                command.Parameters.AddWithValue("@created", service.Created);
                // A replay copies the usage count, last-used and created values as given, so a
                // replayed row matches its source rather than restarting at zero.
                command.CommandText = """
                    insert into [service]
                        (company_id, serv_name, cost, price, unitOfSale, expdate, barcode, [description],
                         groupname, business_location, isinactive, userass, usagecount, lastused, created,
                         vatable, vatrate)
                    output inserted.id, inserted.created
                    values
                        (@company_id, @name, @cost, @price, @unit_of_sale, @expiry, @barcode, @description,
                         @group, @location, @inactive, @userass, @usage_count, @last_used, @created,
                         @vatable, @vatrate)
                    """;
            }
            else
            {
                // The usage count starts at 0. lastused and created are not supplied, so the
                // database fills them, and created is read back through the output clause.
                command.CommandText = """
                    insert into [service]
                        (company_id, serv_name, cost, price, unitOfSale, expdate, barcode, [description],
                         groupname, business_location, isinactive, userass, usagecount, vatable, vatrate)
                    output inserted.id, inserted.created
                    values
                        (@company_id, @name, @cost, @price, @unit_of_sale, @expiry, @barcode, @description,
                         @group, @location, @inactive, @userass, 0, @vatable, @vatrate)
                    """;
            }

            // The reader yields the new id and the creation time from the database. These are
            // written back onto the DTO the caller passed in.
            await using var reader = await command.ExecuteReaderAsync();
            if (!await reader.ReadAsync())
                throw new InvalidOperationException("The service insert did not return an ID and creation timestamp.");
            service.ID = reader.GetInt32(0);
            service.Created = reader.GetDateTime(1);
        }

        public async Task<int?> UpdateAsync(ServiceDTO service, bool preserveReplayState, SqlConnection connection,
            SqlTransaction transaction)
        {
            ArgumentNullException.ThrowIfNull(service);
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(transaction);
            // Id 0 is rejected because it cannot refer to a stored row.
            if (service.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(service));

            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            AddWriteParameters(command, service);
            command.Parameters.AddWithValue("@id", service.ID);

            string replaySql = string.Empty;
            if (preserveReplayState)
            {
                command.Parameters.AddWithValue("@usage_count", service.UsageIndex);
                command.Parameters.AddWithValue("@last_used", service.LastUsed);
                command.Parameters.AddWithValue("@created", service.Created);
                // The creator, usage count, last-used and created values are overwritten only when
                // replaying. A normal edit keeps the stored values, even though @userass is always
                // bound.
                replaySql = ", userass=@userass, usagecount=@usage_count, lastused=@last_used, created=@created";
            }

            command.CommandText = $"""
                update [service] set
                    serv_name=@name, cost=@cost, price=@price, unitOfSale=@unit_of_sale,
                    expdate=@expiry, barcode=@barcode, [description]=@description, groupname=@group,
                    business_location=@location, isinactive=@inactive, vatable=@vatable, vatrate=@vatrate
                    {replaySql}
                output inserted.company_id
                where id=@id
                """;
            object? result = await command.ExecuteScalarAsync();
            return result is null or DBNull ? null : Convert.ToInt32(result);
        }

        public async Task<int?> DeleteAsync(int serviceId, SqlConnection connection, SqlTransaction transaction)
        {
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(transaction);
            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@id", serviceId);
            // Returns the deleted row's company id, or null when nothing was deleted.
            command.CommandText = "delete from [service] output deleted.company_id where id=@id";
            object? result = await command.ExecuteScalarAsync();
            return result is null or DBNull ? null : Convert.ToInt32(result);
        }

        public async Task<ServiceDTO?> RetrieveAsync(int serviceId, SqlConnection connection,
            SqlTransaction? transaction = null)
        {
            ArgumentNullException.ThrowIfNull(connection);
            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@id", serviceId);
            // The join to person drops any service whose creator has no person row, so such a
            // service reads as not found.
            command.CommandText = SelectServiceSql + " where a.id=@id";
            await using var reader = await command.ExecuteReaderAsync();
            return await reader.ReadAsync() ? ReadService(reader) : null;
        }

        public async Task<IReadOnlyList<ServiceDTO>> RefreshAsync(int companyId, SqlConnection connection,
            SqlTransaction? transaction = null)
        {
            ArgumentNullException.ThrowIfNull(connection);
            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@company_id", companyId);
            command.CommandText = SelectServiceSql + " where a.company_id=@company_id";
            var services = new List<ServiceDTO>();
            await using var reader = await command.ExecuteReaderAsync();
            while (await reader.ReadAsync()) services.Add(ReadService(reader));
            return services;
        }

        public async Task<bool> SetInactiveAsync(int serviceId, bool isInactive, SqlConnection connection,
            SqlTransaction transaction)
        {
            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@id", serviceId);
            command.Parameters.AddWithValue("@inactive", isInactive);
            command.CommandText = "update [service] set isinactive=@inactive where id=@id";
            // Returns true only when exactly one row changed. A missing id gives false.
            return await command.ExecuteNonQueryAsync() == 1;
        }

        public async Task<bool> ApplyUsageAsync(int serviceId, SqlConnection connection, SqlTransaction transaction)
        {
            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@id", serviceId);
            // The increment happens inside the statement, so concurrent calls each add one instead
            // of overwriting each other. lastused comes from the database clock.
            command.CommandText = "update [service] set usagecount=usagecount+1, lastused=getdate() where id=@id";
            return await command.ExecuteNonQueryAsync() == 1;
        }

        /// <summary>
        /// Optional text fields are sent as DBNull when they are null, because a null value cannot
        /// be bound as a parameter.
        /// </summary>
        private static void AddWriteParameters(SqlCommand command, ServiceDTO service)
        {
            command.Parameters.AddWithValue("@name", service.Name);
            command.Parameters.AddWithValue("@cost", service.UnitCost);
            command.Parameters.AddWithValue("@price", service.UnitPrice);
            command.Parameters.AddWithValue("@unit_of_sale", service.UnitOfSale);
            command.Parameters.AddWithValue("@expiry",
                service.ExpiryDate == DateTime.MinValue ? DBNull.Value : (object)service.ExpiryDate);
            command.Parameters.AddWithValue("@barcode", service.Barcode ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("@description", service.Description ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("@group", service.Group ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("@location", service.LocationId);
            command.Parameters.AddWithValue("@inactive", service.IsInactive);
            command.Parameters.AddWithValue("@userass", service.AssociatedUser);
            command.Parameters.AddWithValue("@vatable", service.Vatable);
            command.Parameters.AddWithValue("@vatrate", service.VatRate);
        }

        /// <summary>
        /// The column positions must match the select list in SelectServiceSql. Null barcode and
        /// description become null, a null group becomes an empty string, a null expiry becomes
        /// DateTime.MinValue, and null flags become false.
        /// </summary>
        private static ServiceDTO ReadService(SqlDataReader reader) => new(
            reader.GetString(1), reader.GetInt32(12), reader.GetInt32(9), reader.GetDecimal(3),
            reader.GetString(4), reader.IsDBNull(8) ? string.Empty : reader.GetString(8)) {
            ID = reader.GetInt32(0), UnitCost = reader.GetDecimal(2),
            ExpiryDate = reader.IsDBNull(5) ? DateTime.MinValue : reader.GetDateTime(5),
            Barcode = reader.IsDBNull(6) ? null : reader.GetString(6),
            Description = reader.IsDBNull(7) ? null : reader.GetString(7),
            IsInactive = !reader.IsDBNull(10) && reader.GetBoolean(10),
            Created = reader.GetDateTime(11), UsageIndex = reader.GetInt32(13), LastUsed = reader.GetDateTime(14),
            AssociatedUserName = reader.IsDBNull(15) ? string.Empty : reader.GetString(15),
            Vatable = !reader.IsDBNull(16) && reader.GetBoolean(16),
            VatRate = reader.IsDBNull(17) ? 0m : reader.GetDecimal(17)
        };
    }
}

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Base
{
    public sealed class ActivitySessionSqlStore
    {
        private const string SelectSql = """
            select id, locationid, userid, starttime, endtime, session_status, device
            from session_data
            """;

        public async Task<ActivitySessionDTO?> FindOpenAsync(int userId, int locationId, SqlConnection c,
            SqlTransaction? t = null)
        {
            // Status 0 marks an open session. Only the first matching row is returned if several
            // are open for the same user and location.
            await using var q = c.CreateCommand();
            q.Transaction = t;
            q.Parameters.AddWithValue("@userid", userId);
            q.Parameters.AddWithValue("@locationid", locationId);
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
            // Start time and status are not supplied, so the database fills them. Only starttime
            // is read back, and Status is set to 0 locally to match the open state.
            q.CommandText = """
                insert into session_data (locationid, userid, device, company_id)
                output inserted.id, inserted.starttime
                values (@locationid, @userid, @device, @company_id)
                """;
            await using var r = await q.ExecuteReaderAsync();
            if (!await r.ReadAsync()) throw new InvalidOperationException("Activity session insert returned no ID.");
            session.ID = r.GetInt32(0);
            session.StartTime = r.GetDateTime(1);
            // Open is 0, which FindOpenAsync and CloseAsync rely on.
            session.Status = 0;
            // Stored as given, so a null device stays null here. A later read through Map returns
            // an empty string instead.
            session.HostDevice = deviceName;
        }

        public async Task InsertReplayAsync(ActivitySessionDTO session, int companyId, SqlConnection c, SqlTransaction t)
        {
            ArgumentNullException.ThrowIfNull(session);
            await using var q = c.CreateCommand();
            q.Transaction = t;
            AddReplayParameters(q, session, companyId);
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
            // No company id is passed, so the update never changes the owning company. The company
            // is only read back through the output clause.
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
            return result is null or DBNull ? null : Convert.ToInt32(result);
        }

        public async Task<int?> DeleteReplayAsync(int sessionId, SqlConnection c, SqlTransaction t)
        {
            await using var q = c.CreateCommand();
            q.Transaction = t;
            q.Parameters.AddWithValue("@id", sessionId);
            // Returns the owning company of the deleted session, or null when the id did not
            // exist.
            q.CommandText = "delete from session_data output deleted.company_id where id = @id";
            object? result = await q.ExecuteScalarAsync();
            return result is null or DBNull ? null : Convert.ToInt32(result);
        }

        public async Task<SessionTransitionResult?> CloseAsync(int sessionId, SqlConnection c, SqlTransaction t)
        {
            await using var q = c.CreateCommand();
            // Sets endtime from the database clock and status 1, the closed state. Returns null
            // when no row has this id, so the caller can tell a missing session from a closed one.
            q.Transaction = t;
            q.Parameters.AddWithValue("@id", sessionId);
            q.CommandText = """
                update session_data
                set endtime = getdate(), session_status = 1
                output inserted.company_id, inserted.endtime
                where id = @id
                """;
            await using var r = await q.ExecuteReaderAsync();
            if (!await r.ReadAsync()) return null;
            return new SessionTransitionResult(r.GetInt32(0), r.GetDateTime(1));
        }

        public async Task<int?> ReopenAsync(int sessionId, SqlConnection c, SqlTransaction t)
        {
            await using var q = c.CreateCommand();
            q.Transaction = t;
            q.Parameters.AddWithValue("@id", sessionId);
            // Clears the end time together with resetting the status, keeping the rule that an
            // open session has a null end time.
            q.CommandText = """
                update session_data
                set endtime = null, session_status = 0
                output inserted.company_id
                where id = @id
                """;
            object? result = await q.ExecuteScalarAsync();
            return result is null or DBNull ? null : Convert.ToInt32(result);
        }

        /// <summary>
        /// No transaction can be attached. SqlClient refuses to run a command on a connection that
        /// has a pending local transaction, so this only works outside one.
        /// </summary>
        public async Task<ActivitySessionDTO?> RetrieveAsync(int sessionId, SqlConnection c)
        {
            await using var q = c.CreateCommand();
            q.Parameters.AddWithValue("@id", sessionId);
            q.CommandText = SelectSql + " where id = @id";
            await using var r = await q.ExecuteReaderAsync();
            return await r.ReadAsync() ? Map(r) : null;
        }

        /// <summary>
        /// A null status returns sessions in every state. Either way the list is ordered newest
        /// start first and no transaction is attached.
        /// </summary>
        public async Task<IReadOnlyList<ActivitySessionDTO>> GetManyAsync(int companyId, int? status, SqlConnection c)
        {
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
        /// The company id is bound only when inserting. Updates leave the stored company unchanged.
        /// </summary>
        private static void AddReplayParameters(SqlCommand q, ActivitySessionDTO s, int? companyId = null)
        {
            if (companyId is not null) q.Parameters.AddWithValue("@company_id", companyId.Value);
            q.Parameters.AddWithValue("@locationid", s.LocationId);
            q.Parameters.AddWithValue("@userid", s.HostUserId);
            q.Parameters.AddWithValue("@device", (object?)s.HostDevice ?? DBNull.Value);
            q.Parameters.AddWithValue("@starttime", s.StartTime);
            // An open session (status 0) always stores a null end time, whatever EndTime holds.
            // Map reads that null back as DateTime.MinValue.
            q.Parameters.AddWithValue("@endtime", s.Status == 0 ? DBNull.Value : s.EndTime);
            q.Parameters.AddWithValue("@status", s.Status);
        }

        /// <summary>
        /// Positions follow SelectSql. A null end time becomes DateTime.MinValue and a null device
        /// becomes an empty string.
        /// </summary>
        private static ActivitySessionDTO Map(SqlDataReader r) => new()
        {
            ID = r.GetInt32(0), LocationId = r.GetInt32(1), HostUserId = r.GetInt32(2),
            StartTime = r.GetDateTime(3), EndTime = r[4] is DBNull ? DateTime.MinValue : r.GetDateTime(4),
            Status = r.GetInt32(5), HostDevice = r[6] is DBNull ? string.Empty : r.GetString(6)
        };
    }
}
