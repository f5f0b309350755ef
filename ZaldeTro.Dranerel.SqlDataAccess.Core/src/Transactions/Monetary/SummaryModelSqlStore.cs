/*
 * Fills a caller-supplied SummaryModelDTO from one batched SQL command that returns six result
 * sets: one row of 18 scalar totals, then five label/value lists. PopulateAsync binds the company
 * and location filters, reads the scalar row by column position, then steps through the remaining
 * result sets with NextResultAsync in the exact order the batch emits them. Passing only a
 * location resolves its company from business_location. Passing a company without a location
 * totals every location. The model object is changed in place and returned.
 */
using System.Data.Common;
using ZaldeTro.Dranerel.dto.Base;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

/// <summary>
/// Collects aggregate, location-scoped and periodic dashboard values in one database round trip.
/// Nullable parameters let company-wide and single-outlet summaries share one implementation.
/// </summary>
public sealed class SummaryModelSqlStore
{
    private const string SummarySql = """

    declare @scope_company int=coalesce(@company_id,(select company_id from business_location where id=@location_id));
    select
     coalesce((select sum(amount) from receipt where company_id=@scope_company and (@location_id is null or locationid=@location_id) and cast(created as date)=cast(getdate() as date)),0),
     coalesce((select sum(total-amountpaid) from sales where company_id=@scope_company and (@location_id is null or locationid=@location_id) and invoicestatus=1),0),
     coalesce((select sum(total-amountpaid) from sales where company_id=@scope_company and (@location_id is null or locationid=@location_id) and invoicestatus=1 and cast(created as date)=cast(getdate() as date)),0),
     coalesce((select sum((sl.qty*sl.unitprice)-(sl.qty*sl.unitcost)) from sales s inner join salesline sl on s.id=sl.txid where exists (select 1 from receipt r where r.salesid=s.id and r.company_id=@scope_company and (@location_id is null or r.locationid=@location_id) and cast(r.created as date)=cast(getdate() as date))),0),
     coalesce((select sum(total) from purchase where company_id=@scope_company and (@location_id is null or locationid=@location_id) and datepart(year,created)=datepart(year,getdate())),0)-coalesce((select sum(amount) from payment where company_id=@scope_company and (@location_id is null or locationid=@location_id) and suppid is not null and datepart(year,created)=datepart(year,getdate())),0),
     coalesce((select sum(total) from sales where company_id=@scope_company and (@location_id is null or locationid=@location_id) and invoicestatus=0 and amountpaid=0 and cast(created as date)=cast(getdate() as date)),0),
     coalesce((select sum(amount) from receipt where company_id=@scope_company and (@location_id is null or locationid=@location_id) and created>=dateadd(day,-7,getdate())),0),
     coalesce((select sum(amount) from receipt where company_id=@scope_company and (@location_id is null or locationid=@location_id) and created>=dateadd(month,-1,getdate())),0),
     coalesce((select sum(amount) from receipt where company_id=@scope_company and (@location_id is null or locationid=@location_id) and created>=dateadd(year,-1,getdate())),0),
     (select count(distinct p.product_name) from product p inner join activeinventory i on p.id=i.product where i.company_id=@scope_company and (@location_id is null or i.business_location=@location_id)),
     coalesce((select sum(currentbalance) from cashacct where company_id=@scope_company),0),coalesce((select sum(currentbalance) from cashacct where company_id=@scope_company and accttype=0),0),coalesce((select sum(currentbalance) from cashacct where company_id=@scope_company and accttype=1),0),
     coalesce((select sum(quantity_on_hand*unit_cost) from activeinventory where company_id=@scope_company and (@location_id is null or business_location=@location_id)),0),coalesce((select sum(quantity_on_hand*unit_price) from activeinventory where company_id=@scope_company and (@location_id is null or business_location=@location_id)),0),
     coalesce((select sum(case when currentbalance<0 then currentbalance else 0 end) from customer where company_id=@scope_company),0),(select count(*) from customer where company_id=@scope_company and currentbalance>0),(select count(*) from customer where company_id=@scope_company);
    select l.loc_name,sum(r.amount) from receipt r inner join business_location l on r.locationid=l.id where r.company_id=@scope_company and (@location_id is null or r.locationid=@location_id) and cast(r.created as date)=cast(getdate() as date) group by l.loc_name;
    select cast(created as date),sum(amount) from receipt where company_id=@scope_company and (@location_id is null or locationid=@location_id) and created>=dateadd(day,-30,getdate()) group by cast(created as date) order by 1 desc;
    select datename(month,created),sum(amount) from receipt where company_id=@scope_company and (@location_id is null or locationid=@location_id) and created>=dateadd(month,datediff(month,0,getdate())-11,0) group by month(created),datename(month,created) order by month(created) desc;
    select top 10 p.product_name,sum((sl.qty*sl.unitprice-sl.discountvalue)-coalesce(s.discount,0)/c.line_count) from product p inner join activeinventory i on p.id=i.product inner join salesline sl on i.id=sl.itmid inner join sales s on sl.txid=s.id inner join (select txid,count(*) line_count from salesline group by txid) c on c.txid=s.id where i.company_id=@scope_company and (@location_id is null or s.locationid=@location_id) and exists (select 1 from receipt r where r.salesid=s.id) group by p.product_name order by 2 desc;
    select l.id,sum(i.quantity_on_hand*i.unit_cost) from activeinventory i inner join business_location l on i.business_location=l.id where i.company_id=@scope_company and (@location_id is null or i.business_location=@location_id) group by l.id order by l.id;
    """;

