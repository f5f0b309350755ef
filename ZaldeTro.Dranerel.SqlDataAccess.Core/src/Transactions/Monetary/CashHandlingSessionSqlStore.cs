/*
 * Reads transaction activity as one common row shape, for a cashier session, for a company's
 * pending cashier queue, or for a company over a time window. Each query's CTE stacks per-table
 * selects with union all into the same ten columns. The two paged reads go through ReadAsync,
 * which checks the page arguments and turns them into offset and fetch values. All three reads end
 * in ReadRowsAsync, which maps those columns by position into MinimalBusinessTransactionDto
 * objects. The caller supplies and owns the open SqlConnection.
 */
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

public sealed class CashHandlingSessionSqlStore
{
    private const string PageSql = """

        order by Created desc
        offset @offset rows fetch next @pagesize rows only;
""";

    /// <summary>
    /// Lists every document and money movement recorded against one session: sales, purchases,
    /// returns in, receipts, customer, supplier and expense payments, and cash transfers. Document
    /// rows carry is_monetary 0, account_type -1 and account_name 'N/A'. Money rows carry status 1
    /// and balance 0. Each transfer row is selected twice. One copy has a negative amount, the
    /// source account as its account and the destination as its party. The other has a positive
    /// amount with the roles swapped. A transfer of 100 therefore yields a -100 row and a +100 row.
    /// </summary>
    private const string SessionTransactionsSql = """

with AllTx as (
 select a.id Id,a.created Created,concat(d.firstname,' ',d.othernames) Party,'Sale' TransactionType,total Amount,invoicestatus [status],0 is_monetary,-1 account_type,'N/A' account_name,total-amountpaid balance from sales a left join person d on a.custid=d.id where a.sessionid=@sessionid
 union all select a.id,a.created,concat(s.suppname,' ',coalesce(s.othernames,'')),'Purchase',total,invoicestatus,0,-1,'N/A',total-amountpaid from purchase a left join supplier s on a.suppid=s.id where a.sessionid=@sessionid
 union all select a.id,a.created,concat(p.firstname,' ',p.othernames),'Returns In',total,refundstatus,0,-1,'N/A',0 from returnsin a left join person p on a.custid=p.id where a.sessionid=@sessionid
 union all select p.id,p.created,concat(c.firstname,' ',c.othernames),'Receipt',amount,1,1,d.accttype,d.acctname,0 from receipt p inner join person c on p.custid=c.id inner join cashacct d on p.acctid=d.id where p.sessionid=@sessionid
 union all select p.id,p.created,concat(c.firstname,' ',c.othernames),'Customer Payment',amount,1,1,d.accttype,d.acctname,0 from payment p inner join person c on p.custid=c.id inner join cashacct d on p.acctid=d.id where p.custid is not null and p.sessionid=@sessionid
 union all select p.id,p.created,s.suppname,'Supplier Payment',amount,1,1,d.accttype,d.acctname,0 from payment p inner join supplier s on p.suppid=s.id inner join cashacct d on p.acctid=d.id where p.suppid is not null and p.sessionid=@sessionid
 union all select p.id,p.created,s.expname,'Expense Payment',amount,1,1,d.accttype,d.acctname,0 from payment p inner join expenseitems s on p.expenseid=s.id inner join cashacct d on p.acctid=d.id where p.expenseid is not null and p.sessionid=@sessionid
 union all select p.id,p.created,c.acctname,'Cash Transfer',-amount,1,1,d.accttype,d.acctname,0 from interaccounttransfer p inner join cashacct c on p.toaccount=c.id inner join cashacct d on p.fromaccount=d.id where p.sessionid=@sessionid
 union all select p.id,p.created,c.acctname,'Cash Transfer',amount,1,1,d.accttype,d.acctname,0 from interaccounttransfer p inner join cashacct c on p.fromaccount=c.id inner join cashacct d on p.toaccount=d.id where p.sessionid=@sessionid
) select Id,Created,Party,TransactionType,Amount,[status],is_monetary,account_type,account_name,balance from AllTx
        order by Created desc
        offset @offset rows fetch next @pagesize rows only;
""";

