/*
 * Reads, writes and removes a single token string kept in row id 1 of dbo.sync_remote_token,
 * opening a fresh connection for each call. Save only ever touches that one id, so the table never
 * gains a second token row through this code.
 */
using ZaldeTro.Dranerel.SqlDataAccess.Core;

namespace MelveRo.Sync;

/// <summary>
/// Keeps the remote sync JWT in the local database: the single row of <c>dbo.sync_remote_token</c>
/// (Data/Migrations/0050_remote_tokens.sql).
/// </summary>
internal sealed class SqlRemoteTokenStore : IRemoteTokenStore
{
    private readonly ISqlConnectionFactory _connectionFactory;

    public SqlRemoteTokenStore(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    public async Task<string?> LoadAsync(CancellationToken ct)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync(ct);
        await using var command = connection.CreateCommand();
        command.CommandText = "SELECT token FROM dbo.sync_remote_token WHERE id = 1";
        var value = await command.ExecuteScalarAsync(ct);
        // A missing row yields no value and a NULL column comes back as DBNull; neither is a
        // string, so both return null.
        return value is string token ? token : null;
    }

    public async Task SaveAsync(string token, CancellationToken ct)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync(ct);
        await using var command = connection.CreateCommand();
        // The parameter is added once and is reused by the insert below, which runs on the same
        // command.
        command.Parameters.AddWithValue("@token", token);
        command.CommandText = "UPDATE dbo.sync_remote_token SET token = @token, updated_utc = SYSUTCDATETIME() WHERE id = 1";
        // Update first and insert only when no row was touched: the first save creates row 1, and
        // every later save overwrites it and refreshes updated_utc.
        if (await command.ExecuteNonQueryAsync(ct) == 0)
        {
            command.CommandText = "INSERT INTO dbo.sync_remote_token (id, token, updated_utc) VALUES (1, @token, SYSUTCDATETIME())";
            await command.ExecuteNonQueryAsync(ct);
        }
    }

    public async Task ClearAsync(CancellationToken ct)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync(ct);
        await using var command = connection.CreateCommand();
        // After this runs, LoadAsync returns null until the next save.
        command.CommandText = "DELETE FROM dbo.sync_remote_token WHERE id = 1";
        await command.ExecuteNonQueryAsync(ct);
    }
}
