/*
 * Stores return-in transactions in SQL Server as one returnsin header row plus returnsinline rows
 * keyed by txid, and reads them back into ReturnsInDto objects with their cart lines. Writes take
 * a caller-supplied connection and transaction, so a header, its lines, stock balances and the
 * customer balance can be committed or rolled back together. Plain insert, replay update and
 * delete touch only the header and lines. UpdateWithEffectsAsync and DeleteWithReversalAsync also
 * undo or apply the stock and customer-balance effects around them. Reads load headers first, then
 * fetch each header's lines once its reader is closed.
 */
using System.Data;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using Microsoft.Data.SqlClient;
namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
public sealed class ReturnsInSqlStore
{
    /// <summary>
    /// The inner joins to person, once for the customer and once for the creating user, drop any
    /// header whose custid or userass has no person row, so lookups return nothing for it.
    /// </summary>
    private const string SelectHeader = "select a.id,a.created,a.userass,sessionID,locationid,transactiondate,note,discount,othercharges,amountpaid,salesid,custid,refundstatus,total,\nconcat(b.firstname,' ',b.othernames) as custname,concat(c.firstname,' ',c.othernames) as created_by\nfrom (returnsin a inner join person b on a.custid=b.id) inner join person c on a.userass=c.id";
    public async Task InsertAsync(ReturnsInDto x, int companyId, bool preserveCreated, SqlConnection c, SqlTransaction t)
    {
        // Validation runs only when the database assigns the created timestamp. When a created
        // value is carried over, the DTO is written as given.
        if (!preserveCreated) Validate(x);
        await using SqlCommand q = c.CreateCommand();
        q.Transaction=t; AddHeader(q,x,companyId);if(preserveCreated)q.Parameters.AddWithValue("@created",x.Created);
        // With preserveCreated the column list and values list each gain a created entry.
        // Otherwise the table default fills it, and the OUTPUT clause hands back both the new id
        // and created.
        q.CommandText=$"insert into returnsin(company_id,userass,sessionID,locationid,transactiondate,discount,othercharges,total,amountpaid,salesid,custid,refundstatus,note{(preserveCreated?",created":"")})\n" +$"output inserted.id,inserted.created values(@company,@user,@session,@location,@date,@discount,@other,@total,@paid,@sale,@customer,@status,@note{(preserveCreated?",@created":"")})";
        // The reader must be closed before ReplaceLinesAsync runs a new command on the same
        // connection. The lines need x.ID, which is only known after this read.
        await using(SqlDataReader r=await q.ExecuteReaderAsync()){if(!await r.ReadAsync())throw new InvalidOperationException("Return-in insert returned no identity.");x.ID=r.GetInt32(0);x.Created=r.GetDateTime(1);}await ReplaceLinesAsync(x,c,t);
    }
    public async Task<int?> UpdateReplayAsync(ReturnsInDto x, SqlConnection c, SqlTransaction t)
    {
        if(x.ID==0)throw new ArgumentException("A valid ID is required.",nameof(x));
        await using var q=c.CreateCommand(); q.Transaction=t;AddHeader(q,x);q.Parameters.AddWithValue("@id",x.ID);q.Parameters.AddWithValue("@created",x.Created);
        // Unlike UpdateHeaderAsync this overwrites userass, sessionID and created too. It does not
        // validate. A null result means no row had this id, and the lines are then left as they
        // were.
        q.CommandText="update returnsin set userass=@user,sessionID=@session,locationid=@location,transactiondate=@date,discount=@discount,\n" +"othercharges=@other,total=@total,amountpaid=@paid,salesid=@sale,custid=@customer,refundstatus=@status,note=@note,created=@created\noutput inserted.company_id where id=@id";var o=await q.ExecuteScalarAsync();int? company=o is null or DBNull?null:Convert.ToInt32(o);if(company is null)return null;await ReplaceLinesAsync(x,c,t);return company;
    }
    public async Task<int?> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
    {
        // The one command and its @id are reused: lines are deleted first, then the header. Line
        // rows for the id are removed even when no header exists, in which case null is returned.
        await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@id",id);q.CommandText="delete from returnsinline where txid=@id";await q.ExecuteNonQueryAsync();q.CommandText="delete from returnsin output deleted.company_id where id=@id";var o=await q.ExecuteScalarAsync();return o is null or DBNull?null:Convert.ToInt32(o);
    }
    /// <summary>
    /// Reverses the original's effects (stock minus its quantities, customer balance plus its
    /// Balance), then writes the replacement and applies its effects. Example: original Balance 100
    /// and replacement 80 move the customer balance +100 then -80, a net +20. If no row matches,
    /// null is returned after the original's reversal has already run inside t.
    /// </summary>
    public async Task<int?> UpdateWithEffectsAsync(ReturnsInDto original, ReturnsInDto replacement, SqlConnection c, SqlTransaction t){await ApplyInventoryEffectsAsync(original,-1,c,t);await ApplyCustomerBalanceAsync(original,+1,c,t);var company=await UpdateHeaderAsync(replacement,c,t);if(company is not null){await ApplyInventoryEffectsAsync(replacement,+1,c,t);await ApplyCustomerBalanceAsync(replacement,-1,c,t);}return company;}
    public async Task<int?> DeleteWithReversalAsync(ReturnsInDto x,int deletedById,string? deletedByName,SqlConnection c,SqlTransaction t)
    {
        if(x.ID==0)throw new ArgumentException("A valid ID is required.",nameof(x));
        // ExecuteScalar reads the first result set, which here comes only from the closing select,
        // since the two inserts return row counts. The backups copy the stored rows, but the
        // reversal and delete that follow use x's own lines, location, customer and Balance.
        await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@id",x.ID);q.Parameters.AddWithValue("@by",deletedById);q.Parameters.AddWithValue("@name",deletedByName??(object)DBNull.Value);q.CommandText="insert into backupschema.returnsin(id,created,userass,sessionID,locationid,transactiondate,note,discount,othercharges,total,amountpaid,salesid,custid,refundstatus,deletedbyname,deletedbyid)\n" +"select id,created,userass,sessionID,locationid,transactiondate,note,discount,othercharges,total,amountpaid,salesid,custid,refundstatus,@name,@by from returnsin where id=@id;\n" +"insert into backupschema.returnsinline(txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice)\nselect txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice from returnsinline where txid=@id;\n" +"select company_id from returnsin where id=@id";var o=await q.ExecuteScalarAsync();if(o is null or DBNull)return null;await ApplyInventoryEffectsAsync(x,-1,c,t);await ApplyCustomerBalanceAsync(x,+1,c,t);await DeleteReplayAsync(x.ID,c,t);return Convert.ToInt32(o);
    }
    public async Task ApplyInventoryEffectsAsync(ReturnsInDto x,int direction,SqlConnection c,SqlTransaction t)
    {
        // A new command is built per line. The update-then-insert on @@rowcount seeds a missing
        // location balance with the signed quantity: reversing 3 units never stocked at that
        // location inserts -3. The usage count rises by one per line in either direction.
        foreach(var i in x.CartItems){await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@item",i.Item.ID);q.Parameters.AddWithValue("@location",x.LocationId);q.Parameters.AddWithValue("@qty",i.Quantity*direction); q.CommandText= "update inventory_balance_by_location set currentbalance=currentbalance+@qty where inventoryid=@item and locationid=@location;\n" + "if @@rowcount=0 insert into inventory_balance_by_location(inventoryid,currentbalance,locationid) values(@item,@qty,@location)";await q.ExecuteNonQueryAsync();q.CommandText="update activeinventory set usagecount=usagecount+1,lastused=getdate() where id=@item";await q.ExecuteNonQueryAsync();}
    }
    public async Task ApplyCustomerBalanceAsync(ReturnsInDto x,int direction,SqlConnection c,SqlTransaction t)
    {
        // Exactly one customer row must change. A missing customer, or one matching several rows,
        // throws so the caller's transaction can be rolled back.
        await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@customer",x.CustomerId);q.Parameters.AddWithValue("@amount",x.Balance*direction);q.CommandText="update customer set lastvisit=getdate(),currentbalance=currentbalance+@amount where person_id=@customer";if(await q.ExecuteNonQueryAsync()!=1)throw new InvalidOperationException("Customer balance was not updated.");
    }
    /// <summary>
    /// Returns the header's company_id, or null when no row has this id.
    /// </summary>
    public async Task<int?> ApproveAsync(int id,SqlConnection c,SqlTransaction t){await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@id",id);q.CommandText="update returnsin set refundstatus=1 output inserted.company_id where id=@id";var o=await q.ExecuteScalarAsync();return o is null or DBNull?null:Convert.ToInt32(o);}    
    public async Task<ReturnsInDto?> RetrieveAsync(int id,SqlConnection c)
    {
        // Runs without a transaction. The header reader is disposed before LoadLinesAsync because
        // a connection allows only one open reader unless multiple active result sets are enabled.
        await using SqlCommand q=c.CreateCommand();q.Parameters.AddWithValue("@id",id);q.CommandText=SelectHeader+" where a.id=@id";ReturnsInDto? x=null;await using(SqlDataReader r=await q.ExecuteReaderAsync()){if(await r.ReadAsync())x=Map(r);}if(x is null)return null;await LoadLinesAsync(x,c);return x;
    }
    /// <summary>
    /// between includes both startDate and endDate, and filters on created, not transactiondate.
    /// </summary>
    public async Task<IReadOnlyList<ReturnsInDto>> GetManyAsync(int companyId,DateTime startDate,DateTime endDate,SqlConnection c)=>await QueryListAsync(SelectHeader+" where a.created between @start and @end and a.company_id=@company order by a.created desc",companyId,startDate,endDate,0,c);    
    public async Task<IReadOnlyList<ReturnsInDto>> GetForSessionAsync(int sessionId,SqlConnection c)=>await QueryListAsync(SelectHeader+" where sessionID=@session order by a.created desc",0,null,null,sessionId,c);
    public async Task<IReadOnlyList<ReturnsInDto>> GetPendingAsync(int companyId,SqlConnection c)=>await QueryListAsync(SelectHeader+" where refundstatus=1 and a.company_id=@company order by a.created desc",companyId,null,null,0,c);
    /// <summary>
    /// Parameters are added only for a non-zero id or non-null date, so the SQL text may reference
    /// only the parameters its arguments supply. SQL Server rejects an undeclared variable.
    /// </summary>
    private async Task<IReadOnlyList<ReturnsInDto>> QueryListAsync(string sql,int companyId,DateTime?start,DateTime?end,int sessionId,SqlConnection c)
    {
        // All headers are buffered before lines are fetched, one extra query per header, since the
        // first reader must close before another command runs.
        await using SqlCommand q=c.CreateCommand();if(companyId!=0)q.Parameters.AddWithValue("@company",companyId);if(start is not null)q.Parameters.AddWithValue("@start",start.Value);if(end is not null)q.Parameters.AddWithValue("@end",end.Value);if(sessionId!=0)q.Parameters.AddWithValue("@session",sessionId);q.CommandText=sql;var xs=new List<ReturnsInDto>();await using(SqlDataReader r=await q.ExecuteReaderAsync())while(await r.ReadAsync())xs.Add(Map(r));foreach(var x in xs)await LoadLinesAsync(x,c);return xs;
    }
    private async Task<int?> UpdateHeaderAsync(ReturnsInDto x,SqlConnection c,SqlTransaction t){Validate(x);if(x.ID==0)throw new ArgumentException("A valid ID is required.",nameof(x));await using var q=c.CreateCommand();q.Transaction=t;AddHeader(q,x);q.Parameters.AddWithValue("@id",x.ID);q.CommandText="update returnsin set locationid=@location,custid=@customer,transactiondate=@date,total=@total,\n" +"discount=@discount,othercharges=@other,salesid=@sale,amountpaid=@paid,refundstatus=@status,note=@note\noutput inserted.company_id where id=@id";var o=await q.ExecuteScalarAsync();if(o is null or DBNull)return null;await ReplaceLinesAsync(x,c,t);return Convert.ToInt32(o);}   
    private static async Task ReplaceLinesAsync(ReturnsInDto x, SqlConnection c, SqlTransaction t){await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@id",x.ID);q.CommandText="delete from returnsinline where txid=@id";await q.ExecuteNonQueryAsync();var item=q.Parameters.Add("@item",SqlDbType.Int);var qty=q.Parameters.Add("@qty",SqlDbType.Decimal);var cost=q.Parameters.Add("@cost",SqlDbType.Decimal);var price=q.Parameters.Add("@price",SqlDbType.Decimal);var dt=q.Parameters.Add("@dt",SqlDbType.Int);var dv=q.Parameters.Add("@dv",SqlDbType.Decimal);q.CommandText="insert into returnsinline(txid,itmid,qty,unitcost,unitprice,discounttype,discountvalue) values(@id,@item,@qty,@cost,@price,@dt,@dv)";foreach(var i in x.CartItems){item.Value=i.Item.ID;qty.Value=i.Quantity;cost.Value=i.UnitCost;price.Value=i.UnitPrice;dt.Value=i.DiscountType;dv.Value=i.DiscountAmount;await q.ExecuteNonQueryAsync();}}   
    /// <summary>
    /// Lines are appended to x.CartItems without clearing it. Each item gets only its id and the
    /// InventoryDTO type name, and a NULL in any line column makes the typed getters throw.
    /// </summary>
    private static async Task LoadLinesAsync(ReturnsInDto x, SqlConnection c){await using var q=c.CreateCommand();q.Parameters.AddWithValue("@id",x.ID);q.CommandText="select itmid,qty,unitcost,unitprice,discounttype,discountvalue from returnsinline where txid=@id";await using SqlDataReader r=await q.ExecuteReaderAsync();while(await r.ReadAsync())x.CartItems.Add(new CartItemDTO{Item=new SaleableDTO{ID=r.GetInt32(0),Type=typeof(InventoryDTO).ToString()},Quantity=r.GetDecimal(1),UnitCost=r.GetDecimal(2),UnitPrice=r.GetDecimal(3),DiscountType=r.GetInt32(4),DiscountAmount=r.GetDecimal(5)});}   
    /// <summary>
    /// A NULL salesid becomes 0 and a NULL note becomes null. The other columns are read as
    /// non-null.
    /// </summary>
    private static ReturnsInDto Map(SqlDataReader r)=>new(r.GetInt32(r.GetOrdinal("custid")),r.GetString(r.GetOrdinal("custname")),r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("locationid")),r.GetInt32(r.GetOrdinal("sessionID")))
    {ID=r.GetInt32(r.GetOrdinal("id")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),Created=r.GetDateTime(r.GetOrdinal("created")),ReferenceSale=r["salesid"] is DBNull?0:r.GetInt32(r.GetOrdinal("salesid")),Note=r["note"] is DBNull?null:r.GetString(r.GetOrdinal("note")),AmountPaid=r.GetDecimal(r.GetOrdinal("amountpaid")),Discount=r.GetDecimal(r.GetOrdinal("discount")),OtherCharges=r.GetDecimal(r.GetOrdinal("othercharges")),Status=r.GetInt32(r.GetOrdinal("refundstatus")),AssociatedUserName=r.GetString(r.GetOrdinal("created_by")),TotalAmount=r.GetDecimal(r.GetOrdinal("total"))};    
    /// <summary>
    /// companyId is passed only by InsertAsync, the one statement with a company_id column to set.
    /// ReferenceSale 0 is written as NULL, matching Map's reading of NULL as 0.
    /// </summary>
    private static void AddHeader(SqlCommand q,ReturnsInDto x,int? companyId=null){if(companyId is not null)q.Parameters.AddWithValue("@company",companyId.Value);q.Parameters.AddWithValue("@user",x.AssociatedUser);q.Parameters.AddWithValue("@session",x.SessionId);q.Parameters.AddWithValue("@location",x.LocationId);q.Parameters.AddWithValue("@date",x.TransactionDate);q.Parameters.AddWithValue("@discount",x.Discount);q.Parameters.AddWithValue("@other",x.OtherCharges);q.Parameters.AddWithValue("@total",x.TotalAmount);q.Parameters.AddWithValue("@paid",x.AmountPaid);q.Parameters.AddWithValue("@sale",x.ReferenceSale==0?DBNull.Value:(object)x.ReferenceSale);q.Parameters.AddWithValue("@customer",x.CustomerId);q.Parameters.AddWithValue("@status",x.Status);q.Parameters.AddWithValue("@note",(object?)x.Note??DBNull.Value);}   
    /// <summary>
    /// Checks in order: non-null DTO, non-zero customer, at least one line, paid not above total
    /// (total 50 with paid 60 throws), and every quantity above zero.
    /// </summary>
    private static void Validate(ReturnsInDto x){ArgumentNullException.ThrowIfNull(x);if(x.CustomerId==0)throw new ArgumentException("A Valid Customer is Required",nameof(x));if(x.CartItems.Count==0)throw new ArgumentException("There is no Item to Submit",nameof(x));if(x.AmountPaid>x.TotalAmount)throw new ArgumentException("Amount paid is more than Returns total!",nameof(x));if(x.CartItems.Any(l=>l.Quantity<=0))throw new ArgumentException("Return-in quantities must be greater than zero.",nameof(x));}
}