    /// <summary>
    /// At least one of companyId and locationId is required; when both are set, companyId decides
    /// the company and locationId still narrows the location-aware figures. Example: companyId null
    /// and locationId 7 report the company that owns location 7, restricted to location 7.
    /// </summary>
    public async Task<SummaryModelDTO> PopulateAsync(
        SummaryModelDTO model, int? companyId, int? locationId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(model);
        if (!companyId.HasValue && !locationId.HasValue)
        {
            throw new ArgumentException("A company or location scope is required.");
        }

        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@location_id", locationId ?? (object)DBNull.Value);
        command.CommandText = SummarySql;

        await using var reader = await command.ExecuteReaderAsync();
        // Scalar columns are read by ordinal, so they must stay in the same order as the first
        // select; the counts come back as int, hence GetInt32 for ordinals 9, 16 and 17.
        if (await reader.ReadAsync())
        {
            model.TodayCollections = reader.GetDecimal(0);
            model.TotalCredits = reader.GetDecimal(1);
            model.TodayCredits = reader.GetDecimal(2);
            model.TodayMargin = reader.GetDecimal(3);
            model.UnpaidPurchases = reader.GetDecimal(4);
            model.PendingSales = reader.GetDecimal(5);
            model.ThisWeekSales = reader.GetDecimal(6);
            model.ThisMonthSales = reader.GetDecimal(7);
            model.ThisYearSales = reader.GetDecimal(8);
            model.ItemsCount = reader.GetInt32(9);
            model.TotalCash = reader.GetDecimal(10);
            model.CashAtHand = reader.GetDecimal(11);
            model.CashAtBank = reader.GetDecimal(12);
            model.StockValueAtCost = reader.GetDecimal(13);
            model.StockValueAtSale = reader.GetDecimal(14);
            model.CustomerDeposits = reader.GetDecimal(15);
            model.CreditorCount = reader.GetInt32(16);
            model.CustomerCount = reader.GetInt32(17);
        }

        // Each list is cleared before it is refilled so a reused model keeps no rows from an
        // earlier call; NextResultAsync must be called once per list, in the batch's order, or
        // values land in the wrong collection.
        model.TodaySalesByLocation.Clear();
        await reader.NextResultAsync();
        while (await reader.ReadAsync())
        {
            model.TodaySalesByLocation.Add(new SummaryItemDto(reader.GetString(0), reader.GetDecimal(1)));
        }

        model.ThisMonthSalesByDate.Clear();
        await reader.NextResultAsync();
        while (await reader.ReadAsync())
        {
            // Days from the last 30 arrive newest first; the "/" in the format is replaced by the
            // current culture's date separator, so 5 March shows as 05/03 under a culture that
            // uses slashes.
            model.ThisMonthSalesByDate.Add(
                new SummaryItemDto(reader.GetDateTime(0).ToString("dd/MM"), reader.GetDecimal(1)));
        }

        // Months cover the current one and the 11 before it, counted from the first day of the
        // earliest month, and are ordered by month number descending, so in March the list runs
        // December down to April, then March, February, January.
        model.ThisYearSalesByMonth.Clear();
        await reader.NextResultAsync();
        while (await reader.ReadAsync())
        {
            model.ThisYearSalesByMonth.Add(new SummaryItemDto(reader.GetString(0), reader.GetDecimal(1)));
        }

        // Products are ranked by net sales on sales with at least one receipt: each line's
        // quantity times price less its own discount, less an even share of the sale-level
        // discount, e.g. a 30 discount on a three-line sale takes 10 from each line. Only the top
        // 10 come back.
        model.TopPerformingProductByAmount.Clear();
        await reader.NextResultAsync();
        while (await reader.ReadAsync())
        {
            model.TopPerformingProductByAmount.Add(new SummaryItemDto(reader.GetString(0), reader.GetDecimal(1)));
        }

        model.StockValueByLocation.Clear();
        await reader.NextResultAsync();
        while (await reader.ReadAsync())
        {
            // Keyed by location id rather than name, each row holds stock value at cost for one
            // location, ordered by id.
            model.StockValueByLocation.Add(new IntBasedSummaryItemDto(reader.GetInt32(0), reader.GetDecimal(1)));
        }

        return model;
    }
}
