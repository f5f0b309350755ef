/*
 * Loads one session's sales with invoice status 2 and no receipt row, newest first, as full sale
 * records. Matching ids are read first, then each sale is fetched through SaleSqlStore on the same
 * caller-owned connection.
 */
using System.Collections.Generic;

using ZaldeTro.Dranerel.dto.Transactions.Inventory;

using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory
{
    public sealed class SellingSessionSqlStore
    {
        private readonly SaleSqlStore _saleStore = new();
        public async System.Threading.Tasks.Task<IReadOnlyList<SaleDto>> GetClientWalletSalesAsync(int sessionId
            , SqlConnection connection)
        {
            SqlCommand command = connection.CreateCommand();
            try
            {
                command.Parameters.AddWithValue("@sessionid", sessionId);


                // The left join with b.id null keeps only sales that have no matching receipt.
                command.CommandText = "select a.id\nfrom sales a left join receipt b on a.id=b.salesid\nwhere b.id is null and a.invoicestatus=2 and a.sessionid=@sessionid\norder by a.created desc";
                var saleIds = new List<int>();

                // The reader is closed before the per-id fetches, because SqlClient allows only
                // one open reader per connection unless MARS is enabled.
                await using (var reader = await command.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        saleIds.Add(reader.GetInt32(0));
                    }
                }
                var sales = new List<SaleDto>();
                foreach (int s in saleIds)
                {
                    var r = await _saleStore.RetrieveAsync(s, connection);
                    // Null results are skipped, so the list can be shorter than saleIds but keeps
                    // the newest-first order.
                    if (r is not null) sales.Add(r);
                }
                return sales;

            }
            finally
            {
                // Runs even when the query or a fetch throws; the connection is left open for the
                // caller.
                await command.DisposeAsync();
            }
        }
    }
}
