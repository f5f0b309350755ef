/*
 * Records payments that lower a copayer's stored running balance, and lists them back.
 * RecordPaymentAsync validates its input. In one transaction it then reads the current balance
 * under a lock, writes the reduced balance and inserts an audit row holding the before and after
 * figures. It returns that row with the id, timestamp and event id the insert sends back.
 * GetAdjustmentsAsync reads one copayer's rows, newest first, into a DataTable with display column
 * names and the recording person's name. Every query is limited to a single company id.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using ZaldeTro.Dranerel.SqlDataAccess.Core;

namespace MelveRo.DataAccess;

/// <summary>Copayer balance movements recorded as payments: each deposit or
/// settlement lowers the balance. Invoice charges remain in the normal sales flow.</summary>
internal sealed record CopayerBalanceAdjustment(
    long ID,
    int CopayerID,
    decimal Amount,
    decimal BalanceBefore,
    decimal BalanceAfter,
    string AdjustmentType,
    string ReferenceNumber,
    string? Notes,
    int CreatedBy,
    DateTime CreatedAt,
    Guid EventID);

internal sealed class CopayerBalanceAdjustmentRepository
{
    /// <summary>
    /// Each method creates, opens and disposes its own connection from this factory, so calls share
    /// no connection or transaction.
    /// </summary>
    private readonly ISqlConnectionFactory connectionFactory;

    public CopayerBalanceAdjustmentRepository(
        ISqlConnectionFactory connectionFactory)
    {
        this.connectionFactory = connectionFactory;
    }

    internal async Task<CopayerBalanceAdjustment> RecordPaymentAsync(
        int companyId,
        int copayerId,
        decimal amount,
        string adjustmentType,
        string referenceNumber,
        string? notes,
        int createdBy)
    {
        // The balance falls by amount, so a zero amount would record a movement that changes
        // nothing, and a negative one would raise the balance.
        if (amount <= 0m)
        {
            throw new ArgumentOutOfRangeException(nameof(amount), "Amount must be greater than zero.");
        }

        // The match is exact and case-sensitive, so "deposit" or "Deposit " is rejected.
        if (adjustmentType is not ("Deposit" or "Settlement"))
        {
            throw new ArgumentException("Adjustment type must be Deposit or Settlement.", nameof(adjustmentType));
        }

        // The reference is stored trimmed, both in the row and in the returned record.
        if (string.IsNullOrWhiteSpace(referenceNumber))
        {
            throw new ArgumentException("A payment reference is required.", nameof(referenceNumber));
        }

        await using SqlConnection connection = connectionFactory.Create();
        await connection.OpenAsync();
        // The balance read, the update and the insert share this transaction, so either all three
        // take effect or none does.
        await using SqlTransaction transaction = connection.BeginTransaction();

        try
        {
            await using SqlCommand balanceCommand = connection.CreateCommand();
            balanceCommand.Transaction = transaction;
            // The updlock and holdlock hints hold the copayer row until commit. Two concurrent
            // payments of 30 on a balance of 100 then run one after the other and end at 40,
            // instead of both reading 100 and writing 70.
            balanceCommand.CommandText = """
                select currentbalance
                from dbo.copayer with (updlock, holdlock)
                where id = @copayer_id and company_id = @company_id
                """;
            balanceCommand.Parameters.AddWithValue("@copayer_id", copayerId);
            balanceCommand.Parameters.AddWithValue("@company_id", companyId);
            object? currentBalanceValue = await balanceCommand.ExecuteScalarAsync();

            // Null means no copayer has this id within the company. DBNull means the balance
            // column is empty. The throw is inside the try, so the transaction is rolled back.
            if (currentBalanceValue is null or DBNull)
            {
                throw new InvalidOperationException("The selected copayer could not be found.");
            }

            decimal balanceBefore = Convert.ToDecimal(currentBalanceValue);
            // For example, a balance of 250 and a payment of 100 give 150. A payment of 80 against
            // 50 gives -30.
            decimal balanceAfter = balanceBefore - amount;

            await using (SqlCommand updateCommand = connection.CreateCommand())
            {
                updateCommand.Transaction = transaction;
                updateCommand.CommandText = """
                    update dbo.copayer
                    set currentbalance = @balance_after
                    where id = @copayer_id and company_id = @company_id
                    """;
                updateCommand.Parameters.AddWithValue("@balance_after", balanceAfter);
                updateCommand.Parameters.AddWithValue("@copayer_id", copayerId);
                updateCommand.Parameters.AddWithValue("@company_id", companyId);
                await updateCommand.ExecuteNonQueryAsync();
            }

            CopayerBalanceAdjustment adjustment;
            await using (SqlCommand insertCommand = connection.CreateCommand())
            {
                insertCommand.Transaction = transaction;
                // The output clause returns the id, created_at and event_id, which this insert
                // does not supply, in a single result row.
                insertCommand.CommandText = """
                    insert into dbo.copayer_balance_adjustments
                        (company_id, copayer_id, amount, balance_before, balance_after,
                         adjustment_type, reference_number, notes, created_by)
                    output inserted.id, inserted.created_at, inserted.event_id
                    values
                        (@company_id, @copayer_id, @amount, @balance_before, @balance_after,
                         @adjustment_type, @reference_number, @notes, @created_by)
                    """;
                insertCommand.Parameters.AddWithValue("@company_id", companyId);
                insertCommand.Parameters.AddWithValue("@copayer_id", copayerId);
                insertCommand.Parameters.AddWithValue("@amount", amount);
                insertCommand.Parameters.AddWithValue("@balance_before", balanceBefore);
                insertCommand.Parameters.AddWithValue("@balance_after", balanceAfter);
                insertCommand.Parameters.AddWithValue("@adjustment_type", adjustmentType);
                insertCommand.Parameters.AddWithValue("@reference_number", referenceNumber.Trim());
                // Blank or whitespace notes are stored as NULL, and the returned record carries
                // null to match.
                insertCommand.Parameters.AddWithValue("@notes", string.IsNullOrWhiteSpace(notes) ? DBNull.Value : notes.Trim());
                insertCommand.Parameters.AddWithValue("@created_by", createdBy);

                await using SqlDataReader reader = await insertCommand.ExecuteReaderAsync();
                if (!await reader.ReadAsync())
                {
                    throw new InvalidOperationException("The copayer payment was not recorded.");
                }

                // The record is built from the local values that were written rather than re-read,
                // so its trimmed text equals what was stored.
                adjustment = new(
                    reader.GetInt64(0),
                    copayerId,
                    amount,
                    balanceBefore,
                    balanceAfter,
                    adjustmentType,
                    referenceNumber.Trim(),
                    string.IsNullOrWhiteSpace(notes) ? null : notes.Trim(),
                    createdBy,
                    reader.GetDateTime(1),
                    reader.GetGuid(2));
            }

            await transaction.CommitAsync();
            return adjustment;
        }
        catch
        {
            // Any failure inside the try, including the not-found and not-recorded errors, undoes
            // the whole payment before the original exception is rethrown.
            await transaction.RollbackAsync();
            throw;
        }
    }

    internal async Task<DataTable> GetAdjustmentsAsync(int companyId, int copayerId)
    {
        await using SqlConnection connection = connectionFactory.Create();
        await connection.OpenAsync();
        await using SqlCommand command = connection.CreateCommand();
        // created_by is matched to users.person_id and then to person.id. The left joins keep
        // adjustments with no matching user. In that case concat treats the NULL names as empty
        // strings, and the trimmed result for Recorded By is an empty string. Sorting by id after
        // created_at orders rows that share a timestamp.
        command.CommandText = """
            select
                a.id as [ID],
                a.created_at as [Date],
                a.adjustment_type as [Type],
                a.amount as [Amount],
                a.balance_before as [Balance Before],
                a.balance_after as [Balance After],
                a.reference_number as [Reference],
                a.notes as [Notes],
                ltrim(rtrim(concat(p.firstname, ' ', p.othernames))) as [Recorded By]
            from dbo.copayer_balance_adjustments a
            left join dbo.users u on u.person_id = a.created_by
            left join dbo.person p on p.id = u.person_id
            where a.company_id = @company_id and a.copayer_id = @copayer_id
            order by a.created_at desc, a.id desc
            """;
        command.Parameters.AddWithValue("@company_id", companyId);
        command.Parameters.AddWithValue("@copayer_id", copayerId);

        await using SqlDataReader reader = await command.ExecuteReaderAsync();
        DataTable table = new();
        // Load reads the whole result, and the table takes its column names from the bracketed
        // aliases, such as "Balance Before".
        table.Load(reader);
        return table;
    }
}
