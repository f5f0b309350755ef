/*
 * Reads and writes rows of the supplier table on a SqlConnection the caller supplies, copying
 * values between rows and SupplierDTO objects. Insert, update, delete and the balance delta
 * require a SqlTransaction and enlist in it; the three reads run without one and share a column
 * list mapped by MapSupplier. Insert and update bind every data parameter through
 * AddWriteParameters, then pick their SQL by preserveReplayState, where the replay form also
 * writes created from the DTO and, for updates, suppname, userass and currentbalance. Unlike the
 * cash account store, the ordinary insert seeds currentbalance from the opening balance inside the
 * insert statement itself.
 */
using System.Data;
using ZaldeTro.Dranerel.dto.Transactions;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions;

public sealed class SupplierSqlStore
{
    /// <summary>
    /// Shared by the three reads, which append their own where clause; isdefault, which
    /// GetDefaultAsync filters on, is not selected, and MapSupplier reads columns by name.
    /// </summary>
    private const string SelectSupplierSql = @"
        select suppname, suppaddress, suppcity, suppcountry, openingbalance, currentbalance,
               phonenum, email, isinactive, userass, created, othernames, id
        from supplier";

    /// <summary>
    /// Writes the new ID and the stored created back into the DTO; the DTO's CurrentBalance is not
    /// updated here, while the row's currentbalance equals the opening balance after an ordinary
    /// insert.
    /// </summary>
    public async Task InsertAsync(
        SupplierDTO supplier,
        int companyId,
        bool preserveReplayState,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(supplier);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        if (string.IsNullOrWhiteSpace(supplier.Name))
            throw new ArgumentException("Invalid Name!", nameof(supplier));

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // AddWriteParameters binds @current_balance in every case, but only the replay insert
        // refers to it.
        AddWriteParameters(command, supplier, companyId: companyId);
        if (preserveReplayState)
        {
            // Only replay sends created; the ordinary insert leaves it to the table and reads it
            // back through the output clause.
            command.Parameters.AddWithValue("@created", supplier.Created);
            command.CommandText = @"
                insert into supplier
                    (company_id, suppname, othernames, suppaddress, suppcity, suppcountry,
                     phonenum, email, isinactive, created, userass, openingbalance, currentbalance)
                output inserted.id, inserted.created
                values
                    (@company_id, @name, @othernames, @address, @city, @country,
                     @phone, @email, @inactive, @created, @userass, @opening_balance, @current_balance)";
        }
        else
        {
            // @opening_balance is bound to both balance columns, so currentbalance starts equal to
            // openingbalance in one statement: an opening balance of 500.00 stores 500.00 in both.
            command.CommandText = @"
                insert into supplier
                    (company_id, suppname, othernames, suppaddress, suppcity, suppcountry,
                     phonenum, email, isinactive, userass, openingbalance, currentbalance)
                output inserted.id, inserted.created
                values
                    (@company_id, @name, @othernames, @address, @city, @country,
                     @phone, @email, @inactive, @userass, @opening_balance, @opening_balance)";
        }

        // The output clause returns id and created as a result set, so a reader is used; an empty
        // result throws.
        await using var reader = await command.ExecuteReaderAsync();
        if (!await reader.ReadAsync())
            throw new InvalidOperationException("The supplier insert did not return an ID and creation timestamp.");
        supplier.ID = reader.GetInt32(0);
        // Created is read back in both paths, so the DTO holds the value the row stored.
        supplier.Created = reader.GetDateTime(1);
    }

    /// <summary>
    /// Returns the row's company_id from the output clause, or null when no row has this ID or the
    /// stored company_id is NULL.
    /// </summary>
    public async Task<int?> UpdateAsync(
        SupplierDTO supplier,
        bool preserveReplayState,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(supplier);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        // Only 0 is rejected; any other ID is sent, and a miss returns null.
        if (supplier.ID == 0)
            throw new ArgumentException("A valid ID is required.", nameof(supplier));

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddWriteParameters(command, supplier);
        command.Parameters.AddWithValue("@id", supplier.ID);
        if (preserveReplayState)
        {
            // Replay overwrites every data column, including name, associated user, created and
            // currentbalance, from the DTO.
            command.Parameters.AddWithValue("@created", supplier.Created);
            command.CommandText = @"
                update supplier set
                    suppname = @name,
                    othernames = @othernames,
                    suppaddress = @address,
                    suppcity = @city,
                    suppcountry = @country,
                    phonenum = @phone,
                    email = @email,
                    isinactive = @inactive,
                    created = @created,
                    userass = @userass,
                    openingbalance = @opening_balance,
                    currentbalance = @current_balance
                output inserted.company_id
                where id = @id";
        }
        else
        {
            // The ordinary update leaves suppname, userass, created and currentbalance as stored;
            // raising openingbalance from 100 to 150 here leaves currentbalance at its old value.
            command.CommandText = @"
                update supplier set
                    othernames = @othernames,
                    suppaddress = @address,
                    suppcity = @city,
                    suppcountry = @country,
                    phonenum = @phone,
                    email = @email,
                    isinactive = @inactive,
                    openingbalance = @opening_balance
                output inserted.company_id
                where id = @id";
        }

        // ExecuteScalar reads the first column of the output row; with no matching row there is no
        // row, hence null.
        var outputCompanyId = await command.ExecuteScalarAsync();
        return outputCompanyId is null or DBNull
            ? null
            : Convert.ToInt32(outputCompanyId);
    }

