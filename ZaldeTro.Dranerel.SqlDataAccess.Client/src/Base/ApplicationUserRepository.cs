/*
 * Stores application users in SQL, where each user is a person row plus an account row with a
 * hashed passcode, location links and roles. Every public method creates and opens its own
 * connection from the factory, starts a transaction where it writes, and hands both to the
 * internal store, which runs the SQL. Normal writes then add an outbox entry on the same
 * connection and transaction before committing, while the Replay methods apply the same changes
 * without one. Bad input returns a failed response and never opens a connection, and an exception
 * rolls back and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Base;
using Microsoft.Data.SqlClient;
using System.Data;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Base
{
    /// <summary>
    /// SQL store for application users.
    /// <para>The interface-mandated single-argument save and update methods return failure
    /// and direct callers to the overloads that take a passcode and location ids.</para>
    /// </summary>
    public sealed class ApplicationUserRepository : IApplicationUserRepository,
        ZaldeTro.Dranerel.DataAccess.Abstractions.IRepository<global::ZaldeTro.Dranerel.dto.Base.ApplicationUserDTO>,
        ZaldeTro.Dranerel.DataAccess.Abstractions.IRefreshable<global::ZaldeTro.Dranerel.dto.Base.ApplicationUserDTO>
    {
        /// <summary>
        /// Used only to create a fresh connection per call, so no connection or transaction
        /// outlives a single method.
        /// </summary>
        private ISqlConnectionFactory connectionFactory;
        /// <summary>
        /// Built in the constructor and shared by every method; each call passes it the connection
        /// and, for writes, the transaction to use.
        /// </summary>
        private readonly ApplicationUserSqlStore _store;

        /// <summary>
        /// Opens its own connection and transaction around the overload below. It commits only when
        /// the response Status is true, so a failed name check is rolled back without an exception.
        /// </summary>
        public async Task<FensatixResponse> SaveReplayAsync(ApplicationUserDTO user, int companyId)
        {
            await using Microsoft.Data.SqlClient.SqlConnection connection = connectionFactory.Create();
            await connection.OpenAsync();
            await using Microsoft.Data.SqlClient.SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                FensatixResponse response = await SaveReplayAsync(user, companyId, connection, transaction);
                // A validation failure comes back as a response rather than an exception, so it
                // needs this explicit rollback branch.
                if (response.Status)
                {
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
                // Undoes a person insert that succeeded before the account insert threw, then
                // rethrows to the caller.
                await transaction.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// Joins a caller's transaction and never commits or rolls back itself; the caller decides
        /// from the returned Status. No passcode or location rows are written here.
        /// </summary>
        public async Task<FensatixResponse> SaveReplayAsync(ApplicationUserDTO user, int companyId,
            Microsoft.Data.SqlClient.SqlConnection connection, SqlTransaction transaction)
        {
            // This check runs before any SQL, so a blank or whitespace Name returns failure with
            // nothing written.
            if (string.IsNullOrWhiteSpace(user.Name))
            {
                return new FensatixResponse(false, "Invalid name!");
            }
            // Person first, then account: the account insert runs second on the same transaction,
            // so a throw from it leaves the person insert to be rolled back by the caller.
            await _store.InsertPersonAsync(user, connection, transaction);
            // Passes string.Empty as the second argument, where SaveAsync passes the output of
            // Security.GetHashString.
            await _store.InsertAccountAsync(user, string.Empty, companyId, connection, transaction);
            return FensatixResponse.Success;
        }

        /// <summary>
        /// Updates the person row and copies the email onto the users row, inside the caller's
        /// transaction. An ID of 0 is rejected before any command is built.
        /// </summary>
        public async Task<FensatixResponse> UpdateReplayAsync(ApplicationUserDTO user,
            Microsoft.Data.SqlClient.SqlConnection connection, SqlTransaction transaction)
        {
            if (user.ID == 0)
            {
                return new FensatixResponse(false, "A valid ID is required.");
            }
            await using Microsoft.Data.SqlClient.SqlCommand command = connection.CreateCommand();
            command.Transaction = transaction;

            command.Parameters.AddWithValue("@id", user.ID);
            command.Parameters.AddWithValue("@firstname", user.FirstName);
            // AddWithValue with a plain null leaves the parameter unset and the command fails, so
            // optional fields are mapped to DBNull.Value to write SQL NULL.
            command.Parameters.AddWithValue("@othernames", (object?)user.OtherNames ?? DBNull.Value);
            command.Parameters.AddWithValue("@email", (object?)user.Email ?? DBNull.Value);
            command.Parameters.AddWithValue("@address", (object?)user.Address ?? DBNull.Value);
            command.Parameters.AddWithValue("@phone", (object?)user.Phone ?? DBNull.Value);
            command.Parameters.AddWithValue("@country", (object?)user.Country ?? DBNull.Value);
            command.Parameters.AddWithValue("@city", (object?)user.City ?? DBNull.Value);
            command.Parameters.AddWithValue("@inactive", user.IsInactive);
            // An AssociatedUser of 0 is stored as NULL rather than 0; for example 0 becomes NULL
            // and 17 stays 17.
            command.Parameters.AddWithValue("@userass", user.AssociatedUser == 0 ? DBNull.Value : user.AssociatedUser);

            command.CommandText =
            @"update person set firstname=@firstname, othernames=@othernames, email=@email,
            address=@address, phone=@phone, country=@country, city=@city, isinactive=@inactive,
            userass=@userass where id=@id";
            // Exactly one row must change; zero (unknown id) or more than one returns failure
            // before the users row is touched, and the caller's transaction can be rolled back.
            if (await command.ExecuteNonQueryAsync() != 1)
            {
                return new FensatixResponse(false, "User person row was not updated.");
            }
            // Reuses the same command and parameter set, so @email and @id keep their values. The
            // row count is not checked here, so a person with no users row still succeeds.
            command.CommandText = "update users set email=@email where person_id=@id";
            await command.ExecuteNonQueryAsync();
            return FensatixResponse.Success;
        }

        /// <summary>
        /// Runs the store delete in the caller's transaction and turns its result into a response,
        /// carrying the store's message on failure. No outbox entry is written.
        /// </summary>
        public async Task<FensatixResponse> DeleteReplayAsync(int id,
            Microsoft.Data.SqlClient.SqlConnection connection, SqlTransaction transaction)
        {
            DeleteApplicationUserResult result = await _store.DeleteAsync(id, connection, transaction);
            return result.Success ? FensatixResponse.Success : new FensatixResponse(false, result.Message);
        }

        /// <summary>
        /// The store is created here rather than injected, so every repository instance has its
        /// own.
        /// </summary>
        public ApplicationUserRepository(ISqlConnectionFactory connectionFactory)
        {
            this.connectionFactory = connectionFactory;
            _store = new ApplicationUserSqlStore();
        }

        /// <summary>
        /// Creates a user with a passcode and location links, then records the creation in the
        /// outbox. Both steps run on one transaction, and the commit comes only after the enqueue.
        /// </summary>
        public async Task<FensatixResponse> SaveAsync(ApplicationUserSaveRequest request, int companyId)
        {
            // All three parts are required; any missing one returns failure before a connection is
            // opened.
            if (request.ApplicationUser == null || request.Passcode == null || request.LocationIds == null)
            {
                return new FensatixResponse(false, "Incomplete request body");
            }
            if (string.IsNullOrWhiteSpace(request.ApplicationUser.Name))
            {
                return new FensatixResponse(false, "Invalid name!");
            }

            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                // The passcode goes to the store only as the output of Security.GetHashString; the
                // plain value is never passed on.
                await _store.InsertAsync(request.ApplicationUser,
                    Security.GetHashString(request.Passcode), companyId, request.LocationIds, connection, transaction);
                // Gets the same connection and transaction and runs before the commit, so an
                // exception here rolls back the insert too.
                await OutboxSync.EnqueueCreateAsync("applicationuser", request.ApplicationUser.ID, null,
                    request, connection, transaction);
                await transaction.CommitAsync();
                return FensatixResponse.Success;
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        /// <summary>Replay variant of <see cref="SaveAsync(ApplicationUserSaveRequest, int)"/> that does not enqueue outbox.</summary>
        public async Task<FensatixResponse> SaveReplayAsync(ApplicationUserSaveRequest request, int companyId)
        {
            // The same checks and insert as SaveAsync, but no outbox entry is queued.
            if (request.ApplicationUser == null || request.Passcode == null || request.LocationIds == null)
            {
                return new FensatixResponse(false, "Incomplete request body");
            }
            if (string.IsNullOrWhiteSpace(request.ApplicationUser.Name))
            {
                return new FensatixResponse(false, "Invalid name!");
            }

            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                await _store.InsertAsync(request.ApplicationUser,
                    Security.GetHashString(request.Passcode), companyId, request.LocationIds, connection, transaction);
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
        /// Applies the store update and queues an outbox update only when the store returns a
        /// value.
        /// </summary>
        public async Task<FensatixResponse> UpdateAsync(ApplicationUserWithLocations request)
        {
            if (request.ApplicationUser == null || request.LocationIds == null)
            {
                return new FensatixResponse(false, "Incomplete request body");
            }

            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                // A null result means the store made no update. The transaction is rolled back and
                // failure returned, so no outbox entry is written for it.
                int? newId = await _store.UpdateAsync(request.ApplicationUser, request.LocationIds, connection, transaction);
                if (!newId.HasValue)
                {
                    await transaction.RollbackAsync();
                    return new FensatixResponse(false, "Application user was not updated.");
                }
                if (newId.HasValue)
                {
                    await OutboxSync.EnqueueUpdateAsync("applicationuser", request.ApplicationUser.ID, null,
                        request, connection, transaction);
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
        /// Deletes a user and queues an outbox delete that carries the user's data as it was before
        /// the delete.
        /// </summary>
        public async Task<FensatixResponse> DeleteAsync(int id)
        {
            // Capture user state before deletion for outbox enqueue
            ApplicationUserDTO? deletedUser = await RetrieveAsync(id);

            // The lookup above used its own connection before this transaction began, so the
            // snapshot is not part of the delete's transaction.
            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                DeleteApplicationUserResult result = await _store.DeleteAsync(id, connection, transaction);
                if (result.Success)
                {
                    // When no user was found, the delete still runs and commits, but no outbox
                    // entry is queued.
                    if (deletedUser != null)
                    {
                        await OutboxSync.EnqueueDeleteAsync("applicationuser", id, null,
                            deletedUser, connection, transaction);
                    }
                    await transaction.CommitAsync();
                }
                else
                {
                    await transaction.RollbackAsync();
                }
                return new FensatixResponse(result.Success, result.Message);
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// Read only: no transaction is opened, and the connection is closed when the method
        /// returns.
        /// </summary>
        public async Task<ApplicationUserDTO> RetrieveAsync(int id)
        {
            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RetrieveAsync(id, connection);
        }

        /// <summary>
        /// The passcode is passed through Security.GetHashString before the store compares it, so
        /// the same function must be used on every write path. The optional location is passed on
        /// unchanged.
        /// </summary>
        public async Task<ApplicationUserDTO> GetUserByUsernameAndPassword(string username, string passcode,
            BusinessLocationDTO? location = null)
        {
            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.AuthenticateAsync(username,
                Security.GetHashString(passcode), location, connection);
        }

        /// <summary>
        /// Returns every user for the company through the store on a short-lived connection, with
        /// no transaction.
        /// </summary>
        public async Task<IReadOnlyList<ApplicationUserDTO>> RefreshAsync(int companyId)
        {
            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            return await _store.RefreshAsync(companyId, connection);
        }

        /// <summary>
        /// Replaces the user's roles and queues an outbox update carrying the user with the new
        /// roles.
        /// </summary>
        public async Task<FensatixResponse> ChangeRolesAsync(RolesChangeRequest request)
        {
            if (request.ApplicationUser == null || request.Roles == null)
            {
                return new FensatixResponse(false, "Incomplete request body");
            }

            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                await _store.ReplaceRolesAsync(request.ApplicationUser.ID, request.Roles, connection, transaction);
                // Changes the caller's DTO so the outbox payload below carries the new roles.
                request.ApplicationUser.Role = request.Roles;
                // The payload has LocationIds set to null, unlike UpdateAsync, which sends the
                // list it was given.
                await OutboxSync.EnqueueUpdateAsync("applicationuser", request.ApplicationUser.ID, null,
                    new ApplicationUserWithLocations { ApplicationUser = request.ApplicationUser, LocationIds = null }, connection, transaction);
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
        /// Changes a passcode only when the old one checks out. The check and the update share one
        /// transaction, so both run against the same state.
        /// </summary>
        public async Task<FensatixResponse> ChangePassCodeAsync(PasswordChangeRequest request)
        {
            if (request.ApplicationUser == null || request.OldPasscode == null || request.NewPasscode == null)
            {
                return new FensatixResponse(false, "Incomplete request body");
            }

            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                // Compares the result of Security.GetHashString for the old passcode with the
                // stored value; a mismatch rolls back and returns failure.
                if (!await _store.PasscodeMatchesAsync(request.ApplicationUser.ID,
                    Security.GetHashString(request.OldPasscode), connection, transaction))
                {
                    await transaction.RollbackAsync();
                    return new FensatixResponse(false, "Bad response from db");
                }
                // A false result rolls back, so the passcode is unchanged.
                if (!await _store.UpdatePasscodeAsync(request.ApplicationUser.ID,
                    Security.GetHashString(request.NewPasscode), connection, transaction))
                {
                    await transaction.RollbackAsync();
                    return new FensatixResponse(false, "Attempted to update multiple");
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
        /// Sets a new random passcode and returns the plain value in the response message, since
        /// only its Security.GetHashString output is stored.
        /// </summary>
        public async Task<FensatixResponse> ResetPassCodeAsync(ApplicationUserDTO user)
        {
            if (user.ID == 0)
            {
                return new FensatixResponse(false, "Invalid user id");
            }
            // Generated before the connection opens; if the update fails, this value is discarded
            // and never returned.
            string passcode = Security.GetRandomPassCode();

            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                if (!await _store.UpdatePasscodeAsync(user.ID,
                    Security.GetHashString(passcode), connection, transaction))
                {
                    await transaction.RollbackAsync();
                    return new FensatixResponse(false, "Attempted to update multiple");
                }
                await transaction.CommitAsync();
                // On success the message field holds the new plain passcode, not a status text.
                return new FensatixResponse(true, passcode);
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// Both public methods share one helper, differing only in the flag value.
        /// </summary>
        public Task ActivateAsync(ApplicationUserDTO user)
        {
            return SetInactiveAsync(user, false);
        }

        public Task InActivateAsync(ApplicationUserDTO user)
        {
            return SetInactiveAsync(user, true);
        }

        /// <summary>
        /// Updates the database and then the DTO. Nothing is returned, so a failed store update
        /// shows only in the DTO keeping its old IsInactive.
        /// </summary>
        private async Task SetInactiveAsync(ApplicationUserDTO user, bool inactive)
        {
            await using var connection = connectionFactory.Create();
            await connection.OpenAsync();
            await using var transaction = connection.BeginTransaction();

            try
            {
                // The DTO flag is changed only when the store reports success, so it never shows a
                // state that was rolled back.
                if (await _store.SetInactiveAsync(user.ID, inactive, connection, transaction))
                {
                    user.IsInactive = inactive;
                    await transaction.CommitAsync();
                }
                else
                {
                    await transaction.RollbackAsync();
                }
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// Sets the user's passcode and replaces the user's location links on one transaction. It
        /// requires FirstName, where the Save methods require Name.
        /// </summary>
        public async Task<FensatixResponse> MakeSecurityPrincipal(ApplicationUserDTO entity, string passCode,
            List<int> locationIDs)
        {
            if (string.IsNullOrWhiteSpace(entity.FirstName))
            {
                return new FensatixResponse(false, "Invalid name!");
            }

            using var newcon = connectionFactory.Create();
            await newcon.OpenAsync();
            var transaction = newcon.BeginTransaction();

            SqlCommand command = newcon.CreateCommand();
            command.Transaction = transaction;
            command.Connection = newcon;

            //update users table
            command.Parameters.AddWithValue("@person_id", entity.ID);
            // Only the output of Security.GetHashString is bound; the plain passcode never reaches
            // SQL.
            command.Parameters.AddWithValue("@passcode", Security.GetHashString(passCode));
            command.CommandText = "update users set passcode = @passcode where person_id = @person_id";
            // The reader is closed at once because the connection cannot run the next command
            // while a reader is still open.
            await (await command.ExecuteReaderAsync()).CloseAsync();

            //update userlocations
            command.CommandText = "delete from userlocations where userid = @person_id";
            // Deletes every location link first, so the insert loop below leaves exactly the given
            // ids. An empty list leaves the user with no locations.
            await command.ExecuteNonQueryAsync();
            // One parameter object is added once and its Value reset each pass, so the command is
            // reused for every insert; for ids [3, 5], two rows are inserted, (id, 3) and (id, 5).
            var locid = command.Parameters.Add("@locid", SqlDbType.Int);
            command.CommandText = "insert into userlocations values (@person_id, @locid)";
            foreach (var loc in locationIDs)
            {
                locid.Value = loc;
                await command.ExecuteNonQueryAsync();
            }

            await command.DisposeAsync();
            await command.Transaction.CommitAsync();
            // Returns success without checking how many rows the passcode update changed.
            return new FensatixResponse(true, "Success");
        }

        #region IRefreshable / IRepository shims

        /// <summary>
        /// Adapts the read-only list from the public RefreshAsync to the IEnumerable that the
        /// interface returns.
        /// </summary>
        async Task<IEnumerable<ApplicationUserDTO>> ZaldeTro.Dranerel.DataAccess.Abstractions.IRefreshable<global::ZaldeTro.Dranerel.dto.Base.ApplicationUserDTO>.RefreshAsync(int companyId)
        {
            return await RefreshAsync(companyId);
        }

        /// <summary>
        /// The single-argument form lacks a passcode, so it always returns failure without touching
        /// the database.
        /// </summary>
        Task<FensatixResponse> ZaldeTro.Dranerel.DataAccess.Abstractions.IRepository<global::ZaldeTro.Dranerel.dto.Base.ApplicationUserDTO>.SaveAsync(ApplicationUserDTO user, int companyId)
        {
            return Task.FromResult(new FensatixResponse(false, "Saving a user requires a passcode and locations. "
                + "Use SaveAsync(user, passCode, locationIds, companyId)."));
        }

        /// <summary>
        /// Always returns failure without touching the database, because no location list is given.
        /// </summary>
        Task<FensatixResponse> ZaldeTro.Dranerel.DataAccess.Abstractions.IRepository<global::ZaldeTro.Dranerel.dto.Base.ApplicationUserDTO>.UpdateAsync(ApplicationUserDTO user)
        {
            return Task.FromResult(new FensatixResponse(false, "Updating a user requires location assignments. Use UpdateAsync(user, locationIds)."));
        }

        /// <summary>
        /// Wraps the arguments in a save request so validation, hashing and the outbox entry all
        /// come from the request-based SaveAsync.
        /// </summary>
        public Task<FensatixResponse> SaveAsync(ApplicationUserDTO user, string passCode, List<int> locationIds, int companyId)
        {
            return SaveAsync(new ApplicationUserSaveRequest
            {
                ApplicationUser = user,
                Passcode = passCode,
                LocationIds = locationIds
            }, companyId);
        }

        /// <summary>
        /// Packs the user and ids into the request type and uses the request-based UpdateAsync,
        /// including its null checks.
        /// </summary>
        public Task<FensatixResponse> UpdateAsync(ApplicationUserDTO user, List<int> locationIds)
        {
            return UpdateAsync(new ApplicationUserWithLocations
            {
                ApplicationUser = user,
                LocationIds = locationIds
            });
        }

        /// <summary>
        /// Goes through the request form, so a null user or roles array returns failure rather than
        /// throwing.
        /// </summary>
        public Task<FensatixResponse> ChangeRolesAsync(ApplicationUserDTO user, string[] newRoles)
        {
            return ChangeRolesAsync(new RolesChangeRequest
            {
                ApplicationUser = user,
                Roles = newRoles
            });
        }

        /// <summary>
        /// Builds a request so the null checks and the old-passcode match in ChangePassCodeAsync
        /// apply.
        /// </summary>
        public Task<FensatixResponse> ChangePassCodeAsync(ApplicationUserDTO user, string oldPassCode, string newPassCode)
        {
            return ChangePassCodeAsync(new PasswordChangeRequest
            {
                ApplicationUser = user,
                OldPasscode = oldPassCode,
                NewPasscode = newPassCode
            });
        }
        #endregion
    }
}
