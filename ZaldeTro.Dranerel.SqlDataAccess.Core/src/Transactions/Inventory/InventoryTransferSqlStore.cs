/*
 * Stores inventory transfers (a header row plus item lines) in SQL Server and moves stock balances
 * between the transfer's two locations. Write methods take a connection and transaction from the
 * caller, so header, line and balance changes commit or roll back together; read methods take only
 * a connection. Inserts and replay updates write the header first and then rewrite every line
 * through ReplaceLinesAsync. UpdateWithEffectsAsync and DeleteWithReversalAsync first undo the old
 * stock movement through ApplyEffectsAsync, then reapply it for the new data or delete the rows.
 */
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using Microsoft.Data.SqlClient;
namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

public sealed class InventoryTransferSqlStore
{
    /// <summary>
    /// Shared by RetrieveAsync and GetManyAsync. Map reads columns by name, so their order is free,
    /// but every column Map asks for must stay in this list.
    /// </summary>
    private const string SelectHeader = "select id,total,transactiondate,created,userass,sessionID,locationID,fromlocation,tolocation from inventorytransfer";

    public async Task InsertAsync(
        InventoryTransferDto x,
        int company,
        bool preserveCreated,
        SqlConnection c,
        SqlTransaction t)
    {
        // When preserveCreated is true, Validate is skipped and the caller's Created value is
        // written. Otherwise the transfer must pass Validate, and the database supplies created.
        if (!preserveCreated) Validate(x);
        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x, company);
        if (preserveCreated) q.Parameters.AddWithValue("@created", x.Created);
        // The output clause returns the new id and created value from the same statement. Both are
        // copied into x before the lines are written, because each line row uses x.ID as its txid.
        q.CommandText = $"insert into inventorytransfer(company_id,total,transactiondate,userass,sessionID,locationID,fromlocation,tolocation{(preserveCreated ? ",created" : "")}) output inserted.id,inserted.created values(@company,@total,@date,@user,@session,@location,@from,@to{(preserveCreated ? ",@created" : "")})";
        await using (var r = await q.ExecuteReaderAsync())
        {
            if (!await r.ReadAsync()) throw new InvalidOperationException("Transfer insert returned no identity.");
            x.ID = r.GetInt32(0);
            x.Created = r.GetDateTime(1);
        }
        await ReplaceLinesAsync(x, c, t);
    }

    public async Task<int?> UpdateReplayAsync(InventoryTransferDto x, SqlConnection c, SqlTransaction t)
    {
        if (x.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(x));
        await using var q = c.CreateCommand();
        q.Transaction = t;
        // AddHeader gets no company here, so @company is not added and company_id is never changed
        // by an update.
        AddHeader(q, x);
        q.Parameters.AddWithValue("@id", x.ID);
        q.Parameters.AddWithValue("@created", x.Created);
        q.CommandText = "update inventorytransfer set total=@total,transactiondate=@date,userass=@user,sessionID=@session,locationID=@location,fromlocation=@from,tolocation=@to,created=@created output inserted.company_id where id=@id";
        // The output clause returns one company_id per updated row. If no row has this id, the
        // scalar is null.
        object? o = await q.ExecuteScalarAsync();
        // When no row matched, the method returns before the lines are replaced, so the line rows
        // are left untouched.
        if (o == null || o is DBNull) return null;
        int company = Convert.ToInt32(o);
        await ReplaceLinesAsync(x, c, t);
        return company;
    }

    public async Task<int?> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", id);
        // Lines are deleted before the header. The same command and its @id parameter are then
        // reused for the header delete.
        q.CommandText = "delete from inventorytransferline where txid=@id";
        await q.ExecuteNonQueryAsync();
        q.CommandText = "delete from inventorytransfer output deleted.company_id where id=@id";
        object? o = await q.ExecuteScalarAsync();
        return o == null || o is DBNull ? null : Convert.ToInt32(o);
    }

    public async Task ApplyEffectsAsync(InventoryTransferDto x, int direction, SqlConnection c, SqlTransaction t)
    {
        // A direction of 1 moves stock from FromLocationId to ToLocationId; any other value
        // reverses the move. For example, a line of 5 going from location 2 to 3 with direction -1
        // takes 5 from location 3 and adds 5 to location 2.
        int source = direction == 1 ? x.FromLocationId : x.ToLocationId;
        int target = direction == 1 ? x.ToLocationId : x.FromLocationId;
        foreach (var line in x.CartItems)
        {
            await using var q = c.CreateCommand();
            q.Transaction = t;
            q.Parameters.AddWithValue("@item", line.Item.ID);
            q.Parameters.AddWithValue("@source", source);
            q.Parameters.AddWithValue("@target", target);
            q.Parameters.AddWithValue("@qty", line.Quantity);
            q.CommandText = "update inventory_balance_by_location set currentbalance=currentbalance-@qty where inventoryid=@item and locationid=@source and currentbalance>=@qty";
            // The guarded update matches no row when the source has no balance row or holds less
            // than the quantity. The exception leaves changes from earlier lines in the
            // transaction, for the caller to roll back.
            if (await q.ExecuteNonQueryAsync() != 1)
                throw new InvalidOperationException($"Inventory {line.Item.ID} has insufficient quantity at location {source}.");
            // Adds the quantity to the target location's balance. If no balance row exists there,
            // one is inserted with the quantity as its balance.
            q.CommandText = "update inventory_balance_by_location set currentbalance=currentbalance+@qty where inventoryid=@item and locationid=@target;\nif @@rowcount=0 insert into inventory_balance_by_location(inventoryid,currentbalance,locationid) values(@item,@qty,@target)";
            await q.ExecuteNonQueryAsync();
        }
    }

    public async Task<int?> UpdateWithEffectsAsync(InventoryTransferDto original, InventoryTransferDto replacement, SqlConnection c, SqlTransaction t)
    {
        // The original movement is undone before the replacement is applied, so stock checks run
        // against balances as if the original had never happened. If the replacement's id matches
        // no row, null is returned and only the reversal has been done.
        await ApplyEffectsAsync(original, -1, c, t);
        int? company = await UpdateReplayAsync(replacement, c, t);
        if (company.HasValue) await ApplyEffectsAsync(replacement, 1, c, t);
        return company;
    }

    public async Task<int?> DeleteWithReversalAsync(InventoryTransferDto x, int by, string? name, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", x.ID);
        q.Parameters.AddWithValue("@by", by);
        q.Parameters.AddWithValue("@name", (object?)name ?? DBNull.Value);
        // The inserts copy the header and its lines into backupschema with the deleter's id and
        // name. If no transfer has this id, they copy nothing and the final select yields null.
        q.CommandText = "insert into backupschema.inventorytransfer(id,total,transactiondate,created,userass,sessionID,locationID,fromlocation,tolocation,deletedbyname,deletedbyid) select id,total,transactiondate,created,userass,sessionID,locationID,fromlocation,tolocation,@name,@by from inventorytransfer where id=@id;\ninsert into backupschema.inventorytransferline(txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice) select txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice from inventorytransferline where txid=@id;\nselect company_id from inventorytransfer where id=@id";
        object? o = await q.ExecuteScalarAsync();
        if (o == null || o is DBNull) return null;
        // Stock is reversed from the lines in x, not from the stored lines, and this happens
        // before the rows are deleted.
        await ApplyEffectsAsync(x, -1, c, t);
        await DeleteReplayAsync(x.ID, c, t);
        return Convert.ToInt32(o);
    }

    public async Task<InventoryTransferDto?> RetrieveAsync(int id, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = SelectHeader + " where id=@id";
        InventoryTransferDto? x = null;
        // The reader is disposed before LoadLinesAsync runs a second command on the same
        // connection.
        await using (var r = await q.ExecuteReaderAsync())
            if (await r.ReadAsync()) x = Map(r);
        if (x == null) return null;
        await LoadLinesAsync(x, c);
        return x;
    }

    public async Task<IReadOnlyList<InventoryTransferDto>> GetManyAsync(int company, DateTime start, DateTime end, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@company", company);
        q.Parameters.AddWithValue("@start", start);
        q.Parameters.AddWithValue("@end", end);
        // Filters on created, not on transactiondate. Between includes both ends, and the newest
        // transfers come first.
        q.CommandText = SelectHeader + " where company_id=@company and created between @start and @end order by created desc";
        List<InventoryTransferDto> xs = new();
        await using (var r = await q.ExecuteReaderAsync())
            while (await r.ReadAsync()) xs.Add(Map(r));
        // Lines are loaded after the reader is closed, with one extra query per transfer.
        foreach (var x in xs) await LoadLinesAsync(x, c);
        return xs;
    }

    private static async Task ReplaceLinesAsync(InventoryTransferDto x, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText = "delete from inventorytransferline where txid=@id";
        await q.ExecuteNonQueryAsync();
        // Typed parameters are created once and their values are reset for each line, so a single
        // command runs every insert.
        var item = q.Parameters.Add("@item", System.Data.SqlDbType.Int);
        var qty = q.Parameters.Add("@qty", System.Data.SqlDbType.Decimal);
        var cost = q.Parameters.Add("@cost", System.Data.SqlDbType.Decimal);
        var price = q.Parameters.Add("@price", System.Data.SqlDbType.Decimal);
        var dt = q.Parameters.Add("@dt", System.Data.SqlDbType.Int);
        var dv = q.Parameters.Add("@dv", System.Data.SqlDbType.Decimal);
        q.CommandText = "insert into inventorytransferline(txid,itmid,qty,unitcost,discounttype,discountvalue,unitprice) values(@id,@item,@qty,@cost,@dt,@dv,@price)";
        foreach (var i in x.CartItems)
        {
            item.Value = i.Item.ID; qty.Value = i.Quantity; cost.Value = i.UnitCost; price.Value = i.UnitPrice; dt.Value = i.DiscountType; dv.Value = i.DiscountAmount;
            await q.ExecuteNonQueryAsync();
        }
    }

    private static async Task LoadLinesAsync(InventoryTransferDto x, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@id", x.ID);
        // Rows are appended to x.CartItems without clearing any items already there.
        q.CommandText = "select itmid,qty,unitcost,unitprice,discounttype,discountvalue from inventorytransferline where txid=@id";
        await using var r = await q.ExecuteReaderAsync();
        // Each line's Item carries only the ID and the InventoryDTO type name; no other item data
        // is loaded.
        while (await r.ReadAsync())
            x.CartItems.Add(new() { Item = new dto.InventoryManagement.SaleableDTO() { ID = r.GetInt32(0), Type = typeof(dto.InventoryManagement.InventoryDTO).ToString() }, Quantity = r.GetDecimal(1), UnitCost = r.GetDecimal(2), UnitPrice = r.GetDecimal(3), DiscountType = r.GetInt32(4), DiscountAmount = r.GetDecimal(5) });
    }

    /// <summary>
    /// TypeInfo is set to the same fixed value for every transfer read.
    /// </summary>
    private static InventoryTransferDto Map(SqlDataReader r) => new(r.GetInt32(r.GetOrdinal("fromlocation")), r.GetInt32(r.GetOrdinal("tolocation")), r.GetInt32(r.GetOrdinal("userass")), r.GetInt32(r.GetOrdinal("locationID")), r.GetInt32(r.GetOrdinal("sessionID"))) { ID = r.GetInt32(r.GetOrdinal("id")), TotalAmount = r.GetDecimal(r.GetOrdinal("total")), TransactionDate = r.GetDateTime(r.GetOrdinal("transactiondate")), Created = r.GetDateTime(r.GetOrdinal("created")), TypeInfo = new("Inventory Transfer", "Transfer", "INT") };
    private static void AddHeader(SqlCommand q, InventoryTransferDto x, int? company = null)
    {
        // Only InsertAsync passes a company, so only inserts bind @company.
        if (company.HasValue) q.Parameters.AddWithValue("@company", company.Value);
        q.Parameters.AddWithValue("@total", x.TotalAmount);
        q.Parameters.AddWithValue("@date", x.TransactionDate);
        q.Parameters.AddWithValue("@user", x.AssociatedUser);
        q.Parameters.AddWithValue("@session", x.SessionId);
        q.Parameters.AddWithValue("@location", x.LocationId);
        q.Parameters.AddWithValue("@from", x.FromLocationId);
        q.Parameters.AddWithValue("@to", x.ToLocationId);
    }
    /// <summary>
    /// Rejects a null transfer, equal source and destination locations, an empty cart, and any line
    /// with a quantity of zero or less.
    /// </summary>
    private static void Validate(InventoryTransferDto x) { ArgumentNullException.ThrowIfNull(x); if (x.FromLocationId == x.ToLocationId) throw new ArgumentException("Locations need to be different!", nameof(x)); if (x.CartItems.Count == 0) throw new ArgumentException("There is no Item to Submit", nameof(x)); if (x.CartItems.Any(l => l.Quantity <= 0)) throw new ArgumentException("Transfer quantities must be greater than zero.", nameof(x)); }
}
