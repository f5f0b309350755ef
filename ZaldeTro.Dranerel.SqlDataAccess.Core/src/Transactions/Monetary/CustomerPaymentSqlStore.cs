/*
 * Records customer payments in SQL Server and keeps the linked customer balance, cash account
 * balance and optional return row in step with them. InsertAsync writes the row and
 * ApplyEffectsAsync then moves the amount between balances; DeleteWithReversalAsync undoes those
 * moves, copies the row to backupschema.payment and removes it. The replay methods change or
 * delete a row and report its company, and the read methods map rows back through Map. Every read,
 * update and delete only matches payment rows whose custid is set.
 */
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using Microsoft.Data.SqlClient;
namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;
public sealed class CustomerPaymentSqlStore
{
    /// <summary>
    /// The column list has no company_id, so mapped payments never carry their company.
    /// </summary>
    private const string SelectSql="select id,acctid,explanation,custid,returnid,amount,created,userass,sessionid,transactiondate,locationid from payment";
    /// <summary>
    /// Only a zero total is refused; negative totals pass through. The caller owns the connection
    /// and transaction, and the method writes the new id and created value back onto the payment.
    /// </summary>
    public async Task InsertAsync(CustomerPaymentDto payment,int companyId,bool preserveCreated,SqlConnection connection,SqlTransaction transaction)
    {
        if(payment.TotalAmount==0){throw new ArgumentException("Total Cannot Be Zero!",nameof(payment));}
        await using var command=connection.CreateCommand();command.Transaction=transaction;AddParameters(command,payment,companyId);
        // When preserveCreated is false the created column is left out of the insert, so the
        // stored value comes from the database side; the output clause returns it either way.
        if(preserveCreated){command.Parameters.AddWithValue("@created",payment.Created);}
        command.CommandText=$"""
            insert into payment(company_id,acctid,explanation,custid,returnid,amount,userass,sessionID,transactiondate,locationid{(preserveCreated?",created":"")})
            output inserted.id,inserted.created values(@company_id,@acctid,@explanation,@custid,@returnid,@amount,@userass,@sessionID,@transactiondate,@locationid{(preserveCreated?",@created":"")})
            """;
        await using var reader=await command.ExecuteReaderAsync();if(!await reader.ReadAsync()){throw new InvalidOperationException("The customer payment insert returned no identity.");}
        payment.ID=reader.GetInt32(0);payment.Created=reader.GetDateTime(1);
    }
    /// <summary>
    /// One command is reused, so parameters pile up across the statements and each statement names
    /// only the ones it needs. Example with amount 50: customer balance 100 becomes 150 and cash
    /// account 200 becomes 150, with a NULL balance counted as 0.
    /// </summary>
    public async Task ApplyEffectsAsync(CustomerPaymentDto payment,decimal? refundAmountPaid,int? refundStatus,SqlConnection connection,SqlTransaction transaction)
    {
        await using var command=connection.CreateCommand();command.Transaction=transaction;command.Parameters.AddWithValue("@amount",payment.TotalAmount);
        // The return row is only touched when a return id and both refund values are supplied;
        // amountpaid is set to the given value, not increased.
        if(payment.AssociatedReturnsInId!=0&&refundAmountPaid.HasValue&&refundStatus.HasValue)
        {
            command.Parameters.AddWithValue("@returnid",payment.AssociatedReturnsInId);command.Parameters.AddWithValue("@refundAmount",refundAmountPaid.Value);command.Parameters.AddWithValue("@refundStatus",refundStatus.Value);
            command.CommandText="update returnsin set amountpaid=@refundAmount,refundstatus=@refundStatus where id=@returnid";await command.ExecuteNonQueryAsync();
        }
        command.Parameters.AddWithValue("@custid",payment.CustomerId);
        command.CommandText="update customer set lastvisit=getdate(),currentbalance=isnull(currentbalance,0)+@amount where person_id=@custid";await command.ExecuteNonQueryAsync();
        command.Parameters.AddWithValue("@acctid",payment.AccountId);
        command.CommandText="update cashacct set currentbalance=isnull(currentbalance,0)-@amount where id=@acctid";await command.ExecuteNonQueryAsync();
    }
    /// <summary>
    /// All balance changes use the amounts, customer and account on the passed payment, not the
    /// stored row. Returns false, changing nothing, when no matching row with a customer exists.
    /// </summary>
    public async Task<bool> DeleteWithReversalAsync(CustomerPaymentDto payment,int deletedById,string? deletedByName,SqlConnection connection,SqlTransaction transaction)
    {
        await using var command=connection.CreateCommand();command.Transaction=transaction;command.Parameters.AddWithValue("@id",payment.ID);command.Parameters.AddWithValue("@amount",payment.TotalAmount);
        // A payment already deleted, or one with no customer, is not reversed again.
        command.CommandText="select count(*) from payment where id=@id and custid is not null";if(Convert.ToInt32(await command.ExecuteScalarAsync())==0){return false;}
        // On reversal the payment amount is taken off amountpaid and refundstatus is reset to 0,
        // rather than restoring earlier values.
        if(payment.AssociatedReturnsInId!=0)
        {
            command.Parameters.AddWithValue("@returnid",payment.AssociatedReturnsInId);command.CommandText="update returnsin set amountpaid=isnull(amountpaid,0)-@amount,refundstatus=0 where id=@returnid";await command.ExecuteNonQueryAsync();
        }
        command.Parameters.AddWithValue("@custid",payment.CustomerId);
        // These two updates flip the signs used in ApplyEffectsAsync, so the amount 50 example
        // takes the balances from 150 back to 100 and from 150 back to 200.
        command.CommandText="update customer set lastvisit=getdate(),currentbalance=isnull(currentbalance,0)-@amount where person_id=@custid";await command.ExecuteNonQueryAsync();
        command.Parameters.AddWithValue("@acctid",payment.AccountId);
        command.CommandText="update cashacct set currentbalance=isnull(currentbalance,0)+@amount where id=@acctid";await command.ExecuteNonQueryAsync();
        command.Parameters.AddWithValue("@deletedbyid",deletedById);command.Parameters.AddWithValue("@deletedbyname",deletedByName??(object)DBNull.Value);
        // The copy has to run before the delete, because it selects the row from payment by id.
        command.CommandText="""
            insert into backupschema.payment(id,acctid,explanation,custid,returnid,amount,created,userass,sessionid,locationid,transactiondate,deletedbyname,deletedbyid)
            select id,acctid,explanation,custid,returnid,amount,created,userass,sessionid,locationid,transactiondate,@deletedbyname,@deletedbyid from payment where id=@id
            """;
        await command.ExecuteNonQueryAsync();
        // Only rows with a customer are deleted, matching every read and replay here.
        command.CommandText="delete from payment where id=@id and custid is not null";await command.ExecuteNonQueryAsync();return true;
    }
    /// <summary>
    /// No company parameter is added here, so company_id stays as stored. The created value is
    /// overwritten with the payment's own. Returns the row's company_id, or null when no row with
    /// that id and a customer exists.
    /// </summary>
    public async Task<int?> UpdateReplayAsync(CustomerPaymentDto payment,SqlConnection connection,SqlTransaction transaction)
    {
        if(payment.ID==0){throw new ArgumentException("A valid ID is required.",nameof(payment));}
        await using var command=connection.CreateCommand();command.Transaction=transaction;AddParameters(command,payment);command.Parameters.AddWithValue("@id",payment.ID);command.Parameters.AddWithValue("@created",payment.Created);
        command.CommandText="update payment set custid=@custid,returnid=@returnid,acctid=@acctid,explanation=@explanation,amount=@amount,userass=@userass,sessionID=@sessionID,transactiondate=@transactiondate,locationid=@locationid,created=@created output inserted.company_id where id=@id and custid is not null";
        var value=await command.ExecuteScalarAsync();return value is DBNull||value is null?null:Convert.ToInt32(value);
    }
    public async Task<int?> DeleteReplayAsync(int id,SqlConnection connection,SqlTransaction transaction)
    {
        await using var command=connection.CreateCommand();command.Transaction=transaction;command.Parameters.AddWithValue("@id",id);
        command.CommandText="delete from payment output deleted.company_id where id=@id and custid is not null";
        // ExecuteScalar gives null when the output clause yields no row, so a missing or
        // customerless id comes back as null rather than an error.
        var value=await command.ExecuteScalarAsync();return value is DBNull||value is null?null:Convert.ToInt32(value);
    }
    /// <summary>
    /// No transaction is set here, so the caller's connection must not have one open that the
    /// command would need to join.
    /// </summary>
    public async Task<CustomerPaymentDto?> RetrieveAsync(int id,SqlConnection connection)
    {
        await using var command=connection.CreateCommand();command.Parameters.AddWithValue("@id",id);command.CommandText=SelectSql+" where id=@id and custid is not null";
        await using var reader=await command.ExecuteReaderAsync();return await reader.ReadAsync()?Map(reader):null;
    }
    public async Task<IReadOnlyList<CustomerPaymentDto>> GetManyAsync(int companyId,DateTime start,DateTime end,SqlConnection connection)
    {
        await using var command=connection.CreateCommand();command.Parameters.AddWithValue("@company",companyId);command.Parameters.AddWithValue("@start",start);command.Parameters.AddWithValue("@end",end);
        // BETWEEN includes both ends of the range, and rows come back newest first.
        command.CommandText=SelectSql+" where custid is not null and company_id=@company and created between @start and @end order by created desc";return await ReadAsync(command);
    }
    public async Task<IReadOnlyList<CustomerPaymentDto>> GetForSessionAsync(int sessionId,SqlConnection connection)
    {
        await using var command=connection.CreateCommand();command.Parameters.AddWithValue("@session",sessionId);command.CommandText=SelectSql+" where custid is not null and sessionid=@session order by created desc";return await ReadAsync(command);
    }
    /// <summary>
    /// A zero return id is stored as NULL, and Map turns NULL back into 0, so the two stay mirror
    /// images.
    /// </summary>
    private static void AddParameters(SqlCommand c,CustomerPaymentDto p,int? company=null)
    {
        if(company.HasValue){c.Parameters.AddWithValue("@company_id",company.Value);}
        c.Parameters.AddWithValue("@custid",p.CustomerId);c.Parameters.AddWithValue("@returnid",p.AssociatedReturnsInId==0?DBNull.Value:p.AssociatedReturnsInId);c.Parameters.AddWithValue("@acctid",p.AccountId);c.Parameters.AddWithValue("@explanation",p.Explanation??(object)DBNull.Value);c.Parameters.AddWithValue("@amount",p.TotalAmount);c.Parameters.AddWithValue("@userass",p.AssociatedUser);c.Parameters.AddWithValue("@sessionID",p.SessionId);c.Parameters.AddWithValue("@transactiondate",p.TransactionDate);c.Parameters.AddWithValue("@locationid",p.LocationId);
    }
    private static async Task<IReadOnlyList<CustomerPaymentDto>> ReadAsync(SqlCommand c){await using var r=await c.ExecuteReaderAsync();var x=new List<CustomerPaymentDto>();while(await r.ReadAsync()){x.Add(Map(r));}return x;}
    /// <summary>
    /// Columns are looked up by name rather than position, so the order in SelectSql can change
    /// without breaking this; a NULL explanation maps to null.
    /// </summary>
    private static CustomerPaymentDto Map(SqlDataReader r)=>new(r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("custid")),r.GetInt32(r.GetOrdinal("acctid")),r.GetInt32(r.GetOrdinal("locationid")),r.GetInt32(r.GetOrdinal("sessionid")),r["returnid"] is DBNull?0:r.GetInt32(r.GetOrdinal("returnid")),r.GetDecimal(r.GetOrdinal("amount")),"Original"){Explanation=r["explanation"] is DBNull?null:r.GetString(r.GetOrdinal("explanation")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),Created=r.GetDateTime(r.GetOrdinal("created")),ID=r.GetInt32(r.GetOrdinal("id"))};
}
