/*
 * Restores or permanently deletes deleted sales, purchases, returns in and out, purchase orders,
 * inventory transfers and write-offs, and lists each kind, by delegating to
 * DeletedInventoryBinSqlStore. Each restore and permanent delete goes through Tx, which gives the
 * store call its own connection and transaction. List methods open a plain connection with no
 * transaction and return the store's results unchanged.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.MyBin;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

public sealed class DeletedInventoryBinRepository
{
    private readonly ISqlConnectionFactory _connectionFactory;
    private readonly DeletedInventoryBinSqlStore _store;

    public DeletedInventoryBinRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new DeletedInventoryBinSqlStore();
    }

    /// <summary>
    /// Each restore is one transaction by id. Tx reports Success whenever the store call completes,
    /// so these methods never return a failed response; an unsuccessful restore can only surface as
    /// an exception from the store.
    /// </summary>
    public Task<FensatixResponse> RestoreSaleAsync(int id) => Tx((c, t) => _store.RestoreSaleAsync(id, c, t));
    public Task<FensatixResponse> RestorePurchaseAsync(int id) => Tx((c, t) => _store.RestorePurchaseAsync(id, c, t));
    public Task<FensatixResponse> RestoreReturnsInAsync(int id) => Tx((c, t) => _store.RestoreReturnsInAsync(id, c, t));
    public Task<FensatixResponse> RestoreReturnsOutAsync(int id) => Tx((c, t) => _store.RestoreReturnsOutAsync(id, c, t));
    public Task<FensatixResponse> RestorePurchaseOrderAsync(int id) => Tx((c, t) => _store.RestorePurchaseOrderAsync(id, c, t));
    public Task<FensatixResponse> RestoreInventoryTransferAsync(int id) => Tx((c, t) => _store.RestoreInventoryTransferAsync(id, c, t));
    public Task<FensatixResponse> RestoreWriteOffAsync(int id) => Tx((c, t) => _store.RestoreWriteOffAsync(id, c, t));

    /// <summary>
    /// Permanent deletes take the whole deleted DTO rather than an id, and follow the same Tx
    /// rules: one transaction per call, Success on completion, rollback and rethrow on any
    /// exception.
    /// </summary>
    public Task<FensatixResponse> PermanentlyDeleteSaleAsync(DeletedSaleDto x) => Tx((c, t) => _store.PermanentlyDeleteSaleAsync(x, c, t));
    public Task<FensatixResponse> PermanentlyDeletePurchaseAsync(DeletedPurchaseDto x) => Tx((c, t) => _store.PermanentlyDeletePurchaseAsync(x, c, t));
    public Task<FensatixResponse> PermanentlyDeleteReturnsInAsync(DeletedReturnsInDto x) => Tx((c, t) => _store.PermanentlyDeleteReturnsInAsync(x, c, t));
    public Task<FensatixResponse> PermanentlyDeleteReturnsOutAsync(DeletedReturnsOutDto x) => Tx((c, t) => _store.PermanentlyDeleteReturnsOutAsync(x, c, t));
    public Task<FensatixResponse> PermanentlyDeletePurchaseOrderAsync(DeletedPurchaseOrderDto x) => Tx((c, t) => _store.PermanentlyDeletePurchaseOrderAsync(x, c, t));
    public Task<FensatixResponse> PermanentlyDeleteInventoryTransferAsync(DeletedInventoryTransferDto x) => Tx((c, t) => _store.PermanentlyDeleteInventoryTransferAsync(x, c, t));
    public Task<FensatixResponse> PermanentlyDeleteWriteOffAsync(DeletedWriteOffDto x) => Tx((c, t) => _store.PermanentlyDeleteWriteOffAsync(x, c, t));

    /// <summary>
    /// Read-only listing: a fresh connection per call, no transaction, disposed when the method
    /// returns after the store's results are awaited.
    /// </summary>
    public async Task<IReadOnlyList<DeletedSaleDto>> GetSalesAsync()
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetSalesAsync(c);
    }

    public async Task<IReadOnlyList<DeletedPurchaseDto>> GetPurchasesAsync()
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetPurchasesAsync(c);
    }

    public async Task<IReadOnlyList<DeletedReturnsInDto>> GetReturnsInAsync()
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetReturnsInAsync(c);
    }

    public async Task<IReadOnlyList<DeletedReturnsOutDto>> GetReturnsOutAsync()
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetReturnsOutAsync(c);
    }

    public async Task<IReadOnlyList<DeletedPurchaseOrderDto>> GetPurchaseOrdersAsync()
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetPurchaseOrdersAsync(c);
    }

    public async Task<IReadOnlyList<DeletedInventoryTransferDto>> GetInventoryTransfersAsync()
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetInventoryTransfersAsync(c);
    }

    public async Task<IReadOnlyList<DeletedWriteOffDto>> GetWriteOffsAsync()
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetWriteOffsAsync(c);
    }

    /// <summary>
    /// Opens a connection and transaction for one unit of work. It commits and returns Success only
    /// if the work does not throw; otherwise it rolls back and rethrows, so a failure reaches the
    /// caller as an exception, never as a failed FensatixResponse.
    /// </summary>
    private async Task<FensatixResponse> Tx(Func<SqlConnection, SqlTransaction, Task> work)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = (SqlTransaction)c.BeginTransaction();
        try
        {
            // The work receives this call's connection and transaction and must attach the
            // transaction to its commands, since SqlClient rejects commands on a connection with a
            // pending local transaction that lack it.
            await work(c, t);
            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            // Rollback runs before the exception leaves, and the await using declarations then
            // dispose both the transaction and the connection.
            await t.RollbackAsync();
            throw;
        }
    }
}
