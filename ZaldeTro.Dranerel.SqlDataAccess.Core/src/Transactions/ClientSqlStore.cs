/*
 * Stores and reads clients, each kept as a person row plus a customer row linked by
 * customer.person_id. Inserts, updates, deletes, balance changes and last-visit stamps run on a
 * connection and transaction the caller supplies. Each of them touches person and customer in a
 * fixed order, so both rows persist only if the caller commits. Reads share one joined select and
 * turn each row into a ClientDTO through MapClient. The preserveReplayState flag decides whether
 * stored values such as created come from the DTO or are left to the database.
 */
using System.Data;
using ZaldeTro.Dranerel.dto.Transactions;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions;

public sealed class ClientSqlStore
{
    /// <summary>
    /// Shared select that callers extend with a where clause using the aliases a (person), b
    /// (customer) and c (copayer). The inner join to person d on a.userass drops any client whose
    /// userass has no matching person row. The left join keeps clients without a copayer, giving
    /// copayername NULL.
    /// </summary>
    private const string SelectClientSql = """
        select a.firstname, a.othernames, b.copayerid, b.creditlimit, a.email,
               a.[address], a.phone, a.country, a.city, b.openingbalance,
               a.isinactive, a.userass, a.created, a.id, b.currentbalance, b.lastvisit,
               c.fullname as copayername, concat(d.firstname, ' ', d.othernames) as created_by,
               b.accountnumber
        from (customer b inner join person a on a.id = b.person_id)
        left join copayer c on c.id = b.copayerid
        inner join person d on d.id = a.userass
        """;

    /// <summary>
    /// Runs two inserts in order: person first, because its generated id becomes
    /// customer.person_id. The method changes the passed client, setting ID and Created from the
    /// row the database wrote.
    /// </summary>
    public async Task InsertAsync(
        ClientDTO client,
        int companyId,
        bool preserveReplayState,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(client);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        // Rejects a null, empty or whitespace Name before any SQL runs.
        if (string.IsNullOrWhiteSpace(client.Name))
        {
            throw new ArgumentException("Invalid Name!", nameof(client));
        }

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddPersonParameters(command, client);

        // In replay mode the DTO's Created is written as is. Otherwise the column is left out and
        // the output clause returns whatever value the database assigned.
        if (preserveReplayState)
        {
            command.Parameters.AddWithValue("@created", client.Created);
            command.CommandText = """
                insert into person
                    (firstname, othernames, email, [address], phone, country, city, isinactive, userass, created)
                output inserted.id, inserted.created
                values
                    (@firstname, @othernames, @email, @address, @phone, @country, @city, @inactive, @userass, @created)
                """;
        }
        else
        {
            command.CommandText = """
                insert into person
                    (firstname, othernames, email, [address], phone, country, city, isinactive, userass)
                output inserted.id, inserted.created
                values
                    (@firstname, @othernames, @email, @address, @phone, @country, @city, @inactive, @userass)
                """;
        }

        // The output clause makes the insert return one row holding the new id and created value,
        // so a reader is used instead of a non-query.
        await using var reader = await command.ExecuteReaderAsync();
        if (!await reader.ReadAsync())
        {
            throw new InvalidOperationException("The client person insert did not return an ID and creation timestamp.");
        }

        client.ID = reader.GetInt32(0);
        client.Created = reader.GetDateTime(1);
        // The reader must be closed before the same command runs again on this connection, since a
        // still-open reader would block the next execute.
        await reader.CloseAsync();

        // Clearing drops every person parameter; @id is then added again with the newly generated
        // person id.
        command.Parameters.Clear();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.Parameters.AddWithValue("@id", client.ID);
        AddCustomerParameters(command, client);
        command.CommandText = """
            insert into customer
                (company_id, person_id, copayerid, creditlimit, openingbalance, currentbalance, accountnumber)
            values
                (@company_id, @id, @copayerid, @creditlimit, @openingbalance, @currentbalance, @accountnumber)
            """;

        // If this throws, the person row is still inserted inside the transaction; the caller has
        // to roll back to discard it.
        if (await command.ExecuteNonQueryAsync() != 1)
        {
            throw new InvalidOperationException("Failed to save customer state.");
        }
    }

