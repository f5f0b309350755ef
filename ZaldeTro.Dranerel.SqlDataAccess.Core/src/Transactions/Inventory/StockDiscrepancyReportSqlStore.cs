/*
 * Stores stock discrepancy reports and their item lines in SQL Server, and builds unsaved reports
 * from a stock take's counted quantities. Writes use the caller's connection and transaction. The
 * header row is written first, and then the lines are replaced as a whole by deleting and
 * re-inserting them under the report's id. Reads map the header, resolve the linked stock take
 * through StockTakeDocumentSqlStore, then append the lines. Net cost and net price totals are
 * summed again from the lines every time a header is written.
 */
namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

using ZaldeTro.Dranerel.dto.Stocktaking;

using Microsoft.Data.SqlClient;
using System.Data.Common;

public sealed class StockDiscrepancyReportSqlStore
{
    /// <summary>
    /// Column list shared by RetrieveAsync and GetManyAsync; Map reads id and reportdate by name,
    /// while each caller reads stocktakeid itself.
    /// </summary>
    private const string SelectHeader = "select id,reportdate,stocktakeid,netcostdifference,netpricedifference from stockdiscrepancyreport";

    /// <summary>
    /// Inserts the header, copies the generated id and the stored report date back onto x, then
    /// writes the lines under that id. When preserveCreated is false the reportdate column is left
    /// out of the insert, and the value read back from the output clause overwrites x.ReportDate.
    /// </summary>
    public async Task InsertAsync(
        StockDiscrepancyReportDTO x,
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
            q.Parameters.AddWithValue("@reportdate", x.ReportDate);
        }

        // The output clause returns the new id and the stored reportdate in the same round trip as
        // the insert.
        q.CommandText =
            $"insert into stockdiscrepancyreport(company_id,stocktakeid,netcostdifference,netpricedifference{(preserveCreated ? ",reportdate" : "")})\n" +
            $"output inserted.id,inserted.reportdate values(@company,@stocktake,@netcost,@netprice{(preserveCreated ? ",@reportdate" : "")})";

        await using var r = await q.ExecuteReaderAsync();

        if (!await r.ReadAsync())
        {
            throw new InvalidOperationException("Stock discrepancy report insert returned no identity.");
        }

        x.ID = r.GetInt32(0);
        x.ReportDate = r.GetDateTime(1);
        // The reader is closed before ReplaceLinesAsync runs further commands on the same
        // connection, because SQL Server rejects new commands while a reader is open unless
        // multiple active result sets are enabled.
        await r.CloseAsync();

