/*
 * Saves business locations to SQL Server through one SQL store. Every insert, update, delete or
 * status change also records an outbox entry for the "businesslocation" entity type in the same
 * transaction. Public write methods get their connection and transaction from InTransaction, which
 * commits only when the work reports success. The Replay variants make the same store calls on a
 * connection and transaction supplied by the caller, with no outbox entry and no commit. Reads
 * open a short-lived connection for each call.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Base;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Base;

public sealed class BusinessLocationRepository : IBusinessLocationRepository
{
    /// <summary>
    /// Each public method creates, opens and disposes its own connection from this factory, so no
    /// connection is kept between calls.
    /// </summary>
    private ISqlConnectionFactory _connectionFactory;
    private readonly BusinessLocationSqlStore _store;
    public BusinessLocationRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new BusinessLocationSqlStore();
    }

    public async Task<FensatixResponse> SaveAsync(BusinessLocationDTO location, int companyId)
    {
        return await InTransaction(async (c, t) =>
            {
                await _store.InsertAsync(location, companyId, c, t);

                // The outbox entry is given the same connection and transaction as the insert, so
                // if either call throws, InTransaction rolls both back.
                await OutboxSync.EnqueueCreateAsync("businesslocation", location.ID, null, location, c, t);

                return FensatixResponse.Success;
            });

    }

    /// <summary>
    /// Applies the insert on the caller's connection and transaction with no outbox entry, and
    /// leaves commit or rollback to the caller.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(BusinessLocationDTO location, int companyId, SqlConnection c, SqlTransaction t)
    {
        await _store.InsertAsync(location, companyId, c, t);
        return FensatixResponse.Success;
    }
    public async Task<FensatixResponse> UpdateAsync(BusinessLocationDTO location)
    {
        return await InTransaction(async (c, t) =>
        {
            var dbId = await _store.UpdateAsync(location, c, t);

            // A null id from the store means no row was updated: the failed response makes
            // InTransaction roll back, and no outbox entry is written.
            if (!dbId.HasValue)
                return new FensatixResponse(false, "Business location was not updated.");

            await OutboxSync.EnqueueUpdateAsync(
                "businesslocation",
                location.ID,
                null,
                location,
                c,
                t);

            return FensatixResponse.Success;
        });
    }

    public async Task<FensatixResponse> UpdateReplayAsync(BusinessLocationDTO location, SqlConnection c, SqlTransaction t)
    {
        var dbId = await _store.UpdateAsync(location, c, t);
        return dbId.HasValue ? FensatixResponse.Success : new FensatixResponse(false, "Business location was not updated.");
    }

    public async Task<FensatixResponse> DeleteAsync(int locationId)
    {

        // The row is read before the transaction, on a separate connection, so the outbox entry
        // can carry the location's last state. If the row is not found, the delete still runs but
        // no outbox entry is written.
        var payload = await RetrieveAsync(locationId);
        var deleted = payload;
        return await InTransaction(async (c, t) =>
        {
            var local = await _store.DeleteAsync(locationId, c, t);
            if (local == null)
                return new FensatixResponse(false, "Business location was not deleted.");

            if (deleted != null)
                await OutboxSync.EnqueueDeleteAsync("businesslocation", locationId, null, deleted, c, t);

            return FensatixResponse.Success;
        });
    }

    public async Task<FensatixResponse> DeleteReplayAsync(int locationId, SqlConnection c, SqlTransaction t)
    {
        var local = await _store.DeleteAsync(locationId, c, t);
        return local == null ? new FensatixResponse(false, "Business location was not deleted.") : FensatixResponse.Success;
    }

    public async Task ActivateAsync(BusinessLocationDTO location)
    {
        // An active location returns without a database call. If the store reports no change, the
        // DTO keeps IsInactive true and no outbox entry is written, yet Success still commits the
        // transaction, and the caller is not told.
        if (!location.IsInactive)
            return;

        await InTransaction(async (c, t) =>
        {
            var ok = await _store.SetInactiveAsync(location.ID, false, c, t);

            if (ok)
            {
                // The flag is set before enqueuing so the outbox payload holds the new state,
                // which also changes the caller's object.
                location.IsInactive = false;
                await OutboxSync.EnqueueUpdateAsync(
                    "businesslocation",
                    location.ID,
                    null,
                    location,
                    c,
                    t);
            }

            return FensatixResponse.Success;
        });
    }

    public async Task InActivateAsync(BusinessLocationDTO location)
    {
        // Works like ActivateAsync the other way round: no work when already inactive, and a store
        // update that changes nothing goes unreported.
        if (location.IsInactive)
            return;

        await InTransaction(async (c, t) =>
        {
            var ok = await _store.SetInactiveAsync(location.ID, true, c, t);

            if (ok)
            {
                location.IsInactive = true;

                await OutboxSync.EnqueueUpdateAsync(
                    "businesslocation",
                    location.ID,
                    null,
                    location,
                    c,
                    t);
            }

            return FensatixResponse.Success;
        });
    }
    public async Task<BusinessLocationDTO?> RetrieveAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.RetrieveAsync(id, c);
    }


    public async Task<IReadOnlyList<BusinessLocationDTO>> RefreshAsync(int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.RefreshAsync(companyId, c);
    }
    public async Task<int> GetLocationCountForCompanyAsync(int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetLocationCountForCompanyAsync(companyId, c);
    }

    /// <summary>
    /// Runs the work on one new connection and transaction. A response with Status false is rolled
    /// back and still returned. An exception is rolled back and rethrown. Either way the
    /// transaction and connection are then disposed.
    /// </summary>
    private async Task<FensatixResponse> InTransaction(
     Func<SqlConnection, SqlTransaction, Task<FensatixResponse>> work)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();

        await using var t = c.BeginTransaction();

        try
        {
            var result = await work(c, t);

            if (result.Status)
                await t.CommitAsync();
            else
                await t.RollbackAsync();

            return result;
        }
        catch
        {
            await t.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// IRefreshable expects an IEnumerable, so this explicit implementation forwards to the public
    /// RefreshAsync.
    /// </summary>
    async Task<IEnumerable<BusinessLocationDTO>> ZaldeTro.Dranerel.DataAccess.Abstractions.IRefreshable<BusinessLocationDTO>.RefreshAsync(int companyId)
    {
        return await RefreshAsync(companyId);
    }
}
