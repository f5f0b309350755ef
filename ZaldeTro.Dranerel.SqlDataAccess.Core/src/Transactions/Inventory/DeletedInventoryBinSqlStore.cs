/*
 * Restores deleted inventory transactions (sales, purchases, inbound and outbound returns,
 * purchase orders, transfers and write-offs) from backupschema tables, purges them for good, and
 * lists what those backup tables hold. Each public restore or purge method only supplies
 * table-specific SQL to one of two shared routines, RestoreAsync or PermanentlyDeleteAsync. Those
 * routines run their statements in sequence on a single command under the caller's connection and
 * transaction, and leave commit or rollback to the caller. The Get methods read backup headers
 * into DTOs, then LoadLinesAsync attaches line rows to them by matching txid to each DTO's ID. Get
 * and GetShortTypeName read DTO properties by name, so those property names are part of the
 * contract with the DTO types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using System.Data;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.MyBin;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
/// <summary>
/// Keeps no fields; every method works only on the connection, and where given, the transaction
/// passed in, so nothing carries over between calls.
/// </summary>
public sealed class DeletedInventoryBinSqlStore
{
    /// <summary>
    /// The header script switches identity_insert on for one statement so the restored header keeps
    /// its backed-up id, and the copied lines, whose txid equals that id, belong to it again.
    /// RestoreAsync takes the table name as the third space-separated word of this string, so every
    /// header script must start with "set identity_insert &lt;table&gt; ", giving "sales" here.
    /// </summary>
    public Task RestoreSaleAsync(int id, SqlConnection c, SqlTransaction t) => RestoreAsync(id, c, t, "set identity_insert sales on;\ninsert into sales(id,transactiondate,created,userass,total,sessionID,custid,note,othercharges,discount,duedate,iscredit_userass,dispensedsessionid,invoicestatus,locationid,iscredit_sessionID)\nselect id,transactiondate,created,userass,total,sessionID,custid,note,othercharges,discount,duedate,iscredit_userass,dispensedsessionid,invoicestatus,locationid,iscredit_sessionID from backupschema.sales where id=@id;\nset identity_insert sales off",
        "insert into salesline(txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue) select txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue from backupschema.salesline where txid=@id",
        "delete from backupschema.salesline where txid=@id", "delete from backupschema.sales where id=@id");
    /// <summary>
    /// The line insert lists no id column, so only the header keeps its old id; line rows take
    /// whatever key the live table assigns.
    /// </summary>
    public Task RestorePurchaseAsync(int id, SqlConnection c, SqlTransaction t) => RestoreAsync(id, c, t, "set identity_insert purchase on;\ninsert into purchase(id,created,userass,sessionID,locationid,transactiondate,discount,othercharges,amountpaid,extreference,suppid,duedate,invoicestatus,total)\nselect id,created,userass,sessionID,locationid,transactiondate,discount,othercharges,amountpaid,extreference,suppid,duedate,invoicestatus,total from backupschema.purchase where id=@id;\nset identity_insert purchase off",
        "insert into purchaseline(txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue) select txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue from backupschema.purchaseline where txid=@id",
        "delete from backupschema.purchaseline where txid=@id", "delete from backupschema.purchase where id=@id");
    public Task RestoreReturnsInAsync(int id, SqlConnection c, SqlTransaction t) => RestoreAsync(id, c, t, "set identity_insert returnsin on;\ninsert into returnsin(id,created,userass,sessionID,locationid,transactiondate,note,discount,othercharges,total,amountpaid,salesid,custid,refundstatus)\nselect id,created,userass,sessionID,locationid,transactiondate,note,discount,othercharges,total,amountpaid,salesid,custid,refundstatus from backupschema.returnsin where id=@id;\nset identity_insert returnsin off",
        "insert into returnsinline(txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice) select txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice from backupschema.returnsinline where txid=@id",
        "delete from backupschema.returnsinline where txid=@id", "delete from backupschema.returnsin where id=@id");
    /// <summary>
    /// The column list of the returnsout header has no discount or other charges, unlike the
    /// inbound returns header above; the header insert copies only the columns it names.
    /// </summary>
    public Task RestoreReturnsOutAsync(int id, SqlConnection c, SqlTransaction t) => RestoreAsync(id, c, t, "set identity_insert returnsout on;\ninsert into returnsout(id,created,userass,sessionID,locationid,transactiondate,note,total,purchaseid,suppid,refundstatus)\nselect id,created,userass,sessionID,locationid,transactiondate,note,total,purchaseid,suppid,refundstatus from backupschema.returnsout where id=@id;\nset identity_insert returnsout off",
        "insert into returnsoutline(txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice) select txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice from backupschema.returnsoutline where txid=@id",
        "delete from backupschema.returnsoutline where txid=@id", "delete from backupschema.returnsout where id=@id");
    /// <summary>
    /// Purchase order lines are copied without discount columns, matching the hasDiscount false
    /// read in GetPurchaseOrdersAsync.
    /// </summary>
    public Task RestorePurchaseOrderAsync(int id, SqlConnection c, SqlTransaction t) => RestoreAsync(id, c, t, "set identity_insert purchaseorder on;\ninsert into purchaseorder(id,total,transactiondate,duedate,created,userass,sessionID,locationID,supplierid,orderstatus)\nselect id,total,transactiondate,duedate,created,userass,sessionID,locationID,supplierid,orderstatus from backupschema.purchaseorder where id=@id;\nset identity_insert purchaseorder off",
        "insert into purchaseorderline(txid,itmid,qty,unitcost,unitprice) select txid,itmid,qty,unitcost,unitprice from backupschema.purchaseorderline where txid=@id",
        "delete from backupschema.purchaseorderline where txid=@id", "delete from backupschema.purchaseorder where id=@id");
    public Task RestoreInventoryTransferAsync(int id, SqlConnection c, SqlTransaction t) => RestoreAsync(id, c, t, "set identity_insert inventorytransfer on;\ninsert into inventorytransfer(id,total,transactiondate,created,userass,sessionID,locationID,fromlocation,tolocation)\nselect id,total,transactiondate,created,userass,sessionID,locationID,fromlocation,tolocation from backupschema.inventorytransfer where id=@id;\nset identity_insert inventorytransfer off",
        "insert into inventorytransferline(txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice) select txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice from backupschema.inventorytransferline where txid=@id",
        "delete from backupschema.inventorytransferline where txid=@id", "delete from backupschema.inventorytransfer where id=@id");
    /// <summary>
    /// Write-off lines, like purchase order lines, carry no discount columns, matching
    /// GetWriteOffsAsync.
    /// </summary>
    public Task RestoreWriteOffAsync(int id, SqlConnection c, SqlTransaction t) => RestoreAsync(id, c, t, "set identity_insert writeoff on;\ninsert into writeoff(id,created,userass,sessionID,locationid,transactiondate,total,explanation,expenseid,writeoffstatus)\nselect id,created,userass,sessionID,locationid,transactiondate,total,explanation,expenseid,writeoffstatus from backupschema.writeoff where id=@id;\nset identity_insert writeoff off",
        "insert into writeoffline(txid,itmid,qty,unitcost,unitprice) select txid,itmid,qty,unitcost,unitprice from backupschema.writeoffline where txid=@id",
        "delete from backupschema.writeoffline where txid=@id", "delete from backupschema.writeoff where id=@id");
    /// <summary>
    /// Each purge wrapper passes the whole DTO rather than an id, because PermanentlyDeleteAsync
    /// takes the party, total and deletion details from it for the deathregister row it writes
    /// before deleting.
    /// </summary>
    public Task PermanentlyDeleteSaleAsync(DeletedSaleDto x,SqlConnection c,SqlTransaction t)=>PermanentlyDeleteAsync(x,c,t,"delete from backupschema.salesline where txid=@id","delete from backupschema.sales where id=@id");
    public Task PermanentlyDeletePurchaseAsync(DeletedPurchaseDto x,SqlConnection c,SqlTransaction t)=>PermanentlyDeleteAsync(x,c,t,"delete from backupschema.purchaseline where txid=@id","delete from backupschema.purchase where id=@id");
    public Task PermanentlyDeleteReturnsInAsync(DeletedReturnsInDto x,SqlConnection c,SqlTransaction t)=>PermanentlyDeleteAsync(x,c,t,"delete from backupschema.returnsinline where txid=@id","delete from backupschema.returnsin where id=@id");
    public Task PermanentlyDeleteReturnsOutAsync(DeletedReturnsOutDto x,SqlConnection c,SqlTransaction t)=>PermanentlyDeleteAsync(x,c,t,"delete from backupschema.returnsoutline where txid=@id","delete from backupschema.returnsout where id=@id");
    public Task PermanentlyDeletePurchaseOrderAsync(DeletedPurchaseOrderDto x,SqlConnection c,SqlTransaction t)=>PermanentlyDeleteAsync(x,c,t,"delete from backupschema.purchaseorderline where txid=@id","delete from backupschema.purchaseorder where id=@id");
    public Task PermanentlyDeleteInventoryTransferAsync(DeletedInventoryTransferDto x,SqlConnection c,SqlTransaction t)=>PermanentlyDeleteAsync(x,c,t,"delete from backupschema.inventorytransferline where txid=@id","delete from backupschema.inventorytransfer where id=@id");
    public Task PermanentlyDeleteWriteOffAsync(DeletedWriteOffDto x,SqlConnection c,SqlTransaction t)=>PermanentlyDeleteAsync(x,c,t,"delete from backupschema.writeoffline where txid=@id","delete from backupschema.writeoff where id=@id");
    /// <summary>
    /// The inner join with person drops any backed-up sale whose custid has no person row. CONCAT
    /// treats NULL as empty, so a customer with no othernames reads as "Ann " with a trailing
    /// space. Only note, othercharges, discount and deletedbyname may be NULL: note becomes null,
    /// the two amounts become 0, and deletedbyname becomes null through the as string cast.
    /// GetInt32, GetDateTime and GetDecimal throw on NULL in any other column read here.
    /// </summary>
    public async Task<IReadOnlyList<DeletedSaleDto>> GetSalesAsync(SqlConnection c){var xs=new List<DeletedSaleDto>();await using var q=c.CreateCommand();q.CommandText="select a.id,transactiondate,a.userass,total,sessionID,custid,duedate,invoicestatus,locationid,a.created,note,othercharges,discount,backupdate,deletedbyname,deletedbyid,concat(b.firstname,' ',b.othernames) custname from backupschema.sales a inner join person b on a.custid=b.id";await using(var r=await q.ExecuteReaderAsync())while(await r.ReadAsync())xs.Add(new DeletedSaleDto(r.GetInt32(r.GetOrdinal("custid")),r.GetString(r.GetOrdinal("custname")),r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("locationid")),r.GetInt32(r.GetOrdinal("sessionID")),r["deletedbyname"] as string,r.GetInt32(r.GetOrdinal("deletedbyid")),r.GetDateTime(r.GetOrdinal("backupdate"))){ID=r.GetInt32(r.GetOrdinal("id")),Created=r.GetDateTime(r.GetOrdinal("created")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),DueDate=r.GetDateTime(r.GetOrdinal("duedate")),Note=r["note"] is DBNull?null:r.GetString(r.GetOrdinal("note")),OtherCharges=r["othercharges"] is DBNull?0:r.GetDecimal(r.GetOrdinal("othercharges")),Discount=r["discount"] is DBNull?0:r.GetDecimal(r.GetOrdinal("discount")),Status=r.GetInt32(r.GetOrdinal("invoicestatus")),TotalAmount=r.GetDecimal(r.GetOrdinal("total"))});
        await LoadLinesAsync(c,"backupschema.salesline",xs);return xs;}
    /// <summary>
    /// Joins supplier on suppid, so a purchase whose supplier row is gone is not listed. Here
    /// discount, othercharges and amountpaid are read without a NULL check, unlike the sale list;
    /// only extreference and deletedbyname may be NULL.
    /// </summary>
    public async Task<IReadOnlyList<DeletedPurchaseDto>> GetPurchasesAsync(SqlConnection c){var xs=new List<DeletedPurchaseDto>();await using var q=c.CreateCommand();q.CommandText="select a.id,a.created,a.userass,sessionID,locationid,transactiondate,discount,othercharges,amountpaid,extreference,suppid,duedate,invoicestatus,total,backupdate,deletedbyname,deletedbyid,concat(b.suppname,' ',b.othernames) suppliername from backupschema.purchase a inner join supplier b on a.suppid=b.id";await using(var r=await q.ExecuteReaderAsync())while(await r.ReadAsync())xs.Add(new DeletedPurchaseDto(r.GetInt32(r.GetOrdinal("suppid")),r.GetString(r.GetOrdinal("suppliername")),r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("locationid")),r["deletedbyname"] as string,r.GetInt32(r.GetOrdinal("deletedbyid")),r.GetDateTime(r.GetOrdinal("backupdate")),r.GetInt32(r.GetOrdinal("sessionID")))
        {
            ID=r.GetInt32(r.GetOrdinal("id")),Created=r.GetDateTime(r.GetOrdinal("created")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),Discount=r.GetDecimal(r.GetOrdinal("discount")),OtherCharges=r.GetDecimal(r.GetOrdinal("othercharges")),AmountPaid=r.GetDecimal(r.GetOrdinal("amountpaid")),DueDate=r.GetDateTime(r.GetOrdinal("duedate")),Status=r.GetInt32(r.GetOrdinal("invoicestatus")),ExternalReference=r["extreference"] is DBNull?null:r.GetString(r.GetOrdinal("extreference")),TotalAmount=r.GetDecimal(r.GetOrdinal("total"))
        });await LoadLinesAsync(c,"backupschema.purchaseline",xs);return xs;}
    /// <summary>
    /// Joins person on custid like the sale list. A NULL salesid becomes ReferenceSale 0, so 0
    /// means no linked sale, and a NULL note becomes null.
    /// </summary>
    public async Task<IReadOnlyList<DeletedReturnsInDto>> GetReturnsInAsync(SqlConnection c){var xs=new List<DeletedReturnsInDto>();await using var q=c.CreateCommand();q.CommandText="select a.id,a.created,a.userass,sessionID,locationid,transactiondate,note,discount,othercharges,total,amountpaid,salesid,custid,refundstatus,backupdate,deletedbyname,deletedbyid,concat(b.firstname,' ',b.othernames) custname from backupschema.returnsin a inner join person b on a.custid=b.id";await using(var r=await q.ExecuteReaderAsync())while(await r.ReadAsync())xs.Add(new DeletedReturnsInDto(r.GetInt32(r.GetOrdinal("custid")),r.GetString(r.GetOrdinal("custname")),r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("locationid")),r["deletedbyname"] as string,r.GetInt32(r.GetOrdinal("deletedbyid")),r.GetDateTime(r.GetOrdinal("backupdate")),r.GetInt32(r.GetOrdinal("sessionID")))
        {
            ID=r.GetInt32(r.GetOrdinal("id")),Created=r.GetDateTime(r.GetOrdinal("created")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),ReferenceSale=r["salesid"] is DBNull?0:r.GetInt32(r.GetOrdinal("salesid")),Note=r["note"] is DBNull?null:r.GetString(r.GetOrdinal("note")),AmountPaid=r.GetDecimal(r.GetOrdinal("amountpaid")),Discount=r.GetDecimal(r.GetOrdinal("discount")),OtherCharges=r.GetDecimal(r.GetOrdinal("othercharges")),Status=r.GetInt32(r.GetOrdinal("refundstatus")),TotalAmount=r.GetDecimal(r.GetOrdinal("total"))
        });await LoadLinesAsync(c,"backupschema.returnsinline",xs);return xs;}
    /// <summary>
    /// Has no join, so no party name is built; the DTO gets only suppid. A NULL purchaseid becomes
    /// ReferencePurchase 0.
    /// </summary>
    public async Task<IReadOnlyList<DeletedReturnsOutDto>> GetReturnsOutAsync(SqlConnection c){var xs=new List<DeletedReturnsOutDto>();await using var q=c.CreateCommand();q.CommandText="select id,created,userass,sessionID,locationid,transactiondate,note,total,purchaseid,suppid,refundstatus,backupdate,deletedbyname,deletedbyid from backupschema.returnsout";await using(var r=await q.ExecuteReaderAsync())while(await r.ReadAsync())xs.Add(new DeletedReturnsOutDto(r.GetInt32(r.GetOrdinal("suppid")),r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("locationid")),r["deletedbyname"] as string,r.GetInt32(r.GetOrdinal("deletedbyid")),r.GetDateTime(r.GetOrdinal("backupdate")),r.GetInt32(r.GetOrdinal("sessionID")))
        {
            ID=r.GetInt32(r.GetOrdinal("id")),Created=r.GetDateTime(r.GetOrdinal("created")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),Note=r["note"] is DBNull?null:r.GetString(r.GetOrdinal("note")),ReferencePurchase=r["purchaseid"] is DBNull?0:r.GetInt32(r.GetOrdinal("purchaseid")),Status=r.GetInt32(r.GetOrdinal("refundstatus")),TotalAmount=r.GetDecimal(r.GetOrdinal("total"))
        });await LoadLinesAsync(c,"backupschema.returnsoutline",xs);return xs;}
    /// <summary>
    /// Line loading passes hasDiscount false because purchaseorderline is read without discounttype
    /// or discountvalue.
    /// </summary>
    public async Task<IReadOnlyList<DeletedPurchaseOrderDto>> GetPurchaseOrdersAsync(SqlConnection c){var xs=new List<DeletedPurchaseOrderDto>();await using var q=c.CreateCommand();q.CommandText="select id,total,created,userass,sessionID,locationid,transactiondate,supplierid,duedate,orderstatus,backupdate,deletedbyname,deletedbyid from backupschema.purchaseorder";await using(var r=await q.ExecuteReaderAsync())while(await r.ReadAsync())xs.Add(new DeletedPurchaseOrderDto(r.GetInt32(r.GetOrdinal("supplierid")),r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("locationid")),r["deletedbyname"] as string,r.GetInt32(r.GetOrdinal("deletedbyid")),r.GetDateTime(r.GetOrdinal("backupdate")),r.GetInt32(r.GetOrdinal("sessionID")))
        {
            ID=r.GetInt32(r.GetOrdinal("id")),Created=r.GetDateTime(r.GetOrdinal("created")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),DueDate=r.GetDateTime(r.GetOrdinal("duedate")),Status=r.GetInt32(r.GetOrdinal("orderstatus")),TotalAmount=r.GetDecimal(r.GetOrdinal("total"))
        });await LoadLinesAsync(c,"backupschema.purchaseorderline",xs,false);return xs;}
    /// <summary>
    /// The query names the column locationID while the reader asks for "locationid";
    /// SqlDataReader.GetOrdinal falls back to a case-insensitive match, so both resolve to the same
    /// column.
    /// </summary>
    public async Task<IReadOnlyList<DeletedInventoryTransferDto>> GetInventoryTransfersAsync(SqlConnection c){var xs=new List<DeletedInventoryTransferDto>();await using var q=c.CreateCommand();q.CommandText="select id,total,transactiondate,created,userass,sessionID,locationID,fromlocation,tolocation,backupdate,deletedbyname,deletedbyid from backupschema.inventorytransfer";await using(var r=await q.ExecuteReaderAsync())while(await r.ReadAsync())xs.Add(new DeletedInventoryTransferDto(r.GetInt32(r.GetOrdinal("fromlocation")),r.GetInt32(r.GetOrdinal("tolocation")),r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("locationid")),r["deletedbyname"] as string,r.GetInt32(r.GetOrdinal("deletedbyid")),r.GetDateTime(r.GetOrdinal("backupdate")),r.GetInt32(r.GetOrdinal("sessionID")))
        {
            ID=r.GetInt32(r.GetOrdinal("id")),Created=r.GetDateTime(r.GetOrdinal("created")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),TotalAmount=r.GetDecimal(r.GetOrdinal("total"))
        });await LoadLinesAsync(c,"backupschema.inventorytransferline",xs);return xs;}
    /// <summary>
    /// A NULL explanation becomes an empty string rather than null, unlike the note fields in the
    /// other lists. expenseid is read with GetInt32, so it must be non-null.
    /// </summary>
    public async Task<IReadOnlyList<DeletedWriteOffDto>> GetWriteOffsAsync(SqlConnection c){var xs=new List<DeletedWriteOffDto>();await using var q=c.CreateCommand();q.CommandText="select id,total,created,userass,sessionID,locationid,transactiondate,explanation,expenseid,writeoffstatus,backupdate,deletedbyname,deletedbyid from backupschema.writeoff";await using(var r=await q.ExecuteReaderAsync())while(await r.ReadAsync())xs.Add(new DeletedWriteOffDto(r.GetInt32(r.GetOrdinal("expenseid")),r.GetInt32(r.GetOrdinal("userass")),r.GetInt32(r.GetOrdinal("locationid")),r["deletedbyname"] as string,r.GetInt32(r.GetOrdinal("deletedbyid")),r.GetDateTime(r.GetOrdinal("backupdate")),r.GetInt32(r.GetOrdinal("sessionID")))
        {
            ID=r.GetInt32(r.GetOrdinal("id")),Created=r.GetDateTime(r.GetOrdinal("created")),TransactionDate=r.GetDateTime(r.GetOrdinal("transactiondate")),Explanation=r["explanation"] is DBNull?string.Empty:r.GetString(r.GetOrdinal("explanation")),Status=r.GetInt32(r.GetOrdinal("writeoffstatus")),TotalAmount=r.GetDecimal(r.GetOrdinal("total"))
        });await LoadLinesAsync(c,"backupschema.writeoffline",xs,false);return xs;}
    /// <summary>The backup tables keep no company_id, so a restored header takes its location's company (the lists filter by it).</summary>
    static string CompanyOfRestored(string table) => $"update {table} set company_id=(select b.company_id from business_location b where b.id={table}.locationid) where id=@id and company_id is null";
    static async Task RestoreAsync(int id,SqlConnection c,SqlTransaction t,string insertHeader,string insertLines,string deleteLines,string deleteHeader){await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@id",id);q.CommandText=insertHeader;await q.ExecuteNonQueryAsync();q.CommandText=CompanyOfRestored(insertHeader.Split(' ')[2]);await q.ExecuteNonQueryAsync();q.CommandText=insertLines;await q.ExecuteNonQueryAsync();q.CommandText=deleteLines;await q.ExecuteNonQueryAsync();q.CommandText=deleteHeader;await q.ExecuteNonQueryAsync();}
    /// <summary>
    /// Reads ID, Party, TotalAmount, DeletedByName, AssociatedUserName, DeletedOn and
    /// TypeInfo.ShortName from the DTO by reflection. The deathregister row is written first and
    /// under the same transaction as the two deletes, so the log entry and the removal commit or
    /// roll back together. Missing or null reference values are sent as DBNull. A missing ID or
    /// TotalAmount becomes 0 and a missing DeletedOn becomes DateTime.MinValue, because Get returns
    /// default(T). Lines are deleted before the header, in the same order RestoreAsync uses.
    /// </summary>
    static async Task PermanentlyDeleteAsync(object item,SqlConnection c,SqlTransaction t,string deleteLines,string deleteHeader){var id=Get<int>(item,"ID");await using var q=c.CreateCommand();q.Transaction=t;q.Parameters.AddWithValue("@transactiontype",GetShortTypeName(item)??(object)DBNull.Value);q.Parameters.AddWithValue("@id",id);q.Parameters.AddWithValue("@party",Get<object>(item,"Party")??DBNull.Value);q.Parameters.AddWithValue("@totalamount",Get<decimal>(item,"TotalAmount"));q.Parameters.AddWithValue("@initiallydeletedby",Get<object>(item,"DeletedByName")??DBNull.Value);q.Parameters.AddWithValue("@permanentlydeletedby",Get<object>(item,"AssociatedUserName")??DBNull.Value);q.Parameters.AddWithValue("@initiallydeletedon",Get<DateTime>(item,"DeletedOn"));q.CommandText="insert into deathregister(transactiontype,id,party,totalamount,initiallydeletedby,permanentlydeletedby,initiallydeletedon)\nvalues(@transactiontype,@id,@party,@totalamount,@initiallydeletedby,@permanentlydeletedby,@initiallydeletedon)";await q.ExecuteNonQueryAsync();q.CommandText=deleteLines;await q.ExecuteNonQueryAsync();q.CommandText=deleteHeader;await q.ExecuteNonQueryAsync();}
    /// <summary>
    /// Returns at once for an empty list, so no query runs when there are no headers. Otherwise it
    /// reads every row of the line table with no txid filter, finds each row's parent by a linear
    /// reflection scan of ID, and skips rows whose txid matches no loaded header. The cost is lines
    /// times headers. Each line becomes a CartItemDTO whose item is tagged with the full type name
    /// of InventoryDTO. Every DTO must expose a non-null CartItems collection; Get returns null
    /// otherwise and the Add would throw. Example: a row with txid 7 and qty NULL joins the header
    /// with ID 7 as quantity 0.
    /// </summary>
    static async Task LoadLinesAsync<T>(SqlConnection c,string table,List<T> transactions,bool hasDiscount=true)where T:class{if(transactions.Count==0)return;await using var q=c.CreateCommand();q.CommandText=hasDiscount?$"select txid,itmid,qty,unitcost,unitprice,discounttype,discountvalue from {table}":$"select txid,itmid,qty,unitcost,unitprice from {table}";await using var r=await q.ExecuteReaderAsync();while(await r.ReadAsync()){var tx=r.GetInt32(r.GetOrdinal("txid"));var p=transactions.FirstOrDefault(x=>Get<int>(x,"ID")==tx);if(p==null)continue;var line=new CartItemDTO{Item=new SaleableDTO{ID=r.GetInt32(r.GetOrdinal("itmid")),Type=typeof(InventoryDTO).ToString()},Quantity=ReadDecimal(r,"qty"),UnitCost=ReadDecimal(r,"unitcost"),UnitPrice=ReadDecimal(r,"unitprice")};if(hasDiscount){line.DiscountType=r.GetInt32(r.GetOrdinal("discounttype"));line.DiscountAmount=ReadDecimal(r,"discountvalue");}Get<ICollection<CartItemDTO>>(p,"CartItems").Add(line);}}
    /// <summary>
    /// Maps NULL to 0 and converts any other numeric column through Convert.ToDecimal, so a float
    /// qty of 2.5 reads as 2.5m and an integer 3 reads as 3m.
    /// </summary>
    static decimal ReadDecimal(SqlDataReader r,string column)=>r[column] is DBNull?0:Convert.ToDecimal(r[column]);
    /// <summary>
    /// Looks up a public property by name. It returns default(T) when the property is missing or
    /// its value is null, otherwise it casts the boxed value to T. That cast is an exact unboxing
    /// for value types, so an int property read as Get&lt;long&gt; throws InvalidCastException.
    /// </summary>
    static T? Get<T>(object item,string name)=>item.GetType().GetProperty(name)?.GetValue(item) is {} v?(T)v:default;
    /// <summary>
    /// Follows TypeInfo and then ShortName by reflection. A missing property or null value at
    /// either step yields null, which PermanentlyDeleteAsync stores as DBNull.
    /// </summary>
    static string? GetShortTypeName(object item){var type=item.GetType().GetProperty("TypeInfo")?.GetValue(item);return type?.GetType().GetProperty("ShortName")?.GetValue(type)?.ToString();}
}