    /// <summary>
    /// Holds only document rows for one company: sales and purchases whose invoicestatus is 0, and
    /// returns in whose refundstatus is 1. No payment, receipt or transfer rows appear, so
    /// is_monetary is always 0 here.
    /// </summary>
    private const string CashierQueueSql = """

with AllTx as (
 select a.id Id,a.created Created,concat(d.firstname,' ',d.othernames) Party,'Sale' TransactionType,total Amount,invoicestatus [status],0 is_monetary,-1 account_type,'N/A' account_name,total-amountpaid balance from sales a left join person d on a.custid=d.id where a.invoicestatus=0 and a.company_id=@company_id
 union all select a.id,a.created,concat(s.suppname,' ',coalesce(s.othernames,'')),'Purchase',total,invoicestatus,0,-1,'N/A',total-amountpaid from purchase a left join supplier s on a.suppid=s.id where a.invoicestatus=0 and a.company_id=@company_id
 union all select a.id,a.created,concat(p.firstname,' ',p.othernames),'Returns In',total,refundstatus,0,-1,'N/A',0 from returnsin a left join person p on a.custid=p.id where a.refundstatus=1 and a.company_id=@company_id
) select Id,Created,Party,TransactionType,Amount,[status],is_monetary,account_type,account_name,balance from AllTx
        order by Created desc
        offset @offset rows fetch next @pagesize rows only;
""";

    private const string ActivitySummarySql = """

with AllTx as (
 select a.id Id,a.created Created,concat(d.firstname,' ',d.othernames) Party,'Sale' TransactionType,total Amount,invoicestatus [status],0 is_monetary,-1 account_type,'N/A' account_name,total-amountpaid balance from sales a left join person d on a.custid=d.id where a.company_id=@company_id and a.created between @startTime and @endTime
 union all select a.id,a.created,concat(s.suppname,' ',coalesce(s.othernames,'')),'Purchase',total,invoicestatus,0,-1,'N/A',total-amountpaid from purchase a left join supplier s on a.suppid=s.id where a.company_id=@company_id and a.created between @startTime and @endTime
 union all select a.id,a.created,concat(p.firstname,' ',p.othernames),'Returns In',total,refundstatus,0,-1,'N/A',0 from returnsin a left join person p on a.custid=p.id where a.company_id=@company_id and a.created between @startTime and @endTime
 union all select p.id,p.created,concat(c.firstname,' ',c.othernames),'Receipt',amount,1,1,d.accttype,d.acctname,0 from receipt p inner join person c on p.custid=c.id inner join cashacct d on p.acctid=d.id where p.company_id=@company_id and p.created between @startTime and @endTime
 union all select p.id,p.created,concat(c.firstname,' ',c.othernames),'Customer Payment',amount,1,1,d.accttype,d.acctname,0 from payment p inner join person c on p.custid=c.id inner join cashacct d on p.acctid=d.id where p.custid is not null and p.company_id=@company_id and p.created between @startTime and @endTime
 union all select p.id,p.created,s.suppname,'Supplier Payment',amount,1,1,d.accttype,d.acctname,0 from payment p inner join supplier s on p.suppid=s.id inner join cashacct d on p.acctid=d.id where p.suppid is not null and p.company_id=@company_id and p.created between @startTime and @endTime
 union all select p.id,p.created,s.expname,'Expense Payment',amount,1,1,d.accttype,d.acctname,0 from payment p inner join expenseitems s on p.expenseid=s.id inner join cashacct d on p.acctid=d.id where p.expenseid is not null and p.company_id=@company_id and p.created between @startTime and @endTime
 union all select p.id,p.created,c.acctname,'Cash Transfer',-amount,1,1,d.accttype,d.acctname,0 from interaccounttransfer p inner join cashacct c on p.toaccount=c.id inner join cashacct d on p.fromaccount=d.id where p.company_id=@company_id and p.created between @startTime and @endTime
 union all select p.id,p.created,c.acctname,'Cash Transfer',amount,1,1,d.accttype,d.acctname,0 from interaccounttransfer p inner join cashacct c on p.fromaccount=c.id inner join cashacct d on p.toaccount=d.id where p.company_id=@company_id and p.created between @startTime and @endTime
) select Id,Created,Party,TransactionType,Amount,[status],is_monetary,account_type,account_name,balance from AllTx order by Created desc;
""";

