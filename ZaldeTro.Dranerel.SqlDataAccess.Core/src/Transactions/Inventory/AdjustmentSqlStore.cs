/*
 * Stores inventory write-off adjustments in SQL Server as a header row in writeoff and detail rows
 * in writeoffline, keyed by the header ID in txid. Insert and replay methods write the header
 * first and then rebuild the lines from the DTO's cart items, while ApplyEffectsAsync moves
 * location balances, on-hand quantities and the expense account balance by a signed direction. The
 * combined methods order these steps so an old version's effects are reversed before its header
 * changes, and a new version's effects are applied only once the row is found. Deletion copies the
 * header and lines into backupschema tables before reversing effects and removing the rows. Reads
 * map each header and then load its lines, without a transaction.
 */
using System.Data;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

/// <summary>
/// Holds no state; every write method runs on the connection and transaction the caller passes in,
/// so committing or rolling back is left to the caller.
/// </summary>
public sealed class AdjustmentSqlStore
{
    /// <summary>
    /// When preserveCreated is true, validation is skipped and the DTO's Created value is written;
    /// otherwise the DTO is validated and created is left out of the column list. Either way the
    /// DTO gets its new ID and stored Created back, then its lines are written.
    /// </summary>
    public async Task InsertAsync(AdjustmentDto adjustment, int companyId, bool preserveCreated,
        SqlConnection connection, SqlTransaction transaction)
    {
        if (!preserveCreated) Validate(adjustment);
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddHeaderParameters(command, adjustment, companyId);
        if (preserveCreated) command.Parameters.AddWithValue("@created", adjustment.Created);
        // Both the column list and the values list add the created part under the same condition,
        // so they stay aligned. The output clause returns the new identity and the stored
        // timestamp in the same round trip.
        command.CommandText = @"insert into writeoff(company_id,userass,sessionID,locationid,transactiondate,total,explanation,expenseid,writeoffstatus" + (preserveCreated ? ",created" : "") + @") output inserted.id,inserted.created
            values(@company_id,@userass,@sessionID,@locationid,@transactiondate,@total,@explanation,@expenseid,@status" + (preserveCreated ? ",@created" : "") + ")";
        await using var reader = await command.ExecuteReaderAsync();
        // Without a returned row there is no ID to attach the lines to, so the method stops here.
        if (!await reader.ReadAsync()) throw new InvalidOperationException("The adjustment insert returned no identity.");
        adjustment.ID = reader.GetInt32(0);
        adjustment.Created = reader.GetDateTime(1);
        // An open reader would block the next command on this connection unless multiple active
        // result sets are enabled, so it is closed before the lines are written.
        await reader.CloseAsync();
        // Lines are written only after the header ID is known, because each line stores it in
        // txid.
        await ReplaceLinesAsync(adjustment, connection, transaction);
    }

    /// <summary>Replaces a writeoff header without creating another ID or creation timestamp.</summary>
    public async Task<int?> UpdateReplayAsync(AdjustmentDto adjustment, SqlConnection connection, SqlTransaction transaction)
    {
        // An ID of 0 would target no real row, so it is rejected before any SQL runs.
        if (adjustment.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(adjustment));
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // No company is passed, so no @company_id parameter exists and the update never changes
        // the owning company.
        AddHeaderParameters(command, adjustment);
        command.Parameters.AddWithValue("@id", adjustment.ID);
        // Created comes from the DTO, so a replay keeps the original creation timestamp instead of
        // producing a new one.
        command.Parameters.AddWithValue("@created", adjustment.Created);
        command.CommandText = "update writeoff set userass=@userass,sessionID=@sessionID,locationid=@locationid,transactiondate=@transactiondate,total=@total,explanation=@explanation,expenseid=@expenseid,writeoffstatus=@status,created=@created output inserted.company_id where id=@id";
        var result = await command.ExecuteScalarAsync();
        // Null means no row had this ID, and in that case the lines are left untouched.
        if (result is null or DBNull) return null;
        await ReplaceLinesAsync(adjustment, connection, transaction);
        return Convert.ToInt32(result);
    }

    /// <summary>Deletes the header and its lines by the already-selected immutable ID.</summary>
    public async Task<int?> DeleteReplayAsync(int id, SqlConnection connection, SqlTransaction transaction)
    {
        // Lines are removed before the header, and the same command and @id parameter are reused
        // for both statements. The company ID comes from the output clause; when no header
        // matched, the scalar is null and the method returns null.
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", id);
        command.CommandText = "delete from writeoffline where txid=@id";
        await command.ExecuteNonQueryAsync();
        command.CommandText = "delete from writeoff output deleted.company_id where id=@id";
        var result = await command.ExecuteScalarAsync();
        return result is null or DBNull ? null : Convert.ToInt32(result);
    }

