/*
 * Defines a drug as a named business object with indications, side effects, contraindications,
 * classes and an optional maximum daily dose. Each setter goes through the inherited SetProperty.
 * Two drugs are equal exactly when their ID values match, and the hash is taken from ID to agree
 * with that.
 */
using ZaldeTro.Dranerel.Base;
using System;
using System.Collections.Generic;

namespace ZaldeTro.Dranerel.Pharmacy
{
    public interface IDrug : IBusinessObject, INamedBusinessObject
    {
        List<DrugIndication> Indications { get; set; }
        List<string> SideEffects { get; set; }
        List<string> Contraindications { get; set; }
        DrugDosage MaximumDailyDose { get; set; }
        List<string> BelongsToClass { get; set; }
    }

    public class Drug : NamedBusinessObject, IDrug, IEquatable<Drug>
    {
        /// <summary>
        /// The list fields start empty rather than null, so callers can add to them at once.
        /// </summary>
        private List<DrugIndication> indications = new();
        private List<string> sideEffects = new();
        private List<string> contraindications = new();
        private DrugDosage? maximumDailyDose;
        private List<string> belongToClasses = new();

        public List<DrugIndication> Indications { get => indications; set => SetProperty(value, ref indications); }
        public List<string> SideEffects { get => sideEffects; set => SetProperty(value, ref sideEffects); }
        public List<string> Contraindications { get => contraindications; set => SetProperty(value, ref contraindications); }
        public DrugDosage? MaximumDailyDose { get => maximumDailyDose; set => SetProperty(value, ref maximumDailyDose); }
        public List<string> BelongsToClass { get => belongToClasses; set => SetProperty(value, ref belongToClasses); }

        /// <summary>
        /// Writes the name and dose fields directly rather than through the setters; the dose may
        /// stay null.
        /// </summary>
        public Drug(string name, DrugDosage maximumDailyDose = null)
        {
            this.name = name;
            this.maximumDailyDose = maximumDailyDose;
        }

        /// <summary>
        /// Name and lists are ignored, so drugs sharing an ID are equal even if their contents
        /// differ.
        /// </summary>
        public bool Equals(Drug other) => other != null && other.ID == ID; 


        public override bool Equals(object obj) => obj is Drug drug && Equals(drug); 

        public override int GetHashCode() => ID.GetHashCode();
    }
}
