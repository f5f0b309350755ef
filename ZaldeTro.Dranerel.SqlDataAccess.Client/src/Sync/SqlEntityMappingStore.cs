/*
 * Links a local row id to the id the remote side uses for it, scoped by entity type. Lookups run
 * in both directions: by local id to read the remote id, or by remote id to test existence or read
 * the local id. Writes use update-then-insert instead of a single merge statement. All statements
 * are built by one helper that binds only the parameters each statement needs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.SqlDataAccess.Core;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

/// <summary>
/// dbo.sync_entity_map: one remote id per (entity_type, local_entity_id). The overloads without a
/// connection open their own; the others join the caller's transaction.
/// </summary>
public sealed class SqlEntityMappingStore : IEntityMappingStore
{
    private readonly ISqlConnectionFactory _connectionFactory;

    public SqlEntityMappingStore(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    public async Task<SyncEntityMap?> GetByLocalAsync(string entityType, long localEntityId, CancellationToken cancellationToken)
    {
        await using SqlConnection connection = _connectionFactory.Create();
        await connection.OpenAsync(cancellationToken);
        await using SqlCommand command = connection.CreateCommand();
        command.CommandText =
            "SELECT TOP (1) remote_entity_id FROM dbo.sync_entity_map WHERE entity_type = @entity_type AND local_entity_id = @local_entity_id";
        command.Parameters.AddWithValue("@entity_type", entityType);
        command.Parameters.AddWithValue("@local_entity_id", localEntityId);
        await using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        // No row gives null, but a row whose remote_entity_id is NULL still gives a map, with
        // RemoteEntityId set to null.
        if (!await reader.ReadAsync(cancellationToken)) return null;
        return new SyncEntityMap
        {
            EntityType = entityType,
            LocalEntityId = localEntityId,
            RemoteEntityId = reader.IsDBNull(0) ? null : reader.GetString(0),
        };
    }

    public async Task UpsertAsync(string entityType, long localEntityId, string remoteEntityId, CancellationToken cancellationToken)
    {
        await using SqlConnection connection = _connectionFactory.Create();
        await connection.OpenAsync(cancellationToken);
        // The update and any insert share this transaction so they commit together; if either
        // throws, the transaction is disposed without a commit and rolls back.
        await using SqlTransaction transaction = (SqlTransaction)await connection.BeginTransactionAsync(cancellationToken);
        await UpsertAsync(connection, transaction, entityType, localEntityId, remoteEntityId, cancellationToken);
        await transaction.CommitAsync(cancellationToken);
    }

    /// <summary>
    /// Updates the row for the local id, inserting it when there is none.
    /// </summary>
    public async Task UpsertAsync(SqlConnection connection, SqlTransaction transaction, string entityType, long localEntityId, string remoteEntityId, CancellationToken cancellationToken)
    {
        await using SqlCommand update = Command(connection, transaction,
            "UPDATE dbo.sync_entity_map SET remote_entity_id = @remote_entity_id WHERE entity_type = @entity_type AND local_entity_id = @local_entity_id",
            entityType, localEntityId, remoteEntityId);
        // Any affected row means the mapping already existed and now holds the new remote id; for
        // example, a second upsert of ("supplierpayment", 7, "r-9") updates and returns without
        // inserting.
        if (await update.ExecuteNonQueryAsync(cancellationToken) > 0) return;

        // Reached only when no row matched the entity type and local id.
        await using SqlCommand insert = Command(connection, transaction,
            "INSERT INTO dbo.sync_entity_map (entity_type, local_entity_id, remote_entity_id) VALUES (@entity_type, @local_entity_id, @remote_entity_id)",
            entityType, localEntityId, remoteEntityId);
        await insert.ExecuteNonQueryAsync(cancellationToken);
    }

    public async Task<bool> ExistsByRemoteAsync(string entityType, string remoteEntityId, CancellationToken ct)
    {
        await using SqlConnection connection = _connectionFactory.Create();
        await connection.OpenAsync(ct);
        // The local id is passed as null, so only @entity_type and @remote_entity_id are bound,
        // matching this SQL.
        await using SqlCommand command = Command(connection, null,
            "SELECT TOP (1) 1 FROM dbo.sync_entity_map WHERE entity_type = @entity_type AND remote_entity_id = @remote_entity_id",
            entityType, null, remoteEntityId);
        // The scalar is 1 when a row matches and null when none does.
        return await command.ExecuteScalarAsync(ct) is not null;
    }

    public async Task<int?> GetLocalIdAsync(string entityType, string remoteEntityId, CancellationToken ct)
    {
        await using SqlConnection connection = _connectionFactory.Create();
        await connection.OpenAsync(ct);
        await using SqlCommand command = Command(connection, null,
            "SELECT TOP (1) local_entity_id FROM dbo.sync_entity_map WHERE entity_type = @entity_type AND remote_entity_id = @remote_entity_id",
            entityType, null, remoteEntityId);
        object? result = await command.ExecuteScalarAsync(ct);
        // No row gives null and a NULL column gives DBNull, so both map to null; any other value
        // is converted to int.
        return result is null || result is DBNull ? null : Convert.ToInt32(result);
    }

    public async Task RemoveAsync(string entityType, int localId, CancellationToken ct)
    {
        await using SqlConnection connection = _connectionFactory.Create();
        await connection.OpenAsync(ct);
        // Deletes every row for the entity type and local id; removing a mapping that does not
        // exist affects nothing and raises no error.
        await using SqlCommand command = Command(connection, null, RemoveSql, entityType, localId, null);
        await command.ExecuteNonQueryAsync(ct);
    }

    public async Task RemoveAsync(SqlConnection connection, SqlTransaction transaction, string entityType, int localId, CancellationToken ct)
    {
        // Runs the same delete, enlisted in the caller's transaction.
        await using SqlCommand command = Command(connection, transaction, RemoveSql, entityType, localId, null);
        await command.ExecuteNonQueryAsync(ct);
    }

    private const string RemoveSql =
        "DELETE FROM dbo.sync_entity_map WHERE entity_type = @entity_type AND local_entity_id = @local_entity_id";

    private static SqlCommand Command(SqlConnection connection, SqlTransaction? transaction, string sql, string entityType, long? localEntityId, string? remoteEntityId)
    {
        SqlCommand command = connection.CreateCommand();
        // The transaction is null for the standalone overloads, which run outside any transaction.
        command.Transaction = transaction;
        command.CommandText = sql;
        command.Parameters.AddWithValue("@entity_type", entityType);
        // Parameters are bound only for non-null arguments, so each SQL text may reference only
        // the ids its caller passes.
        if (localEntityId is not null) command.Parameters.AddWithValue("@local_entity_id", localEntityId.Value);
        if (remoteEntityId is not null) command.Parameters.AddWithValue("@remote_entity_id", remoteEntityId);
        return command;
    }
}
