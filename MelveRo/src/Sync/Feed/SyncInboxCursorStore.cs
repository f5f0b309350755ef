/*
 * Reads and writes the per-source-system feed cursor kept in dbo.sync_inbox_cursor. The cursor is
 * stored as text and parsed back to a long on load, with 0 standing for no usable value. Saving
 * either opens its own connection or, through the static overload, uses a caller's connection and
 * transaction so the cursor commits together with that work.
 */
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using Microsoft.Data.SqlClient;

namespace MelveRo.Sync.Feed
{
    /// <summary>
    /// Persists the highest successfully-processed cloud feed cursor per source system.
    /// </summary>
    internal sealed class SyncInboxCursorStore
    {
        private readonly ISqlConnectionFactory _factory;

        public SyncInboxCursorStore(ISqlConnectionFactory factory)
        {
            _factory = factory;
        }

        public async Task<long> LoadAsync(string sourceSystem, CancellationToken ct)
        {
            await using var con = _factory.Create();
            await con.OpenAsync(ct);

            await using var cmd = con.CreateCommand();
            cmd.Parameters.AddWithValue("@sourceSystem", sourceSystem);
            cmd.CommandText = @"
SELECT last_cursor
FROM dbo.sync_inbox_cursor
WHERE source_system = @sourceSystem";

            var result = await cmd.ExecuteScalarAsync(ct);
            // No row, a NULL column or text that is not a valid long all load as 0.
            if (result is null || result is DBNull)
                return 0L;
            return long.TryParse(result.ToString(), out var cursor) ? cursor : 0L;
        }

        public async Task SaveAsync(string sourceSystem, long cursor, CancellationToken ct)
        {
            await using var con = _factory.Create();
            await con.OpenAsync(ct);
            // Passes no transaction, so this write commits on its own.
            await SaveAsync(con, null, sourceSystem, cursor, ct);
        }

        /// <summary>
        /// Overwrites the stored value as given, with no check that it is higher; a transaction,
        /// when passed, must belong to this same connection.
        /// </summary>
        public static async Task SaveAsync(
            SqlConnection connection,
            SqlTransaction? transaction,
            string sourceSystem,
            long cursor,
            CancellationToken ct)
        {
            await using var cmd = connection.CreateCommand();
            cmd.Transaction = transaction;
            cmd.Parameters.AddWithValue("@sourceSystem", sourceSystem);
            cmd.Parameters.AddWithValue("@cursor", cursor.ToString());
            cmd.Parameters.AddWithValue("@now", DateTime.UtcNow);
            // HOLDLOCK keeps the key range locked through the MERGE so two concurrent first saves
            // for one source system cannot both take the insert branch; both timestamps get the
            // same UTC time.
            cmd.CommandText = @"
MERGE dbo.sync_inbox_cursor WITH (HOLDLOCK) AS target
USING (SELECT @sourceSystem AS source_system) AS src
    ON target.source_system = src.source_system
WHEN MATCHED THEN
    UPDATE SET last_cursor = @cursor, last_polled_utc = @now, updated_utc = @now
WHEN NOT MATCHED THEN
    INSERT (source_system, last_cursor, last_polled_utc, updated_utc)
    VALUES (@sourceSystem, @cursor, @now, @now);";
            await cmd.ExecuteNonQueryAsync(ct);
        }
    }
}
