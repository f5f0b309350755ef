/*
 * Reads and updates a company's display details (affiliation, name, address, phone, logo and
 * receipt footer) in the company table, and raises a status flag in appstatus. The two writes
 * enlist in the caller's transaction, so committing or rolling back covers both. The read takes
 * only a connection.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Text;
using System.Threading.Tasks;
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Base;

public sealed class CompanyInfoSqlStore
{
    /// <summary>
    /// Overwrites all six fields every time. An id with no company row changes nothing and raises
    /// no error, because the affected-row count is discarded.
    /// </summary>
    public async Task UpdateAsync(
        CompanyInfoDTO companyInfo,
        int companyId,
        SqlConnection c,
        SqlTransaction t)
    {
        ArgumentNullException.ThrowIfNull(companyInfo);

        await using var q = c.CreateCommand();
        q.Transaction = t;
        AddParameters(q, companyInfo, companyId);
        q.CommandText = """
            update company set
                company_affiliation = @company_affiliation,
                company_name = @company_name,
                company_address = @company_address,
                company_phone = @company_phone,
                company_logo = @company_logo,
                receipt_footer = @receipt_footer
            where id = @company_id
            """;
        await q.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Sets statusvalue to 1 on every appstatus row named settingschanged. It takes no company id,
    /// so the flag is shared across companies.
    /// </summary>
    public async Task MarkLegacySettingsChangedAsync(SqlConnection c, SqlTransaction t)
    {
        await using var q = c.CreateCommand();
        q.Transaction = t;
        q.CommandText = "update appstatus set statusvalue = 1 where statusname = 'settingschanged'";
        await q.ExecuteNonQueryAsync();
    }

    public async Task<CompanyInfoDTO?> RetrieveAsync(int companyId, SqlConnection c)
    {
        await using var q = c.CreateCommand();
        q.Parameters.AddWithValue("@company_id", companyId);
        q.CommandText = """
            select company_affiliation, company_name, company_address, company_phone, company_logo, receipt_footer
            from company
            where id = @company_id
            """;
        await using var r = await q.ExecuteReaderAsync();
        // A missing company yields a new default CompanyInfoDTO instead of null.
        if (!await r.ReadAsync())
            return new CompanyInfoDTO();

        // Columns are read by position, so these indexes must match the select list's order. Any
        // NULL becomes string.Empty.
        return new CompanyInfoDTO
        {
            CompanyAffiliation = r[0] is DBNull ? string.Empty : r.GetString(0),
            CompanyName = r[1] is DBNull ? string.Empty : r.GetString(1),
            CompanyAddress = r[2] is DBNull ? string.Empty : r.GetString(2),
            CompanyPhone = r[3] is DBNull ? string.Empty : r.GetString(3),
            CompanyLogo = r[4] is DBNull ? string.Empty : r.GetString(4),
            ReceiptFooter = r[5] is DBNull ? string.Empty : r.GetString(5)
        };
    }

    /// <summary>
    /// SqlClient binds parameters by name, so the order they are added in does not matter.
    /// </summary>
    private static void AddParameters(SqlCommand q, CompanyInfoDTO companyInfo, int companyId)
    {
        q.Parameters.AddWithValue("@company_id", companyId);
        q.Parameters.AddWithValue("@company_affiliation", companyInfo.CompanyAffiliation);
        q.Parameters.AddWithValue("@company_name", companyInfo.CompanyName);
        q.Parameters.AddWithValue("@company_phone", companyInfo.CompanyPhone);
        q.Parameters.AddWithValue("@company_address", companyInfo.CompanyAddress);
        q.Parameters.AddWithValue("@receipt_footer", companyInfo.ReceiptFooter);
        q.Parameters.AddWithValue("@company_logo", companyInfo.CompanyLogo);
    }
}
