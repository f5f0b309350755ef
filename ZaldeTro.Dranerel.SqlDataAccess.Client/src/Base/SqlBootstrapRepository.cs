/*
 * Reads and writes the local bootstrap status held in the bootstrap_status table, stored as an
 * integer and cast back to the enum. Each call opens its own connection. SQL errors thrown by the
 * commands become a Failed status or a Failure response instead of exceptions.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using Microsoft.Data.SqlClient;
using System;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Base;

public class SqlBootstrapRepository : ILocalBootstrapRepository
{
    ISqlConnectionFactory _connectionFactory;
    public SqlBootstrapRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;

    }
    public async Task<LocalBootstrapStatus> GetBootstrapStatus()
    {
        using var newcon = _connectionFactory.Create();
        await newcon.OpenAsync();
        SqlCommand cmd = newcon.CreateCommand();

        cmd.Connection = newcon;

        cmd.CommandText =
            """
                SELECT local_bootstrap_status
                FROM bootstrap_status
            """;
        try
        {
            var reader = await cmd.ExecuteReaderAsync();
            // An empty table yields Failed. With several rows, the loop keeps the last value read.
            // Errors from OpenAsync happen before the try, so they are thrown to the caller.
            if (!reader.HasRows) return LocalBootstrapStatus.Failed;

            LocalBootstrapStatus status = LocalBootstrapStatus.Unknown;
            while (await reader.ReadAsync())
            {
                status = (LocalBootstrapStatus)reader.GetInt32(0);
            }
            return status;
        }
        catch (SqlException ex)
        {
            return LocalBootstrapStatus.Failed;
        }
    }

    public async Task<FensatixResponse> SetBootstrapStatus(LocalBootstrapStatus status)
    {
        using var newcon = _connectionFactory.Create();
        await newcon.OpenAsync();
        SqlCommand cmd = newcon.CreateCommand();

        cmd.Connection = newcon;

        cmd.Parameters.AddWithValue("@bootstrap_status", status);

        // There is no WHERE clause, so every row is set. On an empty table nothing changes, but
        // Success is still returned.
        cmd.CommandText =
            """
                update bootstrap_status set local_bootstrap_status = @bootstrap_status
            """;
        try
        {

            await cmd.ExecuteNonQueryAsync();
            return FensatixResponse.Success;
        }
        catch (SqlException ex)
        {
            return FensatixResponse.Failure;
        }
    }
}
