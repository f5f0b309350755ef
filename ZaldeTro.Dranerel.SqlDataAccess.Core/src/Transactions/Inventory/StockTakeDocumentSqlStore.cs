/*
 * Reads and writes stock-take documents in SQL Server, as a header row in stocktakedocument plus
 * its counted lines in stocktakeline, keyed by stocktakeid. Write methods use the caller's
 * connection and transaction, so a header change and its line changes commit or roll back
 * together, while readers use the connection alone. Full saves replace every line, whereas
 * AddItemsAsync and IncrementalUpdateAsync merge lines one at a time. Header writes use OUTPUT
 * clauses to return the new id or the owning company_id, and a null result means no header row
 * matched. Two further methods copy counted quantities into the per-location balances in
 * inventory_balance_by_location, or back those balances up and zero them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.dto.Stocktaking;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

/// <summary>
/// Holds no instance state, so each call works only through the connection and transaction passed
/// in.
/// </summary>
public sealed class StockTakeDocumentSqlStore
{
    /// <summary>
    /// Shared by RetrieveAsync and GetManyAsync, which append their own where and order by clauses.
    /// Map reads these columns by name, so their order here does not matter, and company_id is not
    /// read back.
    /// </summary>
    private const string SelectHeader =
        "select id,stockdate,totalvalueatcost,totalvalueatsale,created,userass from stocktakedocument";

    /// <summary>
    /// Inserts the header, writes the generated id and created value back into x, then writes every
    /// line of x.Items without prices. When preserveCreated is true, created is taken from
    /// x.DocumentDate instead of being left to the database, so DocumentDate ends up holding the
    /// stored value either way.
    /// </summary>
    public async Task InsertAsync(
        StockTakeDocumentDTO x,
        int companyId,
        bool preserveCreated,
        SqlConnection c,
        SqlTransaction t)
    {
        ArgumentNullException.ThrowIfNull(x);
        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x, companyId);
        if (preserveCreated)
        {
            q.Parameters.AddWithValue("@created", x.DocumentDate);
        }
        // The created column and its parameter are added under the same flag, so the column list
        // and the values list always stay the same length.
        q.CommandText =
            $"insert into stocktakedocument(company_id,stockdate,totalvalueatcost,totalvalueatsale,userass{(preserveCreated ? ",created" : "")})\n" +
            $"output inserted.id,inserted.created values(@company,@stockdate,@cost,@sale,@user{(preserveCreated ? ",@created" : "")})";
        await using var r = await q.ExecuteReaderAsync();

        // OUTPUT returns one row per inserted row, so an empty reader means the insert produced no
        // row.
        if (!await r.ReadAsync())
        {
            throw new InvalidOperationException("Stock-take document insert returned no identity.");
        }

        x.ID = r.GetInt32(0);
        x.DocumentDate = r.GetDateTime(1);
        // The reader must be closed before the line commands run on the same connection, because
        // SqlClient without MARS will not run a new command while a reader is open. The later
        // await using disposal then has nothing left to do.
        await r.DisposeAsync();
        // Lines are written without unit cost or sale price, so those columns are not supplied on
        // this path and read back as 0 in LoadLinesAsync.
        await ReplaceLinesAsync(x.ID, x.Items, c, t, false);
    }

    /// <summary>
    /// Updates the header and replaces all lines, returning the row's company_id, or null when no
    /// row has x.ID. With preserveCreated, created is overwritten from x.DocumentDate and userass
    /// from x.CreatedBy, and otherwise both keep their stored values.
    /// </summary>
    public async Task<int?> UpdateAsync(
        StockTakeDocumentDTO x,
        bool preserveCreated,
        SqlConnection c,
        SqlTransaction t)
    {
        ArgumentNullException.ThrowIfNull(x);
        if (x.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(x));

        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x);
        q.Parameters.AddWithValue("@id", x.ID);
        var created = string.Empty;
        if (preserveCreated)
        {
            q.Parameters.AddWithValue("@created", x.DocumentDate);
            created = ",created=@created,userass=@user";
        }
        q.CommandText =
            $"update stocktakedocument set stockdate=@stockdate,totalvalueatcost=@cost,totalvalueatsale=@sale{created}\n" +
            "output inserted.company_id where id=@id";

        // OUTPUT inserted.company_id returns the row's company even though this update does not
        // change it, and ExecuteScalarAsync gives null when no row matched.
        var outcome = await q.ExecuteScalarAsync();
        if (outcome is null or DBNull)
        {
            return null;
        }

        var companyId = Convert.ToInt32(outcome);
        // Lines are replaced only after the header matched, so an unknown id leaves stocktakeline
        // untouched.
        await ReplaceLinesAsync(x.ID, x.Items, c, t, false);
        return companyId;
    }

    /// <summary>
    /// Deletes in dependency order: it refuses if a discrepancy report references the document,
    /// then removes the lines, then the header. It returns the deleted header's company_id, or null
    /// if no header had that id, and in that case any lines for the id are still removed.
    /// </summary>
    public async Task<int?> DeleteAsync(int id, SqlConnection c, SqlTransaction t)
    {
        await EnsureNoDiscrepancyReportAsync(id, c, t);
        await DeleteLinesAsync(id, c, t);
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = "delete from stocktakedocument output deleted.company_id where id=@id";
        var outcome = await q.ExecuteScalarAsync();
        return outcome is null or DBNull ? null : Convert.ToInt32(outcome);
    }

    /// <summary>
    /// Merges each item into the document's lines, with prices. For an item already on the document
    /// only qty changes: an existing line for item 5 with qty 3 and unit cost 2, given qty 7 and
    /// cost 4, ends with qty 7 and cost 2.
    /// </summary>
    public async Task AddItemsAsync(int stockTakeId, IEnumerable<StockItemDto> items, SqlConnection c, SqlTransaction t)
    {
        foreach (var item in items)
        {
            await UpsertLineAsync(stockTakeId, item, c, t, true);
        }
    }

    /// <summary>
    /// Applies a partial edit in this order: header, then removals, then upserts without prices. If
    /// the header row is missing, it returns null before touching any line. An item in both lists
    /// is deleted and then inserted again as a new line, so any prices stored on it are lost.
    /// </summary>
    public async Task<int?> IncrementalUpdateAsync(
        StockTakeDocumentDTO x,
        IEnumerable<StockItemDto> itemsToRemove,
        IEnumerable<StockItemDto> itemsToAddOrUpdate,
        SqlConnection c,
        SqlTransaction t)
    {
        var company = await UpdateHeaderOnlyAsync(x, c, t);
        if (company is null)
        {
            return null;
        }

        foreach (var item in itemsToRemove)
        {
            await DeleteLineAsync(x.ID, item.InventoryItemId, c, t);
        }

        foreach (var item in itemsToAddOrUpdate)
        {
            await UpsertLineAsync(x.ID, item, c, t, false);
        }
        return company;
    }

    /// <summary>
    /// Sets currentbalance at locationId to the counted qty of each matching line of the document.
    /// Items at the location with no line keep their balance, and lines for items with no balance
    /// row at that location are ignored. The transaction is optional, so the update can run outside
    /// one.
    /// </summary>
    public async Task ApplyStockBalancesToInventoryLocationAsync(
        int stockTakeId,
        int locationId,
        SqlConnection c,
        SqlTransaction? t = null)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", stockTakeId);
        q.Parameters.AddWithValue("@loc", locationId);
        q.CommandText =
            "update inventory_balance_by_location\n" +
            "set currentbalance=b.qty\n" +
            "from inventory_balance_by_location a inner join stocktakeline b on a.inventoryid=b.itmid\n" +
            "where b.stocktakeid=@id and a.locationid=@loc";
        await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Backs up every balance at the location into invitmquantitybackup, stamped with the server's
    /// current time, then sets them all to zero. If the backup copies no rows, as when the location
    /// has no balance rows, it throws and nothing is zeroed.
    /// </summary>
    public async Task ResetInventoryLocationBalancesAsync(int locationId, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@loc", locationId);
        q.CommandText =
            "insert into invitmquantitybackup(id,currentbalance,locid,backupdate) select inventoryid,currentbalance,locationid,getdate() from inventory_balance_by_location where locationid=@loc";
        if (await q.ExecuteNonQueryAsync() == 0)
        {
            throw new InvalidOperationException("Failed! Please Try again");
        }

        // The same command is reused, so @loc stays bound for the second statement.
        q.CommandText = "update inventory_balance_by_location set currentbalance=0 where locationid=@loc";
        await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Loads one header with its lines, or returns null when the id has no row.
    /// </summary>
    public async Task<StockTakeDocumentDTO?> RetrieveAsync(int id, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = SelectHeader + " where id=@id";
        StockTakeDocumentDTO? x = null;
        // The header reader is closed at the end of this block, so LoadLinesAsync can open its own
        // reader on the same connection.
        await using (var r = await q.ExecuteReaderAsync())
        {
            if (await r.ReadAsync())
            {
                x = Map(r);
            }
        }
        if (x is null)
        {
            return null;
        }

        await LoadLinesAsync(x, c);
        return x;
    }

    /// <summary>
    /// Returns a company's documents, newest created first, and loads each one's lines with a
    /// separate query. The created range filter applies only when both start and end are given.
    /// With just one of them, its parameter is bound but every date is returned. Between includes
    /// both ends.
    /// </summary>
    public async Task<IReadOnlyList<StockTakeDocumentDTO>> GetManyAsync(
        int companyId,
        DateTime? start,
        DateTime? end,
        SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@company", companyId);
        if (start.HasValue)
        {
            // An explicit DateTime2 type accepts the full range and precision of .NET DateTime,
            // which the inferred DateTime type would not.
            q.Parameters.Add("@start", System.Data.SqlDbType.DateTime2).Value = start.Value;
        }
        if (end.HasValue)
        {
            q.Parameters.Add("@end", System.Data.SqlDbType.DateTime2).Value = end.Value;
        }
        q.CommandText = start.HasValue && end.HasValue
            ? SelectHeader + " where company_id=@company and created between @start and @end order by created desc"
            : SelectHeader + " where company_id=@company order by created desc";
        var xs = new List<StockTakeDocumentDTO>();
        await using (var r = await q.ExecuteReaderAsync())
        {
            while (await r.ReadAsync())
            {
                xs.Add(Map(r));
            }
        }
        // Lines are loaded only after the header reader is closed, one round trip per document.
        foreach (var x in xs)
        {
            await LoadLinesAsync(x, c);
        }
        return xs;
    }

    /// <summary>
    /// Updates only the three header value columns, leaving lines, created and userass as stored.
    /// It returns company_id, or null, in the same way as UpdateAsync.
    /// </summary>
    private async Task<int?> UpdateHeaderOnlyAsync(StockTakeDocumentDTO x, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x);
        q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText =
            "update stocktakedocument set stockdate=@stockdate,totalvalueatcost=@cost,totalvalueatsale=@sale\n" +
            "output inserted.company_id where id=@id";
        var outcome = await q.ExecuteScalarAsync();
        return outcome is null or DBNull ? null : Convert.ToInt32(outcome);
    }

    /// <summary>
    /// Throws if any stockdiscrepancyreport row names this document. DeleteAsync calls it first, so
    /// in that case nothing is deleted.
    /// </summary>
    private async Task EnsureNoDiscrepancyReportAsync(int stockTakeId, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", stockTakeId);
        q.CommandText = "select count(*) from stockdiscrepancyreport where stocktakeid=@id";
        if (Convert.ToInt32(await q.ExecuteScalarAsync()) > 0)
        {
            throw new InvalidOperationException("A report has been entered for this Stock Take!, cannot delete!");
        }
    }

    /// <summary>
    /// Deletes every line of the document and inserts one line per item, so an empty items leaves
    /// the document with no lines. If it fails partway, restoring the old lines depends on the
    /// caller's transaction.
    /// </summary>
    private static async Task ReplaceLinesAsync(
        int stockTakeId,
        IEnumerable<StockItemDto> items,
        SqlConnection c,
        SqlTransaction t,
        bool includePrices)
    {
        await DeleteLinesAsync(stockTakeId, c, t);
        foreach (var item in items)
        {
            await InsertLineAsync(stockTakeId, item, c, t, includePrices);
        }
    }

    /// <summary>
    /// Inserts a single line, leaving the unit cost and sale price columns out of the statement
    /// when includePrices is false. Each branch matches the parameters AddLine binds under the same
    /// flag.
    /// </summary>
    private static async Task InsertLineAsync(
        int stockTakeId,
        StockItemDto item,
        SqlConnection c,
        SqlTransaction t,
        bool includePrices)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddLine(q, stockTakeId, item, includePrices);
        q.CommandText = includePrices
            ? "insert into stocktakeline(stocktakeid,itmid,qty,unitcost,saleprc,expdate,countedby) values(@id,@item,@qty,@cost,@price,@expiry,@countedby)"
            : "insert into stocktakeline(stocktakeid,itmid,qty,expdate,countedby) values(@id,@item,@qty,@expiry,@countedby)";
        await q.ExecuteNonQueryAsync();
    }

    private static async Task UpsertLineAsync(
        int stockTakeId,
        StockItemDto item,
        SqlConnection c,
        SqlTransaction t,
        bool includePrices)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        // The stock-take id is bound as @stocktakeid here, rather than as AddLine's default @id,
        // to match the name used in the MERGE source.
        AddLine(q, stockTakeId, item, includePrices, "@stocktakeid");
        q.CommandText = includePrices
            ? "merge into stocktakeline as target\n" +
              "using (values (@stocktakeid,@item,@qty,@cost,@price,@expiry,@countedby)) as source(stocktakeid,itmid,qty,unitcost,saleprc,expdate,countedby)\n" +
              "on target.itmid=source.itmid and target.stocktakeid=source.stocktakeid\n" +
              "when matched then update set qty=source.qty\n" +
              "when not matched then insert(stocktakeid,itmid,qty,unitcost,saleprc,expdate,countedby) values(source.stocktakeid,source.itmid,source.qty,source.unitcost,source.saleprc,source.expdate,source.countedby);"
            : "merge into stocktakeline as target\n" +
              "using (values (@stocktakeid,@item,@qty,@expiry,@countedby)) as source(stocktakeid,itmid,qty,expdate,countedby)\n" +
              "on target.itmid=source.itmid and target.stocktakeid=source.stocktakeid\n" +
              "when matched then update set qty=source.qty\n" +
              "when not matched then insert(stocktakeid,itmid,qty,expdate,countedby) values(source.stocktakeid,source.itmid,source.qty,source.expdate,source.countedby);";
        await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Removes one item's line, and raises no error when the item is not on the document.
    /// </summary>
    private static async Task DeleteLineAsync(int stockTakeId, int inventoryId, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", stockTakeId);
        q.Parameters.AddWithValue("@item", inventoryId);
        q.CommandText = "delete from stocktakeline where stocktakeid=@id and itmid=@item";
        await q.ExecuteNonQueryAsync();
    }

    private static async Task DeleteLinesAsync(int stockTakeId, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", stockTakeId);
        q.CommandText = "delete from stocktakeline where stocktakeid=@id";
        await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Appends lines to x.Items and records each distinct counter in ParticipantIds, in first-seen
    /// order. A NULL unit cost or sale price comes back as 0, and a NULL expiry as
    /// DateTime.MinValue, the reverse of how AddLine writes a missing expiry. Existing contents of
    /// both lists are kept, so calling this twice duplicates items.
    /// </summary>
    private static async Task LoadLinesAsync(StockTakeDocumentDTO x, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText =
            "select itmid,qty,unitcost,saleprc,expdate,countedby from stocktakeline where stocktakeid=@id";
        await using var r = await q.ExecuteReaderAsync();
        while (await r.ReadAsync())
        {
            var participant = r.GetInt32(r.GetOrdinal("countedby"));
            x.Items.Add(new StockItemDto
            {
                InventoryItemId = r.GetInt32(r.GetOrdinal("itmid")),
                Quantity = r.GetDecimal(r.GetOrdinal("qty")),
                CostPrice = r["unitcost"] is DBNull ? 0 : r.GetDecimal(r.GetOrdinal("unitcost")),
                SellingPrice = r["saleprc"] is DBNull ? 0 : r.GetDecimal(r.GetOrdinal("saleprc")),
                ExpiryDate = r["expdate"] is DBNull ? DateTime.MinValue : r.GetDateTime(r.GetOrdinal("expdate")),
                CountedById = participant,
            });
            if (!x.ParticipantIds.Contains(participant))
            {
                x.ParticipantIds.Add(participant);
            }
        }
    }

    /// <summary>
    /// Builds a header from the current reader row by column name, without reading lines. The
    /// userass column fills CreatedBy and created fills DocumentDate.
    /// </summary>
    private static StockTakeDocumentDTO Map(SqlDataReader r) => new()
    {
        ID = r.GetInt32(r.GetOrdinal("id")),
        CreatedBy = r.GetInt32(r.GetOrdinal("userass")),
        StockDate = r.GetDateTime(r.GetOrdinal("stockdate")),
        TotalValueAtCost = r.GetDecimal(r.GetOrdinal("totalvalueatcost")),
        TotalValueAtSale = r.GetDecimal(r.GetOrdinal("totalvalueatsale")),
        DocumentDate = r.GetDateTime(r.GetOrdinal("created")),
    };

    private static void AddHeader(SqlCommand q, StockTakeDocumentDTO x, int? companyId = null)
    {
        if (companyId.HasValue)
        {
            q.Parameters.AddWithValue("@company", companyId.Value);
        }
        q.Parameters.AddWithValue("@user", x.CreatedBy);
        q.Parameters.AddWithValue("@stockdate", x.StockDate);
        q.Parameters.AddWithValue("@cost", x.TotalValueAtCost);
        q.Parameters.AddWithValue("@sale", x.TotalValueAtSale);
    }

    private static void AddLine(
        SqlCommand q,
        int stockTakeId,
        StockItemDto item,
        bool includePrices,
        string idName = "@id")
    {
        q.Parameters.AddWithValue(idName, stockTakeId);
        q.Parameters.AddWithValue("@item", item.InventoryItemId);
        q.Parameters.AddWithValue("@qty", item.Quantity);
        if (includePrices)
        {
            q.Parameters.AddWithValue("@cost", item.CostPrice);
            q.Parameters.AddWithValue("@price", item.SellingPrice);
        }
        q.Parameters.AddWithValue("@expiry", item.ExpiryDate == DateTime.MinValue ? DBNull.Value : (object)item.ExpiryDate);
        q.Parameters.AddWithValue("@countedby", item.CountedById);
    }
}