        await ReplaceLinesAsync(x.ID, x.ReportItems, c, t);
    }

    /// <summary>
    /// Rewrites an existing report's header and replaces its lines only when a row matched. Returns
    /// the row's company_id from the output clause, or null when no report has this id; in that
    /// case the lines are left untouched. ReportDate is written only when preserveCreated is true.
    /// </summary>
    public async Task<int?> UpdateAsync(
        StockDiscrepancyReportDTO x,
        bool preserveCreated,
        SqlConnection c,
        SqlTransaction t)
    {
        ArgumentNullException.ThrowIfNull(x);

        // An ID of 0 marks an unsaved report, such as one from GenerateNewReportAsync, so it
        // cannot be updated.
        if (x.ID == 0)
        {
            throw new ArgumentException("A valid ID is required.", nameof(x));
        }

        await using var q = c.CreateCommand();

        q.Transaction = t;

        // No company id is passed here, so an update never changes which company owns the report.
        AddHeader(q, x);

        q.Parameters.AddWithValue("@id", x.ID);

        var dateSql = string.Empty;

        if (preserveCreated)
        {
            q.Parameters.AddWithValue("@reportdate", x.ReportDate);
            dateSql = ",reportdate=@reportdate";
        }

        q.CommandText =
            "update stockdiscrepancyreport set stocktakeid=@stocktake,netcostdifference=@netcost,netpricedifference=@netprice" +
            dateSql +
            "\noutput inserted.company_id where id=@id";

        // The scalar is the first output row's company_id; when no row matches, no row is output
        // and the result is null.
        var company = await q.ExecuteScalarAsync();

        if (company is null or DBNull)
        {
            return null;
        }

        await ReplaceLinesAsync(x.ID, x.ReportItems, c, t);

        return Convert.ToInt32(company);
    }

    /// <summary>
    /// Deletes the lines first, then the header, and returns the deleted header's company_id, or
    /// null when no report had this id. The lines delete runs even when no header exists and then
    /// affects no rows.
    /// </summary>
    public async Task<int?> DeleteAsync(
        int id,
        SqlConnection c,
        SqlTransaction t)
    {
        await DeleteLinesAsync(id, c, t);

        await using var q = c.CreateCommand();

        q.Transaction = t;
        q.Parameters.AddWithValue("@id", id);

        q.CommandText =
            "delete from stockdiscrepancyreport output deleted.company_id where id=@id";

        var i = await q.ExecuteScalarAsync();

        return i is null or DBNull
            ? null
            : Convert.ToInt32(i);
    }

    /// <summary>
    /// Runs without a transaction. The reader is disposed at the end of its using block, before the
    /// stock take lookup and the line query reuse connection c.
    /// </summary>
    public async Task<StockDiscrepancyReportDTO?> RetrieveAsync(
        int id,
        StockTakeDocumentSqlStore stockTakeStore,
        SqlConnection c)
    {
        await using var q = c.CreateCommand();

        q.Parameters.AddWithValue("@id", id);

        q.CommandText =
            $"{SelectHeader} where id=@id";

        StockDiscrepancyReportDTO? x = null;

        var stockTakeId = 0;

        await using (var r = await q.ExecuteReaderAsync())
        {
            if (await r.ReadAsync())
            {
                // A null stocktakeid becomes 0, meaning no linked stock take; this matches
                // AddHeader, which stores an id of 0 as null.
                stockTakeId = r["stocktakeid"] is DBNull
                    ? 0
                    : r.GetInt32(r.GetOrdinal("stocktakeid"));

                x = Map(r);
            }
        }

        if (x is null)
        {
            return null;
        }

        if (stockTakeId != 0)
        {
            x.StockTake = await stockTakeStore.RetrieveAsync(stockTakeId, c);
        }

        await LoadLinesAsync(x, c);

        return x;
    }

    /// <summary>
    /// Returns a company's reports, newest first. Rows and their stock-take ids are collected and
    /// the reader is closed before the per-report lookups, because each lookup issues its own
    /// command on c. Each report then costs one lines query, plus one stock take retrieval when it
    /// has a link.
    /// </summary>
    public async Task<IReadOnlyList<StockDiscrepancyReportDTO>> GetManyAsync(
        int companyId,
        StockTakeDocumentSqlStore stockTakeStore,
        SqlConnection c)
    {
        await using var q = c.CreateCommand();

        q.Parameters.AddWithValue("@company", companyId);

        q.CommandText =
            $"{SelectHeader} where company_id=@company order by reportdate desc";

        var xs =
            new List<(StockDiscrepancyReportDTO report, int stockTakeId)>();

        await using (var r = await q.ExecuteReaderAsync())
        {
            while (await r.ReadAsync())
            {
                xs.Add((
                    Map(r),
                    r["stocktakeid"] is DBNull
                        ? 0
                        : r.GetInt32(r.GetOrdinal("stocktakeid"))));
            }
        }

        foreach (var (report, stockTakeId) in xs)
        {
            if (stockTakeId != 0)
            {
                report.StockTake =
                    await stockTakeStore.RetrieveAsync(stockTakeId, c);
            }

            await LoadLinesAsync(report, c);
        }

        return xs.Select(x => x.report).ToList();
    }

    /// <summary>
    /// Builds an unsaved report in memory (ID 0); nothing is written. Counted lines are joined to
    /// activeinventory, and qty_discrepancy is quantity on hand minus counted qty. For example, 12
    /// on hand and 10 counted gives 2.
    /// </summary>
    public async Task<StockDiscrepancyReportDTO> GenerateNewReportAsync(
        StockTakeDocumentDTO stockTakeDocument,
        SqlConnection c)
    {
        ArgumentNullException.ThrowIfNull(stockTakeDocument);

        await using var q = c.CreateCommand();

        q.Parameters.AddWithValue("@id", stockTakeDocument.ID);

        q.CommandText =
            "select itmid,a.qty as actual,quantity_on_hand-qty as qty_discrepancy\n" +
            "from stocktakeline a inner join activeinventory b on a.itmid=b.id\n" +
            "where stocktakeid=@id";

        var items =
            new List<DiscrepancyReportItemDto>();

        await using (var r = await q.ExecuteReaderAsync())
        {
            while (await r.ReadAsync())
            {
                var qty =
                    r.GetDecimal(r.GetOrdinal("qty_discrepancy"));

                // Items whose counted quantity matches the quantity on hand are left out of the
                // report.
                if (qty != 0)
                {
                    // Cost and price differences are not set here, so the net totals that
                    // AddHeader later sums depend on what the caller fills in.
                    items.Add(new DiscrepancyReportItemDto
                    {
                        InventoryItemId =
                            r.GetInt32(r.GetOrdinal("itmid")),

                        ActualStockBalance =
                            r.GetDecimal(r.GetOrdinal("actual")),

                        DifferenceInQuantity = qty
                    });
                }
            }
        }

        return new StockDiscrepancyReportDTO
        {
            ID = 0,
            ReportDate = DateTime.Now,

            ReportItems = items,

            StockDate = stockTakeDocument.StockDate,
            StockSupervisor = stockTakeDocument.Supervisor,
            StockTake = stockTakeDocument
        };
    }

    /// <summary>
    /// Replaces rather than compares: all existing lines for the report are deleted, then each item
    /// is inserted in sequence order. An empty items sequence leaves the report with no lines.
    /// </summary>
    private static async Task ReplaceLinesAsync(
        int reportId,
        IEnumerable<DiscrepancyReportItemDto> items,
        SqlConnection c,
        SqlTransaction t)
    {
        await DeleteLinesAsync(reportId, c, t);

        foreach (var i in items)
        {
            await InsertLineAsync(reportId, i, c, t);
        }
    }

    private static async Task InsertLineAsync(
        int reportId,
        DiscrepancyReportItemDto item,
        SqlConnection c,
        SqlTransaction t)
    {
        await using var q = c.CreateCommand();

        q.Transaction = t;

        q.Parameters.AddWithValue("@id", reportId);
        q.Parameters.AddWithValue("@item", item.InventoryItemId);
        q.Parameters.AddWithValue("@actual", item.ActualStockBalance);
        q.Parameters.AddWithValue("@qtydiff", item.DifferenceInQuantity);
        q.Parameters.AddWithValue("@costdiff", item.DifferenceInTotalCost);
        q.Parameters.AddWithValue("@pricediff", item.DifferenceInTotalPrice);

        q.CommandText =
            "insert into stockdiscrepancyreportline(reportid,itmid,actualstockbalance,differenceinquantity,differenceintotalcost,differenceintotalprice)\n" +
            "values(@id,@item,@actual,@qtydiff,@costdiff,@pricediff)";

        await q.ExecuteNonQueryAsync();
    }

    private static async Task DeleteLinesAsync(
        int reportId,
        SqlConnection c,
        SqlTransaction t)
    {
        await using var q = c.CreateCommand();

        q.Transaction = t;

        q.Parameters.AddWithValue("@id", reportId);

        q.CommandText =
            "delete from stockdiscrepancyreportline where reportid=@id";

        await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Appends to x.ReportItems rather than replacing the collection, so calling it twice on the
    /// same object duplicates the lines. Columns are read by ordinal, so the select list order must
    /// stay in step with the reads.
    /// </summary>
    private static async Task LoadLinesAsync(
        StockDiscrepancyReportDTO x,
        SqlConnection c)
    {
        await using var q = c.CreateCommand();

        q.Parameters.AddWithValue("@id", x.ID);

        q.CommandText =
            "select itmid,actualstockbalance,differenceinquantity,differenceintotalcost,differenceintotalprice from stockdiscrepancyreportline where reportid=@id";

        await using var r = await q.ExecuteReaderAsync();

        while (await r.ReadAsync())
        {
            x.ReportItems.Add(new DiscrepancyReportItemDto
            {
                InventoryItemId = r.GetInt32(0),
                ActualStockBalance = r.GetDecimal(1),
                DifferenceInQuantity = r.GetDecimal(2),
                DifferenceInTotalCost = r.GetDecimal(3),
                DifferenceInTotalPrice = r.GetDecimal(4)
            });
        }
    }

    /// <summary>
    /// Fills only id and reportdate; the callers fill StockTake and ReportItems.
    /// </summary>
    private static StockDiscrepancyReportDTO Map(SqlDataReader r)
    {
        return new StockDiscrepancyReportDTO
        {
            ID = r.GetInt32(r.GetOrdinal("id")),

            ReportDate =
                r.GetDateTime(r.GetOrdinal("reportdate"))
        };
    }

    private static void AddHeader(
        SqlCommand q,
        StockDiscrepancyReportDTO x,
        int? companyId = null)
    {
        if (companyId.HasValue)
        {
            q.Parameters.AddWithValue("@company", companyId.Value);
        }

        // A missing stock take or one with ID 0 is stored as a database null.
        q.Parameters.AddWithValue(
            "@stocktake",
            x.StockTake?.ID is 0 or null
                ? DBNull.Value
                : x.StockTake.ID);

        // The totals come from the lines, not from stored header values. An empty list gives 0,
        // and lines with cost differences 5.00 and -2.50 give 2.50.
        q.Parameters.AddWithValue(
            "@netcost",
            x.ReportItems.Sum(i => i.DifferenceInTotalCost));

        q.Parameters.AddWithValue(
            "@netprice",
            x.ReportItems.Sum(i => i.DifferenceInTotalPrice));
    }
}
