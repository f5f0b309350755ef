/*
 * Saves, reads and reverses sale invoices in SQL Server. Each sale has a header row in sales and
 * its lines in salesline, and it also changes stock balances, usage counters, customer balances
 * and copayer charges. Writes run on a connection and transaction the caller supplies, so the
 * header, lines and effects commit or roll back together. Each header write ends with
 * ReplaceLinesAsync, which rebuilds the lines from CartItems. Effects take a direction sign, -1 to
 * apply and +1 to reverse, and UpdateWithEffectsAsync reverses the stored sale before it applies
 * the replacement.
 */
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

/// <summary>
/// Holds no state except a constant SQL string. Every method works on the connection and
/// transaction passed in, so the caller owns their lifetimes and the commit.
/// </summary>
public sealed class SaleSqlStore
{
    /// <summary>
    /// Header projection shared by every read; callers append only a where or order clause. The
    /// person table is joined twice, once for the customer name and once for the creating user. The
    /// inner joins leave out any sale whose custid or userass has no person row. The aliases
    /// custname and created_by must match the names Map reads.
    /// </summary>
    private const string SelectHeader = """
        select a.id,transactiondate,a.userass,sessionID,custid,duedate,invoicestatus,locationid,a.created,note,othercharges,discount,amountpaid,
        concat(b.firstname,' ',b.othernames) as custname,concat(c.firstname,' ',c.othernames) as created_by,total,vattotal
        from (sales a inner join person b on a.custid=b.id) inner join person c on a.userass=c.id
        """;

    /// <summary>
    /// With preserveCreated the sale is replayed with its existing created value and Validate is
    /// skipped; otherwise the database fills created. The OUTPUT clause returns the new id and
    /// created, which are written onto x before the lines are written, because ReplaceLinesAsync
    /// keys lines on x.ID.
    /// </summary>
    public async Task InsertAsync(SaleDto x, int companyId, bool preserveCreated, SqlConnection c, SqlTransaction t)
    {
        if (!preserveCreated)
            Validate(x);
        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddHeader(q, x, companyId);

        // The SQL text below adds the created column only under this same flag, so the parameter
        // and the column reference must stay in step.
        if (preserveCreated)
            q.Parameters.AddWithValue("@created", x.Created);

        q.CommandText = $"""
            insert into sales(company_id,transactiondate,userass,total,sessionID,amountpaid,custid,duedate,invoicestatus,locationid,note,vattotal,discount,othercharges{(preserveCreated ? ",created" : "")})
            output inserted.id,inserted.created values(@company,@date,@user,@total,@session,@paid,@customer,@due,@status,@location,@note,@vat,@discount,@other{(preserveCreated ? ",@created" : "")})
            """;

        await using (var r = await q.ExecuteReaderAsync())
        {
            // If no row comes back, no identity exists; throwing here stops lines from being
            // written under id 0 and leaves the caller to roll back.
            if (!await r.ReadAsync())
            {
                throw new InvalidOperationException("Sale insert returned no identity.");
            }

            x.ID = r.GetInt32(0);
            x.Created = r.GetDateTime(1);
        }

        await ReplaceLinesAsync(x, c, t);
    }

    /// <summary>
    /// Overwrites every header column, including created, transaction date and user, without
    /// calling Validate and without any stock, balance or copayer effects. It returns company_id
    /// from the OUTPUT clause, or null when no row has this id, and in that case the lines are left
    /// as they are.
    /// </summary>
    public async Task<int?> UpdateReplayAsync(SaleDto x, SqlConnection c, SqlTransaction t)
    {
        if (x.ID == 0)
            throw new ArgumentException("A valid ID is required.", nameof(x));

        await using var q = c.CreateCommand();

        q.Transaction = t;
        AddHeader(q, x);
        q.Parameters.AddWithValue("@id", x.ID);
        q.Parameters.AddWithValue("@created", x.Created);

        q.CommandText =
            """
            update sales set custid=@customer,discount=@discount,othercharges=@other,note=@note,total=@total,
            amountpaid=@paid,invoicestatus=@status,vattotal=@vat,transactiondate=@date,userass=@user,sessionID=@session,
            duedate=@due,locationid=@location,created=@created
            output inserted.company_id where id=@id
            """;

        // An update that matches no row returns no OUTPUT row, so ExecuteScalarAsync gives null.
        var company = await q.ExecuteScalarAsync();

        if (company is null or DBNull)
            return null;

        await ReplaceLinesAsync(x, c, t);
        return Convert.ToInt32(company);
    }

