/*
 * Collects today's pending sales, customer returns and purchases at one location for the
 * configured company. Each repository is queried for the window from local midnight today to
 * midnight tomorrow, and each DTO is converted to an entity through DtoBridge. The location and
 * pending checks run in memory after conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelveRo;
using MelveRo.DataAccess;

namespace MelveRo.DataAccess
{
   /// <summary>
   /// Static helper for pending-transaction lookup (GetMany → DtoBridge → Where(IsPending)).
   /// </summary>
   internal static class PendingTransactionsQuery
   {
      /// <summary>
      /// Returns all pending payable transactions for the given location scoped to today.
      /// </summary>
      internal static async Task<List<ZaldeTro.Dranerel.InventoryTransactions.IPayableTransaction>> GetTodaysPendingTransactionsForLocationAsync(int locationId)
      {
        // DateTime.Today is local time, so the window follows the machine's clock rather than UTC.
        var today = DateTime.Today;
        var tomorrow = today.AddDays(1);
        var result = new List<ZaldeTro.Dranerel.InventoryTransactions.IPayableTransaction>();

        // A null repository result is treated as an empty list, so a missing day yields no rows
        // instead of an exception.
        foreach (var s in (await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory.ISaleRepository>().GetManyAsync(today, tomorrow, App.Settings.CompanyId) ?? new List<ZaldeTro.Dranerel.dto.Transactions.Inventory.SaleDto>()).Select(d => DtoBridge.ToEntity(d)))
            if (s.Location.ID == locationId && s.IsPending)
                result.Add(s);

        foreach (var r in (await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory.IReturnsInRepository>().GetManyAsync(today, tomorrow, App.Settings.CompanyId) ?? new List<ZaldeTro.Dranerel.dto.Transactions.Inventory.ReturnsInDto>()).Select(d => DtoBridge.ToEntity(d)))
            if (r.Location.ID == locationId && r.IsPending)
                result.Add(r);

        foreach (var p in (await App.Get<ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory.IPurchaseRepository>().GetManyAsync(today, tomorrow, App.Settings.CompanyId) ?? new List<ZaldeTro.Dranerel.dto.Transactions.Inventory.PurchaseDto>()).Select(d => DtoBridge.ToEntity(d)))
            if (p.Location.ID == locationId && p.IsPending)
                result.Add(p);

        // Results are grouped by kind: sales first, then returns, then purchases, each in
        // repository order.
        return result;
      }
   }
}
