/*
 * Reads and writes rows of the expenseitems table over a caller-supplied SQL Server connection,
 * mapping them to and from ExpenseDTO. Write methods take a SqlTransaction and enlist every
 * command in it, so the caller groups these writes and decides when to commit or roll back.
 * Inserts and updates share one parameter builder and choose between two SQL texts with a replay
 * flag: when set, created and current balance come from the DTO; otherwise the database keeps or
 * supplies them. Reads share one select list, append their own filter and map each row through one
 * mapper.
 */
using System.Data;
using ZaldeTro.Dranerel.dto.Transactions;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions;

public sealed class ExpenseSqlStore
{
    /// <summary>
    /// Shared column list with no where clause; RetrieveAsync, RefreshAsync and GetDefaultAsync
    /// each append their own filter to it.
    /// </summary>
    private const string SelectExpenseSql = """
        select id, expname, acctnumber, isinactive, openingbalance,
               currentbalance, expenseDesc, created, userass
        from expenseitems
        """;

    /// <summary>
    /// Inserts one expense and writes the new id and created value back into the passed DTO, so the
    /// caller sees the stored identity after the call.
    /// </summary>
    public async Task InsertAsync(
        ExpenseDTO expense,
        int companyId,
        bool preserveReplayState,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(expense);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        // Validation runs before any command is created, so a blank or whitespace-only name never
        // reaches the database.
        if (string.IsNullOrWhiteSpace(expense.Name))
            throw new ArgumentException("Invalid Name!", nameof(expense));
        await using var command = connection.CreateCommand();
        // Without this the command would not run inside the caller's transaction.
        command.Transaction = transaction;
        AddWriteParameters(command, expense, companyId);
        // In replay mode the DTO's created timestamp and current balance are stored as given;
        // otherwise created is left out of the insert, so the database decides it.
        if (preserveReplayState)
        {
            command.Parameters.AddWithValue("@created", expense.Created);
            command.CommandText = """
                insert into expenseitems
                    (company_id, expname, isinactive, acctnumber, openingbalance,
                     currentbalance, expenseDesc, userass, created)
                output inserted.id, inserted.created
                values
                    (@company_id, @name, @inactive, @account_number, @opening_balance,
                     @current_balance, @description, @userass, @created)
                """;
        }
        else
        {
            // Current balance is set from @opening_balance here, so a new expense with opening
            // balance 500 starts with current balance 500.
            command.CommandText = """
                insert into expenseitems
                    (company_id, expname, isinactive, acctnumber, openingbalance,
                     currentbalance, expenseDesc, userass)
                output inserted.id, inserted.created
                values
                    (@company_id, @name, @inactive, @account_number, @opening_balance,
                     @opening_balance, @description, @userass)
                """;
        }
        await using var reader = await command.ExecuteReaderAsync();
        // The output clause should yield one row; no row means no id can be reported, so the
        // method fails instead of leaving the DTO half-filled.
        if (!await reader.ReadAsync())
            throw new InvalidOperationException("The expense insert did not return an ID and creation timestamp.");
        expense.ID = reader.GetInt32(0);
        expense.Created = reader.GetDateTime(1);
    }

    /// <summary>
    /// Updates one expense by id and returns the company_id of the updated row, or null when no row
    /// has that id.
    /// </summary>
    public async Task<int?> UpdateAsync(ExpenseDTO expense, bool preserveReplayState, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(expense);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        // An ID of 0 is rejected before a command is built.
        if (expense.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(expense));
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddWriteParameters(command, expense);
        command.Parameters.AddWithValue("@id", expense.ID);
        if (preserveReplayState)
        {
            command.Parameters.AddWithValue("@created", expense.Created);
            command.CommandText = """
                update expenseitems set
                    expname = @name,
                    isinactive = @inactive,
                    acctnumber = @account_number,
                    openingbalance = @opening_balance,
                    currentbalance = @current_balance,
                    expenseDesc = @description,
                    userass = @userass,
                    created = @created
                output inserted.company_id
                where id = @id
                """;
        }
        else
        {
            // Outside replay mode only descriptive fields and the opening balance change; current
            // balance, userass and created keep their stored values.
            command.CommandText = """
                update expenseitems set
                    expname = @name,
                    isinactive = @inactive,
                    acctnumber = @account_number,
                    openingbalance = @opening_balance,
                    expenseDesc = @description
                output inserted.company_id
                where id = @id
                """;
        }
        var value = await command.ExecuteScalarAsync();
        // No output row gives null, which the caller can read as no matching expense.
        return value is not null and not DBNull ? Convert.ToInt32(value) : null;
    }

