/*
 * Stores and reads stock discrepancy reports through StockDiscrepancyReportSqlStore, with
 * StockTakeDocumentSqlStore handed to it for reads. Non-replay methods open their own connection.
 * Their writes run in a transaction that commits only when the store reports a result, and rolls
 * back before rethrowing if an exception occurs. Replay overloads take the caller's connection and
 * transaction and never commit or roll back, so the caller owns the outcome. The replay flag is
 * passed on to the store unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Stocktaking;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Inventory;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;

public sealed class StockDiscrepancyReportRepository :
    IStockDiscrepancyReportRepository,
    IRepository<StockDiscrepancyReportDTO>,
    IRefreshable<StockDiscrepancyReportDTO>
{
    private ISqlConnectionFactory _connectionFactory;
    private readonly StockDiscrepancyReportSqlStore _store;
    private readonly StockTakeDocumentSqlStore _stockTakeStore;

    /// <summary>
    /// Returns the same list as LoadReportsAsync.
    /// </summary>
    async Task<IEnumerable<StockDiscrepancyReportDTO>> IRefreshable<StockDiscrepancyReportDTO>.RefreshAsync(int companyId) => await LoadReportsAsync(companyId);

    public StockDiscrepancyReportRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new StockDiscrepancyReportSqlStore();
        _stockTakeStore = new StockTakeDocumentSqlStore();
    }

    /// <summary>
    /// This and the next method both go to the private SaveAsync and differ only in the replay
    /// flag.
    /// </summary>
    public Task<FensatixResponse> SaveAsync(StockDiscrepancyReportDTO x, int companyId) =>
        SaveAsync(x, companyId, false);

    public Task<FensatixResponse> SaveReplayAsync(StockDiscrepancyReportDTO x, int companyId) =>
        SaveAsync(x, companyId, true);

    /// <summary>
    /// Runs inside the caller's transaction and returns Success whenever InsertAsync does not
    /// throw.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(StockDiscrepancyReportDTO x, int companyId, SqlConnection c, SqlTransaction t)
    {
        await _store.InsertAsync(x, companyId, true, c, t);
        return FensatixResponse.Success;
    }

    public async Task<FensatixResponse> UpdateAsync(StockDiscrepancyReportDTO x) =>
        await UpdateAsync(x, false);

    /// <summary>
    /// A null result from the store becomes a failure response, and the caller decides whether to
    /// roll back.
    /// </summary>
    public async Task<FensatixResponse> UpdateReplayAsync(StockDiscrepancyReportDTO x, SqlConnection c, SqlTransaction t) =>
        (await _store.UpdateAsync(x, true, c, t)).HasValue
            ? FensatixResponse.Success
            : new FensatixResponse(false, "Stock discrepancy report was not updated.");

    /// <summary>
    /// Only the ID of the report is used.
    /// </summary>
    public async Task<FensatixResponse> DeleteAsync(StockDiscrepancyReportDTO x) =>
        await DeleteAsync(x.ID);

    public async Task<FensatixResponse> DeleteAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            // A null result from the store means nothing was deleted. The method rolls back and
            // returns a failure rather than throwing.
            if (!(await _store.DeleteAsync(id, c, t)).HasValue)
            {
                await t.RollbackAsync();
                return new FensatixResponse(false, "Stock discrepancy report was not deleted.");
            }

            await t.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            // Rolls back and then rethrows the original exception, so callers see the store's
            // error.
            await t.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> DeleteReplayAsync(int id, SqlConnection c, SqlTransaction t) =>
        (await _store.DeleteAsync(id, c, t)).HasValue
            ? FensatixResponse.Success
            : new FensatixResponse(false, "Stock discrepancy report was not deleted.");

    public async Task<StockDiscrepancyReportDTO> RetrieveAsync(int id)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        // Both stores work on this single connection, with no transaction.
        return await _store.RetrieveAsync(id, _stockTakeStore, c);
    }

    public async Task<IReadOnlyList<StockDiscrepancyReportDTO>> LoadReportsAsync(int companyId)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        return await _store.GetManyAsync(companyId, _stockTakeStore, c);
    }

    public async Task<StockDiscrepancyReportDTO> GenerateNewReportAsync(StockTakeDocumentDTO stockTakeDocument)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        // Unlike the write methods, this runs without a transaction.
        return await _store.GenerateNewReportAsync(stockTakeDocument, c);
    }

    /// <summary>
    /// InsertAsync returns nothing that is checked, so success follows whenever no exception
    /// occurs.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(StockDiscrepancyReportDTO x, int companyId, bool replay)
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
    /// Follows the same commit-or-rollback pattern as DeleteAsync, but calls the store's
    /// UpdateAsync with the replay flag.
    /// </summary>
    private async Task<FensatixResponse> UpdateAsync(StockDiscrepancyReportDTO x, bool replay)
    {
        await using var c = _connectionFactory.Create();
        await c.OpenAsync();
        await using var t = c.BeginTransaction();

        try
        {
            if (!(await _store.UpdateAsync(x, replay, c, t)).HasValue)
            {
                await t.RollbackAsync();
                return new FensatixResponse(false, "Stock discrepancy report was not updated.");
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
}