    /// <summary>
    /// Updates person, then customer, and returns the customer's company_id. It returns null when
    /// the person update does not hit exactly one row or when no customer row matches.
    /// </summary>
    public async Task<int?> UpdateAsync(
        ClientDTO client,
        bool preserveReplayState,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(client);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        // An ID of 0 marks a client that was never saved, so there is no row to update.
        if (client.ID == 0)
        {
            throw new ArgumentException("A valid ID is required.", nameof(client));
        }

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", client.ID);
        AddPersonParameters(command, client);

        // Replay mode also overwrites userass and created; the normal path leaves both columns
        // unchanged.
        if (preserveReplayState)
        {
            command.Parameters.AddWithValue("@created", client.Created);
            command.CommandText = """
                update person set
                    firstname = @firstname,
                    othernames = @othernames,
                    email = @email,
                    [address] = @address,
                    phone = @phone,
                    country = @country,
                    city = @city,
                    isinactive = @inactive,
                    userass = @userass,
                    created = @created
                where id = @id
                """;
        }
        else
        {
            command.CommandText = """
                update person set
                    firstname = @firstname,
                    othernames = @othernames,
                    email = @email,
                    [address] = @address,
                    phone = @phone,
                    country = @country,
                    city = @city,
                    isinactive = @inactive
                where id = @id
                """;
        }

        // Returning here skips the customer update entirely, so a person id that is missing or not
        // unique leaves customer untouched.
        if (await command.ExecuteNonQueryAsync() != 1)
        {
            return null;
        }

        command.Parameters.Clear();
        command.Parameters.AddWithValue("@id", client.ID);
        AddCustomerParameters(command, client);

        // Replay mode writes creditlimit verbatim. The normal path turns the value -1 into NULL,
        // which MapClient reads back as -1. For example, CreditLimit -1 becomes NULL in the
        // database and comes back as -1.0M, while 500 is stored and read as 500.
        if (preserveReplayState)
        {
            command.CommandText = """
                update customer set
                    copayerid = @copayerid,
                    creditlimit = @creditlimit,
                    openingbalance = @openingbalance,
                    currentbalance = @currentbalance,
                    accountnumber = @accountnumber
                output inserted.company_id
                where person_id = @id
                """;
        }
        else
        {
            command.CommandText = """
                update customer set
                    copayerid = @copayerid,
                    openingbalance = @openingbalance,
                    currentbalance = @currentbalance,
                    creditlimit = iif(@creditlimit = -1, null, @creditlimit),
                    accountnumber = @accountnumber
                output inserted.company_id
                where person_id = @id
                """;
        }

        // ExecuteScalar returns the first output row's company_id, or null when no customer row
        // had this person_id; the person update above still stands in the transaction.
        object? companyObject = await command.ExecuteScalarAsync();
        return companyObject is null or DBNull ? null : Convert.ToInt32(companyObject);
    }

    /// <summary>
    /// Deletes the customer row first and the person row second. If no customer row exists for this
    /// person id, it returns null and leaves person alone; otherwise it returns the deleted row's
    /// company_id.
    /// </summary>
    public async Task<int?> DeleteAsync(int clientId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", clientId);
        command.CommandText = "delete from customer output deleted.company_id where person_id = @id";

        object? companyObject = await command.ExecuteScalarAsync();
        if (companyObject is null or DBNull)
        {
            return null;
        }

        // Reuses the same command, so the @id parameter set above still applies.
        command.CommandText = "delete from person where id = @id";
        if (await command.ExecuteNonQueryAsync() != 1)
        {
            // The customer row is already deleted inside the transaction at this point, so the
            // caller must roll back on this exception.
            throw new InvalidOperationException("Customer person row was not deleted.");
        }

        return Convert.ToInt32(companyObject);
    }

