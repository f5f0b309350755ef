/*
 * Stores supplier rows through SupplierSqlStore and pairs each ordinary create, update or delete
 * with an outbox entry written in the same transaction. Because of this, the row and its sync
 * record are committed or discarded together. Owning methods create and open a connection, begin a
 * transaction and commit or roll back themselves. Replay overloads that take a connection and
 * transaction leave commit to the caller and queue nothing. preserveReplayState is handed to the
 * store and also turns the outbox step off. Reads use a plain open connection with no transaction.
 */
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;

public sealed class SupplierRepository : ISupplierRepository
{
    private readonly ISqlConnectionFactory _connectionFactory;
    private readonly SupplierSqlStore _store;

    /// <summary>
    /// Explicit IRefreshable member that returns the read-only list from RefreshAsync typed as
    /// IEnumerable.
    /// </summary>
    async Task<IEnumerable<SupplierDTO>> ZaldeTro.Dranerel.DataAccess.Abstractions.IRefreshable<SupplierDTO>.RefreshAsync(int companyId)
    {
        return await RefreshAsync(companyId);
    }

    public SupplierRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new SupplierSqlStore();
    }

    public Task<FensatixResponse> SaveAsync(SupplierDTO supplier, int companyId)
        => SaveAsync(supplier, companyId, false);

    /// <summary>
    /// Replay save that still owns its transaction but passes true, so no outbox entry is queued.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(SupplierDTO supplier, int companyId)
        => SaveAsync(supplier, companyId, true);

    public async Task<FensatixResponse> SaveReplayAsync(
        SupplierDTO supplier,
        int companyId,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        // Part of the caller's transaction; nothing is committed here, and success is returned
        // whenever the insert does not throw.
        await _store.InsertAsync(supplier, companyId, true, connection, transaction);
        return new FensatixResponse(true, "Success");
    }
    public async Task<FensatixResponse> UpdateAsync(SupplierDTO supplier)
    {
        return await UpdateAsync(supplier, false);
    }

    public async Task<FensatixResponse> UpdateReplayAsync(
        SupplierDTO supplier,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        var rows = await _store.UpdateAsync(supplier, true, connection, transaction);
        // A returned value of any size counts as success; only a missing value (null) gives the
        // failure response.
        return rows.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Supplier row was not updated.");
    }

    public async Task<FensatixResponse> DeleteAsync(int supplierId)
    {
        // Read before the transaction on its own connection, so the deleted supplier's data is
        // available for the outbox entry. A null result skips the entry but not the delete.
        var deletedEntity = await RetrieveAsync(supplierId);
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            var response = await DeleteReplayAsync(supplierId, connection, transaction);

            // On failure the transaction is rolled back and the failure response returned to the
            // caller; no exception is raised.
            if (response.Status)
            {
                if (deletedEntity != null)
                {
                    // Queued inside the delete's transaction, so the commit below makes the
                    // removal and its record durable together.
                    await ZaldeTro.Dranerel.SqlDataAccess.Client.Sync.OutboxSync.EnqueueDeleteAsync(
                        "supplier",
                        supplierId,
                        null,
                        deletedEntity,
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
            // Any exception undoes the delete and outbox entry before throw; rethrows it
            // unchanged.
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> DeleteReplayAsync(
        int supplierId,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        var rows = await _store.DeleteAsync(supplierId, connection, transaction);
        return rows.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Supplier row was not deleted.");
    }

    /// <summary>
    /// Read-only query with no transaction; the connection lives only until the store returns.
    /// </summary>
    public async Task<IReadOnlyList<SupplierDTO>> RefreshAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RefreshAsync(companyId, connection);
    }

    public async Task<SupplierDTO?> RetrieveAsync(int supplierId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveAsync(supplierId, connection);
    }

    public async Task<SupplierDTO> GetDefaultSupplierAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetDefaultAsync(companyId, connection);
    }

    /// <summary>
    /// Lets a caller change the supplier balance inside its own transaction with no outbox entry.
    /// </summary>
    public Task ApplyBalanceDeltaAsync(
        int supplierId,
        decimal amount,
        SqlConnection connection,
        SqlTransaction transaction)
        => _store.ApplyBalanceDeltaAsync(supplierId, amount, connection, transaction);

    /// <summary>
    /// Called with false from SaveAsync and true from SaveReplayAsync. For example, SaveAsync(s, 3)
    /// inserts, queues a create entry for s.ID and commits, while the replay call only inserts and
    /// commits.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(SupplierDTO supplier, int companyId, bool preserveReplayState)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            await _store.InsertAsync(supplier, companyId, preserveReplayState, connection, transaction);
            
            if (!preserveReplayState)
            {
                // Queued in the insert's transaction, using supplier.ID as it reads after the
                // insert.
                await ZaldeTro.Dranerel.SqlDataAccess.Client.Sync.OutboxSync.EnqueueCreateAsync(
                    "supplier",
                    supplier.ID,
                    null,
                    supplier,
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

    private async Task<FensatixResponse> UpdateAsync(SupplierDTO supplier, bool preserveReplayState)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            var rows = await _store.UpdateAsync(supplier, preserveReplayState, connection, transaction);
            var response = rows.HasValue
                ? new FensatixResponse(true, "Success")
                : new FensatixResponse(false, "Supplier row was not updated.");

            // A successful update commits, with an outbox entry unless it is a replay; an
            // unsuccessful one rolls back and still returns its response.
            if (response.Status)
            {
                if (!preserveReplayState)
                {
                    await ZaldeTro.Dranerel.SqlDataAccess.Client.Sync.OutboxSync.EnqueueUpdateAsync(
                        "supplier",
                        supplier.ID,
                        null,
                        supplier,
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
            // Undoes the update and any queued entry, then rethrows the original exception.
            await transaction.RollbackAsync();
            throw;
        }
    }
}
