/*
 * Persists drug rows through a SQL store, and no write here adds an outbox entry. Methods without
 * a connection argument open their own connection and transaction and call the overload that takes
 * a connection and transaction. They commit when its result succeeds and roll back on a failed
 * result or an exception. The IRepository members are implemented explicitly and route to these
 * same paths. Company ids are accepted but not used.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Pharmacy;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Pharmacy;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Pharmacy
{
    public sealed class DrugRepository : IDrugRepository, IRefreshable<DrugDto>
    {
        private ISqlConnectionFactory _connectionFactory;
        private readonly DrugSqlStore _store;

        public DrugRepository(ISqlConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
            _store = new DrugSqlStore();
        }

        /// <summary>
        /// IRepository.SaveAsync also lands here, so a plain save behaves exactly like a replayed
        /// one.
        /// </summary>
        public async Task<FensatixResponse> SaveReplayAsync(DrugDto drug)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                var result = await SaveReplayAsync(drug, connection, transaction);
                if (result.Status)
                {
                    await transaction.CommitAsync();
                }
                else
                {
                    await transaction.RollbackAsync();
                }

                return result;
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        public async Task<FensatixResponse> SaveReplayAsync(DrugDto drug, SqlConnection connection, SqlTransaction transaction)
        {
            // Reports success whenever the store call returns, so the rollback branch in the
            // wrapper only runs through the catch when the insert throws.
            await _store.InsertAsync(drug, connection, transaction);
            return new FensatixResponse(true, "Success");
        }

        /// <summary>
        /// companyId is dropped, and the insert is identical to the three-argument overload.
        /// </summary>
        public Task<FensatixResponse> SaveReplayAsync(DrugDto drug, int companyId, SqlConnection connection, SqlTransaction transaction)
        {
            return SaveReplayAsync(drug, connection, transaction);
        }

        public async Task<FensatixResponse> UpdateReplayAsync(DrugDto drug, SqlConnection connection, SqlTransaction transaction)
        {
            var updated = await _store.UpdateAsync(drug, connection, transaction);
            // This store returns a bool, unlike the nullable result from the drug product store;
            // false becomes a failure response and the wrapping method rolls back.
            return updated ? new FensatixResponse(true, "Success") : new FensatixResponse(false, "Drug row was not updated.");
        }

        public async Task<FensatixResponse> DeleteReplayAsync(int drugId, SqlConnection connection, SqlTransaction transaction)
        {
            var deleted = await _store.DeleteAsync(drugId, connection, transaction);
            // A false from the store becomes a failure response, and the IRepository delete then
            // rolls back.
            return deleted ? new FensatixResponse(true, "Success") : new FensatixResponse(false, "Drug row was not deleted.");
        }

        public async Task<IReadOnlyList<DrugDto>> RefreshAsync()
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            // No company id reaches the store, so the result does not depend on which company
            // asks.
            return await _store.RefreshAsync(connection);
        }

        public Task<IReadOnlyList<DrugDto>> RefreshAsync(int companyId)
        {
            // companyId is ignored, so this returns the same as RefreshAsync().
            return RefreshAsync();
        }

        public async Task<DrugDto?> RetrieveByIdAsync(int drugId)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RetrieveByIdAsync(drugId, connection);
        }

        public async Task<DrugDto?> RetrieveByNameAsync(string name)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RetrieveByNameAsync(name, connection);
        }

        async Task<IEnumerable<DrugDto>> IRefreshable<DrugDto>.RefreshAsync(int companyId)
        {
            // Explicit interface form that widens the read-only list to IEnumerable for
            // IRefreshable callers.
            return await RefreshAsync(companyId);
        }

        Task<DrugDto?> IRepository<DrugDto>.RetrieveAsync(int id)
        {
            // IRepository lookup by id goes to RetrieveByIdAsync.
            return RetrieveByIdAsync(id);
        }

        Task<FensatixResponse> IRepository<DrugDto>.SaveAsync(DrugDto item, int companyId)
        {
            // companyId is dropped, and the save takes the own-transaction insert path with no
            // outbox entry.
            return SaveReplayAsync(item);
        }

        /// <summary>
        /// Update and delete repeat the SaveReplayAsync wrapper: one connection and transaction per
        /// call, commit on a successful result, rollback otherwise.
        /// </summary>
        async Task<FensatixResponse> IRepository<DrugDto>.UpdateAsync(DrugDto item)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                var result = await UpdateReplayAsync(item, connection, transaction);
                if (result.Status)
                {
                    await transaction.CommitAsync();
                }
                else
                {
                    await transaction.RollbackAsync();
                }

                return result;
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        async Task<FensatixResponse> IRepository<DrugDto>.DeleteAsync(int id)
        {
            await using var connection = _connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                var result = await DeleteReplayAsync(id, connection, transaction);
                if (result.Status)
                {
                    await transaction.CommitAsync();
                }
                else
                {
                    await transaction.RollbackAsync();
                }

                return result;
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }
    }
}
