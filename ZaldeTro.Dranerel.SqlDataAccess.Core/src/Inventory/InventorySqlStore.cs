/*
 * Reads and writes inventory items kept in activeinventory, together with their per-location
 * balances in inventory_balance_by_location, using SQL Server commands on a connection and
 * transaction that the caller supplies. Each method creates one command and binds its parameters,
 * and several then reuse that same command for a second statement so that parameters bound earlier
 * still apply. Methods that change both tables run their statements one after another inside the
 * caller's transaction, so committing or rolling back the pair is left to the caller. The reads
 * share one select text and one row mapper that reads columns by position. Several writes return
 * the owning company id, or null when no row matched.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Inventory;

/// <summary>
/// Holds no state apart from a constant query. Every call works only with the connection and
/// transaction passed to it.
/// </summary>
public sealed class InventorySqlStore
{
    /// <summary>
    /// Inner joins mean a row appears only when the item has a balance row, a location, a product
    /// and a creating person, so an item without a balance row is invisible to every read built on
    /// this text. An item with balances at several locations yields one row per location, and
    /// column 7 is that location's balance, not activeinventory.quantity_on_hand. Callers append a
    /// where clause, so the text must end without one, and ReadInventory reads these columns by
    /// position.
    /// </summary>
    private const string SelectInventorySql = """
        select d.product_name, a.batch_no, a.manufacturingDate, a.exp_date, a.unit_cost,
               a.markup, a.unit_price, b.currentbalance, a.unitOfSale, a.shelfname,
               b.locationid, c.loc_name, a.created, a.userass, a.id, a.product,
               a.usagecount, a.lastused, a.wholesale_price, d.groupname, d.barcode,
               d.components, concat(e.firstname, ' ', e.othernames) created_by, a.openingbalance,
               a.isinactive
        from activeinventory a
        inner join inventory_balance_by_location b on a.id=b.inventoryid
        inner join business_location c on b.locationid=c.id
        inner join product d on a.product=d.id
        inner join person e on a.userass=e.id
        """;

    /// <summary>
    /// Inserts the master row, copies the database-assigned id, created and lastused values back
    /// onto the DTO, then inserts the balance row for the item's own location. Without
    /// preserveReplayState, the opening balance is set to the quantity and the usage count starts
    /// at 0, while created and lastused are left to the table and read back from it. With it, the
    /// DTO's opening balance, usage count, last-used time and creation time are written exactly as
    /// given.
    /// </summary>
    public async Task InsertAsync(InventoryDTO inventory, int companyId, bool preserveReplayState,
        SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(inventory);
        await using var command = connection.CreateCommand();
        // SqlClient requires a command on a connection with a pending transaction to be enlisted
        // in it, otherwise execution throws. Every method here does the same.
        command.Transaction = transaction;
        AddWriteParameters(command, inventory);
        command.Parameters.AddWithValue("@company_id", companyId);

        if (preserveReplayState)
        {
            // These four parameters are bound only in this branch, so only this branch's insert
            // text may reference them.
            command.Parameters.AddWithValue("@opening_balance", inventory.OpeningBalance);
            command.Parameters.AddWithValue("@usage_count", inventory.UsageIndex);
            command.Parameters.AddWithValue("@last_used", inventory.LastUsed);
            command.Parameters.AddWithValue("@created", inventory.Created);
            command.CommandText = """
                insert into activeinventory
                    (company_id, product, batch_no, manufacturingDate, exp_date, unit_cost, markup,
                     unit_price, wholesale_price, quantity_on_hand, openingbalance, unitOfSale, shelfname,
                     business_location, userass, isinactive, usagecount, lastused, created)
                output inserted.id, inserted.created, inserted.lastused
                values
                    (@company_id, @product, @batch, @manufactured, @expiry, @cost, @markup,
                     @price, @wholesale, @quantity, @opening_balance, @unit_of_sale, @shelf,
                     @location, @userass, @inactive, @usage_count, @last_used, @created)
                """;
        }
        else
        {
            // @quantity fills both quantity_on_hand and openingbalance, so a new item with
            // quantity 50 starts with an opening balance of 50 and a usage count of 0.
            command.CommandText = """
                insert into activeinventory
                    (company_id, product, batch_no, manufacturingDate, exp_date, unit_cost, markup,
                     unit_price, wholesale_price, quantity_on_hand, openingbalance, unitOfSale, shelfname,
                     business_location, userass, isinactive, usagecount)
                output inserted.id, inserted.created, inserted.lastused
                values
                    (@company_id, @product, @batch, @manufactured, @expiry, @cost, @markup,
                     @price, @wholesale, @quantity, @quantity, @unit_of_sale, @shelf,
                     @location, @userass, @inactive, 0)
                """;
        }

        {
            // The reader sits in its own block so that it is disposed before the same command runs
            // again. A connection without multiple active result sets allows only one open reader,
            // and the following ExecuteNonQueryAsync would fail while this one is open.
            await using var reader = await command.ExecuteReaderAsync();
            // The output clause returns the database-assigned id, created and lastused values in the
            // same statement as the insert, so all are available before the balance row needs the id.
            if (!await reader.ReadAsync()) throw new InvalidOperationException(
                "The inventory insert did not return an ID and creation timestamp.");
            // These values land on the DTO before the balance insert runs, so if that insert
            // throws, the DTO already carries an id from a transaction the caller may roll back.
            inventory.ID = reader.GetInt32(0);
            inventory.Created = reader.GetDateTime(1);
            inventory.LastUsed = reader.GetDateTime(2);
        }
        // The command is reused, so @quantity and @location from AddWriteParameters are still
        // bound. The new balance row therefore starts at the same quantity as quantity_on_hand, at
        // the item's own location.
        command.Parameters.AddWithValue("@inventory_id", inventory.ID);
        command.CommandText = """
            insert into inventory_balance_by_location (inventoryid, currentbalance, locationid)
            values (@inventory_id, @quantity, @location)
            """;
        // Exactly one inserted row is expected; anything else throws, and the master row stays
        // pending in the transaction until the caller rolls back.
        if (await command.ExecuteNonQueryAsync() != 1) throw new InvalidOperationException(
            "Failed to save inventory location balance.");
    }

    /// <summary>
    /// Returns the company id of the updated row, or null when no row has that id. Without
    /// preserveReplayState only descriptive and price columns plus location and inactive flag
    /// change; quantity_on_hand, opening balance, userass, usage count, lastused, created and the
    /// location balance are left untouched, so quantity changes must go through the delta methods.
    /// With it, those columns are overwritten from the DTO and the balance at the DTO's location is
    /// set to its quantity.
    /// </summary>
    public async Task<int?> UpdateAsync(InventoryDTO inventory, bool preserveReplayState,
        SqlConnection connection, SqlTransaction transaction)
    {
        // Only zero is rejected; a negative id passes, matches no row and leads to a null result.
        if (inventory.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(inventory));

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        AddWriteParameters(command, inventory);
        command.Parameters.AddWithValue("@id", inventory.ID);

        // An empty clause leaves the update with just the base columns.
        string replaySetClause = string.Empty;
        if (preserveReplayState)
        {
            command.Parameters.AddWithValue("@opening_balance", inventory.OpeningBalance);
            command.Parameters.AddWithValue("@usage_count", inventory.UsageIndex);
            command.Parameters.AddWithValue("@last_used", inventory.LastUsed);
            command.Parameters.AddWithValue("@created", inventory.Created);
            // The leading comma lets this text follow isinactive=@inactive inside the same set
            // list.
            replaySetClause = """
            , quantity_on_hand=@quantity, openingbalance=@opening_balance,
            userass=@userass, usagecount=@usage_count, lastused=@last_used, created=@created
            """;
        }

        // Interpolation inserts only the fixed text chosen above, and all values travel as
        // parameters. The output clause returns company_id of the updated row in the same
        // statement. business_location changes in both modes, but the balance row is touched only
        // with preserveReplayState.
        command.CommandText = $"""
        update activeinventory set product=@product, batch_no=@batch, manufacturingDate=@manufactured,
            exp_date=@expiry, unit_cost=@cost, markup=@markup, unit_price=@price,
            wholesale_price=@wholesale, unitOfSale=@unit_of_sale, shelfname=@shelf,
            business_location=@location, isinactive=@inactive {replaySetClause}
        output inserted.company_id where id=@id
        """;

        // ExecuteScalarAsync yields null when the update matched no row, and DBNull when the row's
        // company_id is null; both give a null result.
        object? companyResult = await command.ExecuteScalarAsync();
        if (companyResult is null or DBNull) return null;

        if (preserveReplayState)
        {
            // Sets the balance outright rather than adding to it, using @id, @quantity and
            // @location bound earlier. It matches only an existing balance row at the DTO's
            // current location, so moving an item to a location where it has no balance row throws
            // here.
            command.CommandText = """
            update inventory_balance_by_location set currentbalance=@quantity
            where inventoryid=@id and locationid=@location
            """;
            if (await command.ExecuteNonQueryAsync() != 1) throw new InvalidOperationException(
                "Inventory location balance was not updated.");
        }

        // Convert accepts whatever numeric type the scalar comes back as.
        return Convert.ToInt32(companyResult);
    }

    /// <summary>
    /// Deletes the item's balance rows at every location first, then the master row, so no balance
    /// rows are left pointing at a removed id. The balance delete count is not checked, since an
    /// item may have none. When no master row matches, any balance rows are still deleted and null
    /// is returned.
    /// </summary>
    public async Task<int?> DeleteAsync(int inventoryId, SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", inventoryId);
        command.CommandText = "delete from inventory_balance_by_location where inventoryid=@id";
        await command.ExecuteNonQueryAsync();

        command.CommandText = "delete from activeinventory output deleted.company_id where id=@id";
        object? result = await command.ExecuteScalarAsync();
        return result is null or DBNull ? null : Convert.ToInt32(result);
    }

    /// <summary>
    /// Returns null when no row matches, including when one of the select's inner joins drops the
    /// item. With balances at several locations, the row read has no order by, so which location's
    /// balance comes back is not fixed.
    /// </summary>
    public async Task<InventoryDTO?> RetrieveAsync(int inventoryId, SqlConnection connection,
        SqlTransaction? transaction = null)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", inventoryId);
        command.CommandText = SelectInventorySql + " where a.id=@id";

        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? ReadInventory(reader) : null;
    }

    /// <summary>
    /// Returns one DTO per item and location pair for the company, or an empty list when there are
    /// none. The transaction is optional because this only reads.
    /// </summary>
    public async Task<IReadOnlyList<InventoryDTO>> RefreshAsync(int companyId, SqlConnection connection,
        SqlTransaction? transaction = null)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = SelectInventorySql + " where a.company_id=@company_id";

        var items = new List<InventoryDTO>();
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync()) items.Add(ReadInventory(reader));
        return items;
    }

    /// <summary>
    /// Matches the product name by equality, not by pattern, and returns one DTO per matching item
    /// and location pair.
    /// </summary>
    public async Task<IReadOnlyList<InventoryDTO>> FindByProductNameAsync(string productName, int companyId,
        SqlConnection connection, SqlTransaction? transaction = null)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@product_name", productName);
        command.Parameters.AddWithValue("@company_id", companyId);
        // The raw literal begins with a blank line, so the where clause starts on a new line
        // instead of running into the last join condition of the shared select.
        command.CommandText = SelectInventorySql + """
            
        where a.company_id=@company_id and d.product_name=@product_name
        """;

        var items = new List<InventoryDTO>();
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync()) items.Add(ReadInventory(reader));
        return items;
    }

    /// <summary>
    /// Returns the company's distinct units of sale in sorted order. Null units are filtered in SQL
    /// so that GetString never meets a null.
    /// </summary>
    public async Task<IReadOnlyList<string>> GetUnitsAsync(int companyId, SqlConnection connection,
        SqlTransaction? transaction = null)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = """
            select distinct unitofsale
            from activeinventory
            where company_id=@company_id and unitofsale is not null
            order by unitofsale
            """;

        var units = new List<string>();
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync()) units.Add(reader.GetString(0));
        return units;
    }

    /// <summary>
    /// Groups sold lines by product name and unit of sale, summing quantity, averaging the per-line
    /// unit price without weighting by quantity, and totalling price times quantity. For lines of 2
    /// at 10 and 8 at 5, the result is quantity 10, average 7.5 and total 60. Only items with sales
    /// in the range appear, across all of the company's locations. The between test includes both
    /// ends, so a toDate at midnight leaves out later sales on that day.
    /// </summary>
    public async Task<IReadOnlyList<InventoryConsumptionDataItem>> GetPeriodicConsumptionDataAsync(
        DateTime fromDate, DateTime toDate, int companyId, SqlConnection connection,
        SqlTransaction? transaction = null)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@company_id", companyId);
        command.Parameters.AddWithValue("@from_date", fromDate);
        command.Parameters.AddWithValue("@to_date", toDate);
        command.CommandText = """
            select p.product_name, i.unitofsale, sum(sl.qty), avg(sl.unitprice), sum(sl.unitprice*sl.qty)
            from product p
            inner join activeinventory i on p.id=i.product
            inner join salesline sl on i.id=sl.itmid
            inner join sales s on sl.txid=s.id
            where s.company_id=@company_id and s.created between @from_date and @to_date
            group by p.product_name, i.unitofsale
            """;

        var items = new List<InventoryConsumptionDataItem>();
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync()) items.Add(new InventoryConsumptionDataItem
        {
            Name = reader.GetString(0), UnitOfSale = reader.GetString(1),
            Quantity = reader.GetDecimal(2), AveragePrice = reader.GetDecimal(3), Total = reader.GetDecimal(4)
        });
        return items;
    }

    /// <summary>
    /// Builds a ledger for one item at one location from its opening balance and every kind of
    /// stock movement, computes the running balance over all time, and only then filters to the
    /// date range. The first row shown therefore already includes earlier movements. Rows come back
    /// newest first, one page at a time.
    /// </summary>
    public async Task<IReadOnlyList<InventoryHistoryItem>> GetHistoryAsync(
        int itemId, int locationId, DateTime fromDate, DateTime toDate, int pageNumber, int pageSize,
        int companyId, SqlConnection connection, SqlTransaction? transaction = null)
    {
        // Both values must be positive; pageNumber 1 gives offset 0.
        if (pageNumber <= 0) throw new ArgumentOutOfRangeException(nameof(pageNumber));
        if (pageSize <= 0) throw new ArgumentOutOfRangeException(nameof(pageSize));
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@item_id", itemId);
        command.Parameters.AddWithValue("@location_id", locationId);
        command.Parameters.AddWithValue("@company_id", companyId);
        command.Parameters.AddWithValue("@from_date", fromDate);
        command.Parameters.AddWithValue("@to_date", toDate);
        // For pageNumber 3 and pageSize 20 the offset is 40, so rows 41 to 60 of the newest-first
        // list are returned.
        command.Parameters.AddWithValue("@offset", (pageNumber - 1) * pageSize);
        command.Parameters.AddWithValue("@page_size", pageSize);
        // When the item does not belong to the company, the batch returns before any select, so no
        // rows are read and an empty list comes back. Outflows carry a negative sign and inflows a
        // positive one. A store issue appears twice: negative at the issuing location and positive
        // as a receipt at the destination. Adjustments keep the sign stored on the write-off line,
        // and the opening balance row appears only when the item's own business_location is the
        // requested one.
        command.CommandText = """
            if not exists (select 1 from activeinventory where id=@item_id and company_id=@company_id)
                return;

            with AllTransactions as (
                select a.created [Date], 'Opening Balance' [Transaction],
                       concat(p.firstname, ' ', p.othernames) Staff, 'B/F' Party,
                       a.id ItemID, isnull(a.openingbalance, 0) Quantity
                from activeinventory a inner join person p on a.userass=p.id
                where a.id=@item_id and a.business_location=@location_id
                union all
                select s.created, 'Sale', concat(u.firstname, ' ', u.othernames),
                       concat(c.firstname, ' ', c.othernames), sl.itmid, -sl.qty
                from sales s inner join salesline sl on s.id=sl.txid
                inner join person u on s.userass=u.id inner join person c on s.custid=c.id
                where sl.itmid=@item_id and s.locationid=@location_id
                union all
                select p.created, 'Purchase', concat(u.firstname, ' ', u.othernames),
                       concat(s.suppname, ' ', s.othernames), pl.itmid, pl.qty
                from purchase p inner join purchaseline pl on p.id=pl.txid
                inner join person u on p.userass=u.id inner join supplier s on p.suppid=s.id
                where pl.itmid=@item_id and p.locationid=@location_id
                union all
                select i.created, 'Store Issue', concat(u.firstname, ' ', u.othernames), l.loc_name, il.itmid, -il.qty
                from siv i inner join sivline il on i.id=il.txid inner join person u on i.userass=u.id
                inner join business_location l on i.destinationid=l.id
                where il.itmid=@item_id and i.locationid=@location_id
                union all
                select r.created, 'Store Receipt', concat(u.firstname, ' ', u.othernames), convert(varchar(50), r.sourceid), rl.itmid, rl.qty
                from srv r inner join srvline rl on r.id=rl.txid inner join person u on r.userass=u.id
                where rl.itmid=@item_id and r.locationid=@location_id
                union all
                select i.created, 'Store Receipt', concat(u.firstname, ' ', u.othernames), l.loc_name, il.itmid, il.qty
                from siv i inner join sivline il on i.id=il.txid inner join person u on i.userass=u.id
                inner join business_location l on i.destinationid=l.id
                where il.itmid=@item_id and i.destinationid=@location_id
                union all
                select r.created, 'Returns In', concat(u.firstname, ' ', u.othernames),
                       concat(c.firstname, ' ', c.othernames), rl.itmid, rl.qty
                from returnsin r inner join returnsinline rl on r.id=rl.txid
                inner join person u on r.userass=u.id inner join person c on r.custid=c.id
                where rl.itmid=@item_id and r.locationid=@location_id
                union all
                select r.created, 'Returns Out', concat(u.firstname, ' ', u.othernames),
                       concat(s.suppname, ' ', s.othernames), rl.itmid, -rl.qty
                from returnsout r inner join returnsoutline rl on r.id=rl.txid
                inner join person u on r.userass=u.id inner join supplier s on r.suppid=s.id
                where rl.itmid=@item_id and r.locationid=@location_id
                union all
                select t.created, 'Transfer', concat(u.firstname, ' ', u.othernames), l.loc_name, tl.itmid, -tl.qty
                from inventorytransfer t inner join inventorytransferline tl on t.id=tl.txid
                inner join person u on t.userass=u.id inner join business_location l on t.tolocation=l.id
                where tl.itmid=@item_id and t.locationid=@location_id
                union all
                select w.created, 'Adjustment', concat(u.firstname, ' ', u.othernames), e.expname, wl.itmid, wl.qty
                from writeoff w inner join writeoffline wl on w.id=wl.txid
                inner join person u on w.userass=u.id inner join expenseitems e on w.expenseid=e.id
                where wl.itmid=@item_id and w.locationid=@location_id
            ), RunningTransactions as (
                select row_number() over(order by [Date]) sno, *,
                       sum(Quantity) over(order by [Date] rows between unbounded preceding and current row) [Running Balance]
                from AllTransactions
            )
            select * from RunningTransactions
            where [Date] between @from_date and @to_date
            order by sno desc
            offset @offset rows fetch next @page_size rows only
            """;

        var items = new List<InventoryHistoryItem>();
        await using var reader = await command.ExecuteReaderAsync();
        // Columns are read by name because select * follows the column order of the query's union.
        // row_number produces a bigint, so sno is read as Int64 and narrowed to int.
        while (await reader.ReadAsync()) items.Add(new InventoryHistoryItem
        {
            ID = reader.GetInt32(reader.GetOrdinal("ItemID")),
            AssociatedUserName = reader.GetString(reader.GetOrdinal("Staff")),
            Created = reader.GetDateTime(reader.GetOrdinal("Date")),
            Quantity = reader.GetDecimal(reader.GetOrdinal("Quantity")),
            RunningBalance = reader.GetDecimal(reader.GetOrdinal("Running Balance")),
            SNo = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("sno"))),
            Transaction = reader.GetString(reader.GetOrdinal("Transaction")),
            Party = reader.GetString(reader.GetOrdinal("Party"))
        });
        return items;
    }

    /// <summary>
    /// Moves a quantity out of the source item at the source location into the target item at the
    /// target location. The quantity is multiplied by the ratio and the unit cost divided by it, so
    /// the cost value carried over stays the same. For example, 2 at cost 120 with ratio 12 becomes
    /// 24 at cost 10. Failures come back as a tuple instead of an exception. A false result after
    /// the first update leaves earlier changes in the transaction, which only a rollback undoes.
    /// </summary>
    public async Task<(bool Success, string Message, int? CompanyId)> ConvertAsync(
        int sourceItemId, int sourceLocationId, int targetItemId, int targetLocationId,
        decimal quantity, decimal conversionRatio, SqlConnection connection, SqlTransaction transaction)
    {
        // All of these checks run before any database access, so these failures leave nothing to
        // undo.
        if (sourceItemId <= 0 || targetItemId <= 0)
            return (false, "Valid source and target item IDs are required.", null);
        if (sourceItemId == targetItemId)
            return (false, "Source and target inventory items must be different.", null);
        if (sourceLocationId <= 0 || targetLocationId <= 0)
            return (false, "Valid source and target location IDs are required.", null);
        if (quantity <= 0) return (false, "Quantity must be greater than zero.", null);
        if (conversionRatio <= 0) return (false, "Conversion ratio must be greater than zero.", null);

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@source_id", sourceItemId);
        command.Parameters.AddWithValue("@source_location", sourceLocationId);
        command.Parameters.AddWithValue("@target_id", targetItemId);
        command.Parameters.AddWithValue("@target_location", targetLocationId);
        command.Parameters.AddWithValue("@quantity", quantity);
        // The cross join of the two ids yields a row only when both items exist and each location
        // belongs to the same company as its own item. Any miss gives the single not-found message
        // below. Matching companies between the two items is checked separately afterwards.
        command.CommandText = """
            select s.unit_cost, s.company_id, t.company_id
            from activeinventory s cross join activeinventory t
            where s.id=@source_id and t.id=@target_id
              and exists (select 1 from business_location where id=@source_location and company_id=s.company_id)
              and exists (select 1 from business_location where id=@target_location and company_id=t.company_id)
            """;
        decimal cost;
        int sourceCompanyId;
        int targetCompanyId;
        {
            // The reader is disposed at the end of this block so that the command can execute
            // again on the same connection.
            await using var reader = await command.ExecuteReaderAsync();
            if (!await reader.ReadAsync()) return (false,
                "Source, target, or location was not found.", null);
            cost = reader.GetDecimal(0);
            sourceCompanyId = reader.GetInt32(1);
            targetCompanyId = reader.GetInt32(2);
        }
        if (sourceCompanyId != targetCompanyId) return (false,
            "Inventory cannot be converted across companies.", null);

        // The >= guard makes the decrement conditional, so the balance never drops below zero.
        // With a balance of 5 and a quantity of 8, no row is updated and the method fails; a
        // missing balance row fails the same way.
        command.CommandText = """
            update inventory_balance_by_location
            set currentbalance=currentbalance-@quantity
            where inventoryid=@source_id and locationid=@source_location and currentbalance>=@quantity
            """;
        if (await command.ExecuteNonQueryAsync() != 1) return (false,
            "Source balance record was not found or has insufficient quantity.", null);

        // Applies the same guard to the master total and counts the conversion as a use. If this
        // fails, the location decrement above stays pending in the transaction.
        command.CommandText = """
            update activeinventory
            set quantity_on_hand=quantity_on_hand-@quantity,
                usagecount=usagecount+1,
                lastused=getdate()
            where id=@source_id and quantity_on_hand>=@quantity
            """;
        if (await command.ExecuteNonQueryAsync() != 1) return (false,
            "Source master quantity is insufficient or inconsistent.", null);

        // Decimal division can round; for example, cost 10 with ratio 3 gives 3.333… up to decimal
        // precision.
        decimal newQuantity = quantity * conversionRatio;
        decimal newCost = cost / conversionRatio;
        command.Parameters.AddWithValue("@new_quantity", newQuantity);
        command.Parameters.AddWithValue("@new_cost", newCost);
        // The batch is an update-or-insert: @@rowcount reports the rows changed by the update, and
        // the insert runs only when the target had no balance row at that location. The result is
        // not checked because one branch or the other affects the row.
        command.CommandText = """
            update inventory_balance_by_location
            set currentbalance=currentbalance+@new_quantity
            where inventoryid=@target_id and locationid=@target_location;
            if @@rowcount=0
                insert into inventory_balance_by_location (inventoryid, currentbalance, locationid)
                values (@target_id, @new_quantity, @target_location)
            """;
        await command.ExecuteNonQueryAsync();
        // The target's unit cost is replaced by the converted source cost, whatever stock and cost
        // the target already held. Its usage count and lastused are not changed.
        command.CommandText = """
            update activeinventory
            set quantity_on_hand=quantity_on_hand+@new_quantity, unit_cost=@new_cost
            where id=@target_id
            """;
        if (await command.ExecuteNonQueryAsync() != 1) return (false,
            "Target inventory item was not updated.", null);

        // Returns the source company id, which the earlier check has proven equal to the target's.
        return (true, "Success", sourceCompanyId);
    }

    /// <summary>
    /// Like RetrieveAsync, but restricted to one location, so the returned quantity is that
    /// location's balance. Returns null when the item has no balance row there.
    /// </summary>
    public async Task<InventoryDTO?> RetrieveAtLocationAsync(int inventoryId, int locationId, SqlConnection connection,
        SqlTransaction? transaction = null)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", inventoryId);
        command.Parameters.AddWithValue("@location_id", locationId);
        command.CommandText = SelectInventorySql + " where a.id=@id and b.locationid=@location_id";
        await using var reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? ReadInventory(reader) : null;
    }

    /// <summary>
    /// Returns true only when exactly one row changed; an unknown id gives false.
    /// </summary>
    public async Task<bool> SetInactiveAsync(int inventoryId, bool isInactive, SqlConnection connection,
        SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", inventoryId);
        command.Parameters.AddWithValue("@inactive", isInactive);
        command.CommandText = "update activeinventory set isinactive=@inactive where id=@id";
        int rows = await command.ExecuteNonQueryAsync();
        return rows == 1;
    }

    /// <summary>
    /// Counts one use and stamps lastused with the database server's clock through getdate(), not
    /// the client's. Returns false for an unknown id.
    /// </summary>
    public async Task<bool> ApplyUsageAsync(int inventoryId, SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", inventoryId);
        command.CommandText = """
            update activeinventory
            set usagecount=usagecount+1, lastused=getdate()
            where id=@id
            """;
        int rows = await command.ExecuteNonQueryAsync();
        return rows == 1;
    }

    /// <summary>
    /// Adds a signed quantity, so a negative value reduces the balance. There is no floor check
    /// here, unlike ConvertAsync. Returns false when no balance row exists for that item and
    /// location, and UpsertLocationBalanceAsync relies on that false result.
    /// </summary>
    public async Task<bool> ApplyLocationBalanceDeltaAsync(int inventoryId, int locationId,
        decimal quantity, SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", inventoryId);
        command.Parameters.AddWithValue("@location_id", locationId);
        command.Parameters.AddWithValue("@quantity", quantity);
        command.CommandText = """
            update inventory_balance_by_location
            set currentbalance=currentbalance+@quantity
            where inventoryid=@id and locationid=@location_id
            """;
        int rows = await command.ExecuteNonQueryAsync();
        return rows == 1;
    }

    /// <summary>
    /// Changes only the master total and counts a use. Location balances are separate, so they stay
    /// in step only if the caller also applies the matching location delta.
    /// </summary>
    public async Task<bool> ApplyQuantityOnHandDeltaAsync(int inventoryId, decimal quantity,
        SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", inventoryId);
        command.Parameters.AddWithValue("@quantity", quantity);
        command.CommandText = """
            update activeinventory
            set quantity_on_hand=quantity_on_hand+@quantity,
                usagecount=usagecount+1,
                lastused=getdate()
            where id=@id
            """;
        int rows = await command.ExecuteNonQueryAsync();
        return rows == 1;
    }

    /// <summary>
    /// Overwrites the unit cost; returns false for an unknown id.
    /// </summary>
    public async Task<bool> UpdateUnitCostAsync(int inventoryId, decimal unitCost,
        SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", inventoryId);
        command.Parameters.AddWithValue("@unit_cost", unitCost);
        command.CommandText = "update activeinventory set unit_cost=@unit_cost where id=@id";
        int rows = await command.ExecuteNonQueryAsync();
        return rows == 1;
    }

    /// <summary>
    /// Adds to an existing balance row, or creates one with the quantity as its starting balance.
    /// An existing balance of 10 plus 5 becomes 15; with no row, a new row holds 5.
    /// </summary>
    public async Task UpsertLocationBalanceAsync(int inventoryId, int locationId,
        decimal quantity, SqlConnection connection, SqlTransaction transaction)
    {
        if (await ApplyLocationBalanceDeltaAsync(inventoryId, locationId, quantity, connection, transaction))
        {
            return;
        }

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", inventoryId);
        command.Parameters.AddWithValue("@location_id", locationId);
        command.Parameters.AddWithValue("@quantity", quantity);
        command.CommandText = """
            insert into inventory_balance_by_location (inventoryid, currentbalance, locationid)
            values (@id, @quantity, @location_id)
            """;

        if (await command.ExecuteNonQueryAsync() != 1)
        {
            throw new InvalidOperationException("Inventory location balance was not inserted.");
        }
    }

    /// <summary>
    /// Binds the columns shared by insert and update, so both statements must use these parameter
    /// names. A null BatchNo is sent as DBNull.
    /// </summary>
    private static void AddWriteParameters(SqlCommand command, InventoryDTO inventory)
    {
        command.Parameters.AddWithValue("@product", inventory.ProductId);
        command.Parameters.AddWithValue("@batch", inventory.BatchNo ?? (object)DBNull.Value);
        // DateTime.MinValue stands for no date and is stored as null. ReadInventory maps null back
        // to MinValue, so a missing date survives a round trip.
        command.Parameters.AddWithValue("@manufactured", inventory.ManufacturingDate == DateTime.MinValue ? DBNull.Value : (object)inventory.ManufacturingDate);
        command.Parameters.AddWithValue("@expiry", inventory.ExpiryDate == DateTime.MinValue ? DBNull.Value : (object)inventory.ExpiryDate);
        command.Parameters.AddWithValue("@cost", inventory.UnitCost);
        command.Parameters.AddWithValue("@markup", inventory.MarkUp);
        command.Parameters.AddWithValue("@price", inventory.UnitPrice);
        command.Parameters.AddWithValue("@wholesale", inventory.WholesalePrice);
        command.Parameters.AddWithValue("@quantity", inventory.QuantityOnHand);
        command.Parameters.AddWithValue("@unit_of_sale", inventory.UnitOfSale);
        command.Parameters.AddWithValue("@shelf", inventory.Shelf);
        command.Parameters.AddWithValue("@location", inventory.LocationId);
        command.Parameters.AddWithValue("@userass", inventory.AssociatedUser);
        command.Parameters.AddWithValue("@inactive", inventory.IsInactive);
    }

    /// <summary>
    /// Ordinals follow the column order of SelectInventorySql, so adding, removing or reordering a
    /// selected column means renumbering every read here. The constructor's defaultMarkup takes column
    /// 5 (markup) and the initializer sets UnitPrice from column 6.
    /// </summary>
    private static InventoryDTO ReadInventory(SqlDataReader reader) => new(
        productId: reader.GetInt32(15),
        productName: reader.GetString(0),
        createdBy: reader.GetInt32(13),
        locationId: reader.GetInt32(10),
        locationName: reader.GetString(11),
        shelf: reader.GetString(9),
        defaultMarkup: reader.GetDecimal(5))
    {
        BatchNo = reader.IsDBNull(1) ? null : reader.GetString(1),
        ManufacturingDate = reader.IsDBNull(2) ? DateTime.MinValue : reader.GetDateTime(2),
        ExpiryDate = reader.IsDBNull(3) ? DateTime.MinValue : reader.GetDateTime(3),
        UnitCost = reader.GetDecimal(4),
        UnitPrice = reader.GetDecimal(6),
        QuantityOnHand = reader.GetDecimal(7),
        UnitOfSale = reader.GetString(8),
        Created = reader.GetDateTime(12),
        ID = reader.GetInt32(14),
        UsageIndex = reader.GetInt32(16),
        LastUsed = reader.GetDateTime(17),
        WholesalePrice = reader.GetDecimal(18),
        Group = reader.IsDBNull(19) ? null : reader.GetString(19),
        Barcode = reader.IsDBNull(20) ? null : reader.GetString(20),
        Description = reader.IsDBNull(21) ? null : reader.GetString(21),
        AssociatedUserName = reader.IsDBNull(22) ? string.Empty : reader.GetString(22),
        OpeningBalance = reader.IsDBNull(23) ? decimal.Zero : reader.GetDecimal(23),
        IsInactive = reader.GetBoolean(24)
    };
}
