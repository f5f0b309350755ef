/*
 * Stores stock-take documents and their items through StockTakeDocumentSqlStore, opening a new
 * connection for each call. Each self-managed write runs in its own transaction. It commits on
 * success and rolls back when the store returns null or throws; the exception is then rethrown
 * unchanged. Replay overloads use the caller's connection and transaction and never commit. No
 * outbox entries are written here. Reads open a connection without a transaction, and
 * LoadStockDocsAsync is the same store query as GetManyAsync with no date bounds.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Stocktaking;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

public sealed class StockTakeDocumentRepository
    (ISqlConnectionFactory connectionFactory) : IStocktakeDocumentRepository
{
    private ISqlConnectionFactory _connectionFactory = connectionFactory;
    private readonly StockTakeDocumentSqlStore _store = new();

    /// <summary>
    /// Copies the read-only list into a List sized to the row count to match the interface's return
    /// type.
    /// </summary>
    async Task<List<StockTakeDocumentDTO>> IGetMany<StockTakeDocumentDTO>.GetManyAsync(DateTime startDate, DateTime endDate, int companyId)
    {
        var rows = await GetManyAsync(startDate, endDate, companyId);
        var result = new List<StockTakeDocumentDTO>(rows.Count);
        foreach (var row in rows)
            result.Add(row);
        return result;
    }

    /// <summary>
    /// Forwards the interface member to the public LoadStockDocsAsync.
    /// </summary>
    async Task<IReadOnlyList<StockTakeDocumentDTO>> IStocktakeDocumentRepository.LoadStockDocsAsync(int companyId)
        => await LoadStockDocsAsync(companyId);

    // Public save methods
    public Task<FensatixResponse> SaveAsync(StockTakeDocumentDTO x, int companyId) => SaveAsync(x, companyId, false);
    /// <summary>
    /// Passes true so the private SaveAsync tells the store to preserve created values.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(StockTakeDocumentDTO x, int companyId) => SaveAsync(x, companyId, true);

    // Transaction-aware replay insert
    public async Task<FensatixResponse> SaveReplayAsync(StockTakeDocumentDTO x, int companyId, SqlConnection c, SqlTransaction t)
    {
        // Runs in the caller's transaction; committing or rolling back is left to the caller.
        await _store.InsertAsync(x, companyId, preserveCreated: true, c, t);
        return FensatixResponse.Success;
    }

    // Update and Replay Update
    public async Task<FensatixResponse> UpdateAsync(StockTakeDocumentDTO x) => await UpdateAsync(x, replay: false);
    /// <summary>
    /// A replay update always preserves created values. Any non-null count, zero included, counts
    /// as success.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(StockTakeDocumentDTO x, SqlConnection c, SqlTransaction t)
        => (await _store.UpdateAsync(x, preserveCreated: true, c, t)).HasValue
            ? FensatixResponse.Success
            : new(false, "Stock-take document was not updated.");

    // Delete and Replay Delete
    public async Task<FensatixResponse> DeleteAsync(StockTakeDocumentDTO x) => await DeleteAsync(x.ID);
    /// <summary>
    /// A null result from the store means nothing was deleted. The transaction is rolled back
    /// before the failure response is returned.
    /// </summary>
    public async Task<FensatixResponse> DeleteAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();
        try
        {
            if ((await _store.DeleteAsync(id, c, t)) is null)
            {
                await t.RollbackAsync();
                return new(false, "Stock-take document was not deleted.");
            }

            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch { await t.RollbackAsync(); throw; }
    }

    /// <summary>
    /// Calls the same store delete as DeleteAsync, but on the caller's transaction and with no
    /// rollback of its own on failure.
    /// </summary>
    public async Task<FensatixResponse> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t)
        => (await _store.DeleteAsync(id, c, t)).HasValue
            ? FensatixResponse.Success
            : new(false, "Stock-take document was not deleted.");

    // Item-level changes
    public async Task<FensatixResponse> AddItemsAsync(int stockTakeId, IEnumerable<StockItemDto> items)
    {
        // All items are added in one transaction, so an exception on any of them rolls back the
        // whole batch.
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();
        try
        {
            await _store.AddItemsAsync(stockTakeId, items, c, t);
            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch { await t.RollbackAsync(); throw; }
    }

    /// <summary>
    /// Removals and additions or updates go to the store in one call, so a null result or exception
    /// undoes both sets together.
    /// </summary>
    public async Task<FensatixResponse> UpdateAsync(StockTakeDocumentDTO x, IEnumerable<StockItemDto> remove,
        IEnumerable<StockItemDto> addOrUpdate)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();
        try
        {
            if ((await _store.IncrementalUpdateAsync(x, remove, addOrUpdate, c, t)) is null)
            {
                await t.RollbackAsync();
                return new(false, "Stock-take document was not updated.");
            }

            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch { await t.RollbackAsync(); throw; }
    }

    /// <summary>
    /// Applying balances is wrapped in a transaction so a partial application is rolled back on failure.
    /// </summary>
    public async Task<FensatixResponse> ApplyStockBalancesToInventoryLocationAsync(int stockTakeId, int locationId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();
        try
        {
            // If the store throws partway through, the catch rolls back every balance already
            // written for this stock take and location.
            await _store.ApplyStockBalancesToInventoryLocationAsync(stockTakeId, locationId, c, t);
            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch { await t.RollbackAsync(); throw; }
    }

    /// <summary>
    /// The location reset runs in its own transaction. An exception rolls back any rows already
    /// reset and is rethrown.
    /// </summary>
    public async Task<FensatixResponse> ResetInventoryLocationBalancesAsync(int locationId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();
        try
        {
            await _store.ResetInventoryLocationBalancesAsync(locationId, c, t);
            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch { await t.RollbackAsync(); throw; }
    }

    /// <summary>
    /// Reads open no transaction; the connection is disposed once the store returns.
    /// </summary>
    public async Task<StockTakeDocumentDTO?> RetrieveAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.RetrieveAsync(id, c);
    }

    public async Task<IReadOnlyList<StockTakeDocumentDTO>> GetManyAsync(DateTime startDate,
        DateTime endDate, int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        // The store takes companyId before the date range, unlike this method's parameter order.
        return await _store.GetManyAsync(companyId, startDate, endDate, c);
    }

    public async Task<IReadOnlyList<StockTakeDocumentDTO>> LoadStockDocsAsync(int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        // Passes null for both date bounds instead of a range, reusing the GetManyAsync store
        // query.
        return await _store.GetManyAsync(companyId, null, null, c);
    }

    // --- private helpers ---
    private async Task<FensatixResponse> SaveAsync(StockTakeDocumentDTO x, int companyId, bool replay)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();
        try
        {
            // The replay flag is passed as the store's preserveCreated argument, so normal saves
            // pass false and replays pass true.
            await _store.InsertAsync(x, companyId, replay, c, t);
            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch { await t.RollbackAsync(); throw; }
    }

    /// <summary>
    /// Only normal updates reach here, with replay false. Replay updates go through
    /// UpdateReplayAsync, which uses the caller's transaction instead.
    /// </summary>
    private async Task<FensatixResponse> UpdateAsync(StockTakeDocumentDTO x, bool replay)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();
        try
        {
            // A null result means the document was not updated. The rollback ends the transaction
            // before the failure is returned.
            if ((await _store.UpdateAsync(x, replay, c, t)) is null)
            {
                await t.RollbackAsync();
                return new(false, "Stock-take document was not updated.");
            }

            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch { await t.RollbackAsync(); throw; }
    }
}