    /// <summary>
    /// Runs without a transaction and maps only the first matching row, returning null when the
    /// person id has no joined customer row.
    /// </summary>
    public async Task<ClientDTO?> RetrieveAsync(int clientId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);

        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", clientId);
        command.CommandText = SelectClientSql + " where a.id = @id";

        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? MapClient(reader) : null;
    }

    /// <summary>
    /// Loads every client of one company; the result is an empty list when none match.
    /// </summary>
    public async Task<IReadOnlyList<ClientDTO>> RefreshAsync(int companyId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);

        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = SelectClientSql + " where b.company_id = @company_id";

        await using var reader = await command.ExecuteReaderAsync();
        var clients = new List<ClientDTO>();
        while (await reader.ReadAsync())
        {
            clients.Add(MapClient(reader));
        }

        return clients;
    }

    /// <summary>
    /// Maps the first customer flagged isdefault = 1 for the company. With no order by, the choice
    /// among several flagged rows is not fixed by this query.
    /// </summary>
    public async Task<ClientDTO?> GetDefaultAsync(int companyId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);

        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = SelectClientSql + " where b.isdefault = 1 and b.company_id = @company_id";

        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? MapClient(reader) : null;
    }

    /// <summary>
    /// Returns false when no customer row matches or when isdefault is NULL.
    /// </summary>
    public async Task<bool> CheckIfDefaultAsync(int clientId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);

        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", clientId);
        command.CommandText = "select isdefault from customer where person_id = @id";

        object? value = await command.ExecuteScalarAsync();
        return value is not null && value is not DBNull && Convert.ToBoolean(value);
    }

    /// <summary>
    /// Adds a signed delta in SQL, so the new balance is computed on the server from the stored
    /// value. For example, a balance of 100 with amount -30 becomes 70. Any affected-row count
    /// other than 1, including 0 for an unknown client, throws.
    /// </summary>
    public async Task ApplyBalanceDeltaAsync(
        int clientId,
        decimal amount,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@clientId", clientId);
        command.Parameters.AddWithValue("@amount", amount);
        command.CommandText = "update customer set currentbalance = currentbalance + @amount where person_id = @clientId";

        if (await command.ExecuteNonQueryAsync() != 1)
        {
            throw new InvalidOperationException("Failure; Attempted to Update Client Balance For More Than 1 Item");
        }
    }

    /// <summary>
    /// The timestamp comes from the database server's getdate(), not the application's clock; any
    /// row count other than 1 throws.
    /// </summary>
    public async Task UpdateLastVisitAsync(int clientId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@clientId", clientId);
        command.CommandText = "update customer set lastvisit = getdate() where person_id = @clientId";

        if (await command.ExecuteNonQueryAsync() != 1)
        {
            throw new InvalidOperationException("Failure; Attempted to Update Client Last Visit For More Than 1 Item");
        }
    }

    /// <summary>
    /// Builds a ClientDTO from the current reader row, replacing NULLs with fixed values. Optional
    /// strings become empty, copayer fields become null, creditlimit becomes -1, balances become 0,
    /// and lastvisit becomes default(DateTime). firstname, userass, isinactive, created and id are
    /// read with no NULL check, so a NULL in any of them throws. created_by comes from concat,
    /// which treats NULL parts as empty text.
    /// </summary>
    private static ClientDTO MapClient(SqlDataReader reader) => new(
        GetString(reader, "firstname"),
        GetInt32(reader, "userass"),
        reader["othernames"] is DBNull ? string.Empty : GetString(reader, "othernames"))
    {
        CopayerId = reader["copayerid"] is DBNull ? null : GetInt32(reader, "copayerid"),
        CreditLimit = reader["creditlimit"] is DBNull ? -1.0M : GetDecimal(reader, "creditlimit"),
        Email = reader["email"] is DBNull ? string.Empty : GetString(reader, "email"),
        Address = reader["address"] is DBNull ? string.Empty : GetString(reader, "address"),
        Phone = reader["phone"] is DBNull ? string.Empty : GetString(reader, "phone"),
        Country = reader["country"] is DBNull ? string.Empty : GetString(reader, "country"),
        City = reader["city"] is DBNull ? string.Empty : GetString(reader, "city"),
        OpeningBalance = reader["openingbalance"] is DBNull ? 0.0M : GetDecimal(reader, "openingbalance"),
        IsInactive = GetBoolean(reader, "isinactive"),
        Created = GetDateTime(reader, "created"),
        ID = GetInt32(reader, "id"),
        CurrentBalance = reader["currentbalance"] is DBNull ? 0.0M : GetDecimal(reader, "currentbalance"),
        LastVisit = reader["lastvisit"] is DBNull ? default : GetDateTime(reader, "lastvisit"),
        CopayerName = reader["copayername"] is DBNull ? null : GetString(reader, "copayername"),
        AssociatedUserName = GetString(reader, "created_by"),
        AccountNumber = reader["accountnumber"] is DBNull ? string.Empty : GetString(reader, "accountnumber")
    };

    /// <summary>
    /// Adds the person-table parameters. Optional text that is null, empty or whitespace is sent as
    /// DBNull, so it is stored as NULL rather than as an empty string. The same parameter set
    /// serves both insert and update.
    /// </summary>
    private static void AddPersonParameters(SqlCommand command, ClientDTO client)
    {
        command.Parameters.AddWithValue("@firstname", client.FirstName);
        command.Parameters.AddWithValue("@othernames", string.IsNullOrWhiteSpace(client.OtherNames) ? DBNull.Value : client.OtherNames);
        command.Parameters.AddWithValue("@email", string.IsNullOrWhiteSpace(client.Email) ? DBNull.Value : client.Email);
        command.Parameters.AddWithValue("@address", string.IsNullOrWhiteSpace(client.Address) ? DBNull.Value : client.Address);
        command.Parameters.AddWithValue("@phone", string.IsNullOrWhiteSpace(client.Phone) ? DBNull.Value : client.Phone);
        command.Parameters.AddWithValue("@country", string.IsNullOrWhiteSpace(client.Country) ? DBNull.Value : client.Country);
        command.Parameters.AddWithValue("@city", string.IsNullOrWhiteSpace(client.City) ? DBNull.Value : client.City);
        command.Parameters.AddWithValue("@inactive", client.IsInactive);
        command.Parameters.AddWithValue("@userass", client.AssociatedUser);
    }

    /// <summary>
    /// Adds the customer-table parameters. A CopayerId of null or 0 is sent as NULL. The account
    /// number is trimmed, so " A12 " is stored as "A12", and a blank one becomes NULL.
    /// </summary>
    private static void AddCustomerParameters(SqlCommand command, ClientDTO client)
    {
        command.Parameters.AddWithValue("@copayerid", client.CopayerId is null or 0 ? DBNull.Value : client.CopayerId);
        command.Parameters.AddWithValue("@creditlimit", client.CreditLimit);
        command.Parameters.AddWithValue("@openingbalance", client.OpeningBalance);
        command.Parameters.AddWithValue("@currentbalance", client.CurrentBalance);
        command.Parameters.AddWithValue(
            "@accountnumber",
            string.IsNullOrWhiteSpace(client.AccountNumber) ? DBNull.Value : client.AccountNumber.Trim());
    }

    /// <summary>
    /// The typed helpers look up the column ordinal by name on every call, so a renamed column or
    /// alias throws here.
    /// </summary>
    private static string GetString(SqlDataReader reader, string columnName) =>
        reader.GetString(reader.GetOrdinal(columnName));

    private static int GetInt32(SqlDataReader reader, string columnName) =>
        reader.GetInt32(reader.GetOrdinal(columnName));

    private static decimal GetDecimal(SqlDataReader reader, string columnName) =>
        reader.GetDecimal(reader.GetOrdinal(columnName));

    private static bool GetBoolean(SqlDataReader reader, string columnName) =>
        reader.GetBoolean(reader.GetOrdinal(columnName));

    private static DateTime GetDateTime(SqlDataReader reader, string columnName) =>
        reader.GetDateTime(reader.GetOrdinal(columnName));
}
