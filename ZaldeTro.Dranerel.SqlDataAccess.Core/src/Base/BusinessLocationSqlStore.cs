/*
 * Persists business locations in SQL Server. Inserts, updates, deletes and inactive toggles run on
 * a caller-supplied connection and transaction, while single and per-company reads take only a
 * connection. Writes share AddWriteParameters, which stores null text fields and a LocationID of 0
 * as database NULL. Reads share SelectSql and Map, which turn those NULLs back into empty strings
 * and 0. Insert, update and delete read values back through OUTPUT clauses, so the caller gets the
 * new ID and creation time, or the owning company, without a second query.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Base;

public sealed class BusinessLocationSqlStore
{
    /// <summary>
    /// Joins person twice, as b for the associated user and c for the administrator, to build both
    /// display names from first name plus other names. Because both are inner joins, a location
    /// whose userass or administrator has no person row is left out of every read. Callers append
    /// their own where clause.
    /// </summary>
    private const string SelectSql = """
        select loc_name, administrator, concat(c.firstname, ' ', c.othernames) adminname,
               is_store, a.email, contains_inventory, a.phone, loc_address, a.city,
               a.country, a.is_inactive, a.userass, a.created, business_location,
               a.id, concat(b.firstname, ' ', b.othernames) userassname
        from business_location a
        inner join person b on a.userass = b.id
        inner join person c on a.administrator = c.id
        """;

    /// <summary>
    /// Needs an open connection with t begun on it, since the command is enlisted in t. The row
    /// persists only if the caller commits that transaction.
    /// </summary>
    public async Task InsertAsync(
        BusinessLocationDTO location,
        int companyId,
        SqlConnection c,
        SqlTransaction t)
    {
        ArgumentNullException.ThrowIfNull(location);

        await using var q = c.CreateCommand();
        q.Transaction = t;
        // Passing companyId adds @company_id, which the insert statement uses and the update path
        // leaves out.
        AddWriteParameters(q, location, companyId);
        q.CommandText = """
            insert into business_location
                (loc_name, administrator, is_store, email, contains_inventory, phone,
                 loc_address, city, country, business_location, is_inactive, userass, company_id)
            output inserted.id, inserted.created
            values
                (@locationname, @administrator, @isstore, @email, @containsinventory, @phone,
                 @address, @city, @country, @location, @isinactive, @userass, @company_id)
            """;
        // The OUTPUT clause returns the new identity and the created value, which the insert does
        // not supply. There are two columns, so a reader is used instead of a scalar.
        await using var r = await q.ExecuteReaderAsync();
        if (!await r.ReadAsync())
            throw new InvalidOperationException("Business location insert returned no ID.");

        // Writes back onto the DTO that was passed in, so after the call the caller's object
        // carries its new ID and Created.
        location.ID = r.GetInt32(0);
        location.Created = r.GetDateTime(1);
    }

    /// <summary>
    /// Returns the company_id of the updated row, or null when no row has location.ID, because
    /// OUTPUT then yields nothing and ExecuteScalarAsync returns null. Only the listed columns
    /// change; userass, business_location and company_id keep their stored values.
    /// </summary>
    public async Task<int?> UpdateAsync(
        BusinessLocationDTO location,
        SqlConnection c,
        SqlTransaction t)
    {
        ArgumentNullException.ThrowIfNull(location);

        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddWriteParameters(q, location);
        q.Parameters.AddWithValue("@id", location.ID);
        q.CommandText = """
            update business_location set
                loc_name = @locationname,
                administrator = @administrator,
                is_store = @isstore,
                email = @email,
                contains_inventory = @containsinventory,
                phone = @phone,
                loc_address = @address,
                city = @city,
                country = @country,
                is_inactive = @isinactive
            output inserted.company_id
            where id = @id
            """;
        var scalar = await q.ExecuteScalarAsync();
        return scalar is null or DBNull ? null : Convert.ToInt32(scalar);
    }

    /// <summary>
    /// Same contract as UpdateAsync: it returns the deleted row's company_id, or null when
    /// locationId matched nothing.
    /// </summary>
    public async Task<int?> DeleteAsync(int locationId, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", locationId);
        q.CommandText = "delete from business_location output deleted.company_id where id = @id";
        var scalar = await q.ExecuteScalarAsync();
        return scalar is null or DBNull ? null : Convert.ToInt32(scalar);
    }

    /// <summary>
    /// Returns true only when exactly one row changed. An unknown id changes 0 rows and gives
    /// false.
    /// </summary>
    public async Task<bool> SetInactiveAsync(
        int locationId,
        bool inactive,
        SqlConnection c,
        SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", locationId);
        q.Parameters.AddWithValue("@inactive", inactive);
        q.CommandText = "update business_location set is_inactive = @inactive where id = @id";
        var rows = await q.ExecuteNonQueryAsync();
        return rows == 1;
    }

    /// <summary>
    /// Sets no transaction on the command. Returns null for an unknown id, and also when the row's
    /// user or administrator has no person row, because of the inner joins.
    /// </summary>
    public async Task<BusinessLocationDTO?> RetrieveAsync(int id, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = SelectSql + " where a.id = @id";
        await using var r = await q.ExecuteReaderAsync();
        return await r.ReadAsync() ? Map(r) : null;
    }

    /// <summary>
    /// Returns every joined location of the company in whatever order the server produces, since
    /// there is no order by. An unknown company gives an empty list, not null.
    /// </summary>
    public async Task<IReadOnlyList<BusinessLocationDTO>> RefreshAsync(int companyId, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@company_id", companyId);
        q.CommandText = SelectSql + " where a.company_id = @company_id";
        await using var r = await q.ExecuteReaderAsync();
        var list = new List<BusinessLocationDTO>();
        while (await r.ReadAsync())
            list.Add(Map(r));
        return list;
    }

    /// <summary>
    /// count(*) always returns one row, so the scalar is never null here. It counts inactive
    /// locations too, and, having no join, also counts rows that RefreshAsync would drop.
    /// </summary>
    public async Task<int> GetLocationCountForCompanyAsync(int companyId, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@company_id", companyId);
        q.CommandText = "select count(*) from business_location where company_id = @company_id";
        var scalar = await q.ExecuteScalarAsync();
        return Convert.ToInt32(scalar);
    }

    /// <summary>
    /// Nullable text is bound as DBNull so the column stores NULL instead of failing or storing an
    /// empty string.
    /// </summary>
    private static void AddWriteParameters(
        SqlCommand q,
        BusinessLocationDTO location,
        int? companyId = null)
    {
        q.Parameters.AddWithValue("@locationname", location.Name);
        q.Parameters.AddWithValue("@administrator", location.AdministratorId);
        q.Parameters.AddWithValue("@isstore", location.IsStore);
        q.Parameters.AddWithValue("@email", location.Email ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@containsinventory", location.ContainsInventory);
        q.Parameters.AddWithValue("@phone", location.Phone ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@address", location.Address ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@city", location.City ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@country", location.Country ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@isinactive", location.IsInactive);
        q.Parameters.AddWithValue("@userass", location.AssociatedUser);
        // A LocationID of 0 means no parent location and is stored as NULL. Map reads NULL back as
        // 0, so the value round-trips.
        q.Parameters.AddWithValue(
            "@location",
            location.LocationID == 0 ? DBNull.Value : location.LocationID);
        if (companyId is not null)
            q.Parameters.AddWithValue("@company_id", companyId.Value);
    }

    /// <summary>
    /// Columns are looked up by name, so Map depends on SelectSql's aliases and not on column
    /// order. Nullable text comes back as string.Empty, so a null Email written by an insert reads
    /// back as an empty string.
    /// </summary>
    private static BusinessLocationDTO Map(SqlDataReader r) => new()
    {
        Name = r.GetString(r.GetOrdinal("loc_name")),
        AdministratorId = r.GetInt32(r.GetOrdinal("administrator")),
        AdministratorName = r.GetString(r.GetOrdinal("adminname")),
        AssociatedUser = r.GetInt32(r.GetOrdinal("userass")),
        LocationID = r["business_location"] is DBNull ? 0 : r.GetInt32(r.GetOrdinal("business_location")),
        IsStore = r.GetBoolean(r.GetOrdinal("is_store")),
        Email = r["email"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("email")),
        ContainsInventory = r.GetBoolean(r.GetOrdinal("contains_inventory")),
        Phone = r["phone"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("phone")),
        Address = r["loc_address"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("loc_address")),
        City = r["city"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("city")),
        Country = r["country"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("country")),
        IsInactive = r.GetBoolean(r.GetOrdinal("is_inactive")),
        Created = r.GetDateTime(r.GetOrdinal("created")),
        ID = r.GetInt32(r.GetOrdinal("id")),
        AssociatedUserName = r.GetString(r.GetOrdinal("userassname"))
    };
}
