/*
 * Persists services to SQL Server through a ServiceSqlStore, writing ordinary changes together
 * with an OutboxSync entry in one transaction so the service row and its outbox record commit or
 * roll back together. Public save, update and delete run through private owned-transaction helpers
 * that open their own connection and transaction. Their replay flag is passed to the store and
 * also suppresses the outbox entry. The overloads taking a SqlConnection and SqlTransaction work
 * inside the caller's transaction, never commit, and write no outbox entry, while reads use a
 * fresh connection with no transaction.
 */
namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;

using System.Collections.Generic;
using System.Threading.Tasks;

using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using Microsoft.Data.SqlClient;

using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

public sealed class ServiceRepository : IServiceRepository
{
    /// <summary>
    /// The factory supplies a new connection per public call, so no connection outlives a single
    /// method.
    /// </summary>
    private ISqlConnectionFactory _connectionFactory;
    /// <summary>
    /// A single store is created in the constructor, and every SQL statement goes through it with
    /// the per-call connection and transaction.
    /// </summary>
    private readonly ServiceSqlStore _store;

    /// <summary>
    /// Explicit IRefreshable implementation that returns the list from the public RefreshAsync as
    /// an IEnumerable.
    /// </summary>
    async Task<IEnumerable<ServiceDTO>> IRefreshable<ServiceDTO>.RefreshAsync(int companyId)
        => await RefreshAsync(companyId);

    public ServiceRepository(ISqlConnectionFactory connectionFactory)
    {
        this._connectionFactory = connectionFactory;
        _store = new ServiceSqlStore();
    }

    /// <summary>
    /// replay false means the insert is followed by an outbox create entry in the same transaction.
    /// </summary>
    public Task<FensatixResponse> SaveAsync(ServiceDTO service, int companyId)
        => SaveOwnedTransactionAsync(service, companyId, replay: false);

    /// <summary>
    /// replay true means the service is inserted in its own transaction with no outbox entry.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(ServiceDTO service, int companyId)
        => SaveOwnedTransactionAsync(service, companyId, replay: true);

    /// <summary>
    /// Writes the supplied row through the caller's SqlConnection/SqlTransaction
    /// without recording an outbox entry.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(ServiceDTO service, int companyId, SqlConnection connection, SqlTransaction transaction)
    {
        // preserveReplayState true is the same store flag that the owned-transaction path receives
        // as replay. Success is returned whenever the insert does not throw, and the caller
        // decides whether to commit.
        await _store.InsertAsync(service, companyId, preserveReplayState: true, connection, transaction);
        return new FensatixResponse(true, "Success");
    }

    public Task<FensatixResponse> UpdateAsync(ServiceDTO service)
        => UpdateOwnedTransactionAsync(service, replay: false);

    /// <summary>
    /// Updates a service through the caller's SqlConnection/SqlTransaction.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(ServiceDTO service, SqlConnection connection, SqlTransaction transaction)
    {
        // Passes true as the store's replay argument, the same value UpdateOwnedTransactionAsync
        // passes when replay is set. A result without a value means no row was updated and becomes
        // a failed response.
        var updated = await _store.UpdateAsync(service, true, connection, transaction);
        return updated.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Service row was not updated.");
    }

    public Task<FensatixResponse> DeleteAsync(int serviceId)
        => DeleteOwnedTransactionAsync(serviceId);

    public async Task<FensatixResponse> DeleteReplayAsync(int serviceId, SqlConnection connection, SqlTransaction transaction)
    {
        // A store result without a value becomes a failed response, and the caller still owns
        // commit or rollback.
        var deleted = await _store.DeleteAsync(serviceId, connection, transaction);
        return deleted.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Service row was not deleted.");
    }

    public async Task<ServiceDTO?> RetrieveAsync(int serviceId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveAsync(serviceId, connection, null);
    }

    public async Task<IReadOnlyList<ServiceDTO>> RefreshAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RefreshAsync(companyId, connection, null);
    }

    public Task<bool> ActivateAsync(ServiceDTO service) => SetInactiveAsync(service, false);

    public Task<bool> InactivateAsync(ServiceDTO service) => SetInactiveAsync(service, true);

    private async Task<FensatixResponse> SaveOwnedTransactionAsync(ServiceDTO service, int companyId, bool replay)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // The replay flag goes to the store unchanged and then decides whether an outbox
            // create entry is written.
            await _store.InsertAsync(service, companyId, replay, connection, transaction);
            if (!replay)
            {
                await OutboxSync.EnqueueCreateAsync("service", service.ID, null, service, connection, transaction);
            }
            await transaction.CommitAsync();
            return new FensatixResponse(true, "Success");
        }
        catch
        {
            // Any exception from the insert or the outbox enqueue rolls back, so neither the row
            // nor its outbox entry is kept, and the error is rethrown.
            await transaction.RollbackAsync();
            throw;
        }
    }

    private async Task<FensatixResponse> UpdateOwnedTransactionAsync(ServiceDTO service, bool replay)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // When replay is false, as UpdateAsync passes, a changed row gets an outbox update
            // entry. A result without a value rolls back and returns a failed response instead of
            // throwing.
            var updated = await _store.UpdateAsync(service, replay, connection, transaction);
            if (updated.HasValue)
            {
                if (!replay)
                {
                    await OutboxSync.EnqueueUpdateAsync("service", service.ID, null, service, connection, transaction);
                }
                await transaction.CommitAsync();
                return new FensatixResponse(true, "Success");
            }
            await transaction.RollbackAsync();
            return new FensatixResponse(false, "Service row was not updated.");
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    private async Task<FensatixResponse> DeleteOwnedTransactionAsync(int serviceId)
    {
        // The existing row is read on a separate connection before the transaction opens, so the
        // outbox delete entry can carry the service as it was. If nothing is found, the delete
        // still commits without an outbox entry.
        var deleted = await RetrieveAsync(serviceId);
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        try
        {
            // The store is called directly rather than through DeleteReplayAsync, but the same
            // no-value check decides between commit and rollback.
            var affected = await _store.DeleteAsync(serviceId, connection, transaction);
            if (affected.HasValue)
            {
                if (deleted is not null)
                {
                    await OutboxSync.EnqueueDeleteAsync("service", serviceId, null, deleted, connection, transaction);
                }
                await transaction.CommitAsync();
                return new FensatixResponse(true, "Success");
            }
            await transaction.RollbackAsync();
            return new FensatixResponse(false, "Service row was not deleted.");
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    private async Task<bool> SetInactiveAsync(ServiceDTO service, bool isInactive)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();
        // The bool is the new IsInactive value; when the store reports no change, the transaction
        // rolls back and the service object is untouched.
        var updated = await _store.SetInactiveAsync(service.ID, isInactive, connection, transaction);
        if (updated)
        {
            // The passed service is mutated before enqueueing so the outbox entry reflects the new
            // state. Without a catch block, an exception leaves rollback to disposal of the
            // uncommitted transaction.
            service.IsInactive = isInactive;
            await OutboxSync.EnqueueUpdateAsync("service", service.ID, null, service, connection, transaction);
            await transaction.CommitAsync();
        }
        else
        {
            await transaction.RollbackAsync();
        }

        return updated;
    }
}
