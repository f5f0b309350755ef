/*
 * Stores recurring sale records through a RecurringSaleSqlStore, and each write made without a
 * caller transaction opens its own connection and transaction. That transaction is rolled back and
 * the exception rethrown on any failure. Recurring-sale inserts, updates, deletes and inactivation
 * write no outbox entry, and the replay flag only changes the preserve argument the store
 * receives. The replay overloads that take a connection and transaction leave the commit to the
 * caller. RaiseNew inserts a SaleDto as a new sale through a SaleSqlStore, applies its create
 * effects and enqueues a sale outbox entry, all in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

public sealed class RecurringSaleRepository : IRecurringSaleRepository
{
    /// <summary>
    /// Each method without a connection parameter opens its own connection from this factory and
    /// disposes it on return.
    /// </summary>
    private readonly ISqlConnectionFactory _connectionFactory;
    private readonly RecurringSaleSqlStore _store;

    public RecurringSaleRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        // Created per repository instance and not injected.
        _store = new RecurringSaleSqlStore();
    }

    public Task<FensatixResponse> SaveAsync(RecurringSaleDto x, int companyId)
    {
        return SaveAsync(x, companyId, replay: false);
    }

    /// <summary>
    /// Follows the same transaction path as SaveAsync; the only difference is the replay flag
    /// passed to the store insert.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(RecurringSaleDto x, int companyId)
    {
        return SaveAsync(x, companyId, replay: true);
    }

    /// <summary>
    /// Inserts on the caller's connection and transaction with preserveCreated set, and does not
    /// commit.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(RecurringSaleDto x, int companyId, Microsoft.Data.SqlClient.SqlConnection c, Microsoft.Data.SqlClient.SqlTransaction t)
    {
        await _store.InsertAsync(x, companyId, preserveCreated: true, c, t);

        return FensatixResponse.Success;
    }

    public async Task<FensatixResponse> UpdateAsync(RecurringSaleDto x)
    {
        return await UpdateAsync(x, replay: false);
    }

    /// <summary>
    /// preserveCreated is fixed to true, the same value the private update passes when replay is
    /// true.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(RecurringSaleDto x, Microsoft.Data.SqlClient.SqlConnection c, Microsoft.Data.SqlClient.SqlTransaction t)
        => await _store.UpdateAsync(x, preserveCreated: true, c, t) is not null
            ? FensatixResponse.Success
            : new FensatixResponse(false, "Recurring sale was not updated.");

    /// <summary>
    /// Only the ID is used, so any other values on x have no effect.
    /// </summary>
    public async Task<FensatixResponse> DeleteAsync(RecurringSaleDto x)
    {
        return await DeleteAsync(x.ID);
    }

    public async Task<FensatixResponse> DeleteAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            // A null store result means nothing was deleted. The transaction is rolled back and a
            // failure is returned instead of throwing.
            if (await _store.DeleteAsync(id, c, t) is null)
            {
                await t.RollbackAsync();

                return new FensatixResponse(false, "Recurring sale was not deleted.");
            }

            await t.CommitAsync();

            return FensatixResponse.Success;
        }
        catch
        {
            await t.RollbackAsync();

            throw;
        }
    }

    public async Task<FensatixResponse> DeleteReplayAsync(int id, Microsoft.Data.SqlClient.SqlConnection c, Microsoft.Data.SqlClient.SqlTransaction t)
        => await _store.DeleteAsync(id, c, t) is not null
            ? FensatixResponse.Success
            : new FensatixResponse(false, "Recurring sale was not deleted.");

    public async Task<FensatixResponse> InactivateAsync(RecurringSaleDto x)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            // Only x.ID reaches the store, so the store cannot see or write any other field of x.
            if (await _store.InactivateAsync(x.ID, c, t) is null)
            {
                await t.RollbackAsync();

                return new FensatixResponse(false, "Recurring sale was not updated.");
            }

            await t.CommitAsync();
            // The caller's DTO changes only after the commit succeeds. On a null result or an
            // exception, x keeps its previous IsActive value.
            x.IsActive = false;

            return FensatixResponse.Success;
        }
        catch
        {
            await t.RollbackAsync();

            throw;
        }
    }

    public async Task<RecurringSaleDto?> RetrieveAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();

        return await _store.RetrieveAsync(id, c);
    }

    public async Task<IReadOnlyList<RecurringSaleDto>> GetActiveAsync(int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();

        return await _store.GetActiveAsync(companyId, c);
    }

    public async Task<IReadOnlyList<RecurringSaleDto>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();

        return await _store.GetManyAsync(companyId, startDate, endDate, c);
    }

    /// <summary>
    /// replay goes in the insert's preserve slot, and no effects or outbox step follows.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(RecurringSaleDto x, int companyId, bool replay)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            await _store.InsertAsync(x, companyId, replay, c, t);
            await t.CommitAsync();

            return FensatixResponse.Success;
        }
        catch
        {
            await t.RollbackAsync();

            throw;
        }
    }

    /// <summary>
    /// replay is passed as the store update's preserve flag, the same slot that UpdateReplayAsync
    /// fills with true.
    /// </summary>
    private async Task<FensatixResponse> UpdateAsync(RecurringSaleDto x, bool replay)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            if (await _store.UpdateAsync(x, replay, c, t) is null)
            {
                await t.RollbackAsync();

                return new FensatixResponse(false, "Recurring sale was not updated.");
            }

            await t.CommitAsync();

            return FensatixResponse.Success;
        }
        catch
        {
            await t.RollbackAsync();

            throw;
        }
    }

    /// <summary>
    /// Copies the read-only result into a new List sized to its count, because this interface
    /// returns a mutable List.
    /// </summary>
    async Task<List<RecurringSaleDto>> IGetMany<RecurringSaleDto>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        var rows = await GetManyAsync(startDate, endDate, companyId);
        var list = new List<RecurringSaleDto>(rows.Count);

        foreach (var row in rows)
            list.Add(row);

        return list;
    }

    /// <summary>
    /// Forwards to the public method, so the interface and the class share one implementation.
    /// </summary>
    async Task<IReadOnlyList<RecurringSaleDto>> IRecurringSaleRepository.GetActiveAsync(int companyId)
    {
        return await GetActiveAsync(companyId);
    }

    public async Task<FensatixResponse> RaiseNew(SaleDto sale, int companyId)
    {
        // Clear the old ID so the sale is inserted as a new row.
        sale.ID = 0;

        // A fresh SaleSqlStore is made per call; the _store field works with recurring-sale rows.
        var saleStore = new SaleSqlStore();

        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            // false goes in the preserve slot. The insert, the create effects and the outbox entry
            // then commit or roll back together.
            await saleStore.InsertAsync(sale, companyId, false, c, t);
            await saleStore.ApplyCreateEffectsAsync(sale, c, t);
            // sale.ID was zeroed above, so the outbox entry carries whatever value the insert left
            // in it.
            await OutboxSync.EnqueueCreateAsync("sale", sale.ID, sale.SessionId, sale, c, t);
            await t.CommitAsync();

            return FensatixResponse.Success;
        }
        catch
        {
            await t.RollbackAsync();

            throw;
        }
    }
}
