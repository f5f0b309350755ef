/*
 * Builds paged ledgers for one customer or one supplier. Each party query gathers an
 * opening-balance row and that party's transactions into AllTransactions with amounts already
 * signed, and the shared tail numbers the rows, adds a running balance, filters by transaction
 * date and pages newest first. The public methods only pick the SQL; ReadAsync checks the
 * arguments, binds parameters and maps each row.
 */
using ZaldeTro.Dranerel.dto;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

public sealed class HistorySqlStore
{
    /// <summary>
    /// Appended to each party query, its leading ")" closes the AllTransactions CTE. sno and
    /// running_balance are computed over all of the party's rows before the date filter, so the
    /// first balance shown already includes the opening balance and every earlier transaction. Ties
    /// on created fall back to id and then the transaction name, so rows from different tables
    /// sharing an id still get a fixed order. Example: opening 100, sale 40, receipt of 30 give
    /// balances 100, 140 and 110, even when only the receipt lies in the range.
    /// </summary>
    private const string TailSql = """

        ), Ordered as (
         select row_number() over(order by created,id,[transaction]) sno,*,sum(amount) over(order by created,id,[transaction] rows between unbounded preceding and current row) running_balance from AllTransactions
        ), Filtered as (
         select * from Ordered where transaction_date between @fromDate and @toDate
        )
        select * from Filtered order by sno desc offset @offset rows fetch next @pageSize rows only;
        """;

    /// <summary>
    /// Sales and refunds add to the balance, while returns in and receipts subtract. The party is
    /// matched on customer.person_id, and each transaction must also carry that customer's
    /// company_id; refunds are payment rows with a non-null custid. The opening row is dated by the
    /// person's created value and reports the person id as its session id.
    /// </summary>
    private const string CustomerSql = """
    with Party as (select c.person_id company_party_id,c.company_id from customer c where c.person_id=@partyid),
    AllTransactions as (
     select p.id,p.created,p.created transaction_date,'Opening Balance' [transaction],'Head Office' location_name,concat(u.firstname,' ',u.othernames) staff,p.id sessionid,concat(p.firstname,' ',p.othernames) party,isnull(c.openingbalance,0) amount
     from customer c inner join person p on c.person_id=p.id inner join person u on p.userass=u.id inner join Party x on x.company_party_id=c.person_id
     union all select s.id,s.created,s.transactiondate,'Sale',l.loc_name,concat(u.firstname,' ',u.othernames),s.sessionID,concat(p.firstname,' ',p.othernames),s.total from sales s inner join person u on s.userass=u.id inner join person p on s.custid=p.id inner join business_location l on s.locationid=l.id inner join Party x on s.custid=x.company_party_id and s.company_id=x.company_id
     union all select r.id,r.created,r.transactiondate,'Returns In',l.loc_name,concat(u.firstname,' ',u.othernames),r.sessionID,concat(p.firstname,' ',p.othernames),-r.total from returnsin r inner join person u on r.userass=u.id inner join person p on r.custid=p.id inner join business_location l on r.locationid=l.id inner join Party x on r.custid=x.company_party_id and r.company_id=x.company_id
     union all select r.id,r.created,r.transactiondate,'Receipt',l.loc_name,concat(u.firstname,' ',u.othernames),r.sessionID,concat(p.firstname,' ',p.othernames),-r.amount from receipt r inner join person u on r.userass=u.id inner join person p on r.custid=p.id inner join business_location l on r.locationid=l.id inner join Party x on r.custid=x.company_party_id and r.company_id=x.company_id
     union all select y.id,y.created,y.transactiondate,'Refund',l.loc_name,concat(u.firstname,' ',u.othernames),y.sessionID,concat(p.firstname,' ',p.othernames),y.amount from payment y inner join person u on y.userass=u.id inner join person p on y.custid=p.id inner join business_location l on y.locationid=l.id inner join Party x on y.custid=x.company_party_id and y.company_id=x.company_id where y.custid is not null
    """ + TailSql;

