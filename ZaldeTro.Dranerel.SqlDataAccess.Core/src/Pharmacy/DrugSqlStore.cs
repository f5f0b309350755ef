/*
 * Stores and reads drug rows and their four child lists (classes, side effects, contraindications
 * and indications) through a connection supplied by the caller. Every write also takes the
 * caller's transaction, so a parent statement and its child statements commit or roll back
 * together. Insert reads the generated id through an OUTPUT clause and stores it on the DTO before
 * ReplaceChildRowsAsync uses it. Update rewrites the parent row, deletes all of its child rows and
 * inserts them again. None of the read methods query the child tables; they return only the drug
 * row's own columns.
 */
using ZaldeTro.Dranerel.dto.Pharmacy;
using Microsoft.Data.SqlClient;
using System.Data;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Pharmacy
{
    public sealed class DrugSqlStore
    {
        /// <summary>
        /// The DTO is changed in place, since its ID is overwritten with the new key. Name must be
        /// non-blank, otherwise an ArgumentException is thrown before any SQL runs.
        /// </summary>
        public async Task InsertAsync(DrugDto drug, SqlConnection connection, SqlTransaction transaction)
        {
            ArgumentNullException.ThrowIfNull(drug);
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(transaction);

            if (string.IsNullOrWhiteSpace(drug.Name))
            {
                throw new ArgumentException("Invalid Name!", nameof(drug));
            }

            await using SqlCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@name", drug.Name);
            // The dose is stored as text. A null MaximumDailyDose becomes DBNull so the column
            // gets NULL; any other value is written as its ToString output.
            command.Parameters.AddWithValue("@maximum_dose", drug.MaximumDailyDose is { } mdd ? mdd.ToString() : DBNull.Value);
            command.CommandText = @"
            insert into drug (drug_name, max_daily_dose)
            output inserted.id
            values (@name, @maximum_dose)";
            object? newId = await command.ExecuteScalarAsync();
            // This has to happen before ReplaceChildRowsAsync, because every child insert takes
            // its drug_id from drug.ID.
            drug.ID = Convert.ToInt32(newId);

            await ReplaceChildRowsAsync(drug, connection, transaction);
        }

        /// <summary>
        /// Returns false, with no child rows touched, when the update affects anything other than
        /// exactly one row, for example an id that does not exist. The caller decides whether to
        /// roll back. An ID of 0 is rejected up front.
        /// </summary>
        public async Task<bool> UpdateAsync(DrugDto drug, SqlConnection connection, SqlTransaction transaction)
        {
            ArgumentNullException.ThrowIfNull(drug);
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(transaction);

            if (drug.ID == 0)
            {
                throw new ArgumentException("A valid ID is required.", nameof(drug));
            }

            await using SqlCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@id", drug.ID);
            command.Parameters.AddWithValue("@name", drug.Name);
            command.Parameters.AddWithValue("@maximum_dose", drug.MaximumDailyDose is { } mdd ? mdd.ToString() : DBNull.Value);
            command.CommandText = "update drug set drug_name = @name, max_daily_dose = @maximum_dose where id = @id";
            int affected = await command.ExecuteNonQueryAsync();
            if (affected != 1)
            {
                return false;
            }

            // The same command is reused, so @id is still bound. Clearing the children first makes
            // the later insert a replacement; without this step the re-inserted values would be
            // added next to the old ones.
            command.CommandText = @"
            delete from drug_classes where drug_id = @id;
            delete from drug_side_effect where drug_id = @id;
            delete from drug_contraindication where drug_id = @id;
            delete from drug_indications where drug_id = @id";
            await command.ExecuteNonQueryAsync();

            await ReplaceChildRowsAsync(drug, connection, transaction);
            return true;
        }

        /// <summary>
        /// The child rows are removed before the parent row, all in one batch. The affected count
        /// covers every statement in the batch, so true means at least one row was deleted from any
        /// of the five tables.
        /// </summary>
        public async Task<bool> DeleteAsync(int drugId, SqlConnection connection, SqlTransaction transaction)
        {
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(transaction);

            await using SqlCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@id", drugId);
            command.CommandText = @"
            delete from drug_classes where drug_id = @id;
            delete from drug_side_effect where drug_id = @id;
            delete from drug_contraindication where drug_id = @id;
            delete from drug_indications where drug_id = @id;
            delete from drug where id = @id";
            int affected = await command.ExecuteNonQueryAsync();
            return affected > 0;
        }

        /// <summary>
        /// Loads every drug row with no filter and no ORDER BY, so the order of the list is
        /// whatever the database returns.
        /// </summary>
        public async Task<IReadOnlyList<DrugDto>> RefreshAsync(SqlConnection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);

            await using SqlCommand command = connection.CreateCommand();
            command.CommandText = "select id, drug_name, max_daily_dose from drug";
            await using SqlDataReader reader = await command.ExecuteReaderAsync();
            var drugs = new List<DrugDto>();
            while (await reader.ReadAsync())
            {
                // A NULL max_daily_dose is read as a null dose string instead of calling GetString
                // on DBNull.
                drugs.Add(new DrugDto(reader.GetString("drug_name"), reader["max_daily_dose"] is DBNull ? null : reader.GetString("max_daily_dose"))
                {
                    ID = reader.GetInt32("id")
                });
            }
            return drugs;
        }

        public async Task<DrugDto?> RetrieveByIdAsync(int drugId, SqlConnection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);

            await using SqlCommand command = connection.CreateCommand();
            command.Parameters.AddWithValue("@id", drugId);
            command.CommandText = "select id, drug_name, max_daily_dose from drug where id = @id";
            await using SqlDataReader reader = await command.ExecuteReaderAsync();
            // An unknown id gives null rather than an exception.
            if (!await reader.ReadAsync())
            {
                return null;
            }
            return new DrugDto(reader.GetString("drug_name"), reader["max_daily_dose"] is DBNull ? null : reader.GetString("max_daily_dose"))
            {
                ID = reader.GetInt32("id")
            };
        }

        public async Task<DrugDto?> RetrieveByNameAsync(string name, SqlConnection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);

            await using SqlCommand command = connection.CreateCommand();
            command.Parameters.AddWithValue("@name", name);
            // Matching is exact under the column's collation. If several rows share the name, only
            // the first one read is returned.
            command.CommandText = "select id, drug_name, max_daily_dose from drug where drug_name = @name";
            await using SqlDataReader reader = await command.ExecuteReaderAsync();
            if (!await reader.ReadAsync())
            {
                return null;
            }
            return new DrugDto(reader.GetString("drug_name"), reader["max_daily_dose"] is DBNull ? null : reader.GetString("max_daily_dose"))
            {
                ID = reader.GetInt32("id")
            };
        }

        private static async Task ReplaceChildRowsAsync(DrugDto drug, SqlConnection connection, SqlTransaction transaction)
        {
            await using SqlCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            command.Parameters.AddWithValue("@drug_id", drug.ID);
            SqlParameter value = command.Parameters.Add("@value", SqlDbType.VarChar);

            command.CommandText = "insert into drug_classes (drug_id, class) values (@drug_id, @value)";
            foreach (string drugClass in drug.BelongsToClass)
            {
                value.Value = drugClass;
                await command.ExecuteNonQueryAsync();
            }

            command.CommandText = "insert into drug_side_effect (drug_id, side_effect) values (@drug_id, @value)";
            foreach (string effect in drug.SideEffects)
            {
                value.Value = effect;
                await command.ExecuteNonQueryAsync();
            }

            command.CommandText = "insert into drug_contraindication (drug_id, contraindication) values (@drug_id, @value)";
            foreach (string contraindication in drug.Contraindications)
            {
                value.Value = contraindication;
                await command.ExecuteNonQueryAsync();
            }

            // Indications need three value parameters instead of one, so the collection is cleared
            // and rebuilt, and @drug_id has to be added again.
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@drug_id", drug.ID);
            command.Parameters.Add("@condition", SqlDbType.VarChar);
            command.Parameters.Add("@age", SqlDbType.VarChar);
            command.Parameters.Add("@dose", SqlDbType.VarChar);
            command.CommandText = @"
            insert into drug_indications (drug_id, condition, age, dose)
            values (@drug_id, @condition, @age, @dose)";
            foreach (DrugIndicationDto indication in drug.Indications)
            {
                command.Parameters["@condition"].Value = indication.Condition;
                command.Parameters["@age"].Value = indication.Age;
                // A null Dosage is written as DBNull; otherwise its ToString text is stored.
                command.Parameters["@dose"].Value = (object?)indication.Dosage?.ToString() ?? DBNull.Value;
                await command.ExecuteNonQueryAsync();
            }
        }
    }
}
