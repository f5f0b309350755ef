/*
 * Reads the distinct, non-blank text values stored for one company in two tables, for use as
 * lookup lists. Each public method builds a parameterized query on the caller's connection and
 * passes it to ReadStringsAsync, which collects the named column into a list. The connection has
 * to be open already, because nothing here opens or closes it.
 */
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Inventory
{
    public sealed class InventoryLookupSqlStore
    {
        /// <summary>
        /// Whitespace-only group names are dropped by the trim comparison, so the result holds real
        /// names only, sorted by the database; a company with no products gives an empty list.
        /// </summary>
        public async Task<IReadOnlyList<string>> GetItemGroupsAsync(int companyId, SqlConnection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);

            await using SqlCommand command = connection.CreateCommand();
            command.Parameters.AddWithValue("@company_id", companyId);
            command.CommandText = @"
            select distinct groupname
            from product
            where company_id = @company_id
              and groupname is not null
              and ltrim(rtrim(groupname)) <> ''
            order by groupname";
            return await ReadStringsAsync(command, "groupname");
        }

        public async Task<IReadOnlyList<string>> GetShelfLocationsAsync(int companyId, SqlConnection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);

            await using SqlCommand command = connection.CreateCommand();
            command.Parameters.AddWithValue("@company_id", companyId);
            command.CommandText = @"
            select distinct shelfname
            from activeinventory
            where company_id = @company_id
              and shelfname is not null
              and ltrim(rtrim(shelfname)) <> ''
            order by shelfname";
            return await ReadStringsAsync(command, "shelfname");
        }

        /// <summary>
        /// The column ordinal is looked up once before the loop, and rows are added in the order
        /// the query returns them. The caller keeps ownership of the command and disposes it.
        /// </summary>
        private static async Task<IReadOnlyList<string>> ReadStringsAsync(SqlCommand command, string columnName)
        {
            await using SqlDataReader reader = await command.ExecuteReaderAsync();
            var values = new List<string>();
            int ordinal = reader.GetOrdinal(columnName);
            while (await reader.ReadAsync())
            {
                values.Add(reader.GetString(ordinal));
            }
            return values;
        }
    }
}
