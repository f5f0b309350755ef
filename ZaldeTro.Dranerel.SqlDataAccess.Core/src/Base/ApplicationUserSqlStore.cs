/*
 * Stores and reads application users across a person row holding profile data, a users row holding
 * the login email, password hash and company, and the userroles and userlocations link rows. The
 * write methods take the caller's connection and transaction, so commit or rollback is the
 * caller's choice. RetrieveAsync, AuthenticateAsync and RefreshAsync take only a connection.
 * Inserting writes the person row first because its generated id keys the account and location
 * rows. Results come back partly by changing the DTO passed in: ID, Created, CompanyId and
 * LocationIDs are set on it.
 */
namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Base;

using System.Data;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.dto.Base;

public sealed class ApplicationUserSqlStore
{
    /// <summary>
    /// Shared base query for the read methods, which append their own where clause. The inner join
    /// to users means a person with no account row is never returned. SQL Server's CONCAT treats
    /// NULL as empty, so a user with no matching creator gets a created_by of a single space rather
    /// than NULL.
    /// </summary>
    private const string SelectSql = """
        select b.firstname, b.othernames, b.email, b.address, b.phone, b.country, b.city,
               b.userass, b.isinactive, b.created, b.id,
               concat(c.firstname, ' ', c.othernames) as created_by,
               u.company_id
        from users u
        inner join person b on u.person_id = b.id
        left join person c on b.userass = c.id
        """;

    /// <summary>
    /// Creates a full user from the person row, the account row and the location links, in that
    /// order, all inside the caller's transaction. A failure partway leaves earlier rows to the
    /// caller's rollback. locationIds is enumerated twice, once for the database and once for the
    /// DTO, so pass a materialized collection.
    /// </summary>
    public async Task InsertAsync(
        ApplicationUserDTO user,
        string hashedPasscode,
        int companyId,
        IEnumerable<int> locationIds,
        SqlConnection c,
        SqlTransaction t)
    {
        ArgumentNullException.ThrowIfNull(user);
        if (string.IsNullOrWhiteSpace(user.Name))
        {
            throw new ArgumentException("Invalid name!", nameof(user));
        }

        // Must run first because it sets user.ID, which the two following calls use as the key.
        await InsertPersonAsync(user, c, t).ConfigureAwait(false);
        await InsertAccountAsync(user, hashedPasscode, companyId, c, t).ConfigureAwait(false);
        await ReplaceLocationsAsync(user.ID, locationIds, c, t).ConfigureAwait(false);

        // Mirrors what was stored, so the caller's DTO matches the database without a reload.
        user.CompanyId = companyId;
        user.LocationIDs.Clear();
        foreach (var locationId in locationIds)
        {
            user.LocationIDs.Add(locationId);
        }
    }

    public async Task InsertPersonAsync(ApplicationUserDTO user, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddPersonParameters(q, user);
        // The OUTPUT clause returns the generated id and created timestamp in the same round trip.
        // Reading ordinals 0 and 1 depends on their order here.
        q.CommandText = """
            insert into person (firstname, othernames, email, address, phone, country, city, isinactive, userass)
            output inserted.id, inserted.created
            values (@firstname, @othernames, @email, @address, @phone, @country, @city, @isinactive, @userass)
            """;

        await using var r = await q.ExecuteReaderAsync().ConfigureAwait(false);
        if (!await r.ReadAsync().ConfigureAwait(false))
        {
            throw new InvalidOperationException("Application user person insert returned no ID.");
        }

        user.ID = r.GetInt32(0);
        user.Created = r.GetDateTime(1);
    }

