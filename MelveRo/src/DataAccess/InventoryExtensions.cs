/*
 * Keeps quantity-based price breaks for inventory items in process memory and uses them to pick a
 * unit price, and flattens payable transactions into a minimal summary record. Breaks are stored
 * per inventory ID by SetPriceBreaks and read back by GetPriceBreaks. ResolveUnitPrice reads them
 * through GetPriceBreaks and falls back to the item's own price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveRo;
using MelveRo.DataAccess;

namespace MelveRo.DataAccess
{
   /// <summary>
   /// UI-layer convenience methods for Inventory — no core entity modifications.
   /// </summary>
   internal static class InventoryExtensions
   {
      #region PriceBreak Storage (UI-layer convenience)

      /// <summary>
      /// Keyed by inventory ID, so every Inventory instance sharing an ID sees the same list;
      /// nothing here persists it.
      /// </summary>
      private static readonly Dictionary<int, List<PriceBreak>> _priceBreaks = 
          new Dictionary<int, List<PriceBreak>>();

      public static IReadOnlyList<PriceBreak> GetPriceBreaks(this ZaldeTro.Dranerel.Inventory.Inventory inventory)
      {
        // An item with no stored breaks gets an empty array rather than null.
        if (!_priceBreaks.TryGetValue(inventory.ID, out var breaks))
            return Array.Empty<PriceBreak>();
        
        return breaks.AsReadOnly();
      }

      public static void SetPriceBreaks(this ZaldeTro.Dranerel.Inventory.Inventory inventory, IEnumerable<PriceBreak> breaks)
      {
        // ToList copies the caller's sequence, so later changes to it do not affect the stored
        // breaks; passing null clears the item to an empty list.
        _priceBreaks[inventory.ID] = breaks?.ToList() ?? new List<PriceBreak>();
      }

      public static decimal ResolveUnitPrice(this ZaldeTro.Dranerel.Inventory.Inventory inventory, decimal quantity)
      {
        var breaks = inventory.GetPriceBreaks();
        // Among matching breaks the highest MinQuantity wins: with 1+ at 5 and 10+ at 4, quantity
        // 12 matches both and resolves to 4. Inactive breaks never match.
        var applicable = breaks
            .Where(b => b.Matches(quantity))
            .OrderByDescending(b => b.MinQuantity)
            .FirstOrDefault();
            
        return applicable?.UnitPrice ?? inventory.UnitPrice;
      }

      #endregion

      #region Transaction Mapping

      /// <summary>
      /// Converts an IPayableTransaction to a MinimalBusinessTransaction.
      /// </summary>
      public static ZaldeTro.Dranerel.Base.MinimalBusinessTransaction ToMinimal(this ZaldeTro.Dranerel.InventoryTransactions.IPayableTransaction tx)
      {
        // Null customer or supplier becomes an empty name. Any other transaction type gets an ID
        // from its type name's hash, its type name as label, zero amount and the current UTC time.
        return tx switch
        {
            ZaldeTro.Dranerel.InventoryTransactions.Sale s => 
                new ZaldeTro.Dranerel.Base.MinimalBusinessTransaction(
                    s.ID, "Sale", s.Customer?.Name ?? "", s.TotalAmount, s.Created),
                
            ZaldeTro.Dranerel.InventoryTransactions.ReturnsIn r => 
                new ZaldeTro.Dranerel.Base.MinimalBusinessTransaction(
                    r.ID, "Returns In", r.Customer?.Name ?? "", r.TotalAmount, r.Created),
                
            ZaldeTro.Dranerel.InventoryTransactions.Purchase p => 
                new ZaldeTro.Dranerel.Base.MinimalBusinessTransaction(
                    p.ID, "Purchase", p.Supplier?.Name ?? "", p.TotalAmount, p.Created),
                
            _ => new ZaldeTro.Dranerel.Base.MinimalBusinessTransaction(
                    tx.GetType().Name.GetHashCode(), tx.GetType().Name, "", 0m, DateTime.UtcNow)
        };
      }

      #endregion
   }
}