    /// <summary>
    /// Returns the deleted row's company_id, or null when no row had this ID.
    /// </summary>
    public async Task<int?> DeleteAsync(int supplierId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", supplierId);
        command.CommandText = "delete from supplier output deleted.company_id where id = @id";
        var outputCompanyId = await command.ExecuteScalarAsync();
        return outputCompanyId is null or DBNull
            ? null
            : Convert.ToInt32(outputCompanyId);
    }

    /// <summary>
    /// Adds amount to the stored balance in one SQL statement on the caller's transaction; pass a
    /// negative amount to lower it.
    /// </summary>
    public async Task ApplyBalanceDeltaAsync(
        int supplierId,
        decimal amount,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", supplierId);
        command.Parameters.AddWithValue("@amount", amount);
        // isnull treats a NULL balance as 0: NULL plus 25.00 gives 25.00, and 100.00 plus -40.00
        // gives 60.00.
        command.CommandText = @"update supplier set currentbalance = isnull(currentbalance, 0) + @amount where id = @id";
        var rowsChanged = await command.ExecuteNonQueryAsync();
        // Throws on any count other than one, including 0 when no supplier has this ID; the
        // caller's transaction handling decides whether to roll back.
        if (rowsChanged != 1)
            throw new InvalidOperationException("Failure; Attempted to Update Supplier Balance For More Than 1 Item");
    }

    /// <summary>
    /// The command gets no transaction, and SqlClient rejects a command on a connection with a
    /// pending local transaction not assigned to it, so call this outside one; null means no row
    /// matched.
    /// </summary>
    public async Task<SupplierDTO?> RetrieveAsync(int supplierId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", supplierId);
        command.CommandText = SelectSupplierSql + " where id = @id";
        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? MapSupplier(reader) : null;
    }

    /// <summary>
    /// Returns an empty list when the company has no suppliers; with no order by, row order is
    /// whatever the server returns.
    /// </summary>
    public async Task<IReadOnlyList<SupplierDTO>> RefreshAsync(int companyId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = SelectSupplierSql + " where company_id = @company_id";
        await using var reader = await command.ExecuteReaderAsync();
        var suppliers = new List<SupplierDTO>();
        while (await reader.ReadAsync())
            suppliers.Add(MapSupplier(reader));
        return suppliers;
    }

    /// <summary>
    /// Reads only the first row, so if several suppliers of the company have isdefault = 1 the one
    /// returned is whichever the server yields first; null when none does.
    /// </summary>
    public async Task<SupplierDTO?> GetDefaultAsync(int companyId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = SelectSupplierSql + " where isdefault = 1 and company_id = @company_id";
        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? MapSupplier(reader) : null;
    }

    /// <summary>
    /// Nullable text columns map NULL to empty string and balances to zero; suppname, userass,
    /// isinactive, created and id are read unchecked, so a NULL there makes the typed getter throw.
    /// </summary>
    private static SupplierDTO MapSupplier(SqlDataReader reader) =>
        new SupplierDTO(
            GetString(reader, "suppname"),
            GetInt32(reader, "userass"),
            reader["othernames"] is DBNull ? string.Empty : GetString(reader, "othernames"))
        {
            Address = reader["suppaddress"] is DBNull ? string.Empty : GetString(reader, "suppaddress"),
            City = reader["suppcity"] is DBNull ? string.Empty : GetString(reader, "suppcity"),
            Country = reader["suppcountry"] is DBNull ? string.Empty : GetString(reader, "suppcountry"),
            Phone = reader["phonenum"] is DBNull ? string.Empty : GetString(reader, "phonenum"),
            Email = reader["email"] is DBNull ? string.Empty : GetString(reader, "email"),
            OpeningBalance = reader["openingbalance"] is DBNull ? decimal.Zero : GetDecimal(reader, "openingbalance"),
            CurrentBalance = reader["currentbalance"] is DBNull ? decimal.Zero : GetDecimal(reader, "currentbalance"),
            IsInactive = GetBoolean(reader, "isinactive"),
            Created = GetDateTime(reader, "created"),
            ID = GetInt32(reader, "id")
        };

    /// <summary>
    /// These getters find each column by name, so mapping does not depend on the select's column
    /// order.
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

    private static void AddWriteParameters(SqlCommand command, SupplierDTO supplier, int? companyId = null)
    {
        if (companyId.HasValue)
            command.Parameters.AddWithValue("@company_id", companyId.Value);
        command.Parameters.AddWithValue("@name", supplier.FirstName);
        command.Parameters.AddWithValue("@othernames", supplier.OtherNames ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@address", supplier.Address ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@city", supplier.City ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@country", supplier.Country ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@phone", supplier.Phone ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@email", supplier.Email ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@inactive", supplier.IsInactive);
        command.Parameters.AddWithValue("@userass", supplier.AssociatedUser);
        command.Parameters.AddWithValue("@opening_balance", supplier.OpeningBalance);
        command.Parameters.AddWithValue("@current_balance", supplier.CurrentBalance);
    }
}
