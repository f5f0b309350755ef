/*
 * Persists returns-out transactions in SQL Server. Each transaction is a header row in returnsout
 * plus line rows in returnsoutline keyed by txid, and its stock changes go to
 * inventory_balance_by_location. Write methods use the caller's connection and transaction and do
 * not commit. They write the header first, then ReplaceLinesAsync rewrites the lines under the
 * header's id. InsertAsync and the replay methods touch only the two transaction tables, so stock
 * moves only through ApplyInventoryEffectsAsync, which UpdateWithEffectsAsync and
 * DeleteWithReversalAsync call around their writes. Reads build DTOs with Map, then attach lines
 * with LoadLinesAsync after the header reader is closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using Microsoft.Data.SqlClient;
namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
public sealed class ReturnsOutSqlStore
{
    /// <summary>
    /// Column list shared by every read, which Map reads by name; company_id is not selected, so
    /// mapped DTOs carry no company.
    /// </summary>
    private const string SelectHeader = "select a.id,a.created,a.userass,sessionID,locationid,transactiondate,note,purchaseid,suppid,refundstatus,total from returnsout a";
    /// <summary>
    /// Inserts the header and its lines but leaves stock untouched. When preserveCreated is true,
    /// the row keeps x.Created and validation is skipped; otherwise the created value the database
    /// stores is read back. Either way, x.ID and x.Created are overwritten from the OUTPUT row
    /// before the lines are written, because the lines need the new id.
    /// </summary>
    public async Task InsertAsync(ReturnsOutDto x, int companyId, bool preserveCreated, SqlConnection c, SqlTransaction t)
    {
        if (!preserveCreated)
            Validate(x);
        using var q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x, companyId);
        if (preserveCreated)
            q.Parameters.AddWithValue("@created", x.Created);
        q.CommandText = "insert into returnsout(company_id,userass,sessionID,locationid,transactiondate,note,total,suppid,purchaseid,refundstatus" + (preserveCreated ? ",created" : "") + ")\n" + "output inserted.id,inserted.created values(@company,@user,@session,@location,@date,@note,@total,@supplier,@purchase,@status" + (preserveCreated ? ",@created" : "") + ")";
        await using (var r = await q.ExecuteReaderAsync())
        {
            if (!await r.ReadAsync())
                throw new InvalidOperationException("Return-out insert returned no identity.");
            x.ID =
 r.GetInt32(0); x.Created =
 r.GetDateTime(1);
        }
        // Runs after x.ID is set; its leading delete finds nothing for a freshly inserted id.
        await ReplaceLinesAsync(x, c, t);
    }
    /// <summary>
    /// Replays a stored header onto an existing row, including created, with no validation and no
    /// stock changes. Returns the row's company_id from the OUTPUT clause, or null when no row has
    /// this id, in which case the lines are left untouched.
    /// </summary>
    public async Task<int?> UpdateReplayAsync(ReturnsOutDto x, SqlConnection c, SqlTransaction t)
    {
        if (x.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(x));
        using var q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x);
        q.Parameters.AddWithValue("@id", x.ID);
        q.Parameters.AddWithValue("@created",
 x.Created);
        q.CommandText = "update returnsout set userass=@user,sessionID=@session,locationid=@location,transactiondate=@date,note=@note,total=@total,\n" + "suppid=@supplier,purchaseid=@purchase,refundstatus=@status,created=@created output inserted.company_id where id=@id";
        var r = await q.ExecuteScalarAsync();
        if (r is null ||
            r is DBNull) return null;
        await ReplaceLinesAsync(x, c, t);
        return
 Convert.ToInt32(r);
    }
    /// <summary>
    /// Removes the lines first, then the header, and returns the deleted header's company_id. If no
    /// header matches, null is returned, but any lines under that txid are still gone. Stock is not
    /// adjusted.
    /// </summary>
    public async Task<int?> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
    {
        using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = "delete from returnsoutline where txid=@id";
        await q.ExecuteNonQueryAsync();
        q.CommandText = "delete from returnsout output deleted.company_id where id=@id";
        var r = await q.ExecuteScalarAsync();
        return r is null || r is DBNull
 ? null : Convert.ToInt32(r);
    }
    /// <summary>
    /// Swaps one version of a transaction for another while moving stock. The original's quantities
    /// are put back (direction -1), the header and lines are rewritten, then the replacement's
    /// quantities are taken out (direction +1), which throws if stock is short. The replacement is
    /// validated only after the put-back, and if the header update finds no row, null is returned
    /// while the put-back stays applied inside t.
    /// </summary>
    public async Task<int?> UpdateWithEffectsAsync(ReturnsOutDto original, ReturnsOutDto replacement, SqlConnection c, SqlTransaction t)
    { await
 ApplyInventoryEffectsAsync(original, -1, c, t); var r = await
 UpdateHeaderAsync(replacement, c, t); if (r is not null) await ApplyInventoryEffectsAsync(replacement, 1, c, t); return r; }
    /// <summary>
    /// Archives the row, restores stock and deletes it. The first batch copies the header and lines
    /// into backupschema tables, then selects company_id; ExecuteScalarAsync returns that select's
    /// value because the inserts produce no result set. When no row matches, both copies insert
    /// nothing and null is returned before any stock or data changes.
    /// </summary>
    public async Task<int?> DeleteWithReversalAsync(ReturnsOutDto x, int deletedById, string? deletedByName, SqlConnection c, SqlTransaction t)
    {
        if (x.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(x));
        using var
 q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", x.ID);
        q.Parameters.AddWithValue("@by", deletedById);
        q.Parameters.AddWithValue("@name", (object?)deletedByName ?? DBNull.Value);
        q.CommandText = "insert into backupschema.returnsout(id,created,userass,sessionID,locationid,transactiondate,note,total,purchaseid,suppid,refundstatus,deletedbyname,deletedbyid)\n" +
 "select id,created,userass,sessionID,locationid,transactiondate,note,total,purchaseid,suppid,refundstatus,@name,@by from returnsout where id=@id;\n" + "insert into backupschema.returnsoutline(txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice)\nselect txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice from returnsoutline where txid=@id;\n" +
 "select company_id from returnsout where id=@id";
        var r = await q.ExecuteScalarAsync();
        int?
 company = r is null || r is DBNull ? null :
 Convert.ToInt32(r);
        if (company is null) return null;
        // Reverses stock from the caller's DTO, not from the stored lines, so x must hold the
        // lines as saved.
        await ApplyInventoryEffectsAsync(x, -1, c, t);
        await DeleteReplayAsync(x.ID, c, t);
        return company;
    }
    public async Task ApplyInventoryEffectsAsync(ReturnsOutDto x, int direction, SqlConnection c, SqlTransaction t)
    {
        foreach (var
 line in x.CartItems)
        {
            using var q = c.CreateCommand();
            q.Transaction = t;
            q.Parameters.AddWithValue("@item",
 line.Item.ID);
            q.Parameters.AddWithValue("@location",
 x.LocationId);
            q.Parameters.AddWithValue("@qty",
 -line.Quantity * direction);
            q.CommandText = direction > 0
 ? "update inventory_balance_by_location set currentbalance=currentbalance+@qty where inventoryid=@item and locationid=@location and currentbalance>=-@qty" :
 "update inventory_balance_by_location set currentbalance=currentbalance+@qty where inventoryid=@item and locationid=@location;\nif @@rowcount=0 insert into inventory_balance_by_location(inventoryid,currentbalance,locationid) values(@item,@qty,@location)";
            // Short-circuiting runs ExecuteNonQueryAsync here only for a positive direction. Any
            // result other than exactly one updated row, including zero rows from the balance
            // guard, throws and leaves earlier lines' changes inside t.
            if (direction > 0 && await q.ExecuteNonQueryAsync() != 1)
                throw new InvalidOperationException($"Inventory {line.Item.ID} has insufficient quantity at location {x.LocationId}.");
            if (direction <= 0) await
 q.ExecuteNonQueryAsync();
            // Reuses the same command and parameters; this statement needs only @item.
            q.CommandText = "update activeinventory set usagecount=usagecount+1,lastused=getdate() where id=@item";
            await
 q.ExecuteNonQueryAsync();
        }
    }
    /// <summary>
    /// Returns null when no header matches. The reader is disposed before the lines load, since a
    /// connection without MARS allows only one open reader at a time.
    /// </summary>
    public async Task<ReturnsOutDto?> RetrieveAsync(int id, SqlConnection c)
    {
        using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = SelectHeader + " where a.id=@id";
        ReturnsOutDto? x = null;
        await using (var
 r = await q.ExecuteReaderAsync()) if (await r.ReadAsync()) x = Map(r);
        if (x is null) return null;
        await LoadLinesAsync(x, c);
        return x;
    }
    /// <summary>
    /// The between filter includes both startDate and endDate and is matched against created, not
    /// transactiondate.
    /// </summary>
    public Task<IReadOnlyList<ReturnsOutDto>> GetManyAsync(int companyId, DateTime startDate, DateTime endDate, SqlConnection c) =>
 QueryListAsync(SelectHeader + " where a.created between @start and @end and a.company_id=@company order by a.created desc", companyId, startDate, endDate, 0, c);
    /// <summary>
    /// Filters by session alone, with no company filter.
    /// </summary>
    public Task<IReadOnlyList<ReturnsOutDto>> GetForSessionAsync(int sessionId, SqlConnection c) =>
 QueryListAsync(SelectHeader + " where sessionID=@session order by a.created desc", 0, null, null, sessionId, c);
    /// <summary>
    /// Each parameter is added only when set (a non-zero id or a present date), so sql may name
    /// only the parameters its caller supplies. All headers are read before any lines load, costing
    /// one extra query per row.
    /// </summary>
    private async Task<IReadOnlyList<ReturnsOutDto>> QueryListAsync(string sql, int companyId, DateTime? start, DateTime? end, int sessionId, SqlConnection c)
    {
        using var q = c.CreateCommand();
        if (companyId != 0) q.Parameters.AddWithValue("@company", companyId);
        if (start.HasValue) q.Parameters.AddWithValue("@start", start.Value);
        if (end.HasValue) q.Parameters.AddWithValue("@end", end.Value);
        if (sessionId != 0) q.Parameters.AddWithValue("@session", sessionId);
        q.CommandText = sql;
        var rows = new List<ReturnsOutDto>();
        await using (var r = await q.ExecuteReaderAsync()) while (await r.ReadAsync()) rows.Add(Map(r));
        foreach (var x in rows) await LoadLinesAsync(x, c);
        return rows;
    }
    private async Task<int?> UpdateHeaderAsync(ReturnsOutDto x, SqlConnection c, SqlTransaction t)
    {
        Validate(x);
        if (x.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(x));
        using var q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x);
        q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText = "update returnsout set locationid=@location,suppid=@supplier,transactiondate=@date,total=@total,\n" + "purchaseid=@purchase,note=@note,refundstatus=@status output inserted.company_id where id=@id";
        var r = await q.ExecuteScalarAsync();
        if (r is null || r is DBNull) return null;
        await ReplaceLinesAsync(x, c, t);
        return
 Convert.ToInt32(r);
    }
    /// <summary>
    /// Deletes every line under x.ID, then re-inserts x.CartItems with one command whose typed
    /// parameters are reassigned for each line. An empty CartItems leaves the transaction with no
    /// lines.
    /// </summary>
    private static async Task ReplaceLinesAsync(ReturnsOutDto x, SqlConnection c, SqlTransaction t)
    {
        using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id",
 x.ID);
        q.CommandText = "delete from returnsoutline where txid=@id";
        await
 q.ExecuteNonQueryAsync();
        var item = q.Parameters.Add("@item", SqlDbType.Int);
        var qty = q.Parameters.Add("@qty", SqlDbType.Decimal);
        var cost = q.Parameters.Add("@cost", SqlDbType.Decimal);
        var price = q.Parameters.Add("@price", SqlDbType.Decimal);
        var dt = q.Parameters.Add("@dt", SqlDbType.Int);
        var dv = q.Parameters.Add("@dv", SqlDbType.Decimal);
        q.CommandText = "insert into returnsoutline(txid,itmid,qty,unitcost,unitprice,discounttype,discountvalue) values(@id,@item,@qty,@cost,@price,@dt,@dv)";
        foreach (var i in x.CartItems)
        {
            item.Value = i.Item.ID;
            qty.Value = i.Quantity;
            cost.Value = i.UnitCost;
            price.Value =
 i.UnitPrice; dt.Value = i.DiscountType; dv.Value = i.DiscountAmount;
            await q.ExecuteNonQueryAsync();
        }
    }
    /// <summary>
    /// Appends rows to x.CartItems without clearing it. Each item is tagged with the InventoryDTO
    /// type name, and only the item id is loaded, not its other details.
    /// </summary>
    private static async Task LoadLinesAsync(ReturnsOutDto x, SqlConnection c)
    {
        using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText = "select itmid,qty,unitcost,unitprice,discounttype,discountvalue from returnsoutline where txid=@id";
        await using var r = await q.ExecuteReaderAsync();
        while (await r.ReadAsync())
            x.CartItems.Add(new CartItemDTO
            { Item = new SaleableDTO
            { ID =
 r.GetInt32(0), Type = typeof(InventoryDTO).ToString() }, Quantity = r.GetDecimal(1), UnitCost = r.GetDecimal(2), UnitPrice = r.GetDecimal(3), DiscountType = r.GetInt32(4), DiscountAmount = r.GetDecimal(5) });
    }
    /// <summary>
    /// Reads a SelectHeader row by column name. A null purchaseid becomes 0 and a null note stays
    /// null, mirroring AddHeader's write side. Other columns are read as non-null, and the type
    /// info is fixed to returns out.
    /// </summary>
    private static ReturnsOutDto Map(SqlDataReader r)
    {
        var x = new ReturnsOutDto(r.GetInt32(r.GetOrdinal("suppid")), r.GetInt32(r.GetOrdinal("userass")), r.GetInt32(r.GetOrdinal("locationid")), r.GetInt32(r.GetOrdinal("sessionID")));
        x.ID = r.GetInt32(r.GetOrdinal("id")); x.TransactionDate = r.GetDateTime(r.GetOrdinal("transactiondate")); x.Created = r.GetDateTime(r.GetOrdinal("created")); x.Status = r.GetInt32(r.GetOrdinal("refundstatus")); x.Note = r["note"] is DBNull ? null : r.GetString(r.GetOrdinal("note")); x.ReferencePurchase = r["purchaseid"] is DBNull ? 0 : r.GetInt32(r.GetOrdinal("purchaseid")); x.SupplierId = r.GetInt32(r.GetOrdinal("suppid")); x.TotalAmount =
 r.GetDecimal(r.GetOrdinal("total")); x.TypeInfo = new TransactionTypeInfoDto("Returns Out", "Returns Out", "RTO");
        return x;
    }
    private static void AddHeader(SqlCommand q, ReturnsOutDto x, int? companyId = null)
    {
        if (companyId.HasValue) q.Parameters.AddWithValue("@company",
 companyId.Value);
        q.Parameters.AddWithValue("@user",
 x.AssociatedUser);
        q.Parameters.AddWithValue("@session",
 x.SessionId);
        q.Parameters.AddWithValue("@location",
 x.LocationId);
        q.Parameters.AddWithValue("@date",
 x.TransactionDate);
        q.Parameters.AddWithValue("@note",
 (object?)x.Note ?? DBNull.Value);
        q.Parameters.AddWithValue("@total",
 x.TotalAmount);
        q.Parameters.AddWithValue("@supplier",
 x.SupplierId);
        q.Parameters.AddWithValue("@purchase", x.ReferencePurchase == 0 ? DBNull.Value :
 x.ReferencePurchase);
        q.Parameters.AddWithValue("@status", x.Status);
    }
    /// <summary>
    /// Rules for new or edited returns: x is non-null, the supplier id is not 0, there is at least
    /// one line, and every quantity is above zero. This makes a validated replacement's +1 effects
    /// remove stock rather than add it.
    /// </summary>
    private static void Validate(ReturnsOutDto x)
    {
        ArgumentNullException.ThrowIfNull(x);
        if (x.SupplierId == 0) throw new ArgumentException("A Valid Supplier is Required", nameof(x));
        if (x.CartItems.Count == 0) throw new ArgumentException("There is no Item to Submit", nameof(x));
        if (x.CartItems.Any(l => l.Quantity <= 0)) throw new ArgumentException("Return-out quantities must be greater than zero.", nameof(x));
    }
}
