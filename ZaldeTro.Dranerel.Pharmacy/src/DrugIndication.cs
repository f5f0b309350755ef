/*
 * Describes one use of a drug: the condition, an optional dosage and the patient age, which
 * defaults to adult at 18 years. FromString builds an indication from one to three
 * semicolon-separated parts and hands the dose and age parts to DrugDosage.FromString and
 * Age.FromString. Setters raise PropertyChanged only when the new value differs by Equals.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZaldeTro.Dranerel.Pharmacy
{
    public interface IIndication
    {
        string Condition { get;  set; }
        DrugDosage? Dosage { get; set; }
        Age Age { get; set; }
    }

    public class DrugIndication : IIndication, IEquatable<DrugIndication>, System.ComponentModel.INotifyPropertyChanged
    {
        private string condition;
        private DrugDosage? drugDose;
        /// <summary>
        /// Age equality compares rendered text, so setting an 18-year Age over this default counts
        /// as no change and raises no event.
        /// </summary>
        private Age age = new("Adult", 18, 0, 0, 0);

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        public DrugIndication(string condition, DrugDosage? drugDose = null)
        {
            this.condition = condition;
            this.drugDose = drugDose;
        }

        public string Condition { get => condition; set => SetProperty(value, ref condition); }
        public DrugDosage? Dosage { get => drugDose; set => SetProperty(value, ref drugDose); }
        public Age Age { get => age; set => SetProperty(value, ref age); }


        public static DrugIndication? FromString(string indicationSeparatedBySemicolon) {
            // The part count picks the shape: "Pain" is a condition alone, "Pain; 500mg" adds a
            // dose, "Pain; 500mg; 12 years" adds an age, and more than three parts give null.
            var predicates = indicationSeparatedBySemicolon.SplitEntries(";", StringSplitOptions.TrimEntries);
            if(predicates.Length == 1)
            {
                return new(indicationSeparatedBySemicolon, null);
            } else if (predicates.Length == 2)
            {
                string condition = predicates[0];
                // A dose that fails to parse leaves Dosage null but still gives an indication.
                DrugDosage? drugDose = DrugDosage.FromString(predicates[1]);
                return new DrugIndication(condition, drugDose);
            } else if (predicates.Length == 3)
            {
                string condition = predicates[0];
                DrugDosage? drugDose = DrugDosage.FromString(predicates[1]);
                Age age = Pharmacy.Age.FromString(predicates[2]);
                return new DrugIndication(condition, drugDose) { Age = age };
            } else
            {
                return null;
            }

            
        }

        /// <summary>
        /// Dosage is matched by reference, so indications parsed separately from the same text are
        /// equal only when both doses are null.
        /// </summary>
        public bool Equals(DrugIndication? other) => other != null && other.condition == condition 
            && (ReferenceEquals(other.drugDose, drugDose)) && other.age == age;

        

        public override bool Equals(object? obj) => obj is DrugIndication indication && Equals(indication);

        /// <summary>
        /// Age is left out of the hash; equal indications share the condition and the dose
        /// reference, so their hashes still match.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(condition.GetHashCode(), drugDose?.GetHashCode());

        public override string ToString() => condition;

        protected bool SetProperty<T>(T value, ref T storage, [CallerMemberName] string propertyName = "")
        {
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