    /// <summary>
    /// Deletes child rows before the parent: copayer charge rows first, then lines, then the
    /// header. Balances and stock are not touched. It returns the deleted header's company_id, or
    /// null when the id did not exist; the child deletes still run and simply affect nothing.
    /// </summary>
    public async Task<int?> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
    {
        await DeleteCopayerChargesAsync(id, c, t);
        await using var q = c.CreateCommand();

        q.Transaction = t;
        q.Parameters.AddWithValue("@id", id);
        // One command serves both deletes, since each needs only @id.
        q.CommandText = "delete from salesline where txid=@id";
        await q.ExecuteNonQueryAsync();

        q.CommandText = "delete from sales output deleted.company_id where id=@id";
        var company = await q.ExecuteScalarAsync();

        return company is null || company is DBNull ? null : Convert.ToInt32(company);
    }

    /// <summary>
    /// Undoes the stored sale's effects before overwriting it, then applies the replacement's, so
    /// stock and balances change only by the difference. Example: the original sold 5 of an item
    /// and the replacement sells 3, so +5 returns stock, then -3 takes it, a net change of +2. A
    /// customer Balance of 40 replaced by 30 moves the customer's balance by -40 then +30.
    /// </summary>
    public async Task<int?> UpdateWithEffectsAsync(SaleDto replacement, SqlConnection c, SqlTransaction t)
    {
        // Read inside the same transaction, so the lines and copayer rows undone below are the
        // ones now stored.
        var original = await RetrieveAsync(replacement.ID, c, t);

        if (original is null)
            return null;

        await ApplyInventoryAndServiceEffectsAsync(original, 1, original.LocationId, c, t);
        await ApplyCustomerBalanceAsync(original.CustomerId, -original.Balance, c, t);
        // With direction -1 the copayer amounts come from the stored copayer_transactions rows,
        // which are then deleted.
        await ApplyCopayerEffectsAsync(original, -1, c, t);

        // UpdateHeaderAsync validates the replacement. An exception here comes after the reversals
        // have run, so the caller has to roll the transaction back.
        var company = await UpdateHeaderAsync(replacement, c, t);

        // Null means the update matched no row; the replacement's effects are then not applied.
        if (company is not null)
        {
            await ApplyInventoryAndServiceEffectsAsync(replacement, -1, replacement.LocationId, c, t);
            await ApplyCustomerBalanceAsync(replacement.CustomerId, replacement.Balance, c, t);
            await ApplyCopayerEffectsAsync(replacement, 1, c, t);
        }

        return company;
    }

    /// <summary>
    /// Copies the sale into backupschema, reverses its stock, usage, customer and copayer effects,
    /// and then deletes it. It returns the company id together with the sale as it was read before
    /// deletion, or null when the id does not exist.
    /// </summary>
    public async Task<(int CompanyId, SaleDto Sale)?> DeleteWithReversalAsync(
        int saleId,
        int deletedById,
        string? deletedByName,
        SqlConnection c,
        SqlTransaction t
    )
    {
        if (saleId == 0)
            throw new ArgumentException("A valid ID is required.", nameof(saleId));

        var x = await RetrieveAsync(saleId, c, t);

        if (x is null)
            return null;

        // Must come before DeleteReplayAsync, because it copies from the live sales and salesline
        // rows.
        await BackupAsync(x, deletedById, deletedByName, c, t);
        var company = await GetCompanyIdAsync(x.ID, c, t);

        if (company is null)
            return null;

        // Direction +1 returns each line's quantity to the sale's location and takes 1 off each
        // usage count; the customer balance drops by the sale's Balance.
        await ApplyInventoryAndServiceEffectsAsync(x, 1, x.LocationId, c, t);
        await ApplyCustomerBalanceAsync(x.CustomerId, -x.Balance, c, t);
        await ApplyCopayerEffectsAsync(x, -1, c, t);
        // Copayer rows have already been read and deleted above; this removes the lines and the
        // header.
        await DeleteReplayAsync(x.ID, c, t);

        return (company.Value, x);
    }

    /// <summary>
    /// Effects of a newly inserted sale: stock at its location falls by each line's quantity, usage
    /// counts rise by 1, the customer's balance rises by Balance, and each copayer gets a
    /// copayer_transactions row. Run it after InsertAsync, so x.ID is set for those rows.
    /// </summary>
    public async Task ApplyCreateEffectsAsync(SaleDto x, SqlConnection c, SqlTransaction t)
    {
        await ApplyInventoryAndServiceEffectsAsync(x, -1, x.LocationId, c, t);
        await ApplyCustomerBalanceAsync(x.CustomerId, x.Balance, c, t);
        await ApplyCopayerEffectsAsync(x, 1, c, t);
    }

