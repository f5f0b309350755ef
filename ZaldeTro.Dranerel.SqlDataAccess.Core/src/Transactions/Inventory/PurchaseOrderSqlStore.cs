/*
 * Stores purchase orders and their lines in SQL Server, using a connection and transaction that
 * the caller supplies. Insert and update first write the header row and then call
 * ReplaceLinesAsync, which deletes every line for the order's id and writes them again from
 * CartItems. Delete copies the header and lines into backupschema tables, and DeleteReplayAsync
 * then removes the lines before the header. Reads turn header rows into objects with Map and then
 * load each order's lines with a separate query once the header reader is closed. The write
 * methods return the order's company id, or null when no header row matched.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
public sealed class PurchaseOrderSqlStore
{
    /// <summary>
    /// Map finds each column by name, so the order here doesn't matter, but every column Map reads
    /// must appear in this list.
    /// </summary>
    const string SelectHeader = "select id,created,userass,sessionID,locationid,transactiondate,supplierid,duedate,orderstatus,total from purchaseorder";
    /// <summary>
    /// When preserveCreated is true, validation is skipped and the supplied Created is inserted;
    /// otherwise the created value comes back through the output clause. The reader is disposed
    /// before ReplaceLinesAsync runs because the same connection must then run another command, and
    /// x.ID must already be set for the line inserts.
    /// </summary>
    public async Task InsertAsync(PurchaseOrderDto x, int companyId, bool preserveCreated, SqlConnection c, SqlTransaction t) { if(!preserveCreated) Validate(x); await using var q=c.CreateCommand(); q.Transaction=t; AddHeader(q,x,companyId); if(preserveCreated) q.Parameters.AddWithValue("@created",x.Created); q.CommandText=$"insert into purchaseorder(company_id,total,transactiondate,duedate,userass,sessionID,locationID,supplierid,orderstatus{(preserveCreated?",created":"")})\noutput inserted.id,inserted.created values(@company,@total,@date,@due,@user,@session,@location,@supplier,@status{(preserveCreated?",@created":"")})"; await using(var r=await q.ExecuteReaderAsync()){ if(!await r.ReadAsync()) throw new InvalidOperationException("Purchase order insert returned no identity."); x.ID=r.GetInt32(0); x.Created=r.GetDateTime(1); } await ReplaceLinesAsync(x,c,t); }
    public async Task<int?> UpdateAsync(PurchaseOrderDto x,bool preserveCreated,SqlConnection c,SqlTransaction t){ if(!preserveCreated) Validate(x); if(x.ID==0) throw new ArgumentException("A valid ID is required.",nameof(x)); await using var q=c.CreateCommand(); q.Transaction=t; AddHeader(q,x); q.Parameters.AddWithValue("@id",x.ID); if(preserveCreated) q.Parameters.AddWithValue("@created",x.Created); q.CommandText="update purchaseorder set total=@total,transactiondate=@date,duedate=@due,userass=@user,\nsessionID=@session,locationID=@location,supplierid=@supplier,orderstatus=@status"+(preserveCreated?",created=@created":"")+"\noutput inserted.company_id where id=@id"; var r=await q.ExecuteScalarAsync(); if(r is null or DBNull) return null; await ReplaceLinesAsync(x,c,t); return Convert.ToInt32(r); }
    public async Task<int?> DeleteReplayAsync(int id,SqlConnection c,SqlTransaction t){ await using var q=c.CreateCommand(); q.Transaction=t; q.Parameters.AddWithValue("@id",id); q.CommandText="delete from purchaseorderline where txid=@id"; await q.ExecuteNonQueryAsync(); q.CommandText="delete from purchaseorder output deleted.company_id where id=@id"; var r=await q.ExecuteScalarAsync(); return r is null or DBNull?null:Convert.ToInt32(r); }
    /// <summary>
    /// ExecuteScalar returns the first value of the batch's first result set; the two inserts
    /// produce none, so the final select's company_id is returned. For a missing id, nothing is
    /// copied, the select returns no row and the method returns null without deleting anything.
    /// </summary>
    public async Task<int?> DeleteAsync(PurchaseOrderDto x,int deletedById,string deletedByName,SqlConnection c,SqlTransaction t){ if(x.ID==0) throw new ArgumentException("A valid ID is required.",nameof(x)); await using var q=c.CreateCommand(); q.Transaction=t; q.Parameters.AddWithValue("@id",x.ID); q.Parameters.AddWithValue("@by",deletedById); q.Parameters.AddWithValue("@name",deletedByName??(object)DBNull.Value); q.CommandText="insert into backupschema.purchaseorder(id,total,transactiondate,duedate,created,userass,sessionID,locationID,supplierid,orderstatus,deletedbyname,deletedbyid)\nselect id,total,transactiondate,duedate,created,userass,sessionID,locationID,supplierid,orderstatus,@name,@by from purchaseorder where id=@id;\ninsert into backupschema.purchaseorderline(txid,itmid,qty,unitcost,unitprice)\nselect txid,itmid,qty,unitcost,unitprice from purchaseorderline where txid=@id;\nselect company_id from purchaseorder where id=@id"; var r=await q.ExecuteScalarAsync(); if(r is DBNull or null) return null; _=await DeleteReplayAsync(x.ID,c,t); return Convert.ToInt32(r); }
    /// <summary>
    /// Runs outside any transaction; lines are loaded only after the header reader is closed.
    /// </summary>
    public async Task<PurchaseOrderDto?> RetrieveAsync(int id,SqlConnection c){await using var q=c.CreateCommand();q.Parameters.AddWithValue("@id",id);q.CommandText=SelectHeader+" where id=@id";PurchaseOrderDto? x=null;await using(var r=await q.ExecuteReaderAsync()){if(await r.ReadAsync())x=Map(r);}if(x is null)return null;await LoadLinesAsync(x,c);return x;}
    /// <summary>
    /// Filters on created, not transactiondate, and between includes both ends. Each order then
    /// costs one more query for its lines.
    /// </summary>
    public async Task<IReadOnlyList<PurchaseOrderDto>> GetManyAsync(int companyId,DateTime startDate,DateTime endDate,SqlConnection c){await using var q=c.CreateCommand();q.Parameters.AddWithValue("@company",companyId);q.Parameters.AddWithValue("@start",startDate);q.Parameters.AddWithValue("@end",endDate);q.CommandText=SelectHeader+" where company_id=@company and created between @start and @end order by created desc";var xs=new List<PurchaseOrderDto>();await using(var r=await q.ExecuteReaderAsync()){while(await r.ReadAsync())xs.Add(Map(r));}foreach(var x in xs)await LoadLinesAsync(x,c);return xs;}
    /// <summary>
    /// Matches on session alone, with no company filter.
    /// </summary>
    public async Task<IReadOnlyList<PurchaseOrderDto>> GetForSessionAsync(int sessionId,SqlConnection c){await using var q=c.CreateCommand();q.Parameters.AddWithValue("@session",sessionId);q.CommandText=SelectHeader+" where sessionID=@session order by created desc";var xs=new List<PurchaseOrderDto>();await using(var r=await q.ExecuteReaderAsync()){while(await r.ReadAsync())xs.Add(Map(r));}foreach(var x in xs)await LoadLinesAsync(x,c);return xs;}
    static async Task ReplaceLinesAsync(PurchaseOrderDto x,SqlConnection c,SqlTransaction t){await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@id",x.ID);q.CommandText="delete from purchaseorderline where txid=@id";await q.ExecuteNonQueryAsync();var item=q.Parameters.Add("@item",System.Data.SqlDbType.Int);var qty=q.Parameters.Add("@qty",System.Data.SqlDbType.Decimal);var cost=q.Parameters.Add("@cost",System.Data.SqlDbType.Decimal);var price=q.Parameters.Add("@price",System.Data.SqlDbType.Decimal);q.CommandText="insert into purchaseorderline(txid,itmid,qty,unitcost,unitprice) values(@id,@item,@qty,@cost,@price)";foreach(var i in x.CartItems){item.Value=i.Item.ID;qty.Value=i.Quantity;cost.Value=i.UnitCost;price.Value=i.UnitPrice;await q.ExecuteNonQueryAsync();}}
    /// <summary>
    /// Rows are appended to CartItems without clearing it first. Each item carries only its ID and
    /// the InventoryDTO type name.
    /// </summary>
    static async Task LoadLinesAsync(PurchaseOrderDto x,SqlConnection c){await using var q=c.CreateCommand();q.Parameters.AddWithValue("@id",x.ID);q.CommandText="select itmid,qty,unitcost,unitprice from purchaseorderline where txid=@id";await using var r=await q.ExecuteReaderAsync();while(await r.ReadAsync())x.CartItems.Add(new CartItemDTO{Item=new SaleableDTO{ID=r.GetInt32(0),Type=typeof(InventoryDTO).ToString()},Quantity=r.GetDecimal(1),UnitCost=r.GetDecimal(2),UnitPrice=r.GetDecimal(3)});}
    /// <summary>
    /// The constructor takes supplier, user, location and session in that order, and every row gets
    /// the same fixed TypeInfo.
    /// </summary>
    static PurchaseOrderDto Map(SqlDataReader r)=>new(r.GetInt32(r.GetOrdinal("supplierid")),r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("locationid")),r.GetInt32(r.GetOrdinal("sessionID"))){ID=r.GetInt32(r.GetOrdinal("id")),Created=r.GetDateTime(r.GetOrdinal("created")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),DueDate=r.GetDateTime(r.GetOrdinal("duedate")),Status=r.GetInt32(r.GetOrdinal("orderstatus")),TotalAmount=r.GetDecimal(r.GetOrdinal("total")),TypeInfo=new("Purchase Order","Order","LPO")};
    static void AddHeader(SqlCommand q,PurchaseOrderDto x,int? companyId=null){if(companyId.HasValue)q.Parameters.AddWithValue("@company",companyId.Value);q.Parameters.AddWithValue("@total",x.TotalAmount);q.Parameters.AddWithValue("@date",x.TransactionDate);q.Parameters.AddWithValue("@due",x.DueDate);q.Parameters.AddWithValue("@user",x.AssociatedUser);q.Parameters.AddWithValue("@session",x.SessionId);q.Parameters.AddWithValue("@location",x.LocationId);q.Parameters.AddWithValue("@supplier",x.SupplierId);q.Parameters.AddWithValue("@status",x.Status);}
    /// <summary>
    /// The checks run in this order and the first failure throws. A negative total passes, because
    /// only zero is rejected.
    /// </summary>
    static void Validate(PurchaseOrderDto x){ArgumentNullException.ThrowIfNull(x);if(x.CartItems.Count==0)throw new ArgumentException("There is no Item to Submit",nameof(x));if(x.TotalAmount==0)throw new ArgumentException("Total Cannot be 0",nameof(x));if(x.SupplierId==0)throw new ArgumentException("A Valid Supplier is Required",nameof(x));}
}