    public async Task ApplyEffectsAsync(AdjustmentDto adjustment, int direction,
        SqlConnection connection, SqlTransaction transaction)
    {
        // Each cart line gets its own command. An empty cart changes no stock, but the expense
        // update below still runs.
        foreach (var line in adjustment.CartItems)
        {
            await using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@item", line.Item.ID);
            command.Parameters.AddWithValue("@location", adjustment.LocationId);
            // The direction is expected to be 1 to apply a write-off or -1 to reverse it. For
            // example, quantity 3 with direction 1 adds -3 to both the location balance and the
            // quantity on hand, and direction -1 gives the 3 back.
            command.Parameters.AddWithValue("@quantity", -line.Quantity * direction);
            command.CommandText = @"update inventory_balance_by_location set currentbalance=currentbalance+@quantity where inventoryid=@item and locationid=@location;
                update activeinventory set quantity_on_hand=quantity_on_hand+@quantity,lastused=getdate() where id=@item";
            await command.ExecuteNonQueryAsync();
        }

        await using var expenseCommand = connection.CreateCommand();
        expenseCommand.Transaction = transaction;
        expenseCommand.Parameters.AddWithValue("@expense", adjustment.ExpenseAccountId);
        // The amount is negated here and subtracted again in the SQL, so the two signs cancel and
        // direction alone decides whether the expense rises or falls.
        expenseCommand.Parameters.AddWithValue("@amount", -adjustment.TotalAmount * direction);
        // The amount is charged to the expense account. With a total of 50, direction 1 raises
        // the expense balance by 50 and direction -1 lowers it by 50.
        expenseCommand.CommandText = "update expenseitems set currentbalance=currentbalance-@amount where id=@expense";
        await expenseCommand.ExecuteNonQueryAsync();
    }

    /// <summary>Reverses the original's stock/expense effects, replaces the header/lines, then applies the replacement's effects.</summary>
    public async Task<int?> UpdateWithEffectsAsync(AdjustmentDto original, AdjustmentDto replacement, SqlConnection connection, SqlTransaction transaction)
    {
        // The original's effects are reversed before the header update, and this method does not
        // undo them when the update finds no row. In that case the null return is the caller's
        // signal.
        await ApplyEffectsAsync(original, -1, connection, transaction);
        var company = await UpdateReplayAsync(replacement, connection, transaction);
        // The replacement's effects are applied only when the header existed, so a missing row
        // gets a reversal but no new application.
        if (company.HasValue) await ApplyEffectsAsync(replacement, 1, connection, transaction);
        return company;
    }

    public async Task<int?> DeleteWithReversalAsync(AdjustmentDto adjustment, int deletedById, string? deletedByName,
        SqlConnection connection, SqlTransaction transaction)
    {
        // One batch copies the header and its lines into the backup tables and then selects
        // company_id. The inserts return no result set, so ExecuteScalarAsync returns the first
        // column of that final select.
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", adjustment.ID);
        command.Parameters.AddWithValue("@deletedbyid", deletedById);
        // A null deleter name is stored as a database NULL.
        command.Parameters.AddWithValue("@deletedbyname", (object?)deletedByName ?? DBNull.Value);
        command.CommandText = @"insert into backupschema.writeoff(id,created,userass,sessionID,locationid,transactiondate,total,explanation,expenseid,writeoffstatus,deletedbyname,deletedbyid) select id,created,userass,sessionID,locationid,transactiondate,total,explanation,expenseid,writeoffstatus,@deletedbyname,@deletedbyid from writeoff where id=@id;
            insert into backupschema.writeoffline(txid,itmid,qty,unitcost,unitprice) select txid,itmid,qty,unitcost,unitprice from writeoffline where txid=@id;
            select company_id from writeoff where id=@id";
        var companyObject = await command.ExecuteScalarAsync();
        // When no header has this ID, the backup inserts copy nothing and the method returns null
        // before any effects or deletes run.
        if (companyObject is null or DBNull) return null;
        // The reversal uses the lines on the passed DTO, not the rows just copied, so the DTO
        // should carry the same cart items as the stored lines.
        await ApplyEffectsAsync(adjustment, -1, connection, transaction);
        // The company ID was already read from the backup batch, so the delete's own result is
        // discarded.
        _ = await DeleteReplayAsync(adjustment.ID, connection, transaction);
        return Convert.ToInt32(companyObject);
    }

    /// <summary>
    /// The header reader is disposed before LoadLinesAsync runs, because loading the lines needs
    /// another command on the same connection. Returns null when no header matches.
    /// </summary>
    public async Task<AdjustmentDto?> RetrieveAsync(int id, SqlConnection connection)
    {
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", id);
        command.CommandText = "select id,created,userass,sessionID,locationid,transactiondate,total,explanation,expenseid,writeoffstatus from writeoff where id=@id";
        AdjustmentDto? adjustment = null;
        await using (var reader = await command.ExecuteReaderAsync()) if (await reader.ReadAsync()) adjustment = MapHeader(reader);
        if (adjustment is null) return null;
        await LoadLinesAsync(adjustment, connection);
        return adjustment;
    }