    /// <summary>
    /// Expects user.ID to be already set by InsertPersonAsync. The person's email is copied into
    /// users.email, which AuthenticateAsync matches as the username. The passcode is stored exactly
    /// as passed, with no hashing in this method.
    /// </summary>
    public async Task InsertAccountAsync(
        ApplicationUserDTO user,
        string hashedPasscode,
        int companyId,
        SqlConnection c,
        SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@company_id", companyId);
        q.Parameters.AddWithValue("@person_id", user.ID);
        q.Parameters.AddWithValue("@email", user.Email ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@passcode", hashedPasscode);
        q.CommandText = "insert into users (company_id, person_id, email, passcode) values (@company_id, @person_id, @email, @passcode)";
        await q.ExecuteNonQueryAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the user's company id, or null when the person update did not touch exactly one row
    /// or no account row exists. In the second case the person row is already changed, so the
    /// caller must roll back. The passcode and the associated user are not changed here.
    /// </summary>
    public async Task<int?> UpdateAsync(
        ApplicationUserDTO user,
        IEnumerable<int> locationIds,
        SqlConnection c,
        SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddPersonParameters(q, user);
        q.Parameters.AddWithValue("@id", user.ID);
        q.CommandText = """
            update person set
                firstname = @firstname,
                othernames = @othernames,
                email = @email,
                address = @address,
                phone = @phone,
                country = @country,
                city = @city,
                isinactive = @isinactive
            where id = @id
            """;

        if (await q.ExecuteNonQueryAsync().ConfigureAwait(false) != 1)
        {
            return null;
        }

        // The same command is reused, so the person parameters are cleared and @id is added again
        // for the lookup.
        q.Parameters.Clear();
        q.Parameters.AddWithValue("@id", user.ID);
        q.CommandText = "select company_id from users where person_id = @id";
        var company = await q.ExecuteScalarAsync().ConfigureAwait(false);
        if (company is null or DBNull)
        {
            return null;
        }

        // Added alongside the still-present @id, which the following update also needs.
        q.Parameters.AddWithValue("@email", user.Email ?? (object)DBNull.Value);
        q.CommandText = "update users set email = @email where person_id = @id";
        await q.ExecuteNonQueryAsync().ConfigureAwait(false);

        await ReplaceLocationsAsync(user.ID, locationIds, c, t).ConfigureAwait(false);
        user.LocationIDs.Clear();
        foreach (var locationId in locationIds)
        {
            user.LocationIDs.Add(locationId);
        }

        return Convert.ToInt32(company);
    }

    /// <summary>
    /// Returns a result instead of throwing. It refuses while any session_data rows reference the
    /// user, and fails when no account row exists. Success requires that exactly one person row is
    /// deleted. The company id is included in the result once the account row has been found.
    /// </summary>
    public async Task<DeleteApplicationUserResult> DeleteAsync(int userId, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@userid", userId);

        q.CommandText = "select count(*) from session_data where userid = @userid";
        if (Convert.ToInt32(await q.ExecuteScalarAsync().ConfigureAwait(false)) != 0)
        {
            return new DeleteApplicationUserResult(false, null, "Dependency exists, cannot delete!");
        }

        // Reuses the @userid parameter already on the command for every following statement.
        q.CommandText = "select company_id from users where person_id = @userid";
        var company = await q.ExecuteScalarAsync().ConfigureAwait(false);
        if (company is null or DBNull)
        {
            return new DeleteApplicationUserResult(false, null, "User account row was not found.");
        }

        // The link rows and the account row are removed before the person row they point to.
        q.CommandText = "delete from userroles where userid = @userid";
        await q.ExecuteNonQueryAsync().ConfigureAwait(false);
        q.CommandText = "delete from userlocations where userid = @userid";
        await q.ExecuteNonQueryAsync().ConfigureAwait(false);
        q.CommandText = "delete from users where person_id = @userid";
        await q.ExecuteNonQueryAsync().ConfigureAwait(false);
        q.CommandText = "delete from person where id = @userid";
        var affected = await q.ExecuteNonQueryAsync().ConfigureAwait(false);
        return affected == 1
            ? new DeleteApplicationUserResult(true, Convert.ToInt32(company), "Success!")
            : new DeleteApplicationUserResult(false, Convert.ToInt32(company), "Failed!");
    }

    /// <summary>
    /// Sets no transaction on the command. SqlClient rejects a command without one while the
    /// connection has a pending local transaction, so call this only on a connection with none.
    /// </summary>
    public async Task<ApplicationUserDTO?> RetrieveAsync(int id, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = SelectSql + " where b.id = @id";

        await using var r = await q.ExecuteReaderAsync().ConfigureAwait(false);
        if (!await r.ReadAsync().ConfigureAwait(false))
        {
            return null;
        }

        var user = Map(r);
        // Without MARS a connection allows one open reader at a time, so the reader must close
        // before the role and location queries run.
        await r.CloseAsync().ConfigureAwait(false);
        await LoadRolesAndLocationsAsync(user, c).ConfigureAwait(false);
        return user;
    }

    /// <summary>
    /// Returns null when no account has that email and stored hash. The hash comparison is an exact
    /// match done in SQL.
    /// </summary>
    public async Task<ApplicationUserDTO?> AuthenticateAsync(
        string username,
        string hashedPasscode,
        BusinessLocationDTO? location,
        SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@username", username);
        q.Parameters.AddWithValue("@passcode", hashedPasscode);
        // The username is matched against users.email, which is written from the person's email on
        // insert. UpdateAsync changes both person.email and users.email.
        q.CommandText = "select person_id from users where email = @username and passcode = @passcode";

        var id = await q.ExecuteScalarAsync().ConfigureAwait(false);
        if (id is null or DBNull)
        {
            return null;
        }

        var user = await RetrieveAsync(Convert.ToInt32(id), c).ConfigureAwait(false);
        // Grants Admin in memory only when the given location names this user as administrator.
        // Nothing is persisted, and a user who already holds Admin gets it twice.
        if (user is not null && location is not null && location.AdministratorId == user.ID)
        {
            user.Role = user.Role.Concat(["Admin"]).ToArray();
        }

        return user;
    }

    /// <summary>
    /// Reads every row before closing the reader, then loads roles and locations per user. For
    /// example, 3 users cost 1 + 2×3 = 7 queries.
    /// </summary>
    public async Task<IReadOnlyList<ApplicationUserDTO>> RefreshAsync(int companyId, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@company_id", companyId);
        q.CommandText = SelectSql + " where u.company_id = @company_id";

        await using var r = await q.ExecuteReaderAsync().ConfigureAwait(false);
        var list = new List<ApplicationUserDTO>();
        while (await r.ReadAsync().ConfigureAwait(false))
        {
            list.Add(Map(r));
        }

        await r.CloseAsync().ConfigureAwait(false);
        foreach (var user in list) await LoadRolesAndLocationsAsync(user, c).ConfigureAwait(false);
        return list;
    }

    /// <summary>
    /// Replaces the user's roles entirely, so an empty sequence leaves the user with none. The
    /// insert relies on the userroles column order (userid, roleid). A role name with no match
    /// makes the subquery yield NULL for the role id.
    /// </summary>
    public async Task ReplaceRolesAsync(int userId, IEnumerable<string> roles, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@userid", userId);
        q.CommandText = "delete from userroles where userid = @userid";
        await q.ExecuteNonQueryAsync().ConfigureAwait(false);

        // Added once and only its Value changes in the loop, so every insert reuses the same
        // command and parameters.
        var role = q.Parameters.Add("@rolename", SqlDbType.VarChar);
        q.CommandText = "insert into userroles values (@userid, (select id from roles where rolename = @rolename))";
        foreach (var item in roles)
        {
            role.Value = item;
            await q.ExecuteNonQueryAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// The comparison runs in SQL and comes back as the string 'True' or 'False'. A missing account
    /// row gives null, and a NULL stored passcode makes IIF pick 'False', so both return false.
    /// </summary>
    public async Task<bool> PasscodeMatchesAsync(int userId, string hashedOldPasscode, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", userId);
        q.Parameters.AddWithValue("@oldpasscode", hashedOldPasscode);
        q.CommandText = "select iif(passcode = @oldpasscode, 'True', 'False') from users where person_id = @id";
        var result = await q.ExecuteScalarAsync().ConfigureAwait(false);
        return result is not null and "True";
    }

    /// <summary>
    /// True only when exactly one account row was updated. A missing user gives false.
    /// </summary>
    public async Task<bool> UpdatePasscodeAsync(int userId, string hashedPasscode, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", userId);
        q.Parameters.AddWithValue("@passcode", hashedPasscode);
        q.CommandText = "update users set passcode = @passcode where person_id = @id";
        return await q.ExecuteNonQueryAsync().ConfigureAwait(false) == 1;
    }

    /// <summary>
    /// True only when exactly one person row was updated.
    /// </summary>
    public async Task<bool> SetInactiveAsync(int userId, bool isInactive, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", userId);
        q.Parameters.AddWithValue("@isinactive", isInactive);
        q.CommandText = "update person set isinactive = @isinactive where id = @id";
        return await q.ExecuteNonQueryAsync().ConfigureAwait(false) == 1;
    }

    /// <summary>
    /// Roles are replaced, but locations are appended to the existing list. This relies on the DTO
    /// coming fresh from Map with an empty list. Each command sits in its own block so its reader
    /// is disposed before the next query runs.
    /// </summary>
    private async Task LoadRolesAndLocationsAsync(ApplicationUserDTO user, SqlConnection c)
    {
        await using (var q = c.CreateCommand())
        {
            q.Parameters.AddWithValue("@id", user.ID);
            q.CommandText = "select rolename from UserRoles a inner join roles b on a.roleid = b.id where a.userid = @id";
            await using var r = await q.ExecuteReaderAsync().ConfigureAwait(false);
            var roles = new List<string>();
            while (await r.ReadAsync().ConfigureAwait(false))
            {
                roles.Add(r.GetString(0));
            }

            user.Role = [.. roles];
        }

        await using (var q = c.CreateCommand())
        {
            q.Parameters.AddWithValue("@id", user.ID);
            q.CommandText = "select locationid from userlocations where userid = @id";
            await using var r = await q.ExecuteReaderAsync().ConfigureAwait(false);
            while (await r.ReadAsync().ConfigureAwait(false))
            {
                user.LocationIDs.Add(r.GetInt32(0));
            }
        }
    }

    /// <summary>
    /// Deletes then re-inserts the location links, so an empty sequence removes all of them. The
    /// positional insert relies on the column order (userid, locationid).
    /// </summary>
    private static async Task ReplaceLocationsAsync(int userId, IEnumerable<int> locationIds, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", userId);
        q.CommandText = "delete from userlocations where userid = @id";
        await q.ExecuteNonQueryAsync().ConfigureAwait(false);

        var locid = q.Parameters.Add("@locid", SqlDbType.Int);
        q.CommandText = "insert into userlocations values (@id, @locid)";
        foreach (var item in locationIds)
        {
            locid.Value = item;
            await q.ExecuteNonQueryAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Null optional strings become DBNull. An AssociatedUser of 0 means no associated person and
    /// is stored as NULL, matching how Map reads it back.
    /// </summary>
    private static void AddPersonParameters(SqlCommand q, ApplicationUserDTO user)
    {
        q.Parameters.AddWithValue("@firstname", user.FirstName);
        q.Parameters.AddWithValue("@othernames", user.OtherNames ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@email", user.Email ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@address", user.Address ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@phone", user.Phone ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@country", user.Country ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@city", user.City ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@isinactive", user.IsInactive);
        q.Parameters.AddWithValue("@userass", user.AssociatedUser == 0 ? DBNull.Value : user.AssociatedUser);
    }

    /// <summary>
    /// Reads columns by name, so the column order in SelectSql does not matter. NULL email,
    /// address, phone, country and city become empty strings, while othernames stays null. A loaded
    /// user saved again therefore writes empty strings where NULL was, for example a NULL phone
    /// returns as "" and is stored as "".
    /// </summary>
    private static ApplicationUserDTO Map(SqlDataReader r) => new()
    {
        FirstName = r.GetString(r.GetOrdinal("firstname")),
        Email = r["email"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("email")),
        OtherNames = r["othernames"] is DBNull ? null : r.GetString(r.GetOrdinal("othernames")),
        Address = r["address"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("address")),
        Phone = r["phone"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("phone")),
        Country = r["country"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("country")),
        City = r["city"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("city")),
        IsInactive = r.GetBoolean(r.GetOrdinal("isinactive")),
        Created = r.GetDateTime(r.GetOrdinal("created")),
        ID = r.GetInt32(r.GetOrdinal("id")),
        AssociatedUser = r["userass"] is DBNull ? 0 : r.GetInt32(r.GetOrdinal("userass")),
        AssociatedUserName = r["created_by"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("created_by")),
        CompanyId = r.GetInt32(r.GetOrdinal("company_id"))
    };
}