    /// <summary>
    /// Deletes one expense only when no writeoff or payment row refers to it, returning the deleted
    /// row's company_id or null if no row had that id.
    /// </summary>
    public async Task<int?> DeleteAsync(int expenseId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", expenseId);
        command.CommandText = "select count(*) from writeoff where expenseid = @id";
        // The same command and @id parameter are reused for both counts and the delete; changing
        // only CommandText keeps the one parameter bound.
        var writeoffs = await command.ExecuteScalarAsync() as int? ?? 0;
        command.CommandText = "select count(*) from payment where expenseid = @id";
        var payments = await command.ExecuteScalarAsync() as int? ?? 0;
        // Any dependent row blocks the delete: with 0 writeoffs and 2 payments it throws before
        // the delete statement runs.
        if (writeoffs != 0 || payments != 0) throw new InvalidOperationException("Dependency exists, failed to delete!");
        command.CommandText = "delete from expenseitems output deleted.company_id where id = @id";
        var value = await command.ExecuteScalarAsync();
        return value is not null and not DBNull ? Convert.ToInt32(value) : null;
    }

    /// <summary>
    /// Adds a signed amount to the stored current balance in SQL, so a balance of 100 with amount
    /// -25 becomes 75.
    /// </summary>
    public async Task ApplyBalanceDeltaAsync(int expenseId, decimal amount, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", expenseId);
        command.Parameters.AddWithValue("@amount", amount);
        command.CommandText = "update expenseitems set currentbalance = currentbalance + @amount where id = @id";
        // Throws unless exactly one row changed, so an id that matches no row also fails.
        if (await command.ExecuteNonQueryAsync() != 1)
            throw new InvalidOperationException("Failure; Attempted to Update Expense Balance For More Than 1 Item");
    }

    /// <summary>
    /// Returns the expense with the given id, or null if none; this command is not given a
    /// transaction.
    /// </summary>
    public async Task<ExpenseDTO?> RetrieveAsync(int expenseId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", expenseId);
        command.CommandText = SelectExpenseSql + " where id = @id";
        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? MapExpense(reader) : null;
    }

    public async Task<IReadOnlyList<ExpenseDTO>> RefreshAsync(int companyId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = SelectExpenseSql + " where company_id = @company_id";
        await using var reader = await command.ExecuteReaderAsync();
        var expenses = new List<ExpenseDTO>();
        while (await reader.ReadAsync()) expenses.Add(MapExpense(reader));
        return expenses;
    }

    /// <summary>
    /// Only the first matching row is mapped; if several rows for the company have isdefault = 1,
    /// the rest are ignored.
    /// </summary>
    public async Task<ExpenseDTO?> GetDefaultAsync(int companyId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = SelectExpenseSql + " where isdefault = 1 and company_id = @company_id";
        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? MapExpense(reader) : null;
    }

    /// <summary>
    /// Builds an ExpenseDTO from the current row; account number, description and both balances
    /// turn SQL NULL into empty string or 0, while name, userass, isinactive, created and id are
    /// read without a null check.
    /// </summary>
    private static ExpenseDTO MapExpense(SqlDataReader reader) => new(
        GetString(reader, "expname"), GetInt32(reader, "userass"))
    {
        AccountNumber = reader["acctnumber"] is DBNull ? string.Empty : GetString(reader, "acctnumber"),
        IsInactive = GetBoolean(reader, "isinactive"),
        OpeningBalance = reader["openingbalance"] is DBNull ? 0m : GetDecimal(reader, "openingbalance"),
        CurrentBalance = reader["currentbalance"] is DBNull ? 0m : GetDecimal(reader, "currentbalance"),
        Description = reader["expenseDesc"] is DBNull ? string.Empty : GetString(reader, "expenseDesc"),
        Created = GetDateTime(reader, "created"),
        ID = GetInt32(reader, "id")
    };

    /// <summary>
    /// Each helper resolves the column by name, so the order of columns in SelectExpenseSql does
    /// not matter to the mapper.
    /// </summary>
    private static string GetString(SqlDataReader reader, string columnName) => reader.GetString(reader.GetOrdinal(columnName));
    private static int GetInt32(SqlDataReader reader, string columnName) => reader.GetInt32(reader.GetOrdinal(columnName));
    private static decimal GetDecimal(SqlDataReader reader, string columnName) => reader.GetDecimal(reader.GetOrdinal(columnName));
    private static bool GetBoolean(SqlDataReader reader, string columnName) => reader.GetBoolean(reader.GetOrdinal(columnName));
    private static DateTime GetDateTime(SqlDataReader reader, string columnName) => reader.GetDateTime(reader.GetOrdinal(columnName));
    /// <summary>
    /// companyId is passed only by InsertAsync, since updates never change company_id.
    /// </summary>
    private static void AddWriteParameters(SqlCommand command, ExpenseDTO expense, int? companyId = null)
    {
        if (companyId.HasValue) command.Parameters.AddWithValue("@company_id", companyId.Value);
        command.Parameters.AddWithValue("@name", expense.Name);
        command.Parameters.AddWithValue("@inactive", expense.IsInactive);
        // A null account number or description is sent as DBNull so the column is stored as SQL
        // NULL.
        command.Parameters.AddWithValue("@account_number", expense.AccountNumber ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@opening_balance", expense.OpeningBalance);
        command.Parameters.AddWithValue("@current_balance", expense.CurrentBalance);
        command.Parameters.AddWithValue("@description", expense.Description ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@userass", expense.AssociatedUser);
    }
}
