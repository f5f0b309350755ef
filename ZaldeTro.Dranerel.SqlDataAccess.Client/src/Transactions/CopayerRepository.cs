/*
 * Stores copayers and their copayment coverage rows through CopayerSqlStore. Each public call
 * without a connection parameter opens its own connection from the factory. Writes run in a
 * transaction and, unless in replay mode, add an outbox record through OutboxSync on that same
 * transaction, so the row change and its sync event commit or roll back together. Replay overloads
 * that take a connection and transaction add no outbox record and leave commit or rollback to the
 * caller. Reads use their own connection with no transaction, and several writes read the prior
 * state first so that delete events can carry it.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions;
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.Inventory;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using System.Data;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;
/// <summary>
/// Implements IRefreshable explicitly as well, so that RefreshAsync can return both IReadOnlyList
/// and IEnumerable shapes.
/// </summary>
public sealed class CopayerRepository : ICopayerRepository, IRepository<CopayerDTO>, IRefreshable<CopayerDTO>
{
    /// <summary>
    /// Every method without a connection parameter creates, opens and disposes its own connection
    /// from this factory.
    /// </summary>
    private ISqlConnectionFactory _connectionFactory;
    /// <summary>
    /// All SQL goes through this store, which is built once for each repository instance.
    /// </summary>
    private readonly CopayerSqlStore _store;

    public CopayerRepository(ISqlConnectionFactory connectionFactory)
    {
        this._connectionFactory = connectionFactory;
        _store = new CopayerSqlStore();
    }

    /// <summary>
    /// Passes false, so the insert adds an outbox create record in the same transaction.
    /// </summary>
    public Task<FensatixResponse> SaveAsync(CopayerDTO copayer, int companyId) => SaveAsync(copayer, companyId, false);

    /// <summary>
    /// Passes true, so the store keeps replay state and no outbox record is added, but the call
    /// still runs in its own transaction.
    /// </summary>
    public Task<FensatixResponse> SaveReplayAsync(CopayerDTO copayer, int companyId) => SaveAsync(copayer, companyId, true);

    /// <summary>
    /// Runs inside the caller's transaction and neither commits nor rolls back. It returns success
    /// whenever the insert does not throw, and exceptions reach the caller.
    /// </summary>
    public async Task<FensatixResponse> SaveReplayAsync(CopayerDTO copayer, int companyId, SqlConnection connection, SqlTransaction transaction)
    {
        await _store.InsertAsync(copayer, companyId, true, connection, transaction);
        return new FensatixResponse(true, "Success");
    }

    public async Task<FensatixResponse> UpdateAsync(CopayerDTO copayer) => await UpdateAsync(copayer, false);

    public async Task<FensatixResponse> UpdateReplayAsync(CopayerDTO copayer, SqlConnection connection, SqlTransaction transaction)
    {
        // Success depends only on the store returning a value; a null result becomes a failure
        // response rather than an exception.
        var updatedRows = await _store.UpdateAsync(copayer, preserveReplayState: true, connection, transaction);
        return updatedRows.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Copayer row was not updated.");
    }

    public async Task<FensatixResponse> DeleteAsync(int copayerId)
    {
        // The row is read first, on a separate connection outside the transaction, so the outbox
        // delete record can carry the removed state. If nothing is found, the delete still runs
        // but no outbox record is added.
        var deletedEntity = await RetrieveAsync(copayerId);
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();

        try
        {
            // Reuses the replay delete on this connection so that the row removal and the outbox
            // record share one transaction.
            var response = await DeleteReplayAsync(copayerId, connection, transaction);
            if (response.Status)
            {
                if (deletedEntity is not null)
                {
                    await OutboxSync.EnqueueDeleteAsync(
                        "copayer",
                        copayerId,
                        null,
                        deletedEntity,
                        connection,
                        transaction);
                }
                await transaction.CommitAsync();
            }
            else
            {
                // When the store reports no value, the transaction is rolled back and the failure
                // response is returned without throwing.
                await transaction.RollbackAsync();
            }
            return response;
        }
        catch
        {
            // The transaction is rolled back and the original exception is rethrown unchanged,
            // which is the same pattern every transactional write here follows.
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> DeleteReplayAsync(int copayerId, SqlConnection connection, SqlTransaction transaction)
    {
        var deletedRows = await _store.DeleteAsync(copayerId, connection, transaction);
        return deletedRows.HasValue
            ? new FensatixResponse(true, "Success")
            : new FensatixResponse(false, "Copayer row was not deleted.");
    }

    /// <summary>
    /// Passes on the store's nullable result; DeleteAsync treats null as "no prior state to log".
    /// </summary>
    public async Task<CopayerDTO?> RetrieveAsync(int copayerId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveAsync(copayerId, connection);
    }

    /// <summary>
    /// Returns the store's list for the company on a connection that has no transaction.
    /// </summary>
    public async Task<IReadOnlyList<CopayerDTO>> RefreshAsync(int companyId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RefreshAsync(companyId, connection);
    }

    public async Task<IReadOnlyList<CopaymentDto>> RetrieveCoverageAsync(int copayerId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveCoverageAsync(copayerId, connection);
    }

    public async Task<FensatixResponse> SaveCoverageAsync(CopaymentDto coverage)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();

        try
        {
            await _store.InsertCoverageAsync(coverage, connection, transaction);
            // The outbox create uses coverage.ID as its key, read after the insert, within the
            // same transaction.
            await OutboxSync.EnqueueCreateAsync("copayment", coverage.ID, null, coverage, connection, transaction);
            await transaction.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> SaveCoverageReplayAsync(CopaymentDto coverage, SqlConnection connection, SqlTransaction transaction)
    {
        await _store.InsertCoverageAsync(coverage, connection, transaction);
        return FensatixResponse.Success;
    }

    public async Task<FensatixResponse> UpdateCoverageAsync(CopaymentDto coverage)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();

        try
        {
            // The store returns a bool. On false, the method rolls back explicitly and returns a
            // failure response instead of throwing.
            if (await _store.UpdateCoverageAsync(coverage, connection, transaction))
            {
                await OutboxSync.EnqueueUpdateAsync("copayment", coverage.ID, null, coverage, connection, transaction);
                await transaction.CommitAsync();
                return FensatixResponse.Success;
            }

            await transaction.RollbackAsync();
            return new FensatixResponse(false, "Coverage row was not updated.");
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> UpdateCoverageReplayAsync(CopaymentDto coverage, SqlConnection connection, SqlTransaction transaction)
    {
        return await _store.UpdateCoverageAsync(coverage, connection, transaction)
            ? FensatixResponse.Success
            : new FensatixResponse(false, "Coverage row was not updated.");
    }

    public async Task<FensatixResponse> DeleteCoverageAsync(int coverageId)
    {
        // Unlike DeleteAsync, a missing coverage row ends the call early, before any connection or
        // transaction is opened for the delete.
        var deletedCoverage = await RetrieveCoverageByIdAsync(coverageId);
        if (deletedCoverage is null)
        {
            return new FensatixResponse(false, "Coverage row was not found.");
        }

        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();

        try
        {
            if (await _store.DeleteCoverageAsync(coverageId, connection, transaction))
            {
                // The record built by the lookup above becomes the payload of the delete event.
                await OutboxSync.EnqueueDeleteAsync("copayment", coverageId, null, deletedCoverage, connection, transaction);
                await transaction.CommitAsync();
                return FensatixResponse.Success;
            }

            await transaction.RollbackAsync();
            return new FensatixResponse(false, "Coverage row was not deleted.");
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    public async Task<FensatixResponse> DeleteCoverageReplayAsync(int coverageId, SqlConnection connection, SqlTransaction transaction)
    {
        return await _store.DeleteCoverageAsync(coverageId, connection, transaction)
            ? FensatixResponse.Success
            : new FensatixResponse(false, "Coverage row was not deleted.");
    }

    /// <summary>
    /// Replaces a copayer's whole coverage set in one transaction. For example, with 2 old rows and
    /// 3 new ones, the outbox gets 2 delete records followed by 3 create records, all committed
    /// with the replacement. An empty coverage collection produces only the delete records.
    /// </summary>
    public async Task<FensatixResponse> ReplaceCoverageAsync(int copayerId, IReadOnlyCollection<CopaymentDto> coverage)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();

        try
        {
            // The previous rows are read inside the transaction and before the replace, so the
            // delete records list exactly the rows that the replace removes.
            var previousCoverage = await _store.RetrieveCoverageAsync(copayerId, connection, transaction);
            await _store.ReplaceCoverageAsync(copayerId, coverage, connection, transaction);

            foreach (var previousCoverageItem in previousCoverage)
            {
                await OutboxSync.EnqueueDeleteAsync("copayment", previousCoverageItem.ID, null, previousCoverageItem, connection, transaction);
            }

            foreach (var coverageItem in coverage)
            {
                await OutboxSync.EnqueueCreateAsync("copayment", coverageItem.ID, null, coverageItem, connection, transaction);
            }

            await transaction.CommitAsync();
            return FensatixResponse.Success;
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// This private lookup runs on its own connection; only DeleteCoverageAsync uses it.
    /// </summary>
    private async Task<CopaymentDto?> RetrieveCoverageByIdAsync(int coverageId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.RetrieveCoverageByIdAsync(coverageId, connection);
    }

    /// <summary>
    /// Forwards the call to the store inside the caller's transaction, with no outbox record and no
    /// response object.
    /// </summary>
    public Task InsertSaleChargeAsync(int copayerId, int saleId, decimal amount, SqlConnection connection, SqlTransaction transaction)
        => _store.InsertSaleChargeAsync(copayerId, saleId, amount, connection, transaction);

    /// <summary>
    /// Forwards the amount to the store inside the caller's transaction; no outbox record is
    /// written.
    /// </summary>
    public Task ApplyBalanceDeltaAsync(int copayerId, decimal amount, SqlConnection connection, SqlTransaction transaction)
        => _store.ApplyBalanceDeltaAsync(copayerId, amount, connection, transaction);

    /// <summary>
    /// Only copayer.ID is used, so a null copayer throws NullReferenceException before any query
    /// runs.
    /// </summary>
    public async Task<DataTable> GetItemsCoveredAsync(CopayerDTO copayer)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetItemsCoveredAsync(copayer.ID, connection);
    }

    public async Task<DataTable> GetRecentTransactionsAsync(CopayerDTO copayer)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetRecentTransactionsAsync(copayer.ID, connection);
    }

    public async Task<DataTable> GetAllTransactionsAsync(CopayerDTO copayer)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        return await _store.GetAllTransactionsAsync(copayer.ID, connection);
    }

    /// <summary>
    /// Shared by SaveAsync and SaveReplayAsync. The flag is passed to the store and also decides
    /// whether the outbox create is added.
    /// </summary>
    private async Task<FensatixResponse> SaveAsync(CopayerDTO copayer, int companyId, bool preserveReplayState)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();

        try
        {
            await _store.InsertAsync(copayer, companyId, preserveReplayState, connection, transaction);
            if (!preserveReplayState)
            {
                await OutboxSync.EnqueueCreateAsync("copayer", copayer.ID, null, copayer, connection, transaction);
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

    private async Task<FensatixResponse> UpdateAsync(CopayerDTO copayer, bool preserveReplayState)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await using var transaction = connection.BeginTransaction();

        try
        {
            // The flag goes to the store here and also gates the outbox update below, which is
            // skipped in replay mode.
            var updatedRows = await _store.UpdateAsync(copayer, preserveReplayState, connection, transaction);
            var response = updatedRows.HasValue
                ? new FensatixResponse(true, "Success")
                : new FensatixResponse(false, "Copayer row was not updated.");

            // Only a successful update commits. Otherwise the rollback undoes whatever the store
            // did, and the failure response is returned.
            if (response.Status)
            {
                if (!preserveReplayState)
                {
                    await OutboxSync.EnqueueUpdateAsync("copayer", copayer.ID, null, copayer, connection, transaction);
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
    /// Awaits the public method so that its IReadOnlyList result can be returned as IEnumerable.
    /// </summary>
    async Task<IEnumerable<CopayerDTO>> IRefreshable<CopayerDTO>.RefreshAsync(int companyId)
    {
        return await this.RefreshAsync(companyId);
    }

    /// <summary>
    /// Adds to the existing coverage instead of overwriting it. The current rows are read on a
    /// separate connection, the new items are appended, and the combined list goes to
    /// ReplaceCoverageAsync in a new transaction. For example, with 2 existing rows and 1 new item,
    /// 3 rows are written, and the outbox gets 2 delete records and 3 create records.
    /// </summary>
    public async Task<FensatixResponse> AddItemsCovered(IEnumerable<Copayment> items, CopayerDTO copayer)
    {
        var currentCoverage = (await RetrieveCoverageAsync(copayer.ID)).ToList();
        currentCoverage.AddRange(items.Select(item => new CopaymentDto
        {
            CopayerId = copayer.ID,
            ItemType = item.Item is Product ? CopaymentItemType.Product : CopaymentItemType.Service,
            ItemId = item.Item.ID,
            PercentageCovered = item.PercentageCovered
        }));

        return await ReplaceCoverageAsync(copayer.ID, currentCoverage);
    }
}
