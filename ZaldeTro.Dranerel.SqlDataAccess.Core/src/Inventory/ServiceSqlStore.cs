/*
 * Stores and loads service rows in SQL Server through commands built on a connection the caller
 * supplies. Writes also take the caller's transaction, so the caller decides when to commit or
 * roll back. Insert and update bind the same parameters through one helper. They can optionally
 * carry usage count, last-used and created values from the DTO. Both reads use one joined select
 * and one ordinal-based mapper, so the select's column order and the mapper's ordinals must change
 * together.
 */
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Inventory
{
    public sealed class ServiceSqlStore
    {
        /// <summary>
        /// Columns are read by position: 0 is id, 1 is serv_name, and so on through 15 (the joined
        /// creator name) and 17 (vatrate). The inner join means a service whose userass matches no
        /// person row is never returned by either read.
        /// </summary>
        private const string SelectServiceSql = """
            select a.id, serv_name, cost, price, unitOfSale, expdate, barcode, [description],
                   groupname, business_location, a.isinactive, a.created, a.userass, usagecount,
                   lastused, concat(b.firstname, ' ', b.othernames) created_by, vatable, vatrate
            from [service] a
            inner join person b on a.userass = b.id
            """;

        /// <summary>
        /// Writes a new row for the DTO, then sets the DTO's ID and Created in place from the row
        /// that was inserted.
        /// </summary>
        public async Task InsertAsync(ServiceDTO service, int companyId, bool preserveReplayState,
            SqlConnection connection, SqlTransaction transaction)
        {
            ArgumentNullException.ThrowIfNull(service);
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(transaction);
            // A null, empty or whitespace name is rejected before any command is created.
            if (string.IsNullOrWhiteSpace(service.Name)) throw new ArgumentException("Invalid Name!", nameof(service));

            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            AddWriteParameters(command, service);
            command.Parameters.AddWithValue("@company_id", companyId);

            // With replay state kept, the DTO's usage count, last-used time and created time are
            // written as they are, instead of starting fresh.
            if (preserveReplayState)
            {
                command.Parameters.AddWithValue("@usage_count", service.UsageIndex);
                command.Parameters.AddWithValue("@last_used", service.LastUsed);
                command.Parameters.AddWithValue("@created", service.Created);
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
                // Without replay state, usagecount starts at 0, and lastused and created are left
                // out so the table supplies them.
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

            // A reader is used rather than a scalar because OUTPUT returns two columns, id and
            // created, in a single row.
            await using var reader = await command.ExecuteReaderAsync();
            if (!await reader.ReadAsync())
                throw new InvalidOperationException("The service insert did not return an ID and creation timestamp.");
            service.ID = reader.GetInt32(0);
            service.Created = reader.GetDateTime(1);
        }

        /// <summary>
        /// Returns the company id of the row that was changed, or null when no row has that ID.
        /// </summary>
        public async Task<int?> UpdateAsync(ServiceDTO service, bool preserveReplayState, SqlConnection connection,
            SqlTransaction transaction)
        {
            ArgumentNullException.ThrowIfNull(service);
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(transaction);
            // An ID of 0 is taken to mean a DTO that was never saved, so it cannot be updated.
            if (service.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(service));

            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            AddWriteParameters(command, service);
            command.Parameters.AddWithValue("@id", service.ID);

            // When this stays empty, userass, usagecount, lastused and created keep their stored
            // values, even though @userass is always bound.
            string replaySql = string.Empty;
            if (preserveReplayState)
            {
                command.Parameters.AddWithValue("@usage_count", service.UsageIndex);
                command.Parameters.AddWithValue("@last_used", service.LastUsed);
                command.Parameters.AddWithValue("@created", service.Created);
                replaySql = ", userass=@userass, usagecount=@usage_count, lastused=@last_used, created=@created";
            }

            // Only the fixed replay fragment is spliced into the SQL, and all values still travel
            // as parameters. In T-SQL, the OUTPUT clause must come before WHERE.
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
            // For example, updating ID 42 when no row 42 exists makes ExecuteScalarAsync return
            // null, so the method returns null rather than throwing.
            return result is null or DBNull ? null : Convert.ToInt32(result);
        }

        /// <summary>
        /// Deletes one service and returns its former company id through OUTPUT, or null when no
        /// row had that ID.
        /// </summary>
        public async Task<int?> DeleteAsync(int serviceId, SqlConnection connection, SqlTransaction transaction)
        {
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(transaction);
            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@id", serviceId);
            command.CommandText = "delete from [service] output deleted.company_id where id=@id";
            object? result = await command.ExecuteScalarAsync();
            return result is null or DBNull ? null : Convert.ToInt32(result);
        }

        /// <summary>
        /// The transaction may be null; when one is pending on the connection, SqlClient needs it
        /// set on the command.
        /// </summary>
        public async Task<ServiceDTO?> RetrieveAsync(int serviceId, SqlConnection connection,
            SqlTransaction? transaction = null)
        {
            ArgumentNullException.ThrowIfNull(connection);
            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@id", serviceId);
            command.CommandText = SelectServiceSql + " where a.id=@id";
            await using var reader = await command.ExecuteReaderAsync();
            // Only the first matching row is mapped, and a missing ID gives null.
            return await reader.ReadAsync() ? ReadService(reader) : null;
        }

        /// <summary>
        /// Returns every service for the company, inactive ones included, and an empty list when
        /// there are none.
        /// </summary>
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
            // True only when exactly one row changed, so an unknown ID gives false rather than an
            // exception.
            return await command.ExecuteNonQueryAsync() == 1;
        }

        public async Task<bool> ApplyUsageAsync(int serviceId, SqlConnection connection, SqlTransaction transaction)
        {
            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@id", serviceId);
            // The count is incremented in the database itself, so no prior read of the current
            // value is needed. The last-used time comes from the server clock, not the client's.
            command.CommandText = "update [service] set usagecount=usagecount+1, lastused=getdate() where id=@id";
            return await command.ExecuteNonQueryAsync() == 1;
        }

        /// <summary>
        /// Binds the parameters shared by insert and update. Nullable strings are replaced with
        /// DBNull.Value, because SqlClient treats a parameter whose Value is null as not supplied.
        /// </summary>
        private static void AddWriteParameters(SqlCommand command, ServiceDTO service)
        {
            command.Parameters.AddWithValue("@name", service.Name);
            command.Parameters.AddWithValue("@cost", service.UnitCost);
            command.Parameters.AddWithValue("@price", service.UnitPrice);
            command.Parameters.AddWithValue("@unit_of_sale", service.UnitOfSale);
            // DateTime.MinValue marks "no expiry" and is stored as NULL. ReadService turns NULL
            // back into MinValue, so the value round-trips.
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
        /// Passes the values at ordinals 1, 12, 9, 3, 4 and 8 to the constructor, in that order,
        /// and sets the other fields afterwards. A null group becomes an empty string, while null
        /// barcode and description stay null. Null inactive and vatable flags read as false, and a
        /// null VAT rate reads as 0. Ordinals 11, 13 and 14 have no null check, so those columns
        /// must hold values or the read throws.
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
