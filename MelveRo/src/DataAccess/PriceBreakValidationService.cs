/*
 * Defines a quantity price break and checks a set of them before use. Matches treats a break as
 * the inclusive range from MinQuantity to MaxQuantity, with no upper limit when MaxQuantity is
 * null. Validate drops null and inactive rows, sorts the rest by MinQuantity, checks each row
 * alone, then checks neighbours for overlap. It returns every message found; an empty list means
 * the set passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveRo.DataAccess
{
   public class PriceBreak : IComparable<PriceBreak>
   {
      public int ID { get; set; }
      public int InventoryID { get; set; }
      public decimal MinQuantity { get; set; }
      public decimal? MaxQuantity { get; set; }
      public decimal UnitPrice { get; set; }
      public bool IsActive { get; set; } = true;
      public DateTime Created { get; set; } = DateTime.UtcNow;
      public DateTime? Updated { get; set; }
      public int? AssociatedUser { get; set; }

      public bool Matches(decimal quantity)
      {
        // Example: Min 10, Max 20 matches 10 and 20 but not 9.999 or 20.001.
        if (!IsActive || quantity < MinQuantity) return false;
        return !MaxQuantity.HasValue || quantity <= MaxQuantity.Value;
      }

      public int CompareTo(PriceBreak other)
      {
        // A null break sorts before any instance.
        if (other is null) return 1;
        return MinQuantity.CompareTo(other.MinQuantity);
      }
   }

   public static class PriceBreakValidationService
   {
      public static IReadOnlyList<string> Validate(IEnumerable<PriceBreak> breaks)
      {
        var errors = new List<string>();

        // Null input is treated as empty, which produces the single required-row error.
        var slice = breaks?.Where(x => x is not null && x.IsActive).OrderBy(x => x.MinQuantity).ToList() ?? new List<PriceBreak>();

        if (slice.Count == 0)
        {
            errors.Add("At least one active price break is required.");
            return errors;
        }

        for (int i = 0; i < slice.Count; i++)
        {
            var current = slice[i];
            // Row numbers count positions in the sorted active list, so they can differ from the
            // order the caller supplied.
            var rowNum = i + 1;

            // 1. Minimum quantity must be greater than zero
            if (current.MinQuantity <= 0m)
                errors.Add($"Row {rowNum}: Minimum quantity must be greater than zero.");

            // 2. MaxQuantity (if present) cannot be less than MinQuantity
            if (current.MaxQuantity.HasValue && current.MaxQuantity.Value < current.MinQuantity)
                errors.Add($"Row {rowNum}: Maximum quantity cannot be less than minimum quantity.");

            // 3. Reject values with more than three decimal places
            if (GetScale(current.MinQuantity) > 3)
                errors.Add($"Row {rowNum}: Minimum quantity supports at most 3 decimal places.");
            // Scale counts stored digits, trailing zeros included: 1.500m has scale 3 and passes,
            // while 1.0000m has scale 4 and fails even though it equals 1.
            if (current.MaxQuantity.HasValue && GetScale(current.MaxQuantity.Value) > 3)
                errors.Add($"Row {rowNum}: Maximum quantity supports at most 3 decimal places.");

            // 4. Unit price cannot be negative
            if (current.UnitPrice < 0m)
                errors.Add($"Row {rowNum}: Unit price cannot be negative.");

            // 5. Open-ended rows (null MaxQuantity) must be last
            if (!current.MaxQuantity.HasValue && i != slice.Count - 1)
                errors.Add($"Row {rowNum}: Open-ended break must be the last active row.");
        }

        // 6. Consecutive rows must not overlap
        for (int i = 0; i < slice.Count - 1; i++)
        {
            var current = slice[i];
            var next = slice[i + 1];

            // An open-ended row that is not last is reported here as well as by rule 5, so it
            // produces two messages.
            if (!current.MaxQuantity.HasValue)
            {
                errors.Add($"Row {i + 1}: Open-ended break overlaps every following row.");
            }
            else if (next.MinQuantity <= current.MaxQuantity.Value)
            {
                // Touching bounds count as overlap: 1–10 followed by 10–20 fails, while 1–10
                // followed by 10.001 passes. Gaps between rows are not reported.
                errors.Add($"Rows {i + 1}-{i + 2}: Overlapping ranges are not allowed.");
            }
        }

        return errors;
      }

      private static int GetScale(decimal value)
      {
        var bits = decimal.GetBits(value);
        // The fourth element of decimal.GetBits holds the scale in bits 16–23; the shift and mask
        // read it without the sign bit.
        return (bits[3] >> 16) & 0x7F;
      }
   }
}
