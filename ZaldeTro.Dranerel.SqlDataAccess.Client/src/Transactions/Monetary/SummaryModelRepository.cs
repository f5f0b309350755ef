using Microsoft.Data.SqlClient;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Application;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using ZaldeTro.Dranerel.SqlDataAccess.Core.Transactions.Monetary;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;

/// <summary>SQL Server client for summary dashboards (read-only).</summary>
public sealed class SummaryModelRepository : ISummaryModelRepository
{
    private readonly ISqlConnectionFactory _connectionFactory;

    private readonly SummaryModelSqlStore _store;

    private readonly ReceiptSqlStore _receipts;

    /// <summary>Creates the repository.</summary>
    /// <param name="connectionFactory">Server connection factory.</param>
    public SummaryModelRepository(ISqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
        _store = new SummaryModelSqlStore();
        _receipts = new ReceiptSqlStore();
    }

    /// <summary>Returns the dashboard for all locations of a company.</summary>
    /// <param name="model">Summary model to populate.</param>
    /// <param name="companyId">Company identifier.</param>
    /// <returns>Enriched summary model.</returns>
    public Task<SummaryModelDTO> GetSummaryForAllLocationsAsync(SummaryModelDTO model, int companyId)
    {
        return GetAsync(model, companyId: companyId, locationId: null);
    }

    /// <summary>Returns the dashboard for a location.</summary>
    /// <param name="model">Summary model to populate.</param>
    /// <param name="locationId">Location identifier.</param>
    /// <returns>Enriched summary model.</returns>
    public Task<SummaryModelDTO> GetSummaryForLocationAsync(SummaryModelDTO model, int locationId)
    {
        return GetAsync(model, companyId: null, locationId: locationId);
    }

    private async Task<SummaryModelDTO> GetAsync(SummaryModelDTO model, int? companyId, int? locationId)
    {
        await using var connection = _connectionFactory.Create();
        await connection.OpenAsync();
        await _store.PopulateAsync(model, companyId, locationId, connection);
        // Cleared first so a model reused across calls does not pile up receipts from earlier
        // requests.
        model.RecentTransactions.Clear();
        // A location ID takes precedence; otherwise the company ID is used, falling back to 0 when
        // none was given.
        var receipts = locationId is { } location
            ? await _receipts.GetForLocationAsync(DateTime.Today, DateTime.Now, location, connection)
            : await _receipts.GetManyAsync(companyId ?? 0, DateTime.Today, DateTime.Now, connection);
        foreach (var receipt in receipts)
        {
            model.RecentTransactions.Add(receipt);
        }

        return model;
    }

}