    /// <summary>
    /// Pages through one session's activity, newest first. Only the session id is bound as a scope
    /// parameter. Paging is validated and applied by ReadAsync.
    /// </summary>
    public Task<IReadOnlyList<MinimalBusinessTransactionDto>> GetSessionTransactionsAsync(
        int sessionId,
        int pageNumber,
        int pageSize,
        SqlConnection connection)
    {
        return ReadAsync(SessionTransactionsSql, command =>
        {
            command.Parameters.AddWithValue("@sessionid", sessionId);
        }, pageNumber, pageSize, connection);
    }

    /// <summary>
    /// Pages through the company's pending documents, newest first, using the company id as the
    /// only scope parameter.
    /// </summary>
    public Task<IReadOnlyList<MinimalBusinessTransactionDto>> GetCashierQueueAsync(
        int companyId,
        int pageNumber,
        int pageSize,
        SqlConnection connection)
    {
        return ReadAsync(CashierQueueSql, command =>
        {
            command.Parameters.AddWithValue("@company_id", companyId);
        }, pageNumber, pageSize, connection);
    }

    /// <summary>
    /// Unlike the two paged reads, this builds its own command with no paging parameters, because
    /// ActivitySummarySql has no offset clause. A wide time range therefore loads every matching
    /// row into memory.
    /// </summary>
    public async Task<IReadOnlyList<MinimalBusinessTransactionDto>> GetActivitySummaryAsync(
        int companyId,
        DateTime startTime,
        DateTime endTime,
        SqlConnection connection)
    {
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.Parameters.AddWithValue("@startTime", startTime);
        command.Parameters.AddWithValue("@endTime", endTime);
        command.CommandText = ActivitySummarySql;
        return await ReadRowsAsync(command);
    }

    private static async Task<IReadOnlyList<MinimalBusinessTransactionDto>> ReadAsync(
        string sql,
        Action<SqlCommand> addScope,
        int pageNumber,
        int pageSize,
        SqlConnection connection)
    {
        // Page numbers are 1-based. A zero or negative page or size is rejected before any command
        // is created.
        if (pageNumber < 1) throw new ArgumentOutOfRangeException(nameof(pageNumber));
        if (pageSize < 1) throw new ArgumentOutOfRangeException(nameof(pageSize));

        await using var command = connection.CreateCommand();
        addScope(command);
        // Page 3 with size 20 gives an offset of 40, so rows 41 to 60 of the ordered result are
        // fetched. A very large page number times the size can overflow int.
        command.Parameters.AddWithValue("@offset", (pageNumber - 1) * pageSize);
        command.Parameters.AddWithValue("@pagesize", pageSize);
        command.CommandText = sql;
        return await ReadRowsAsync(command);
    }

    /// <summary>
    /// Drains the reader into a list. An empty result gives an empty list, not null.
    /// </summary>
    private static async Task<IReadOnlyList<MinimalBusinessTransactionDto>> ReadRowsAsync(SqlCommand command)
    {
        await using var reader = await command.ExecuteReaderAsync();
        var transactions = new List<MinimalBusinessTransactionDto>();
        while (await reader.ReadAsync())
        {
            // Ordinals follow the shared select list: 0 Id, 1 Created, 2 Party, 3 TransactionType,
            // 4 Amount, 5 status, 6 is_monetary, 7 account_type, 8 account_name, 9 balance.
            // Reordering the SQL columns means changing these indexes too. The constructor
            // receives id, type, party, amount and created, in that order.
            transactions.Add(new MinimalBusinessTransactionDto(
                reader.GetInt32(0),
                reader.GetString(3),
                reader.GetString(2),
                reader.GetDecimal(4),
                reader.GetDateTime(1))
            {
                Status = reader.GetInt32(5),
                IsMonetary = reader.GetInt32(6) != 0,
                AccountType = reader.GetInt32(7),
                AccountName = reader.GetString(8),
                Balance = reader.GetDecimal(9)
            });
        }

        return transactions;
    }
}
