/*
 * Reads and writes expense payments, which are rows of the shared payment table with a non-null
 * expenseid; every query, update and delete here filters on that column. Writers use the caller's
 * connection and transaction and never commit, so the caller groups the steps. InsertAsync records
 * the row only, and balance changes come from a separate ApplyEffectsAsync call.
 * DeleteWithReversalAsync archives the row, reverses its effects and deletes it in one pass, while
 * the replay methods touch only the payment row and report its company_id.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

public sealed class ExpensePaymentSqlStore
{
    /// <summary>
    /// Map reads these columns by name, so dropping one here makes every read method throw.
    /// </summary>
    private const string SelectSql = "select id,acctid,explanation,expenseid,amount,created,userass,sessionid,transactiondate,locationid from payment";

    /// <summary>
    /// Writes the generated id and the stored created value back into payment. With preserveCreated
    /// false the created column is left out so the database supplies it; with true the DTO's
    /// Created is stored as given. Only a zero total is rejected, not a negative one.
    /// </summary>
    public async Task InsertAsync(ExpensePaymentDto payment,int companyId,bool preserveCreated,SqlConnection connection,SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(payment);
        if (payment.TotalAmount==0) throw new ArgumentException("Total Cannot Be Zero!",nameof(payment));
        await using var command=connection.CreateCommand();
        command.Transaction=transaction;AddParameters(command,payment,companyId);
        // The @created parameter and the optional created column below are both keyed on
        // preserveCreated, so they stay in step.
        if(preserveCreated)command.Parameters.AddWithValue("@created",payment.Created);
        command.CommandText=$"""
            insert into payment(company_id,acctid,explanation,expenseid,amount,userass,sessionID,transactiondate,locationid{(preserveCreated?",created":"")})
            output inserted.id,inserted.created values(@company_id,@acctid,@explanation,@expenseid,@amount,@userass,@sessionID,@transactiondate,@locationid{(preserveCreated?",@created":"")})
            """;
        await using var reader=await command.ExecuteReaderAsync();
        if(!await reader.ReadAsync())throw new InvalidOperationException("The expense payment insert returned no identity.");
        payment.ID=reader.GetInt32(0);payment.Created=reader.GetDateTime(1);
    }

    /// <summary>
    /// Overwrites every stored field from the DTO, created included, but leaves company_id as it
    /// was. Returns company_id from the output clause, or null when no row has that id with a
    /// non-null expenseid.
    /// </summary>
    public async Task<int?> UpdateReplayAsync(ExpensePaymentDto payment,SqlConnection connection,SqlTransaction transaction)
    {
        if(payment.ID==0)throw new ArgumentException("A valid ID is required.",nameof(payment));
        await using var command=connection.CreateCommand();
        command.Transaction=transaction;AddParameters(command,payment);
        command.Parameters.AddWithValue("@id",payment.ID);command.Parameters.AddWithValue("@created",payment.Created);
        command.CommandText="""
            update payment set expenseid=@expenseid,acctid=@acctid,explanation=@explanation,amount=@amount,userass=@userass,sessionID=@sessionID,transactiondate=@transactiondate,locationid=@locationid,created=@created
            output inserted.company_id where id=@id and expenseid is not null
            """;
        var value=await command.ExecuteScalarAsync();
        return value is null or DBNull ? null : Convert.ToInt32(value);
    }

    /// <summary>
    /// Removes only the row, with no balance change or backup copy; a second call with the same id
    /// returns null.
    /// </summary>
    public async Task<int?> DeleteReplayAsync(int id,SqlConnection connection,SqlTransaction transaction)
    {
        await using var command=connection.CreateCommand();
        command.Transaction=transaction;command.Parameters.AddWithValue("@id",id);
        command.CommandText="delete from payment output deleted.company_id where id=@id and expenseid is not null";
        var value=await command.ExecuteScalarAsync();
        return value is null or DBNull ? null : Convert.ToInt32(value);
    }

    /// <summary>
    /// Moves TotalAmount times direction into the expense item's balance and out of the cash
    /// account's. For an amount of 50, direction 1 adds 50 to expenseitems and takes 50 from
    /// cashacct; direction -1 undoes that. A NULL balance counts as 0.
    /// </summary>
    public async Task ApplyEffectsAsync(ExpensePaymentDto payment,int direction,SqlConnection connection,SqlTransaction transaction)
    {
        await using var command=connection.CreateCommand();
        command.Transaction=transaction;
        command.Parameters.AddWithValue("@amount",payment.TotalAmount*direction);command.Parameters.AddWithValue("@expenseid",payment.ExpenseId);
        command.CommandText="update expenseitems set currentbalance=isnull(currentbalance,0)+@amount where id=@expenseid";
        await command.ExecuteNonQueryAsync();
        // The command is reused, so @amount keeps the signed value bound for the first statement.
        command.Parameters.AddWithValue("@acctid",payment.AccountId);
        command.CommandText="update cashacct set currentbalance=isnull(currentbalance,0)-@amount where id=@acctid";
        await command.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// The reversal amounts, expense and account come from the DTO passed in, not from the stored
    /// row. Returns false with no changes when no expense payment has this id.
    /// </summary>
    public async Task<bool> DeleteWithReversalAsync(ExpensePaymentDto payment,int deletedById,string? deletedByName,SqlConnection connection,SqlTransaction transaction)
    {
        await using var command=connection.CreateCommand();
        command.Transaction=transaction;
        command.Parameters.AddWithValue("@id",payment.ID);command.Parameters.AddWithValue("@deletedbyid",deletedById);command.Parameters.AddWithValue("@deletedbyname",(object?)deletedByName??DBNull.Value);
        // A payment already deleted is not reversed again.
        command.CommandText="select count(*) from payment where id=@id and expenseid is not null";if(Convert.ToInt32(await command.ExecuteScalarAsync())==0){return false;}
        // The archive copy, with who deleted it, must come before the delete because it selects
        // from the live row.
        command.CommandText="""
            insert into backupschema.payment(id,acctid,explanation,expenseid,amount,created,userass,sessionid,locationid,transactiondate,deletedbyname,deletedbyid)
            select id,acctid,explanation,expenseid,amount,created,userass,sessionid,locationid,transactiondate,@deletedbyname,@deletedbyid from payment where id=@id
            """;
        await command.ExecuteNonQueryAsync();
        await ApplyEffectsAsync(payment,-1,connection,transaction);
        command.CommandText="delete from payment where id=@id and expenseid is not null";
        await command.ExecuteNonQueryAsync();
        return true;
    }

    public async Task<ExpensePaymentDto?> RetrieveAsync(int id,SqlConnection connection)
    {
        await using var command=connection.CreateCommand();
        command.Parameters.AddWithValue("@id",id);
        command.CommandText=$"{SelectSql} where id=@id and expenseid is not null";
        await using var reader=await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? Map(reader) : null;
    }

    public async Task<IReadOnlyList<ExpensePaymentDto>> GetManyAsync(int companyId,DateTime start,DateTime end,SqlConnection connection)
    {
        await using var command=connection.CreateCommand();
        command.Parameters.AddWithValue("@company",companyId);command.Parameters.AddWithValue("@start",start);command.Parameters.AddWithValue("@end",end);
        command.CommandText=$"{SelectSql} where expenseid is not null and company_id=@company and created between @start and @end order by created desc";
        return await ReadAsync(command);
    }

    public async Task<IReadOnlyList<ExpensePaymentDto>> GetForSessionAsync(int sessionId,SqlConnection connection)
    {
        await using var command=connection.CreateCommand();
        command.Parameters.AddWithValue("@session",sessionId);
        command.CommandText=$"{SelectSql} where expenseid is not null and sessionid=@session order by created desc";
        return await ReadAsync(command);
    }

    /// <summary>
    /// The company id is bound only by InsertAsync, since the update leaves company_id alone. A
    /// null Explanation goes as DBNull so the column is written as NULL.
    /// </summary>
    private static void AddParameters(SqlCommand c,ExpensePaymentDto p,int? company=null)
    {
        if(company.HasValue)c.Parameters.AddWithValue("@company_id",company.Value);
        c.Parameters.AddWithValue("@expenseid",p.ExpenseId);c.Parameters.AddWithValue("@acctid",p.AccountId);
        c.Parameters.AddWithValue("@explanation",(object?)p.Explanation??DBNull.Value);
        c.Parameters.AddWithValue("@amount",p.TotalAmount);c.Parameters.AddWithValue("@userass",p.AssociatedUser);
        c.Parameters.AddWithValue("@sessionID",p.SessionId);c.Parameters.AddWithValue("@transactiondate",p.TransactionDate);c.Parameters.AddWithValue("@locationid",p.LocationId);
    }

    private static async Task<IReadOnlyList<ExpensePaymentDto>> ReadAsync(SqlCommand c)
    {
        await using var r=await c.ExecuteReaderAsync();var values=new List<ExpensePaymentDto>();
        while(await r.ReadAsync())values.Add(Map(r));
        return values;
    }

    /// <summary>
    /// A NULL explanation becomes null; every other column is read as non-null, so a NULL there
    /// throws.
    /// </summary>
    private static ExpensePaymentDto Map(SqlDataReader r)=>new(r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("acctid")),r.GetInt32(r.GetOrdinal("expenseid")),r.GetInt32(r.GetOrdinal("locationid")),r.GetInt32(r.GetOrdinal("sessionid")),r.GetDecimal(r.GetOrdinal("amount")),"Original")
    {Explanation=r["explanation"] is DBNull ? null : r.GetString(r.GetOrdinal("explanation")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),Created=r.GetDateTime(r.GetOrdinal("created")),ID=r.GetInt32(r.GetOrdinal("id"))};
}
