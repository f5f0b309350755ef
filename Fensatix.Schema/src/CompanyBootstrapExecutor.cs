/*
 * Runs one bootstrap SQL script with its parameters in a single transaction on the given
 * connection, and reports the outcome as an audit record. The connection is opened if it is not
 * already open. The script's SHA-256 hash is taken before execution. Failures from beginning the
 * transaction onward, including cancellation, become a failed audit carrying the exception
 * message, while a failed open still throws.
 */
using System.Security.Cryptography;
using System.Text;

namespace Fensatix.Schema;

public sealed class CompanyBootstrapExecutor
{
    public async Task<CompanyBootstrapExecutionAudit> ExecuteAsync(
        System.Data.Common.DbConnection connection,
        CompanyBootstrapInput input,
        CompanyBootstrapCommand bootstrap,
        CancellationToken cancellationToken = default
    )
    {
        if (connection.State != System.Data.ConnectionState.Open)
            await connection.OpenAsync(cancellationToken);

        DateTimeOffset startedAtUtc = DateTimeOffset.UtcNow;
        // Lowercase hex SHA-256 of the UTF-8 script text, 64 characters, stored in both success
        // and failure audits.
        string hash = Convert
            .ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(bootstrap.Sql)))
            .ToLowerInvariant();

        try
        {
            await using var transaction = await connection.BeginTransactionAsync(cancellationToken);
            try
            {
                await using var command = connection.CreateCommand();
                command.Transaction = transaction;
                command.CommandText = bootstrap.Sql;
                // Seconds, so five minutes.
                command.CommandTimeout = 300;

                foreach (var (key, value) in bootstrap.Parameters)
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = key;
                    // Null values become DBNull so the provider sends SQL NULL.
                    parameter.Value = value ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                }

                await command.ExecuteNonQueryAsync(cancellationToken);

                await transaction.CommitAsync(cancellationToken);
            }
            catch (Exception)
            {
                try
                {
                    // CancellationToken.None lets rollback run even when the caller's token is
                    // already cancelled, and the empty catch keeps a rollback error from replacing
                    // the original exception rethrown below.
                    await transaction.RollbackAsync(CancellationToken.None); // best effort
                }
                catch { }
                throw;
            }

            var audit = new CompanyBootstrapExecutionAudit(
                input.Id,
                input.CompanyName,
                startedAtUtc,
                DateTimeOffset.UtcNow,
                true,
                hash,
                null
            );

            return audit;
        }
        catch (Exception ex)
        {
            // Success is false and the error is the exception message.
            var audit = new CompanyBootstrapExecutionAudit(
                input.Id,
                input.CompanyName,
                startedAtUtc,
                DateTimeOffset.UtcNow,
                false,
                hash,
                ex.Message
            );

            return audit;
        }
    }
}