    /// <summary>
    /// The between test includes both ends, and the rows are ordered newest first by created. Lines
    /// are loaded only after the header reader closes, with one extra query for each header.
    /// </summary>
    public async Task<IReadOnlyList<AdjustmentDto>> GetManyAsync(int companyId, DateTime startDate, DateTime endDate, SqlConnection connection)
    {
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company", companyId);
        command.Parameters.AddWithValue("@start", startDate);
        command.Parameters.AddWithValue("@end", endDate);
        command.CommandText = "select id,created,userass,sessionID,locationid,transactiondate,total,explanation,expenseid,writeoffstatus from writeoff where company_id=@company and created between @start and @end order by created desc";
        var adjustments = new List<AdjustmentDto>();
        await using (var reader = await command.ExecuteReaderAsync()) while (await reader.ReadAsync()) adjustments.Add(MapHeader(reader));
        foreach (var adjustment in adjustments) await LoadLinesAsync(adjustment, connection);
        return adjustments;
    }

    /// <summary>
    /// The ID's existing lines are deleted and each cart item is then inserted. For a new insert
    /// the delete simply finds nothing.
    /// </summary>
    private static async Task ReplaceLinesAsync(AdjustmentDto adjustment, SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", adjustment.ID);
        command.CommandText = "delete from writeoffline where txid=@id";
        await command.ExecuteNonQueryAsync();

        // The typed parameters are added after the delete has run, then reassigned for each line,
        // so one insert command serves every row.
        var item = command.Parameters.Add("@item", SqlDbType.Int);
        var qty = command.Parameters.Add("@qty", SqlDbType.Decimal);
        var cost = command.Parameters.Add("@cost", SqlDbType.Decimal);
        var price = command.Parameters.Add("@price", SqlDbType.Decimal);
        command.CommandText = "insert into writeoffline(txid,itmid,qty,unitcost,unitprice) values(@id,@item,@qty,@cost,@price)";
        foreach (var line in adjustment.CartItems)
        {
            item.Value = line.Item.ID; qty.Value = line.Quantity;
            cost.Value = line.UnitCost; price.Value = line.UnitPrice;
            await command.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Each loaded item gets only its ID and the inventory type name, and its other properties keep
    /// their defaults.
    /// </summary>
    private static async Task LoadLinesAsync(AdjustmentDto adjustment, SqlConnection connection)
    {
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", adjustment.ID);
        command.CommandText = "select itmid,qty,unitcost,unitprice from writeoffline where txid=@id";
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync())
            adjustment.CartItems.Add(new CartItemDTO
            {
                Item = new SaleableDTO { ID = reader.GetInt32(0), Type = typeof(InventoryDTO).ToString() },
                Quantity = reader.GetDecimal(1), UnitCost = reader.GetDecimal(2), UnitPrice = reader.GetDecimal(3)
            });
    }

    /// <summary>
    /// Columns are read by name, so the order of the select list does not matter. The constructor
    /// takes expenseid, userass, locationid and sessionID in that order. A NULL explanation becomes
    /// an empty string, and every header gets the same write-off type info.
    /// </summary>
    private static AdjustmentDto MapHeader(SqlDataReader r) => new(r.GetInt32(r.GetOrdinal("expenseid")),
        r.GetInt32(r.GetOrdinal("userass")), r.GetInt32(r.GetOrdinal("locationid")), r.GetInt32(r.GetOrdinal("sessionID")))
    { ID = r.GetInt32(r.GetOrdinal("id")), Created = r.GetDateTime(r.GetOrdinal("created")),
      TransactionDate = r.GetDateTime(r.GetOrdinal("transactiondate")), TotalAmount = r.GetDecimal(r.GetOrdinal("total")),
      Explanation = r["explanation"] is DBNull ? string.Empty : r.GetString(r.GetOrdinal("explanation")),
      Status = r.GetInt32(r.GetOrdinal("writeoffstatus")),
      TypeInfo = new TransactionTypeInfoDto("Inventory Write Off", "Write Off", "WOF") };

    private static void AddHeaderParameters(SqlCommand c, AdjustmentDto a, int? company = null)
    {
        if (company.HasValue) c.Parameters.AddWithValue("@company_id", company.Value);
        c.Parameters.AddWithValue("@userass", a.AssociatedUser);
        c.Parameters.AddWithValue("@sessionID", a.SessionId);
        c.Parameters.AddWithValue("@locationid", a.LocationId);
        c.Parameters.AddWithValue("@transactiondate", a.TransactionDate);
        c.Parameters.AddWithValue("@total", a.TotalAmount);
        c.Parameters.AddWithValue("@explanation", (object?)a.Explanation ?? DBNull.Value);
        c.Parameters.AddWithValue("@expenseid", a.ExpenseAccountId);
        c.Parameters.AddWithValue("@status", a.Status);
    }

    /// <summary>
    /// Rejects a null DTO, a cart with no items, or an expense account ID of 0 before anything is
    /// written.
    /// </summary>
    private static void Validate(AdjustmentDto a)
    {
        ArgumentNullException.ThrowIfNull(a);
        if (a.CartItems.Count == 0) throw new ArgumentException("There is no Item to Submit", nameof(a));
        if (a.ExpenseAccountId == 0) throw new ArgumentException("A Valid Account is Required", nameof(a));
    }
}
