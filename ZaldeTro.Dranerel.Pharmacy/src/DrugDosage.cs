/*
 * Holds a dose amount and unit and parses them from text such as "500 mg" or "500mg". Setting
 * Amount or Unit goes through SetProperty, which raises PropertyChanged only when the value
 * differs. Equality and hashing use amount and unit together. ToString joins them with no space,
 * e.g. "500mg", which is a form FromString reads back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZaldeTro.Dranerel.Pharmacy
{
    public interface IDrugDose
    {
        decimal Amount { get; set; }
        string Unit { get; set; }
    }

    public class DrugDosage : IDrugDose, IEquatable<DrugDosage>, System.ComponentModel.INotifyPropertyChanged
    {
        private decimal amount;
        private string unit;

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        public DrugDosage(decimal amount, string unit)
        {            
            this.amount = amount;
            this.unit = unit;
        }

        public decimal Amount
        {
            get => amount;
            set => SetProperty(value, ref amount);
        }

        public string Unit
        {
            get => unit;
            set => SetProperty(value, ref unit);
        }

        /// <summary>
        /// Numbers parse with the invariant culture, so "." is the decimal point, and any failure
        /// returns null instead of throwing.
        /// </summary>
        public static DrugDosage? FromString(string dosageSeparatedBySpace)
        {
            // With a space, exactly two parts are needed; "1,000 mg" gives 1000 and "mg", because
            // NumberStyles.Number allows thousands separators.
            if(dosageSeparatedBySpace.Contains(' '))
            {
                var parts = dosageSeparatedBySpace.Split();
                if(parts.Length != 2)
                {
                    return null;
                }
                if(!decimal.TryParse(parts[0], NumberStyles.Number, CultureInfo.InvariantCulture, out var num))
                {
                    return null;
                }

                return new(num, parts[1]);
            }
            else
            {
                // Without a space, the first character that is not a digit or a dot marks where
                // the unit starts.
                var nos = new[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.' };
                char possibleTargetOfSplit = dosageSeparatedBySpace.ToCharArray()
                    .FirstOrDefault(x => !nos.Contains(x));
                // If every character is a digit or a dot, FirstOrDefault yields '\0', which the
                // string lacks, so IndexOf gives -1.
                int positionOfSplit = dosageSeparatedBySpace.IndexOf(possibleTargetOfSplit);
                switch(positionOfSplit)
                {
                    case -1: 
                        // Input such as "1.2.3", where the dots are allowed characters but do
                        // not form a number, gives null.
                        if(!decimal.TryParse(dosageSeparatedBySpace, NumberStyles.Number, CultureInfo.InvariantCulture, out var whole))
                        {
                            return null;
                        }
                        // A bare number such as "250" gets the unit "Unit(s)".
                        return new(whole, "Unit(s)");
                    // Text that starts with a non-digit, as in "mg5" or "-5mg", has no readable
                    // amount.
                    case 0:
                        return null;
                    default:
                        // For "500mg" the split is at 3, giving the unit "mg" and the amount
                        // parsed from "500".
                        string unit = dosageSeparatedBySpace.Substring(positionOfSplit);
                        if(!decimal.TryParse(dosageSeparatedBySpace.Remove(positionOfSplit), NumberStyles.Number, CultureInfo.InvariantCulture, out var part))
                        {
                            return null;
                        }
                        return new(part, unit);
                }

                
            }
        }

        public bool Equals(DrugDosage? other) => other != null && other.amount == amount && other.unit == unit;



        public override bool Equals(object? obj) => obj is DrugDosage drugDosage && Equals(drugDosage);

        public override int GetHashCode() => HashCode.Combine(amount.GetHashCode(), unit.GetHashCode());


        public override string ToString() => amount.ToString() + unit;

        protected bool SetProperty<T>(T value, ref T storage, [CallerMemberName] string propertyName = "")
        {
            // An equal value returns false with no event. The value is stored before notifying, so
            // handlers read the new value.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
