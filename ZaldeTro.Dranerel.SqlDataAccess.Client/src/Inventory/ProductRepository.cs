/*
 * Persists products to SQL Server through a ProductSqlStore. Ordinary writes also record an
 * OutboxSync entry inside the same transaction, so the product row and its outbox record commit or
 * roll back together. Public writes open their own connection and transaction from the connection
 * factory. The Replay overloads that take a SqlConnection and SqlTransaction write into the
 * caller's transaction instead, never commit, and add no outbox entry; the owned-transaction
 * replay save skips the outbox as well. Reads open a connection with no transaction.
 */
namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;

using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.Base;

using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

public sealed class ProductRepository : IProductRepository
{
    /// <summary>
    /// The factory supplies a new connection for every public call, so no connection is held open
    /// between calls.
    /// </summary>
    private ISqlConnectionFactory _connectionFactory;
    /// <summary>
    /// One store per repository, created in the constructor; every statement goes through it with
    /// the connection and transaction passed on each call.
    /// </summary>
    private readonly ProductSqlStore _store;

    public ProductRepository(ISqlConnectionFactory connectionFactory)
    {
        this._connectionFactory = connectionFactory;
        _store = new ProductSqlStore();
    }

    /// <summary>
    /// With preserveCreated false, the private SaveAsync also enqueues a create outbox entry after
    /// the insert.
    /// </summary>
    public Task<FensatixResponse> SaveAsync(ProductDTO product, int companyId)
        => SaveAsync(product, companyId, preserveCreated: false);

    /// <summary>
    /// Inserts with preserveCreated true in its own transaction and writes no outbox entry, unlike
    /// SaveAsync.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(ProductDTO product, int companyId)
    {
        return await SaveAsync(product, companyId, preserveCreated: true);
    }

    /// <summary>
    /// Writes the supplied row through the caller's SqlConnection/SqlTransaction
    /// without recording an outbox entry.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(ProductDTO product, int companyId, SqlConnection connection, SqlTransaction transaction)
    {
        // Success is reported whenever the insert does not throw; commit or rollback is left to
        // the caller who owns the transaction.
        await _store.InsertAsync(product, companyId, preserveCreated: true, connection, transaction);
        return new FensatixResponse(true, "Success");
    }

    /// <summary>
    /// Updates a product through the caller's SqlConnection/SqlTransaction.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(ProductDTO product, SqlConnection connection, SqlTransaction transaction)
    {
        // A null result from the store means no row was updated, and it becomes a failed response
        // rather than an exception.
        var updated = await _store.UpdateAsync(product, connection, transaction);
        return updated is null
            ? new FensatixResponse(false, "Product row was not updated.")
            : new FensatixResponse(true, "Success");
    }

    public async Task<FensatixResponse> UpdateAsync(ProductDTO product)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // Reuses the replay update inside this method's own transaction, then adds the outbox
            // update entry only when a row changed; a failed update is rolled back so nothing is
            // committed.
            var response = await UpdateReplayAsync(product, connection, transaction);
            if (response.Status)
            {
                await OutboxSync.EnqueueUpdateAsync("product", product.ID, null, product, connection, transaction);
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
            // Any exception from the update or the outbox enqueue rolls the transaction back, and
            // the original error is rethrown.
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Deletes a product through the caller's SqlConnection/SqlTransaction.
    /// </summary>
    public async Task<FensatixResponse> DeleteReplayAsync(int productId, SqlConnection connection, SqlTransaction transaction)
    {
        // As with updates, a null result from the store becomes a failed response, and the
        // caller's transaction is left open.
        var deleted = await _store.DeleteAsync(productId, connection, transaction);
        return deleted is null
            ? new FensatixResponse(false, "Product row was not deleted.")
            : new FensatixResponse(true, "Success");
    }
    public async Task<FensatixResponse> DeleteAsync(int productId)
    {
        // The current row is read first, on its own connection before the transaction begins, so
        // the delete outbox entry can carry the product as it was. If no row is found, the delete
        // still runs and commits, but no outbox entry is written.
        var deleted = await RetrieveAsync(productId);
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            var response = await DeleteReplayAsync(productId, connection, transaction);
            if (response.Status)
            {
                if (deleted is not null)
                {
                    await OutboxSync.EnqueueDeleteAsync("product", productId, null, deleted, connection, transaction);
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

    public async Task<IReadOnlyList<ProductDTO>> RefreshAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        // Passing null for the transaction runs the read outside any transaction.
        return await _store.RefreshAsync(companyId, connection, null);
    }

    public async Task<ProductDTO?> RetrieveAsync(int productId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveAsync(productId, connection, null);
    }

    public async Task<IReadOnlyList<ProductDTO>> FindByNameAsync(string query)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.FindByNameAsync(query, connection, null);
    }

    /// <summary>
    /// Activate and Inactivate share SetInactiveAsync, and the bool is the new IsInactive value, so
    /// false here reactivates the product.
    /// </summary>
    public Task<bool> ActivateAsync(ProductDTO product) => SetInactiveAsync(product, false);

    public Task<bool> InactivateAsync(ProductDTO product) => SetInactiveAsync(product, true);

    // ---------------- private helpers ----------------

    private async Task<FensatixResponse> SaveAsync(ProductDTO product, int companyId, bool preserveCreated)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // preserveCreated is handed to the store unchanged, and the same flag then decides
            // whether an outbox create entry is written.
            await _store.InsertAsync(product, companyId, preserveCreated, connection, transaction);
            if (!preserveCreated)
            {
                await OutboxSync.EnqueueCreateAsync("product", product.ID, null, product, connection, transaction);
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

    private async Task<bool> SetInactiveAsync(ProductDTO product, bool isInactive)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        // The store reports whether the flag was written; on false the transaction is rolled back
        // and the passed product is left unchanged.
        var updated = await _store.SetInactiveAsync(product.ID, isInactive, connection, transaction);
        if (updated)
        {
            // The caller's product is changed in place before enqueueing, so the outbox entry
            // carries the new IsInactive value. There is no catch here, so an exception leaves the
            // uncommitted transaction to be rolled back when it is disposed.
            product.IsInactive = isInactive;
            await OutboxSync.EnqueueUpdateAsync("product", product.ID, null, product, connection, transaction);
            await transaction.CommitAsync();
        }
        else
        {
            await transaction.RollbackAsync();
        }

        return updated;
    }

    /// <summary>
    /// Explicit IRefreshable implementation that returns the same list as the public RefreshAsync,
    /// typed as IEnumerable.
    /// </summary>
    async Task<IEnumerable<ProductDTO>> ZaldeTro.Dranerel.DataAccess.Abstractions.IRefreshable<ProductDTO>.RefreshAsync(int companyId)
        => await RefreshAsync(companyId);
}
