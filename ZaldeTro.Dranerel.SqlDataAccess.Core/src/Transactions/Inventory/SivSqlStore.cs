/*
 * Stores store issue vouchers in SQL Server as a header row in siv with item lines in sivline, and
 * moves stock between rows of inventory_balance_by_location. Write methods use a connection and
 * transaction supplied by the caller. Each write of a header rewrites its lines through
 * ReplaceLinesAsync. The replay methods write rows as given and leave balances alone.
 * UpdateWithEffectsAsync and DeleteWithReversalAsync first undo the voucher's stock movement with
 * a direction of -1, then either reapply it or drop it. Reads run without a transaction and attach
 * lines only after the header reader has closed.
 */
using System.Data; using Microsoft.Data.SqlClient; using ZaldeTro.Dranerel.dto.Base; using ZaldeTro.Dranerel.dto.InventoryManagement; using ZaldeTro.Dranerel.dto.Transactions.Inventory;
namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
public sealed class SivSqlStore
{
    /// <summary>
    /// Map looks up these columns by name, so their order can change but every name must stay in
    /// the list.
    /// </summary>
    private const string SelectHeader="select id,transactiondate,userass,total,sessionID,destinationid,invoicestatus,locationid,created,note,othercharges,discount from siv";
    public async Task InsertAsync(SivDto x, int companyId, bool preserveCreated, SqlConnection c, SqlTransaction t)
    {
        // Validation is skipped when preserveCreated is true, so those inserts can store a zero
        // destination or no lines.
        if (!preserveCreated) Validate(x);
        await using var q=c.CreateCommand();q.Transaction=t;AddHeader(q,x,companyId);
        if(preserveCreated)q.Parameters.AddWithValue("@created",x.Created);
        // The created column and parameter are added only when preserveCreated is true. Otherwise
        // the database fills created and OUTPUT reads the stored value back.
        q.CommandText=$"insert into siv(company_id,transactiondate,userass,total,sessionID,destinationid,invoicestatus,locationid,note,othercharges,discount{(preserveCreated?",created":"")})\noutput inserted.id,inserted.created values(@company,@date,@user,@total,@session,@destination,@status,@location,@note,@other,@discount{(preserveCreated?",@created":"")})";
        // The new id and created are written onto x before the lines are inserted, because the
        // lines are keyed on x.ID. Balances are not changed here.
        await using(var r=await q.ExecuteReaderAsync())if(!await r.ReadAsync())throw new InvalidOperationException("SIV insert returned no identity.");else{x.ID=r.GetInt32(0);x.Created=r.GetDateTime(1);}await ReplaceLinesAsync(x,c,t);
    }
    public async Task<int?> UpdateReplayAsync(SivDto x,SqlConnection c,SqlTransaction t)
    {
        if(x.ID==0)throw new ArgumentException("A valid ID is required.",nameof(x));
        // Every header column is overwritten, including created, but company_id is not. The
        // company returned comes from OUTPUT and is null when no row has the id, in which case the
        // lines are left untouched.
        await using var q=c.CreateCommand();q.Transaction=t;AddHeader(q,x);q.Parameters.AddWithValue("@id",x.ID);q.Parameters.AddWithValue("@created",x.Created);
        q.CommandText="update siv set transactiondate=@date,userass=@user,total=@total,sessionID=@session,destinationid=@destination,\ninvoicestatus=@status,locationid=@location,note=@note,othercharges=@other,discount=@discount,created=@created\noutput inserted.company_id where id=@id";
        var o=await q.ExecuteScalarAsync();if(o is null or DBNull)return null;await ReplaceLinesAsync(x,c,t);return Convert.ToInt32(o);
    }
    public async Task<int?> DeleteReplayAsync(int id,SqlConnection c,SqlTransaction t)
    {
        // The same command and @id delete the lines first and then the header. Lines for the id
        // are removed even when no header exists, and the result is then null.
        await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@id",id);q.CommandText="delete from sivline where txid=@id";await q.ExecuteNonQueryAsync();
        q.CommandText="delete from siv output deleted.company_id where id=@id";var o=await q.ExecuteScalarAsync();return o is null or DBNull?null:Convert.ToInt32(o);
    }
    /// <summary>
    /// The original's movement is reversed without usage changes, then the header and lines are
    /// rewritten, then the replacement is applied with usage counting. If no row has the id, the
    /// reversal still stands inside the transaction and null is returned.
    /// </summary>
    public async Task<int?> UpdateWithEffectsAsync(SivDto original,SivDto replacement,SqlConnection c,SqlTransaction t){await ApplyEffectsAsync(original,-1,false,c,t);var company=await UpdateHeaderAsync(replacement,c,t);if(company is not null)await ApplyEffectsAsync(replacement,1,true,c,t);return company;}
    public async Task<int?> DeleteWithReversalAsync(SivDto x,int deletedById,string? deletedByName,SqlConnection c,SqlTransaction t)
    {
        if(x.ID==0)throw new ArgumentException("A valid ID is required.",nameof(x));
        await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@id",x.ID);q.Parameters.AddWithValue("@by",deletedById);q.Parameters.AddWithValue("@name",deletedByName??(object)DBNull.Value);
        // Header and lines are copied to the backup tables before anything is removed. The inserts
        // return no result set, so ExecuteScalarAsync yields company_id from the final select. If
        // the header is missing, nothing is copied and null is returned before any reversal.
        q.CommandText="insert into backupschema.siv(id,transactiondate,created,userass,total,sessionID,destinationid,note,othercharges,discount,invoicestatus,locationid,deletedbyname,deletedbyid)\nselect id,transactiondate,created,userass,total,sessionID,destinationid,note,othercharges,discount,invoicestatus,locationid,@name,@by from siv where id=@id;\ninsert into backupschema.sivline(txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue)\nselect txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue from sivline where txid=@id;\nselect company_id from siv where id=@id";
        // The reversal works from x.CartItems, not the stored lines, so x must carry the lines as
        // they were saved.
        var o=await q.ExecuteScalarAsync();if(o is null or DBNull)return null;await ApplyEffectsAsync(x,-1,false,c,t);await DeleteReplayAsync(x.ID,c,t);return Convert.ToInt32(o);
    }
    public async Task ApplyEffectsAsync(SivDto x,int direction,bool updateUsage,SqlConnection c,SqlTransaction t)
    {
        // For each line, @qty is quantity times direction. With quantity 5 and direction 1, a
        // source balance of 8 becomes 3, and the destination gains 5 or gets a new row of 5. A
        // source balance of 4 fails the guard, updates no row and throws. With direction -1, @qty
        // is -5: the source gains 5 and the destination loses 5, possibly as a new row of -5. The
        // source row must exist even when reversing.
        foreach(var line in x.CartItems){await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@item",line.Item.ID);q.Parameters.AddWithValue("@source",x.LocationId);q.Parameters.AddWithValue("@destination",x.DestinationID);q.Parameters.AddWithValue("@qty",line.Quantity*direction);q.CommandText="update inventory_balance_by_location set currentbalance=currentbalance-@qty where inventoryid=@item and locationid=@source and currentbalance>=@qty";if(await q.ExecuteNonQueryAsync()!=1)throw new InvalidOperationException($"Inventory {line.Item.ID} has insufficient quantity at location {x.LocationId}.");q.CommandText="update inventory_balance_by_location set currentbalance=currentbalance+@qty where inventoryid=@item and locationid=@destination;\nif @@rowcount=0 insert into inventory_balance_by_location(inventoryid,currentbalance,locationid) values(@item,@qty,@destination)";await q.ExecuteNonQueryAsync();if(updateUsage){q.CommandText="update activeinventory set usagecount=usagecount+2,lastused=getdate() where id=@item";await q.ExecuteNonQueryAsync();}}
    }
    public async Task<SivDto?> RetrieveAsync(int id,SqlConnection c)
    {
        await using var q=c.CreateCommand();q.Parameters.AddWithValue("@id",id);q.CommandText=SelectHeader+" where id=@id";
        // The header reader is disposed before LoadLinesAsync runs, because a connection without
        // MARS can hold only one open reader.
        SivDto? x=null;await using(var r=await q.ExecuteReaderAsync())if(await r.ReadAsync())x=Map(r);if(x is null)return null;await LoadLinesAsync(x,c);return x;
    }
    public async Task<IReadOnlyList<SivDto>> GetManyAsync(int companyId,DateTime startDate,DateTime endDate,SqlConnection c)
    {
        // Between includes both bounds, and results come newest first.
        await using var q=c.CreateCommand();q.Parameters.AddWithValue("@company",companyId);q.Parameters.AddWithValue("@start",startDate);q.Parameters.AddWithValue("@end",endDate);q.CommandText=SelectHeader+" where company_id=@company and created between @start and @end order by created desc";
        // All headers are buffered first, then one line query runs per header.
        var xs=new List<SivDto>();await using(var r=await q.ExecuteReaderAsync())while(await r.ReadAsync())xs.Add(Map(r));foreach(var x in xs)await LoadLinesAsync(x,c);return xs;
    }
    /// <summary>
    /// Only destination, discount, other charges, note, total and status change. Date, user,
    /// location and session keep their stored values even though AddHeader binds them.
    /// </summary>
    private async Task<int?> UpdateHeaderAsync(SivDto x,SqlConnection c,SqlTransaction t){Validate(x);if(x.ID==0)throw new ArgumentException("A valid ID is required.",nameof(x));await using var q=c.CreateCommand();q.Transaction=t;AddHeader(q,x);q.Parameters.AddWithValue("@id",x.ID);q.CommandText="update siv set destinationid=@destination,discount=@discount,othercharges=@other,note=@note,total=@total,invoicestatus=@status\noutput inserted.company_id where id=@id";var o=await q.ExecuteScalarAsync();if(o is null or DBNull)return null;await ReplaceLinesAsync(x,c,t);return Convert.ToInt32(o);}
    private static async Task ReplaceLinesAsync(SivDto x,SqlConnection c,SqlTransaction t)
    {
        await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@id",x.ID);q.CommandText="delete from sivline where txid=@id";await q.ExecuteNonQueryAsync();
        // The typed parameters are created once and refilled for each line. @id stays bound from
        // the delete.
        var item=q.Parameters.Add("@item",SqlDbType.Int);var qty=q.Parameters.Add("@qty",SqlDbType.Decimal);var cost=q.Parameters.Add("@cost",SqlDbType.Decimal);var price=q.Parameters.Add("@price",SqlDbType.Decimal);var dt=q.Parameters.Add("@dt",SqlDbType.Int);var dv=q.Parameters.Add("@dv",SqlDbType.Decimal);
        // An empty CartItems list leaves the voucher with no lines.
        q.CommandText="insert into sivline(txid,itmid,qty,unitcost,unitprice,discounttype,discountvalue) values(@id,@item,@qty,@cost,@price,@dt,@dv)";foreach(var i in x.CartItems){item.Value=i.Item.ID;qty.Value=i.Quantity;cost.Value=i.UnitCost;price.Value=i.UnitPrice;dt.Value=i.DiscountType;dv.Value=i.DiscountAmount;await q.ExecuteNonQueryAsync();}
    }
    private static async Task LoadLinesAsync(SivDto x,SqlConnection c)
    {
        await using var q=c.CreateCommand();q.Parameters.AddWithValue("@id",x.ID);q.CommandText="select itmid,qty,unitcost,unitprice,discounttype,discountvalue from sivline where txid=@id";
        // Lines are appended to CartItems without clearing it. Each item carries only its ID and
        // the inventory type name.
        await using var r=await q.ExecuteReaderAsync();while(await r.ReadAsync())x.CartItems.Add(new CartItemDTO{Item=new SaleableDTO{ID=r.GetInt32(0),Type=typeof(InventoryDTO).ToString()},Quantity=r.GetDecimal(1),UnitCost=r.GetDecimal(2),UnitPrice=r.GetDecimal(3),DiscountType=r.GetInt32(4),DiscountAmount=r.GetDecimal(5)});
    }
    /// <summary>
    /// A null note maps to null, and null other charges or discount map to 0. The type info is
    /// always the fixed SIV value.
    /// </summary>
    private static SivDto Map(SqlDataReader r)=>new(r.GetInt32(r.GetOrdinal("destinationid")),r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("locationid")),r.GetInt32(r.GetOrdinal("sessionID"))){ID=r.GetInt32(r.GetOrdinal("id")),Created=r.GetDateTime(r.GetOrdinal("created")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),TotalAmount=r.GetDecimal(r.GetOrdinal("total")),Status=r.GetInt32(r.GetOrdinal("invoicestatus")),Note=r["note"] is DBNull?null:r.GetString(r.GetOrdinal("note")),OtherCharges=r["othercharges"] is DBNull?0:r.GetDecimal(r.GetOrdinal("othercharges")),Discount=r["discount"] is DBNull?0:r.GetDecimal(r.GetOrdinal("discount")),TypeInfo=new TransactionTypeInfoDto("Store Issue Voucher","Store Issue Voucher","SIV")};
    private static void AddHeader(SqlCommand q,SivDto x,int? companyId=null){if(companyId is not null)q.Parameters.AddWithValue("@company",companyId.Value);q.Parameters.AddWithValue("@date",x.TransactionDate);q.Parameters.AddWithValue("@user",x.AssociatedUser);q.Parameters.AddWithValue("@total",x.TotalAmount);q.Parameters.AddWithValue("@session",x.SessionId);q.Parameters.AddWithValue("@destination",x.DestinationID);q.Parameters.AddWithValue("@status",x.Status);q.Parameters.AddWithValue("@location",x.LocationId);q.Parameters.AddWithValue("@note",x.Note??(object)DBNull.Value);q.Parameters.AddWithValue("@other",x.OtherCharges);q.Parameters.AddWithValue("@discount",x.Discount);}
    /// <summary>
    /// The voucher must be non-null, have a nonzero destination and at least one line, and every
    /// quantity must be above zero. A single line of quantity 0 rejects the whole voucher.
    /// </summary>
    private static void Validate(SivDto x){ArgumentNullException.ThrowIfNull(x);if(x.DestinationID==0)throw new ArgumentException("A Valid Destination is Required",nameof(x));if(x.CartItems.Count==0)throw new ArgumentException("There is no Item to Submit",nameof(x));if(x.CartItems.Any(l=>l.Quantity<=0m))throw new ArgumentException("SIV quantities must be greater than zero.",nameof(x));}
}
