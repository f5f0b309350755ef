using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;

/// <summary>
/// Client-side customer repository. Local changes are written in a transaction
/// together with an outbox replay payload for the server.
/// </summary>
public sealed class ClientRepository : IClientRepository
{
    private readonly ISqlConnectionFactory _connectionFactory;
    private readonly ClientSqlStore _store;

    public ClientRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new ClientSqlStore();
    }

    /// <summary>
    /// Saves a new customer locally and queues a create replay payload for the server.
    /// </summary>
    public Task<FensatixResponse> SaveAsync(ClientDTO client, int companyId)
    {
        // Shared with SaveReplayAsync; only the flag decides whether a create payload is queued.
        return SaveAsync(client, companyId, preserveReplayState: false);
    }

    /// <summary>
    /// Saves a customer received from replay without queuing it back to the server.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(ClientDTO client, int companyId)
    {
        return SaveAsync(client, companyId, preserveReplayState: true);
    }

    /// <summary>
    /// Applies replayed customer rows using the caller's transaction.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(ClientDTO client, int companyId, SqlConnection connection, SqlTransaction transaction)
    {
        // Uses the caller's connection and transaction and neither commits nor rolls back; the
        // caller owns both and decides the outcome.
        await _store.InsertAsync(client, companyId, preserveReplayState: true, connection, transaction);
        return new FensatixResponse(true, "Success");
    }

    /// <summary>
    /// Updates a customer locally and queues an update replay payload for the server.
    /// </summary>
    public Task<FensatixResponse> UpdateAsync(ClientDTO client)
    {
        return UpdateAsync(client, preserveReplayState: false);
    }

    /// <summary>
    /// Updates a customer received from replay without queuing it back to the server.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(ClientDTO client, SqlConnection connection, SqlTransaction transaction)
    {
        // Runs inside the caller's transaction, so a failed response leaves the rollback to the
        // caller.
        var rowsUpdated = await _store.UpdateAsync(client, preserveReplayState: true, connection, transaction);
        return rowsUpdated.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Customer state row was not updated.");
    }

    /// <summary>
    /// Deletes a customer locally and queues a delete replay payload for the server.
    /// </summary>
    public async Task<FensatixResponse> DeleteAsync(int clientId)
    {
        // The row is read on its own connection before the delete transaction opens, because its
        // data is needed as the delete payload once the row is gone.
        var deletedClient = await RetrieveAsync(clientId);

        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        await using var transaction = connection.BeginTransaction();

        try
        {
            var response = await DeleteReplayAsync(clientId, connection, transaction);
            // Nothing is queued and the delete is rolled back unless the store reports a deleted
            // row, so a failed local delete never reaches the server.
            if (response.Status)
            {
                // A client that was missing before the delete has no snapshot, so the local delete
                // can still commit while no delete payload is queued.
                if (deletedClient is not null)
                {
                    await OutboxSync.EnqueueDeleteAsync<ClientDTO>(
                        "client",
                        clientId,
                        sessionId: null,
                        deletedClient,
                        connection,
                        transaction);
                }

                await transaction.CommitAsync();
            }
            else
            {
                await transaction.RollbackAsync();
            }

            return response;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Deletes a replayed customer without queuing another replay payload.
    /// </summary>
    public async Task<FensatixResponse> DeleteReplayAsync(int clientId, SqlConnection connection, SqlTransaction transaction)
    {
        // Never enqueues a payload, which is why DeleteAsync reuses it and adds its own outbox
        // entry.
        var deletedRows = await _store.DeleteAsync(clientId, connection, transaction);
        return deletedRows.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Customer row was not deleted.");
    }

    /// <summary>
    /// Retrieves one local customer.
    /// </summary>
    public async Task<ClientDTO?> RetrieveAsync(int clientId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        return await _store.RetrieveAsync(clientId, connection);
    }

    /// <summary>
    /// Reloads the local customer list for a company.
    /// </summary>
    public async Task<IReadOnlyList<ClientDTO>> RefreshAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        return await _store.RefreshAsync(companyId, connection);
    }

    /// <summary>
    /// Returns the local default customer for the company.
    /// </summary>
    public async Task<ClientDTO?> GetDefaultClientAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        return await _store.GetDefaultAsync(companyId, connection);
    }

    /// <summary>
    /// Returns true when the client row is marked as the company's default client.
    /// </summary>
    public async Task<bool> CheckIfDefaultAsync(int clientId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        return await _store.CheckIfDefaultAsync(clientId, connection);
    }

    /// <summary>
    /// Adjusts a customer's balance inside an existing transaction.
    /// </summary>
    public Task ApplyBalanceDeltaAsync(int clientId, decimal amount, SqlConnection connection, SqlTransaction transaction)
    {
        // Runs in the caller's transaction, queues nothing and returns no response, so balance
        // changes sync only through whatever the caller enqueues.
        return _store.ApplyBalanceDeltaAsync(clientId, amount, connection, transaction);
    }

    /// <summary>
    /// Updates only the client last-visit timestamp inside an existing transaction.
    /// </summary>
    public Task UpdateLastVisitAsync(int clientId, SqlConnection connection, SqlTransaction transaction)
    {
        // Runs in the caller's transaction like the balance delta and queues no outbox payload.
        return _store.UpdateLastVisitAsync(clientId, connection, transaction);
    }

    private async Task<FensatixResponse> SaveAsync(ClientDTO client, int companyId, bool preserveReplayState)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        await using var transaction = connection.BeginTransaction();

        try
        {
            // Insert runs before the enqueue, so a failed insert throws before anything is queued.
            await _store.InsertAsync(client, companyId, preserveReplayState, connection, transaction);

            // Replayed rows came from the server, so they skip the outbox; queuing them would send
            // the same change back to the server.
            if (!preserveReplayState)
            {
                // The create payload is enqueued on the same connection and transaction as the
                // insert, so the local row and its sync message commit or roll back together.
                await OutboxSync.EnqueueCreateAsync(
                    "client",
                    client.ID,
                    sessionId: null,
                    client,
                    connection,
                    transaction);
            }

            await transaction.CommitAsync();
            return new FensatixResponse(true, "Success");
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    private async Task<FensatixResponse> UpdateAsync(ClientDTO client, bool preserveReplayState)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();

        await using var transaction = connection.BeginTransaction();

        try
        {
            // Only a value from the store counts as success; an empty result means the row was not
            // updated and leads to a rollback with no outbox entry.
            var rowsUpdated = await _store.UpdateAsync(client, preserveReplayState, connection, transaction);

            var response = rowsUpdated.HasValue
                ? new FensatixResponse(true, "Success")
                : new FensatixResponse(false, "Customer state row was not updated.");

            if (response.Status)
            {
                if (!preserveReplayState)
                {
                    await OutboxSync.EnqueueUpdateAsync(
                        "client",
                        client.ID,
                        sessionId: null,
                        client,
                        connection,
                        transaction);
                }

                // Commit comes only after the optional enqueue, so a successful update is never
                // committed without its update payload.
                await transaction.CommitAsync();
            }
            else
            {
                await transaction.RollbackAsync();
            }

            return response;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Explicit interface implementation that exposes the read-only list as an IEnumerable for
    /// IRefreshable callers.
    /// </summary>
    async Task<IEnumerable<ClientDTO>> IRefreshable<ClientDTO>.RefreshAsync(int companyId)
    {
        return await RefreshAsync(companyId);
    }
}
