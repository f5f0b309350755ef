/*
 * Stores purchase invoices in SQL Server. Each invoice has a header row in purchase and line rows
 * in purchaseline keyed by txid, and the class also keeps per-location stock in
 * inventory_balance_by_location, item usage and cost in activeinventory, and supplier running
 * balances in step with them. Write methods take the caller's connection and transaction, so a
 * header write, its line rewrite and its stock and supplier adjustments commit or roll back
 * together. Lines are written only by ReplaceLinesAsync. Reads go through SelectHeader and Map,
 * then LoadLinesAsync for each header. Methods that find a row by id return its company_id, or
 * null when no row matched.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

/// <summary>
/// SQL Server persistence boundary for a whole purchase invoice and its stock/supplier side effects.
/// </summary>
public sealed class PurchaseSqlStore
{
    /// <summary>
    /// Inner joins with supplier and person mean a purchase whose suppid or userass has no matching
    /// row is left out of every read. The two concat columns supply the names that Map reads as
    /// suppliername and createdby.
    /// </summary>
    private const string SelectHeader = """
select a.id,a.created,a.userass,sessionID,locationid,transactiondate,discount,othercharges,amountpaid,extreference,suppid,duedate,invoicestatus,total,
concat(b.suppname,' ',b.othernames) as suppliername,concat(c.firstname,' ',c.othernames) as createdby
from (purchase a inner join supplier b on a.suppid=b.id) inner join person c on a.userass=c.id
""";

    /// <summary>
    /// When preserveCreated is true, Validate is skipped and x.Created is written as given, which
    /// suits re-inserting an existing invoice. Otherwise created is left out of the insert and read
    /// back through the output clause. Only the header and lines are written here; stock and
    /// supplier effects need separate calls to ApplyInventoryEffectsAsync and
    /// ApplySupplierBalanceAsync.
    /// </summary>
    public async Task InsertAsync(PurchaseDto x, int companyId, bool preserveCreated, SqlConnection c, SqlTransaction t)
    {
        if (!preserveCreated) Validate(x);
        await using SqlCommand q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x, companyId);
        if (preserveCreated) q.Parameters.AddWithValue("@created", x.Created);
        q.CommandText = $"""
insert into purchase(company_id,userass,sessionID,locationid,transactiondate,discount,othercharges,amountpaid,extreference,suppid,duedate,invoicestatus,total{(preserveCreated ? ",created" : "")})
output inserted.id,inserted.created values(@company,@user,@session,@location,@date,@discount,@other,@paid,@reference,@supplier,@due,@status,@total{(preserveCreated ? ",@created" : "")})
""";
        await using (SqlDataReader r = await q.ExecuteReaderAsync())
        {
            if (!await r.ReadAsync()) throw new InvalidOperationException("Purchase insert returned no identity.");
            // The new id must be set on x before ReplaceLinesAsync runs, because it becomes each
            // line's txid.
            x.ID = r.GetInt32(0); x.Created = r.GetDateTime(1);
        }
        await ReplaceLinesAsync(x, c, t);
    }

    /// <summary>
    /// Updates fewer header columns than UpdateHeaderAsync: userass, sessionID and created are left
    /// unchanged. When no row has x.ID, it returns null and the lines are not touched. It applies
    /// no stock or supplier effects.
    /// </summary>
    public async Task<int?> UpdateReplayAsync(PurchaseDto x, SqlConnection c, SqlTransaction t)
    {
        if (x.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(x));
        await using SqlCommand q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x);
        q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText = """
update purchase set suppid=@supplier,transactiondate=@date,duedate=@due,total=@total,discount=@discount,
othercharges=@other,extreference=@reference,amountpaid=@paid,invoicestatus=@status,locationid=@location
output inserted.company_id where id=@id
""";
        object? o = await q.ExecuteScalarAsync();
        if (o is null or DBNull) return null;
        await ReplaceLinesAsync(x, c, t);
        return Convert.ToInt32(o);
    }

    public async Task<int?> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
    {
        await using SqlCommand q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", id);
        // Child lines are removed before the header row they point to through txid. The same
        // command and @id parameter are reused for both statements.
        q.CommandText = "delete from purchaseline where txid=@id"; await q.ExecuteNonQueryAsync();
        q.CommandText = "delete from purchase output deleted.company_id where id=@id";
        object? o = await q.ExecuteScalarAsync();
        // Null means no header row existed, although any lines with that txid have already been
        // deleted. No backup is made and nothing is reversed here.
        return o is null or DBNull ? null : Convert.ToInt32(o);
    }

    /// <summary>
    /// Reverses the previous inventory/supplier effects, updates the header, then applies the
    /// replacement effects. All three steps must use the caller's transaction.
    /// </summary>
    public async Task<int?> UpdateWithEffectsAsync(PurchaseDto original, PurchaseDto replacement,
        SqlConnection c, SqlTransaction t)
    {
        // The reversal passes updateCost as false, so removing the old lines never rewrites
        // unit_cost; only the replacement sets cost. For example, with original qty 5 and
        // replacement qty 8 at the same location, the balance moves -5 then +8, a net of +3. If
        // the location changed, the old location gets -5 and the new one gets +8.
        await ApplyInventoryEffectsAsync(original, -1, false, c, t);
        await ApplySupplierBalanceAsync(original, -1, c, t);
        // This also rewrites the lines. If no row has replacement.ID, the replacement effects are
        // skipped and null is returned.
        int? company = await UpdateHeaderAsync(replacement, c, t);
        if (company is not null)
        {
            await ApplyInventoryEffectsAsync(replacement, 1, true, c, t);
            await ApplySupplierBalanceAsync(replacement, 1, c, t);
        }
        return company;
    }

    /// <summary>
    /// Backs up an invoice, reverses balance/stock, and deletes its header and lines.
    /// </summary>
    public async Task<int?> DeleteWithReversalAsync(PurchaseDto x, int deletedById, string? deletedByName,
        SqlConnection c, SqlTransaction t)
    {
        if (x.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(x));
        await using SqlCommand q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", x.ID);
        q.Parameters.AddWithValue("@by", deletedById);
        // A null name is sent as DBNull.Value, because a parameter whose value is null is not sent
        // as SQL NULL.
        q.Parameters.AddWithValue("@name", (object?)deletedByName ?? DBNull.Value);
        q.CommandText = """
insert into backupschema.purchase(id,created,userass,sessionID,locationid,transactiondate,discount,othercharges,amountpaid,extreference,suppid,duedate,invoicestatus,total,deletedbyname,deletedbyid)
select id,created,userass,sessionID,locationid,transactiondate,discount,othercharges,amountpaid,extreference,suppid,duedate,invoicestatus,total,@name,@by from purchase where id=@id;
insert into backupschema.purchaseline(txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue)
select txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue from purchaseline where txid=@id;
select company_id from purchase where id=@id
""";
        // The inserts produce no result set, so the scalar comes from the final select. If no row
        // has that id, both copies insert nothing, the select returns no row, and null is returned
        // before anything is reversed.
        object? o = await q.ExecuteScalarAsync();
        if (o is null or DBNull) return null;
        // The reversal works from x's in-memory lines, location, supplier and balance, not from
        // the stored rows, so x should be the invoice as loaded, for example from RetrieveAsync.
        await ApplyInventoryEffectsAsync(x, -1, false, c, t);
        await ApplySupplierBalanceAsync(x, -1, c, t);
        await DeleteReplayAsync(x.ID, c, t);
        return Convert.ToInt32(o);
    }

    /// <summary>
    /// Applies one direction of purchase stock movement at the purchase location. Direction -1
    /// removes an earlier purchase; +1 applies its replacement.
    /// </summary>
    public async Task ApplyInventoryEffectsAsync(PurchaseDto x, int direction, bool updateCost,
        SqlConnection c, SqlTransaction t)
    {
        // Each line gets its own command. An empty CartItems changes nothing.
        foreach (CartItemDTO i in x.CartItems)
        {
            await using SqlCommand q = c.CreateCommand(); q.Transaction = t;
            q.Parameters.AddWithValue("@item", i.Item.ID);
            q.Parameters.AddWithValue("@location", x.LocationId);
            // Direction scales the quantity: quantity 4 with direction -1 gives @qty -4.
            q.Parameters.AddWithValue("@qty", i.Quantity * direction);
            q.Parameters.AddWithValue("@cost", i.UnitCost);
            q.CommandText = """
update inventory_balance_by_location set currentbalance=currentbalance+@qty where inventoryid=@item and locationid=@location;
if @@rowcount=0 insert into inventory_balance_by_location(inventoryid,currentbalance,locationid) values(@item,@qty,@location)
""";
            await q.ExecuteNonQueryAsync();
            // usagecount grows by one in both directions, so an update that reverses and then
            // reapplies a line adds 2.
            q.CommandText = updateCost
                ? "update activeinventory set usagecount=usagecount+1,lastused=getdate(),unit_cost=@cost where id=@item"
                : "update activeinventory set usagecount=usagecount+1,lastused=getdate() where id=@item";
            await q.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Adds x.Balance times direction to the supplier's currentbalance. It throws unless exactly
    /// one supplier row changed, for example when SupplierId is 0 or matches no row, and leaves the
    /// rollback to the caller.
    /// </summary>
    public async Task ApplySupplierBalanceAsync(PurchaseDto x, int direction, SqlConnection c, SqlTransaction t)
    {
        await using SqlCommand q = c.CreateCommand(); q.Transaction = t;
        q.Parameters.AddWithValue("@supplier", x.SupplierId);
        q.Parameters.AddWithValue("@amount", x.Balance * direction);
        q.CommandText = "update supplier set currentbalance=currentbalance+@amount where id=@supplier";
        if (await q.ExecuteNonQueryAsync() != 1) throw new InvalidOperationException("Supplier balance was not updated.");
    }

    /// <summary>
    /// Status 1 takes the invoice out of GetPendingAsync, which selects only invoicestatus 0.
    /// Returns company_id, or null when id matches no row.
    /// </summary>
    public async Task<int?> MarkAsCreditAsync(int id, SqlConnection c, SqlTransaction t)
    {
        await using SqlCommand q = c.CreateCommand(); q.Transaction = t;
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = "update purchase set invoicestatus=1 output inserted.company_id where id=@id";
        object? o = await q.ExecuteScalarAsync();
        return o is null or DBNull ? null : Convert.ToInt32(o);
    }

    /// <summary>
    /// The command has no Transaction set, so the connection must not be in a pending local
    /// transaction. The using block closes the header reader before the lines are read on the same
    /// connection.
    /// </summary>
    public async Task<PurchaseDto?> RetrieveAsync(int id, SqlConnection c)
    {
        await using SqlCommand q = c.CreateCommand(); q.Parameters.AddWithValue("@id", id);
        q.CommandText = SelectHeader + " where a.id=@id"; PurchaseDto? x = null;
        await using (SqlDataReader r = await q.ExecuteReaderAsync())
            if (await r.ReadAsync()) x = Map(r);
        if (x is null) return null; await LoadLinesAsync(x, c); return x;
    }

    /// <summary>
    /// Filters on created, not transactiondate. The between is inclusive at both ends.
    /// </summary>
    public Task<IReadOnlyList<PurchaseDto>> GetManyAsync(int companyId, DateTime startDate, DateTime endDate, SqlConnection c) =>
        QueryListAsync(SelectHeader + " where a.created between @start and @end and a.company_id=@company order by a.created desc", companyId, startDate, endDate, 0, c);

    public Task<IReadOnlyList<PurchaseDto>> GetForSessionAsync(int sessionId, SqlConnection c) =>
        QueryListAsync(SelectHeader + " where sessionID=@session order by a.created desc", 0, null, null, sessionId, c);

    public Task<IReadOnlyList<PurchaseDto>> GetPendingAsync(int companyId, SqlConnection c) =>
        QueryListAsync(SelectHeader + " where invoicestatus=0 and a.company_id=@company order by a.created desc",
            companyId, null, null, 0, c);

    /// <summary>
    /// A zero id or an absent date adds no parameter, so the SQL must refer only to parameters that
    /// are supplied, and 0 cannot be used as a filter value. Every header is read and the reader
    /// closed before the lines are loaded, one query per invoice.
    /// </summary>
    private async Task<IReadOnlyList<PurchaseDto>> QueryListAsync(string sql, int companyId, DateTime? start, DateTime? end, int sessionId, SqlConnection c)
    {
        await using SqlCommand q = c.CreateCommand();
        if (companyId != 0) q.Parameters.AddWithValue("@company", companyId);
        if (start.HasValue) q.Parameters.AddWithValue("@start", start.Value);
        if (end.HasValue) q.Parameters.AddWithValue("@end", end.Value);
        if (sessionId != 0) q.Parameters.AddWithValue("@session", sessionId);
        q.CommandText = sql; var xs = new List<PurchaseDto>();
        await using (SqlDataReader r = await q.ExecuteReaderAsync()) while (await r.ReadAsync()) xs.Add(Map(r));
        foreach (PurchaseDto i in xs) await LoadLinesAsync(i, c); return xs;
    }

    /// <summary>
    /// Writes every header column except company_id, including userass, sessionID and created, then
    /// rewrites the lines.
    /// </summary>
    private async Task<int?> UpdateHeaderAsync(PurchaseDto x, SqlConnection c, SqlTransaction t)
    {
        if (x.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(x));
        await using SqlCommand q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x);
        q.Parameters.AddWithValue("@id", x.ID);
        q.Parameters.AddWithValue("@created", x.Created);
        q.CommandText = """
update purchase set userass=@user,sessionID=@session,locationid=@location,transactiondate=@date,discount=@discount,
othercharges=@other,amountpaid=@paid,extreference=@reference,suppid=@supplier,duedate=@due,invoicestatus=@status,total=@total,created=@created
output inserted.company_id where id=@id
""";
        object? o = await q.ExecuteScalarAsync();
        if (o is null or DBNull) return null;
        await ReplaceLinesAsync(x, c, t);
        return Convert.ToInt32(o);
    }

    private static async Task ReplaceLinesAsync(PurchaseDto x, SqlConnection c, SqlTransaction t)
    {
        await using SqlCommand q = c.CreateCommand(); q.Transaction = t;
        // Deleting first makes the stored lines match CartItems exactly. An empty CartItems leaves
        // the invoice with no lines.
        q.Parameters.AddWithValue("@id", x.ID); q.CommandText = "delete from purchaseline where txid=@id"; await q.ExecuteNonQueryAsync();
        // Typed parameters are added after the delete and reused for each insert, while @id stays
        // bound throughout.
        SqlParameter item = q.Parameters.Add("@item", SqlDbType.Int), qty = q.Parameters.Add("@qty", SqlDbType.Decimal),
            cost = q.Parameters.Add("@cost", SqlDbType.Decimal), price = q.Parameters.Add("@price", SqlDbType.Decimal),
            dt = q.Parameters.Add("@dt", SqlDbType.Int), dv = q.Parameters.Add("@dv", SqlDbType.Decimal);
        q.CommandText = "insert into purchaseline(txid,itmid,qty,unitcost,unitprice,discounttype,discountvalue) values(@id,@item,@qty,@cost,@price,@dt,@dv)";
        foreach (var i in x.CartItems)
        {
            item.Value = i.Item.ID; qty.Value = i.Quantity; cost.Value = i.UnitCost; price.Value = i.UnitPrice; dt.Value = i.DiscountType; dv.Value = i.DiscountAmount;
            await q.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Lines are appended to x.CartItems without clearing it, so loading twice duplicates them.
    /// Each item is rebuilt with only its ID and the full type name of InventoryDTO.
    /// </summary>
    private static async Task LoadLinesAsync(PurchaseDto x, SqlConnection c)
    {
        await using SqlCommand q = c.CreateCommand(); q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText = "select itmid,qty,unitcost,unitprice,discounttype,discountvalue from purchaseline where txid=@id";
        await using SqlDataReader r = await q.ExecuteReaderAsync();
        while (await r.ReadAsync()) x.CartItems.Add(new CartItemDTO { Item = new SaleableDTO { ID = r.GetInt32(0), Type = typeof(InventoryDTO).ToString() }, Quantity = r.GetDecimal(1), UnitCost = r.GetDecimal(2), UnitPrice = r.GetDecimal(3), DiscountType = r.GetInt32(4), DiscountAmount = r.GetDecimal(5) });
    }

    /// <summary>
    /// Columns are looked up by name from SelectHeader. Only extreference is checked for NULL; the
    /// other typed getters throw if their column holds NULL.
    /// </summary>
    private static PurchaseDto Map(SqlDataReader r) => new(r.GetInt32(r.GetOrdinal("suppid")), r.GetString(r.GetOrdinal("suppliername")), r.GetInt32(r.GetOrdinal("userass")), r.GetInt32(r.GetOrdinal("locationid")), r.GetInt32(r.GetOrdinal("sessionID")))
    {
        ID = r.GetInt32(r.GetOrdinal("id")), Created = r.GetDateTime(r.GetOrdinal("created")), TransactionDate = r.GetDateTime(r.GetOrdinal("transactiondate")), Discount = r.GetDecimal(r.GetOrdinal("discount")), OtherCharges = r.GetDecimal(r.GetOrdinal("othercharges")), AmountPaid = r.GetDecimal(r.GetOrdinal("amountpaid")), DueDate = r.GetDateTime(r.GetOrdinal("duedate")), Status = r.GetInt32(r.GetOrdinal("invoicestatus")), ExternalReference = r["extreference"] is DBNull ? null : r.GetString(r.GetOrdinal("extreference")), AssociatedUserName = r.GetString(r.GetOrdinal("createdby")), TotalAmount = r.GetDecimal(r.GetOrdinal("total"))
    };
    private static void AddHeader(SqlCommand q, PurchaseDto x, int? companyId = null)
    {
        if (companyId.HasValue)
            q.Parameters.AddWithValue("@company", companyId.Value);
        q.Parameters.AddWithValue("@user", x.AssociatedUser);
        q.Parameters.AddWithValue("@session", x.SessionId);
        q.Parameters.AddWithValue("@location", x.LocationId);
        q.Parameters.AddWithValue("@date", x.TransactionDate);
        q.Parameters.AddWithValue("@discount", x.Discount);
        q.Parameters.AddWithValue("@other", x.OtherCharges);
        q.Parameters.AddWithValue("@paid", x.AmountPaid);
        // Note wins over ExternalReference, and the value is SQL NULL when both are null. Map
        // reads the column back into ExternalReference.
        q.Parameters.AddWithValue("@reference", (object?)x.Note ?? (object?)x.ExternalReference ?? DBNull.Value);
        q.Parameters.AddWithValue("@supplier", x.SupplierId);
        q.Parameters.AddWithValue("@due", x.DueDate);
        q.Parameters.AddWithValue("@status", x.Status);
        q.Parameters.AddWithValue("@total", x.TotalAmount);
    }

    /// <summary>
    /// Runs only for fresh inserts. With TotalAmount 100, AmountPaid 120 throws, while 100 is
    /// allowed. Any line quantity of zero or less is rejected.
    /// </summary>
    private static void Validate(PurchaseDto x)
    {
        ArgumentNullException.ThrowIfNull(x);
        if (x.CartItems.Count == 0) throw new ArgumentException("There is no Item to Submit", nameof(x));
        if (x.SupplierId == 0) throw new ArgumentException("A Valid Supplier is Required", nameof(x));
        if (x.AmountPaid > x.TotalAmount) throw new ArgumentException("Amount paid cannot be more than invoice total!", nameof(x));
        if (x.CartItems.Any(l => l.Quantity <= 0)) throw new ArgumentException("Purchase quantities must be greater than zero.", nameof(x));
    }
}
