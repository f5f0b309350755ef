/*
 * Persists requisitions as a header row in requisition plus line rows in requisitionline, using a
 * connection and, for writes, a transaction that the caller supplies. Inserts and updates write
 * the header first and then call ReplaceLinesAsync, which removes every line stored for the ID and
 * re-inserts the DTO's CartItems, so x.ID must be set before lines are written. DeleteAsync copies
 * the header and lines into backupschema tables and then reuses DeleteReplayAsync to remove lines
 * before the header. Reads map header rows through Map and then run one separate line query per
 * header. Update and delete methods return the row's company_id, or null when no row matched the
 * ID.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

public sealed class RequisitionSqlStore
{
    /// <summary>
    /// Passed as both name arguments of the TransactionTypeInfoDto that Map attaches to every
    /// requisition it reads.
    /// </summary>
    private const string EntityName = "Requisition";
    /// <summary>
    /// Map looks columns up by name, so each column Map reads must stay in this list; company_id is
    /// not selected, so read DTOs never carry it.
    /// </summary>
    private const string SelectHeader = "select id,transactiondate,userass,total,sessionID,destinationid,invoicestatus,locationid,created,note,othercharges,discount from requisition";

    /// <summary>
    /// With preserveCreated false, the created column is left out of the insert and the stored
    /// value is read back; with true, validation is skipped and the caller's Created is written.
    /// </summary>
    public async Task InsertAsync(RequisitionDto x, int companyId, bool preserveCreated,
        SqlConnection c, SqlTransaction t)
    {
        // Skipping validation lets a blank destination or an empty cart be stored as given.
        if (!preserveCreated) Validate(x);
        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x, companyId);
        if (preserveCreated) q.Parameters.AddWithValue("@created", x.Created);
        // The same condition adds both ",created" and ",@created", which keeps the column list and
        // value list aligned.
        q.CommandText = $@"insert into requisition(company_id,transactiondate,userass,total,sessionID,destinationid,invoicestatus,locationid,note,othercharges,discount{(preserveCreated ? ",created" : "")})
output inserted.id,inserted.created values(@company,@date,@user,@total,@session,@destination,@status,@location,@note,@other,@discount{(preserveCreated ? ",@created" : "")})";
        await using (var r = await q.ExecuteReaderAsync())
        {
            // The output clause returns the new id and created; x.ID must be set here because
            // ReplaceLinesAsync keys the lines on it.
            if (!await r.ReadAsync()) throw new InvalidOperationException("Requisition insert returned no identity.");
            x.ID = r.GetInt32(0);
            x.Created = r.GetDateTime(1);
        }
        await ReplaceLinesAsync(x, c, t);
    }

    /// <summary>
    /// Unlike InsertAsync, takes no company, so company_id is never changed by an update.
    /// </summary>
    public async Task<int?> UpdateAsync(RequisitionDto x, bool preserveCreated,
        SqlConnection c, SqlTransaction t)
    {
        if (!preserveCreated) Validate(x);
        if (x.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(x));
        await using var q = c.CreateCommand();
        q.Transaction = t;
        // Called without companyId, so no @company parameter is added and the update text has no
        // company column.
        AddHeader(q, x);
        q.Parameters.AddWithValue("@id", x.ID);
        if (preserveCreated) q.Parameters.AddWithValue("@created", x.Created);
        q.CommandText = $@"update requisition set transactiondate=@date,userass=@user,total=@total,sessionID=@session,destinationid=@destination,
invoicestatus=@status,locationid=@location,note=@note,othercharges=@other,discount=@discount{(preserveCreated ? ",created=@created" : "")}
output inserted.company_id where id=@id";
        var v = await q.ExecuteScalarAsync();
        // No output row means no header had this ID; lines are left untouched in that case.
        if (v is null or DBNull) return null;
        await ReplaceLinesAsync(x, c, t);
        return Convert.ToInt32(v);
    }

    public async Task<int?> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = "delete from requisitionline where txid=@id";
        await q.ExecuteNonQueryAsync();
        q.CommandText = "delete from requisition output deleted.company_id where id=@id";
        var v = await q.ExecuteScalarAsync();
        return v is null or DBNull ? null : Convert.ToInt32(v);
    }

    /// <summary>
    /// Copies the header and lines to backupschema, then reads company_id; a null deletedByName is
    /// stored as NULL.
    /// </summary>
    public async Task<int?> DeleteAsync(RequisitionDto x, int deletedById, string? deletedByName,
        SqlConnection c, SqlTransaction t)
    {
        if (x.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(x));
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", x.ID);
        q.Parameters.AddWithValue("@by", deletedById);
        q.Parameters.AddWithValue("@name", deletedByName ?? (object)DBNull.Value);
        q.CommandText = @"insert into backupschema.requisition(id,transactiondate,created,userass,total,sessionID,destinationid,note,othercharges,discount,invoicestatus,locationid,deletedbyname,deletedbyid)
select id,transactiondate,created,userass,total,sessionID,destinationid,note,othercharges,discount,invoicestatus,locationid,@name,@by from requisition where id=@id;
insert into backupschema.requisitionline(txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue)
select txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue from requisitionline where txid=@id;
select company_id from requisition where id=@id";
        // The scalar comes from the final select, because the insert statements return no rows;
        // when the ID is missing, the inserts copy nothing and null is returned.
        var companyId = await q.ExecuteScalarAsync();
        if (companyId is null or DBNull) return null;
        await DeleteReplayAsync(x.ID, c, t);
        return Convert.ToInt32(companyId);
    }

    /// <summary>
    /// Runs without a transaction. The reader is disposed at the end of its block before
    /// LoadLinesAsync starts a second command on the same connection, so two readers are never open
    /// on it at once.
    /// </summary>
    public async Task<RequisitionDto?> RetrieveAsync(int id, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = SelectHeader + " where id=@id";
        RequisitionDto? x = null;
        await using (var r = await q.ExecuteReaderAsync())
            if (await r.ReadAsync()) x = Map(r);
        if (x is null) return null;
        await LoadLinesAsync(x, c);
        return x;
    }

    /// <summary>
    /// Filters on created rather than transactiondate; between includes both endpoints, and results
    /// come newest first.
    /// </summary>
    public async Task<IReadOnlyList<RequisitionDto>> GetManyAsync(int companyId, DateTime startDate,
        DateTime endDate, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@company", companyId);
        q.Parameters.AddWithValue("@start", startDate);
        q.Parameters.AddWithValue("@end", endDate);
        q.CommandText = SelectHeader + " where company_id=@company and created between @start and @end order by created desc";
        var xs = new List<RequisitionDto>();
        await using (var r = await q.ExecuteReaderAsync()) while (await r.ReadAsync()) xs.Add(Map(r));
        // Every header row is read into the list first, so only one reader is open while each
        // requisition's lines are loaded.
        foreach (var x in xs) await LoadLinesAsync(x, c);
        return xs;
    }

    /// <summary>
    /// Deletes all stored lines for x.ID, then inserts one row per CartItem; an empty cart leaves
    /// the requisition with no lines.
    /// </summary>
    private static async Task ReplaceLinesAsync(RequisitionDto x, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText = "delete from requisitionline where txid=@id";
        await q.ExecuteNonQueryAsync();
        // The typed parameters are added after the delete has run and are reused for every insert;
        // @id stays from the delete.
        var item = q.Parameters.Add("@item", SqlDbType.Int); var qty = q.Parameters.Add("@qty", SqlDbType.Decimal); var cost = q.Parameters.Add("@cost", SqlDbType.Decimal);
        var price = q.Parameters.Add("@price", SqlDbType.Decimal); var dt = q.Parameters.Add("@dt", SqlDbType.Int); var dv = q.Parameters.Add("@dv", SqlDbType.Decimal);
        q.CommandText = "insert into requisitionline(txid,itmid,qty,unitcost,unitprice,discounttype,discountvalue) values(@id,@item,@qty,@cost,@price,@dt,@dv)";
        foreach (var i in x.CartItems)
        {
            // Each loop pass overwrites the parameter values and then executes, so one command
            // inserts every item.
            item.Value = i.Item.ID; qty.Value = i.Quantity; cost.Value = i.UnitCost; price.Value = i.UnitPrice; dt.Value = i.DiscountType; dv.Value = i.DiscountAmount;
            await q.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Appends to x.CartItems without clearing it, so calling it twice on one DTO doubles the
    /// lines.
    /// </summary>
    private static async Task LoadLinesAsync(RequisitionDto x, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText = "select itmid,qty,unitcost,unitprice,discounttype,discountvalue from requisitionline where txid=@id";
        await using var r = await q.ExecuteReaderAsync();
        while (await r.ReadAsync())
        {
            // The rebuilt item carries only its ID and a Type set to the InventoryDTO type name;
            // other item details are not loaded.
            x.CartItems.Add(new CartItemDTO
            {
                Item = new dto.InventoryManagement.SaleableDTO { ID = r.GetInt32(0), Type = typeof(dto.InventoryManagement.InventoryDTO).ToString() },
                Quantity = r.GetDecimal(1), UnitCost = r.GetDecimal(2), UnitPrice = r.GetDecimal(3),
                DiscountType = r.GetInt32(4), DiscountAmount = r.GetDecimal(5)
            });
        }
    }

    /// <summary>
    /// Only note, othercharges and discount tolerate NULL, mapping to null, 0 and 0; a NULL in any
    /// other mapped column makes the typed getter throw.
    /// </summary>
    private static RequisitionDto Map(SqlDataReader r)
    {
        var x = new RequisitionDto(r.GetString(r.GetOrdinal("destinationid")), r.GetInt32(r.GetOrdinal("userass")),
            r.GetInt32(r.GetOrdinal("locationid")), r.GetInt32(r.GetOrdinal("sessionID")))
        {
            ID = r.GetInt32(r.GetOrdinal("id")), Created = r.GetDateTime(r.GetOrdinal("created")),
            TransactionDate = r.GetDateTime(r.GetOrdinal("transactiondate")),
            TotalAmount = r.GetDecimal(r.GetOrdinal("total")), Status = r.GetInt32(r.GetOrdinal("invoicestatus")),
            Note = r["note"] is DBNull ? null : r.GetString(r.GetOrdinal("note")),
            OtherCharges = r["othercharges"] is DBNull ? 0 : r.GetDecimal(r.GetOrdinal("othercharges")),
            Discount = r["discount"] is DBNull ? 0 : r.GetDecimal(r.GetOrdinal("discount")),
            TypeInfo = new TransactionTypeInfoDto("Store Issue Voucher", EntityName, EntityName)
        };
        return x;
    }

    private static void AddHeader(SqlCommand q, RequisitionDto x, int? companyId = null)
    {
        if (companyId is not null) q.Parameters.AddWithValue("@company", companyId.Value);
        q.Parameters.AddWithValue("@date", x.TransactionDate);
        q.Parameters.AddWithValue("@user", x.AssociatedUser);
        q.Parameters.AddWithValue("@total", x.TotalAmount);
        q.Parameters.AddWithValue("@session", x.SessionId);
        q.Parameters.AddWithValue("@destination", x.Destination);
        q.Parameters.AddWithValue("@status", x.Status);
        q.Parameters.AddWithValue("@location", x.LocationId);
        q.Parameters.AddWithValue("@note", x.Note ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@other", x.OtherCharges);
        q.Parameters.AddWithValue("@discount", x.Discount);
    }

    /// <summary>
    /// Checks only that x is non-null, has a non-blank Destination and has at least one cart item.
    /// </summary>
    private static void Validate(RequisitionDto x)
    {
        ArgumentNullException.ThrowIfNull(x);
        if (string.IsNullOrWhiteSpace(x.Destination)) throw new ArgumentException("A Valid Destination is Required", nameof(x));
        if (x.CartItems.Count == 0) throw new ArgumentException("There is no Item to Submit", nameof(x));
    }
}