    /// <summary>
    /// Purchases add, while returns out and payments subtract; payments are payment rows with a
    /// non-null suppid. The opening row is joined on supplier id alone and reports that id as its
    /// session id.
    /// </summary>
    private const string SupplierSql = """
with Party as (select id,company_id from supplier where id=@partyid),
AllTransactions as (
 select s.id,s.created,s.created transaction_date,'Opening Balance' [transaction],'Head Office' location_name,concat(u.firstname,' ',u.othernames) staff,s.id sessionid,concat(s.suppname,' ',s.othernames) party,isnull(s.openingbalance,0) amount from supplier s inner join person u on s.userass=u.id inner join Party x on s.id=x.id
 union all select p.id,p.created,p.transactiondate,'Purchase',l.loc_name,concat(u.firstname,' ',u.othernames),p.sessionID,concat(s.suppname,' ',s.othernames),p.total from purchase p inner join person u on p.userass=u.id inner join supplier s on p.suppid=s.id inner join business_location l on p.locationid=l.id inner join Party x on p.suppid=x.id and p.company_id=x.company_id
 union all select r.id,r.created,r.transactiondate,'Returns Out',l.loc_name,concat(u.firstname,' ',u.othernames),r.sessionID,concat(s.suppname,' ',s.othernames),-r.total from returnsout r inner join person u on r.userass=u.id inner join supplier s on r.suppid=s.id inner join business_location l on r.locationid=l.id inner join Party x on r.suppid=x.id and r.company_id=x.company_id
 union all select y.id,y.created,y.transactiondate,'Payment',l.loc_name,concat(u.firstname,' ',u.othernames),y.sessionID,concat(s.suppname,' ',s.othernames),-y.amount from payment y inner join person u on y.userass=u.id inner join supplier s on y.suppid=s.id inner join business_location l on y.locationid=l.id inner join Party x on y.suppid=x.id and y.company_id=x.company_id where y.suppid is not null
""" + TailSql;

    public Task<IReadOnlyList<TransactionHistoryItem>> GetCustomerHistoryAsync(int customerId,int pageNumber,int pageSize,DateTime fromDate,DateTime toDate,SqlConnection connection) =>
        ReadAsync(CustomerSql,"@partyid",customerId,pageNumber,pageSize,fromDate,toDate,connection);

    public Task<IReadOnlyList<TransactionHistoryItem>> GetSupplierHistoryAsync(int supplierId,int pageNumber,int pageSize,DateTime fromDate,DateTime toDate,SqlConnection connection) =>
        ReadAsync(SupplierSql,"@partyid",supplierId,pageNumber,pageSize,fromDate,toDate,connection);

    /// <summary>
    /// Rejects page numbers or sizes below 1 and a range that ends before it starts. Equal dates
    /// are allowed, and both ends count because the filter uses between.
    /// </summary>
    private static async Task<IReadOnlyList<TransactionHistoryItem>> ReadAsync(string sql,string partyParameter,int partyId,int pageNumber,int pageSize,DateTime fromDate,DateTime toDate,SqlConnection connection)
    {
        if(pageNumber<1)throw new ArgumentOutOfRangeException(nameof(pageNumber));
        if(pageSize<1)throw new ArgumentOutOfRangeException(nameof(pageSize));
        if(toDate<fromDate)throw new ArgumentException("The end date must not precede the start date.",nameof(toDate));
        await using var command=connection.CreateCommand();
        command.Parameters.AddWithValue(partyParameter,partyId);command.Parameters.AddWithValue("@fromDate",fromDate);command.Parameters.AddWithValue("@toDate",toDate);
        // Page 3 with size 20 skips 40 rows, so it holds the 41st to 60th newest rows inside the
        // date range.
        command.Parameters.AddWithValue("@offset",(pageNumber-1)*pageSize);command.Parameters.AddWithValue("@pageSize",pageSize);
        command.CommandText=sql;
        await using var reader=await command.ExecuteReaderAsync();var items=new List<TransactionHistoryItem>();
        while(await reader.ReadAsync())items.Add(new TransactionHistoryItem{AssociatedUserName=reader.GetString(reader.GetOrdinal("staff")),TotalAmount=reader.GetDecimal(reader.GetOrdinal("amount")),Created=reader.GetDateTime(reader.GetOrdinal("created")),ID=reader.GetInt32(reader.GetOrdinal("id")),LocationName=reader.GetString(reader.GetOrdinal("location_name")),RunningBalance=reader.GetDecimal(reader.GetOrdinal("running_balance")),SessionId=reader.GetInt32(reader.GetOrdinal("sessionid")),SNo=checked((int)reader.GetInt64(reader.GetOrdinal("sno"))),TransactionDate=reader.GetDateTime(reader.GetOrdinal("transaction_date")),TypeName=reader.GetString(reader.GetOrdinal("transaction")),Party=reader.GetString(reader.GetOrdinal("party"))});
        return items;
    }
}