    /// <summary>
    /// Records who moved the sale to credit, in which session and the amount paid, and sets
    /// invoicestatus to 1; no balance effects are applied here. It returns company_id, or null when
    /// no sale has this id.
    /// </summary>
    public async Task<int?> MarkAsCreditAsync(int id, int associatedUserId, decimal amountPaid, int sessionId,
        SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@user", associatedUserId);
        q.Parameters.AddWithValue("@id", id);
        q.Parameters.AddWithValue("@paid", amountPaid);
        q.Parameters.AddWithValue("@session", sessionId);
        q.CommandText =
            "update sales set iscredit_userass=@user,amountpaid=@paid,iscredit_sessionID=@session,invoicestatus=1 " +
            "output inserted.company_id where id=@id";
        var o = await q.ExecuteScalarAsync();
        return o is null or DBNull ? null : Convert.ToInt32(o);
    }

    public Task<SaleDto?> RetrieveAsync(int id, SqlConnection c) => RetrieveAsync(id, c, null);

    /// <summary>
    /// Returns null when no header row comes back, which also covers a sale whose customer or user
    /// has no person row. The lines are loaded only after the header reader is disposed, because
    /// one connection cannot hold two open readers unless MARS is enabled.
    /// </summary>
    public async Task<SaleDto?> RetrieveAsync(int id, SqlConnection c, SqlTransaction? t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = $"{SelectHeader} where a.id=@id";
        SaleDto? x = null;

        await using (var r = await q.ExecuteReaderAsync())
        {
            if (await r.ReadAsync())
                x = Map(r);
        }

        if (x is null)
            return null;

        await LoadLinesAsync(x, c, t);
        return x;
    }

    /// <summary>
    /// Page numbers start at 1; page 3 with size 20 gives offset 40, rows 41 to 60. Only page 1
    /// computes the count, total and profit; any other page returns zeros for them.
    /// </summary>
    public async Task<SaleTransactionReportDto> GetManyAsync(int companyId, DateTime startDate, DateTime endDate,
        int pageNumber, int pageSize, SqlConnection c)
    {
        var count = 0;
        decimal total = 0, profit = 0;
        // These parameters feed only the summary query. The page itself is read through
        // QueryListAsync, which builds its own command and works out the offset again.
        var offset = (pageNumber - 1) * pageSize;
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@company", companyId);
        q.Parameters.AddWithValue("@start", startDate);
        q.Parameters.AddWithValue("@end", endDate);
        q.Parameters.AddWithValue("@offset", offset);
        q.Parameters.AddWithValue("@size", pageSize);

        if (pageNumber == 1)
        {
            // Three result sets in one round trip: the row count, the sum of the VAT-inclusive
            // totals, and profit as line revenue minus line cost. Coalesce turns an empty range
            // into 0 instead of NULL, which GetDecimal could not read. The between test includes
            // both ends.
            q.CommandText =
                "select count(*) from sales where created between @start and @end and company_id=@company;" +
                "select coalesce(sum(total),0) from sales where created between @start and @end and company_id=@company;" +
                "select coalesce(sum(unitprice*qty),0)-coalesce(sum(unitcost*qty),0) from sales a inner join salesline b " +
                "on a.id=b.txid where created between @start and @end and a.company_id=@company";
            await using var sr = await q.ExecuteReaderAsync();
            if (await sr.ReadAsync()) count = sr.GetInt32(0);
            // Moves to the next select's result set; each read is guarded, so a missing row leaves
            // its value at 0.
            await sr.NextResultAsync();
            if (await sr.ReadAsync()) total = sr.GetDecimal(0);
            await sr.NextResultAsync();
            if (await sr.ReadAsync()) profit = sr.GetDecimal(0);
        }

        // A session id of 0 means QueryListAsync adds no @session parameter; the page and size
        // become @offset and @size.
        var rows = await QueryListAsync(
            $"""
                {SelectHeader} where a.created between @start and @end and a.company_id=@company order by a.created desc
                offset @offset rows fetch next @size rows only
                """,
            companyId,
            startDate,
            endDate,
            0,
            c,
            pageNumber,
            pageSize
        );

        return new SaleTransactionReportDto(count, total, profit, rows.ToList());
    }

    /// <summary>
    /// Every sale in the range, newest first, with lines loaded by one extra query per sale.
    /// </summary>
    public Task<IReadOnlyList<SaleDto>> GetManyAsync(int companyId, DateTime startDate, DateTime endDate,
        SqlConnection c) => QueryListAsync($"{SelectHeader} where a.created between @start and @end and a.company_id=@company order by a.created desc",
            companyId,
            startDate,
            endDate,
            0,
            c);

