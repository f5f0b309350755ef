/*
 * Reads expiry-date statistics for one location's active inventory that has a positive balance,
 * from SQL Server. GetSummaryAsync counts items in four expiry buckets with one aggregate query.
 * GetExpiringItemsAsync pages through items that are already expired or expire within three
 * months. It returns a total count and the Inventory objects, which it looks up by id in the
 * cached repository's AllById map. Each call opens and disposes its own connection, so calls share
 * no state beyond the two injected dependencies.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Core;

using Microsoft.Data.SqlClient;

using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;

public sealed class ExpiryInventoryRepository(
    ISqlConnectionFactory factory,
    CachedInventoryRepository cachedInventoryRepository)
{
    private readonly ISqlConnectionFactory _factory = factory;
    private readonly CachedInventoryRepository _cachedInventoryRepository = cachedInventoryRepository;

    // One query, one round-trip. Returns the per-bucket counts.
    public async Task<ExpiryInventorySummary> GetSummaryAsync(int locationId)
    {
        await using var con = _factory.Create();
        await using var cmd = con.CreateCommand();
        await con.OpenAsync();

        cmd.Parameters.AddWithValue("@locationid", locationId);
        // Bucket edges are measured from the server's current date, not the caller's clock. Ranges
        // are half-open, so an item dated exactly one month out counts in the three-month bucket.
        // A null exp_date counts as healthy, and isnull turns the null sum over zero matching rows
        // into 0.
        cmd.CommandText = @"select
            isnull(sum(case when exp_date < cast(getdate() as date) then 1 else 0 end), 0) as expired_items,
            isnull(sum(case when exp_date >= cast(getdate() as date) and exp_date < dateadd(month, 1, cast(getdate() as date)) then 1 else 0 end), 0) as expiring_one_month_items,
            isnull(sum(case when exp_date >= dateadd(month, 1, cast(getdate() as date)) and exp_date < dateadd(month, 3, cast(getdate() as date)) then 1 else 0 end), 0) as expiring_three_month_items,
            isnull(sum(case when exp_date is null or exp_date >= dateadd(month, 3, cast(getdate() as date)) then 1 else 0 end), 0) as healthy_items
            from activeinventory a
            inner join inventory_balance_by_location b on a.id = b.inventoryid
            where b.locationid = @locationid and b.currentbalance > 0 and a.isinactive = 0";

        // The reader is disposed in finally, before the using declarations dispose the command and
        // then the connection.
        var reader = await cmd.ExecuteReaderAsync();
        try
        {
            if (await reader.ReadAsync())
            {
                return new ExpiryInventorySummary(
                    reader.GetInt32(reader.GetOrdinal("expired_items")),
                    reader.GetInt32(reader.GetOrdinal("expiring_one_month_items")),
                    reader.GetInt32(reader.GetOrdinal("expiring_three_month_items")),
                    reader.GetInt32(reader.GetOrdinal("healthy_items")));
            }
            // If no row is read, an all-zero summary is returned instead of null.
            return new ExpiryInventorySummary(0, 0, 0, 0);
        }
        finally { await reader.DisposeAsync(); }
    }

    public async Task<ExpiryInventoryReport> GetExpiringItemsAsync(
        int locationId, int pageNumber, int pageSize,
        IProgress<int>? progress = null)
    {
        await using var con = _factory.Create();
        await using var cmd = con.CreateCommand();
        await con.OpenAsync();
        // Progress values are fixed milestones: 25 after the connection opens, 60 once the batch
        // has executed, and 100 before returning.
        progress?.Report(25);

        cmd.Parameters.AddWithValue("@locationid", locationId);
        // pageNumber is 1-based, so pageNumber 3 with pageSize 20 gives offset 40 and returns rows
        // 41 to 60.
        cmd.Parameters.AddWithValue("@offset", (pageNumber - 1) * pageSize);
        cmd.Parameters.AddWithValue("@pagesize", pageSize);

        // Two result sets in one batch:
        //   1. total count of items already expired or expiring within three
        //      months, so the caller can build pagination.
        //   2. just the inventory ids for the requested page, ordered with
        //      the most-overdue items first.
        cmd.CommandText = @"select count(*) as totalitems from activeinventory a
            inner join inventory_balance_by_location b on a.id = b.inventoryid
            where b.locationid = @locationid and b.currentbalance > 0 and a.isinactive = 0
              and a.exp_date < dateadd(month, 3, cast(getdate() as date));
            select a.id from activeinventory a
            inner join inventory_balance_by_location b on a.id = b.inventoryid
            where b.locationid = @locationid and b.currentbalance > 0 and a.isinactive = 0
              and a.exp_date < dateadd(month, 3, cast(getdate() as date))
            order by a.exp_date asc
            offset @offset rows fetch next @pagesize rows only;";

        var reader = await cmd.ExecuteReaderAsync();
        try
        {
            progress?.Report(60);

            var totalItems = 0;
            if (await reader.ReadAsync())
            {
                totalItems = reader.GetInt32(reader.GetOrdinal("totalitems"));
            }

            var items = new List<ZaldeTro.Dranerel.Inventory.Inventory>();
            // The reader must move to the second result set before reading ids, or it would still
            // be positioned on the count result.
            await reader.NextResultAsync();
            var allById = _cachedInventoryRepository.AllById;
            while (await reader.ReadAsync())
            {
                var inventoryId = reader.GetInt32(reader.GetOrdinal("id"));
                // Ids missing from the cache are skipped, so a page can hold fewer than pageSize
                // items even when totalItems implies more. Items keep the query's order, earliest
                // exp_date first. Rows with a null exp_date never appear, because the less-than
                // filter excludes them.
                if (allById.TryGetValue(inventoryId, out var inv))
                {
                    items.Add(inv);
                }
            }
            progress?.Report(100);
            return new ExpiryInventoryReport(totalItems, items);
        }
        finally { await reader.DisposeAsync(); }
    }
}