    public Task<IReadOnlyList<SaleDto>> GetForSessionAsync(int sessionId, SqlConnection c) => QueryListAsync($"{SelectHeader} where sessionID=@session order by a.created desc",
            0,
            null,
            null,
            sessionId,
            c);

    /// <summary>
    /// Sales with invoicestatus 0 for the company, newest first.
    /// </summary>
    public Task<IReadOnlyList<SaleDto>> GetPendingAsync(int companyId, SqlConnection c) => QueryListAsync($"{SelectHeader} where invoicestatus=0 and a.company_id=@company order by a.created desc",
            companyId,
            null,
            null,
            0,
            c);

    /// <summary>
    /// Goes through InsertAsync with preserveCreated false, so x is validated, created comes from
    /// the database, and the lines from CartItems are written too.
    /// </summary>
    public Task InsertHeaderAsync(SaleDto x, int companyId, SqlConnection c, SqlTransaction t) => InsertAsync(x, companyId, false, c, t);

    /// <summary>
    /// Writes one line without any stock, usage or balance effect.
    /// </summary>
    public async Task InsertLineAsync(int saleId, CartItemDTO item, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddLine(q, saleId, item);
        await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Removes every line of the sale whose itmid equals the item's ID, without any stock or
    /// balance effect.
    /// </summary>
    public async Task DeleteLineAsync(int saleId, CartItemDTO item, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", saleId);
        q.Parameters.AddWithValue("@item", item.Item.ID);
        q.CommandText = "delete from salesline where txid=@id and itmid=@item";
        await q.ExecuteNonQueryAsync();
    }

    public async Task BackupAsync(SaleDto x, int deletedById, string? deletedByName, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", x.ID);
        // ADO.NET treats a parameter whose value is C# null as not supplied, so DBNull.Value is
        // used to send SQL NULL; the object cast lets ?? mix the two types.
        q.Parameters.AddWithValue("@name", deletedByName ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@by", deletedById);
        q.CommandText =
            """
            insert into backupschema.sales(id,transactiondate,created,userass,total,sessionID,custid,note,othercharges,discount,duedate,iscredit_userass,dispensedsessionid,invoicestatus,locationid,iscredit_sessionID,deletedbyname,deletedbyid)
            select id,transactiondate,created,userass,total,sessionID,custid,note,othercharges,discount,duedate,iscredit_userass,dispensedsessionid,invoicestatus,locationid,iscredit_sessionID,@name,@by from sales where id=@id;
            insert into backupschema.salesline(txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue,base_unit_price,customer_unit_amount,copayer_unit_amount,applied_coverage_percent,applied_copayer_id)
            select txid,itmid,qty,unitprice,unitcost,discounttype,discountvalue,base_unit_price,customer_unit_amount,copayer_unit_amount,applied_coverage_percent,applied_copayer_id from salesline where txid=@id
            """;
        await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Adds only the parameters whose arguments are set: a companyId or sessionId of 0, a null
    /// date, and a page or size of 0 count as absent. The sql must therefore reference exactly the
    /// parameters its caller supplies. All headers are read and the reader is closed before lines
    /// are loaded per sale, with no transaction attached.
    /// </summary>
    private async Task<IReadOnlyList<SaleDto>> QueryListAsync(
        string sql,
        int companyId,
        DateTime? start,
        DateTime? end,
        int sessionId,
        SqlConnection c,
        int page = 0,
        int size = 0
    )
    {
        await using var q = c.CreateCommand();

        if (companyId != 0)
            q.Parameters.AddWithValue("@company", companyId);

        if (start.HasValue)
            q.Parameters.AddWithValue("@start", start.Value);

        if (end.HasValue)
            q.Parameters.AddWithValue("@end", end.Value);

        if (sessionId != 0)
            q.Parameters.AddWithValue("@session", sessionId);

        // Example: page 2 with size 25 gives @offset 25.
        if (page != 0)
            q.Parameters.AddWithValue("@offset", (page - 1) * size);

        if (size != 0)
            q.Parameters.AddWithValue("@size", size);

        q.CommandText = sql;
        var xs = new List<SaleDto>();

        await using (var r = await q.ExecuteReaderAsync())
        {
            while (await r.ReadAsync())
            {
                xs.Add(Map(r));
            }
        }

        foreach (var x in xs)
        {
            await LoadLinesAsync(x, c);
        }

        return xs;
    }

    /// <summary>
    /// Validates the sale and updates only the amounts, customer, note, status and location. It returns null
    /// when no row has this id.
    /// </summary>
    private async Task<int?> UpdateHeaderAsync(SaleDto x, SqlConnection c, SqlTransaction t)
    {
        // Validation runs before the id check, so a sale with a missing id and an empty cart
        // reports the cart error.
        Validate(x);

        if (x.ID == 0)
            throw new ArgumentException("A valid ID is required.", nameof(x));

        await using var q = c.CreateCommand();

        q.Transaction = t;
        AddHeader(q, x);
        q.Parameters.AddWithValue("@id", x.ID);

        q.CommandText =
            """
            update sales set custid=@customer,discount=@discount,othercharges=@other,note=@note,total=@total,
            amountpaid=@paid,invoicestatus=@status,vattotal=@vat,locationid=@location where id=@id
            """;

        // A result of 0 rows affected means no sale has this id, so the lines are not replaced.
        if (await q.ExecuteNonQueryAsync() == 0)
            return null;

        await ReplaceLinesAsync(x, c, t);
        // company_id is read with a separate select, because this update has no OUTPUT clause.
        return await GetCompanyIdAsync(x.ID, c, t);
    }

    private async Task ApplyInventoryAndServiceEffectsAsync(
        SaleDto x,
        int inventoryDirection,
        int locationId,
        SqlConnection c,
        SqlTransaction t
    )
    {
        foreach (var item in x.CartItems)
        {
            // A fresh command per line, since every line binds different values.
            await using var q = c.CreateCommand();

            q.Transaction = t;
            q.Parameters.AddWithValue("@item", item.Item.ID);
            q.Parameters.AddWithValue("@qty", item.Quantity * inventoryDirection);
            q.Parameters.AddWithValue("@usage", -inventoryDirection);
            q.Parameters.AddWithValue("@location", locationId);

            if (IsService(item.Item))
            {
                q.CommandText =
                    "update [service] set usagecount=usagecount+@usage,lastused=getdate() where id=@item";
                await q.ExecuteNonQueryAsync();
                continue;
            }

            q.CommandText = "update activeinventory set usagecount=usagecount+@usage,lastused=getdate() where id=@item";
            await q.ExecuteNonQueryAsync();

            // If no balance row exists for this item and location, the update affects nothing and
            // no row is created.
            q.CommandText =
                "update inventory_balance_by_location set currentbalance=currentbalance+@qty " +
                "where inventoryid=@item and locationid=@location";
            await q.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// With +1, lines are grouped by copayer and CopayerUnitAmount times Quantity is summed. For
    /// example, two lines for one copayer of 3 × 10 and 1 × 5 give one charge of 35, which becomes
    /// a copayer_transactions row and raises that copayer's balance. With -1, the stored rows are
    /// loaded and deleted instead, and each balance is lowered by the amount recorded when it was
    /// charged.
    /// </summary>
    private async Task ApplyCopayerEffectsAsync(SaleDto x, int direction, SqlConnection c, SqlTransaction t)
    {
        var charges = x.CartItems
            .Where(line => line.AppliedCopayerId.HasValue && line.CopayerUnitAmount != 0)
            .GroupBy(line => line.AppliedCopayerId!.Value)
            .Select(
                group => new CopayerCharge(
                    group.Key,
                    group.Sum(line => line.CopayerUnitAmount * line.Quantity)
                )
            )
            .Where(charge => charge.Amount != 0)
            .ToList();

        if (direction < 0)
        {
            charges = await LoadCopayerChargesAsync(x.ID, c, t);
            await DeleteCopayerChargesAsync(x.ID, c, t);
        }

        foreach (var charge in charges)
        {
            // Only a positive direction records a transaction row; a reversal has already deleted
            // them.
            if (direction > 0)
            {
                await using var q = c.CreateCommand();

                q.Transaction = t;
                q.Parameters.AddWithValue("@copayer", charge.CopayerId);
                q.Parameters.AddWithValue("@sale", x.ID);
                q.Parameters.AddWithValue("@amount", charge.Amount);
                q.CommandText =
                    "insert into copayer_transactions(copayerid,salesid,amount) values(@copayer,@sale,@amount)";
                await q.ExecuteNonQueryAsync();
            }

            await using var u = c.CreateCommand();

            u.Transaction = t;
            u.Parameters.AddWithValue("@copayer", charge.CopayerId);
            // Amount times direction: +35 on create, -35 on reversal.
            u.Parameters.AddWithValue("@amount", charge.Amount * direction);
            u.CommandText = "update copayer set currentbalance=currentbalance+@amount where id=@copayer";
            await u.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Adds amount, which is negative for a reversal, to the customer row keyed by person_id, and
    /// stamps lastvisit even on reversals. If no customer row matches, nothing changes.
    /// </summary>
    private static async Task ApplyCustomerBalanceAsync(
        int customerId,
        decimal amount,
        SqlConnection c,
        SqlTransaction t
    )
    {
        await using var q = c.CreateCommand();

        q.Transaction = t;
        q.Parameters.AddWithValue("@customer", customerId);
        q.Parameters.AddWithValue("@amount", amount);
        q.CommandText = "update customer set lastvisit=getdate(),currentbalance=currentbalance+@amount where person_id=@customer";
        await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Returns null both when no sale has this id and when its company_id is NULL.
    /// </summary>
    private static async Task<int?> GetCompanyIdAsync(int id, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.Parameters.AddWithValue("@id", id);
        q.CommandText = "select company_id from sales where id=@id";
        var value = await q.ExecuteScalarAsync();

        return value is null or DBNull
            ? null
            : Convert.ToInt32(value);
    }

    /// <summary>
    /// Returns one entry per stored row without grouping, so two rows for the same copayer are
    /// reversed separately.
    /// </summary>
    private static async Task<List<CopayerCharge>> LoadCopayerChargesAsync(int saleId, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();

        q.Transaction = t;
        q.Parameters.AddWithValue("@sale", saleId);
        q.CommandText = "select copayerid,amount from copayer_transactions where salesid=@sale";
        var result = new List<CopayerCharge>();
        await using var r = await q.ExecuteReaderAsync();

        while (await r.ReadAsync())
        {
            result.Add(new CopayerCharge(r.GetInt32(0), r.GetDecimal(1)));
        }

        return result;
    }

    private static async Task DeleteCopayerChargesAsync(int saleId, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();

        q.Transaction = t;
        q.Parameters.AddWithValue("@id", saleId);
        q.CommandText = "delete from copayer_transactions where salesid=@id";
        await q.ExecuteNonQueryAsync();
    }

    private static async Task ReplaceLinesAsync(SaleDto x, SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();

        q.Transaction = t;
        q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText = "delete from salesline where txid=@id";
        await q.ExecuteNonQueryAsync();

        foreach (var item in x.CartItems)
        {
            q.Parameters.Clear();
            AddLine(q, x.ID, item);
            await q.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Appends to x.CartItems without clearing it, so loading the same DTO twice doubles its lines.
    /// </summary>
    private static async Task LoadLinesAsync(
        SaleDto x,
        SqlConnection c,
        SqlTransaction? t = null
    )
    {
        await using var q = c.CreateCommand();

        q.Transaction = t;
        q.Parameters.AddWithValue("@id", x.ID);
        q.CommandText =
            """
            select itmid,qty,unitcost,unitprice,discounttype,discountvalue,
            serviceid,vatrate,vatamount,base_unit_price,customer_unit_amount,
            copayer_unit_amount,applied_coverage_percent,applied_copayer_id
            from salesline where txid=@id
            """;
        await using var r = await q.ExecuteReaderAsync();

        while (await r.ReadAsync())
        {
            // NULL fallbacks keep old rows consistent: a line with unitprice 12 and NULL base and
            // customer amounts loads as 12, 12 and a copayer amount of 0, which passes Validate's
            // reconciliation.
            x.CartItems.Add(new CartItemDTO
            {
                Item = MapSaleable(r),
                Quantity = r.GetDecimal(r.GetOrdinal("qty")),
                UnitCost = r.GetDecimal(r.GetOrdinal("unitcost")),
                UnitPrice = r.GetDecimal(r.GetOrdinal("unitprice")),
                BaseUnitPrice = r["base_unit_price"] is DBNull
                    ? r.GetDecimal(r.GetOrdinal("unitprice"))
                    : r.GetDecimal(r.GetOrdinal("base_unit_price")),
                CustomerUnitAmount = r["customer_unit_amount"] is DBNull
                    ? r.GetDecimal(r.GetOrdinal("unitprice"))
                    : r.GetDecimal(r.GetOrdinal("customer_unit_amount")),
                CopayerUnitAmount = r["copayer_unit_amount"] is DBNull
                    ? 0
                    : r.GetDecimal(r.GetOrdinal("copayer_unit_amount")),
                AppliedCoveragePercentage = r["applied_coverage_percent"] is DBNull
                    ? 0
                    : r.GetDecimal(r.GetOrdinal("applied_coverage_percent")),
                AppliedCopayerId = r["applied_copayer_id"] is DBNull
                    ? null : r.GetInt32(r.GetOrdinal("applied_copayer_id")),
                DiscountType = r.GetInt32(r.GetOrdinal("discounttype")),
                DiscountAmount = r.GetDecimal(r.GetOrdinal("discountvalue")),
                VatRate = r["vatrate"] is DBNull ? 0 : r.GetDecimal(r.GetOrdinal("vatrate")),
                VatAmount = r["vatamount"] is DBNull ? 0 : r.GetDecimal(r.GetOrdinal("vatamount"))
            });
        }
    }

    /// <summary>
    /// Reads columns by name, so it depends on SelectHeader's aliases. Nullable money columns
    /// become 0 and a NULL note stays null. The total column holds the VAT-inclusive amount, and
    /// TotalAmount is derived net of VAT: total 118 with vattotal 18 gives 100.
    /// </summary>
    private static SaleDto Map(SqlDataReader r)
    {
        var x = new SaleDto(
            r.GetInt32(r.GetOrdinal("custid")),
            r.GetString(r.GetOrdinal("custname")),
            r.GetInt32(r.GetOrdinal("userass")),
            r.GetInt32(r.GetOrdinal("locationid")),
            r.GetInt32(r.GetOrdinal("sessionID"))
        )
        {
            ID = r.GetInt32(r.GetOrdinal("id")),
            Created = r.GetDateTime(r.GetOrdinal("created")),
            TransactionDate = r.GetDateTime(r.GetOrdinal("transactiondate")),
            DueDate = r.GetDateTime(r.GetOrdinal("duedate")),
            Note = r["note"] is DBNull ? null : r.GetString(r.GetOrdinal("note")),
            AmountPaid = r["amountpaid"] is DBNull ? 0 : r.GetDecimal(r.GetOrdinal("amountpaid")),
            OtherCharges = r["othercharges"] is DBNull ? 0 : r.GetDecimal(r.GetOrdinal("othercharges")),
            Discount = r["discount"] is DBNull ? 0 : r.GetDecimal(r.GetOrdinal("discount")),
            Status = r.GetInt32(r.GetOrdinal("invoicestatus")),
            AssociatedUserName = r.GetString(r.GetOrdinal("created_by")),
            VatInclusiveTotal = r.GetDecimal(r.GetOrdinal("total")),
            VatAmount = r["vattotal"] is DBNull ? 0 : r.GetDecimal(r.GetOrdinal("vattotal"))
        };
        x.TotalAmount = x.VatInclusiveTotal - x.VatAmount;
        return x;
    }

    /// <summary>
    /// A non-null serviceid marks a service line, whose ID then comes from serviceid; otherwise the
    /// ID comes from itmid. Type holds the full type name that IsService compares against.
    /// </summary>
    private static SaleableDTO MapSaleable(SqlDataReader r) => r["serviceid"] is DBNull
        ? new SaleableDTO
        {
            ID = r.GetInt32(r.GetOrdinal("itmid")),
            Type = typeof(InventoryDTO).ToString()
        }
        : new SaleableDTO
        {
            ID = r.GetInt32(r.GetOrdinal("serviceid")),
            Type = typeof(ServiceDTO).ToString()
        };

    private static void AddHeader(SqlCommand q, SaleDto x, int? companyId = null)
    {
        if (companyId is not null)
            q.Parameters.AddWithValue("@company", companyId.Value);

        q.Parameters.AddWithValue("@customer", x.CustomerId);
        q.Parameters.AddWithValue("@date", x.TransactionDate);
        q.Parameters.AddWithValue("@due", x.DueDate);
        q.Parameters.AddWithValue("@total", x.VatInclusiveTotal);
        q.Parameters.AddWithValue("@other", x.OtherCharges);
        q.Parameters.AddWithValue("@discount", x.Discount);
        q.Parameters.AddWithValue("@note", x.Note ?? (object)DBNull.Value);
        q.Parameters.AddWithValue("@paid", x.AmountPaid);
        q.Parameters.AddWithValue("@session", x.SessionId);
        q.Parameters.AddWithValue("@status", x.Status);
        q.Parameters.AddWithValue("@user", x.AssociatedUser);
        q.Parameters.AddWithValue("@location", x.LocationId);
        q.Parameters.AddWithValue("@vat", x.VatAmount);
    }

    /// <summary>
    /// Without a copayer, a base price of 0 falls back to UnitPrice and the customer amount is
    /// UnitPrice; with a copayer, both are stored as given. Example: no copayer, UnitPrice 10 and
    /// BaseUnitPrice 0 store 10 and 10. Service lines go to serviceid without the VAT columns, and
    /// other items go to itmid with them.
    /// </summary>
    private static void AddLine(SqlCommand q, int saleId, CartItemDTO l)
    {
        q.Parameters.AddWithValue("@id", saleId);
        q.Parameters.AddWithValue("@item", l.Item.ID);
        q.Parameters.AddWithValue("@qty", l.Quantity);
        q.Parameters.AddWithValue("@cost", l.UnitCost);
        q.Parameters.AddWithValue("@price", l.UnitPrice);
        var basePrice = l.BaseUnitPrice == 0 && !l.AppliedCopayerId.HasValue ? l.UnitPrice : l.BaseUnitPrice;
        var customerAmount = l.AppliedCopayerId.HasValue ? l.CustomerUnitAmount : l.UnitPrice;
        q.Parameters.AddWithValue("@base_price", basePrice);
        q.Parameters.AddWithValue("@customer_amount", customerAmount);
        q.Parameters.AddWithValue("@copayer_amount", l.CopayerUnitAmount);
        q.Parameters.AddWithValue("@coverage_percent", l.AppliedCoveragePercentage);
        q.Parameters.AddWithValue("@copayer_id", (object?)l.AppliedCopayerId ?? DBNull.Value);
        q.Parameters.AddWithValue("@dt", l.DiscountType);
        q.Parameters.AddWithValue("@dv", l.DiscountAmount);
        q.Parameters.AddWithValue("@vr", l.VatRate);
        q.Parameters.AddWithValue("@va", l.VatAmount);
        q.CommandText = IsService(l.Item)
            ? """
              insert into salesline(txid,serviceid,qty,unitcost,unitprice,discounttype,
              discountvalue,base_unit_price,customer_unit_amount,copayer_unit_amount,
              applied_coverage_percent,applied_copayer_id)
              values(@id,@item,@qty,@cost,@price,@dt,@dv,@base_price,@customer_amount,
              @copayer_amount,@coverage_percent,@copayer_id)
              """
            : """
              insert into salesline(txid,itmid,qty,unitcost,unitprice,discounttype,
              discountvalue,vatrate,vatamount,base_unit_price,customer_unit_amount,
              copayer_unit_amount,applied_coverage_percent,applied_copayer_id)
              values(@id,@item,@qty,@cost,@price,@dt,@dv,@vr,@va,@base_price,@customer_amount,
              @copayer_amount,@coverage_percent,@copayer_id)
              """;
    }

    /// <summary>
    /// One copayer's amount for a sale, either summed from cart lines or read from a stored row.
    /// </summary>
    private sealed record CopayerCharge(int CopayerId, decimal Amount);
    /// <summary>
    /// True for a ServiceDTO instance, or for a plain SaleableDTO whose Type string names
    /// ServiceDTO, as MapSaleable builds.
    /// </summary>
    private static bool IsService(SaleableDTO item) => item is ServiceDTO || item.Type == typeof(ServiceDTO).ToString();

    /// <summary>
    /// Throws ArgumentException at the first rule a sale breaks; nothing is written before these
    /// checks run.
    /// </summary>
    private static void Validate(SaleDto x)
    {
        ArgumentNullException.ThrowIfNull(x);

        if (x.CustomerId == 0) throw new ArgumentException("A Valid Customer is Required", nameof(x));

        if (x.CartItems.Count == 0) throw new ArgumentException("There is no Item to Submit", nameof(x));

        // TotalAmount excludes VAT (see Map), so the amount paid is capped at the total plus VAT.
        if (x.AmountPaid > x.TotalAmount + x.VatAmount) throw new ArgumentException("Amount paid is more than invoice total!", nameof(x));

        if (x.CartItems.Any(l => l.Quantity <= 0)) throw new ArgumentException("Sale quantities must be greater than zero.", nameof(x));

        foreach (var item in x.CartItems)
        {
            // Same fallback as AddLine, so each check matches what would be stored.
            var basePrice = item.BaseUnitPrice != 0 || item.AppliedCopayerId is not null
                ? item.BaseUnitPrice
                : item.UnitPrice;
            var customerAmount = item.AppliedCopayerId is null ? item.UnitPrice : item.CustomerUnitAmount;
            // The base must equal the customer amount plus the copayer amount to within 0.0001,
            // with every part non-negative and coverage from 0 to 100. Example: base 100, customer
            // 20 and copayer 80 passes, while a copayer amount of 70 leaves 10 over and throws.
            var invalidAllocation = basePrice < 0 || customerAmount < 0 || item.CopayerUnitAmount < 0 ||
                item.AppliedCoveragePercentage is < 0 or > 100 ||
                Math.Abs(basePrice - customerAmount - item.CopayerUnitAmount) >= 0.0001m;

            if (invalidAllocation)
                throw new ArgumentException("Sale line allocation must be non-negative and reconcile to its base unit price.", nameof(x));
        }
    }
}
