/*
 * Extends the inventory Product with drug details: active ingredients, classes, branding,
 * manufacturer, MAHolder, country and dosage form. Construction is handed entirely to Product, and
 * every setter goes through the inherited SetProperty.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using System.Collections.Generic;

namespace ZaldeTro.Dranerel.Pharmacy
{
    public interface IDrugProduct : INamedBusinessObject
    {
        IList<IDrug> ActiveIngredients { get; set; }
        IList<string> Classes { get; set; }
        bool IsBranded { get; set; }
        string Manufacturer { get; set; }
        string MAHolder { get; set; }
        string CountryManufactured { get; set; }
        string DosageForm { get; set; }
    }

    public class DrugProduct : Product, IDrugProduct
    {
        /// <summary>
        /// The constructor does not set these string fields, so they stay null until assigned.
        /// </summary>
        private bool isBranded;
        private string mAHolder;
        private string countryManufactured;
        private string manufacturer;
        private string dosageForm;
        /// <summary>
        /// Both lists start empty, not null.
        /// </summary>
        private IList<IDrug> activeIngredients = new List<IDrug>();
        private IList<string> classes = new List<string>();

        /// <summary>
        /// Name, createdBy, group and opening balance pass unchanged to Product.
        /// </summary>
        public DrugProduct(string productName, int createdBy, string group, int openingBal = 0) 
            : base(productName, createdBy, group, openingBal)
        {   
        }

        public IList<IDrug> ActiveIngredients
        {
            get => activeIngredients;
            set => SetProperty(value, ref activeIngredients);
        }
        public IList<string> Classes
        {
            get => classes;
            set => SetProperty(value, ref classes);
        }
        public bool IsBranded
        {
            get => isBranded;
            set => SetProperty(value, ref isBranded);
        }
        public string MAHolder
        {
            get => mAHolder;
            set => SetProperty(value, ref mAHolder);
        }
        public string CountryManufactured
        {
            get => countryManufactured;
            set => SetProperty(value, ref countryManufactured);
        }
        public string Manufacturer
        {
            get => manufacturer;
            set => SetProperty(value, ref manufacturer);
        }
        public string DosageForm
        {
            get => dosageForm;
            set => SetProperty(value, ref dosageForm);
        }

        /// <summary>
        /// MemberwiseClone copies only field values, so the copy shares the ActiveIngredients and
        /// Classes list instances. Adding to one product's list changes the other's, but assigning
        /// a new list to either property does not.
        /// </summary>
        public DrugProduct ShallowCopy() => (DrugProduct)MemberwiseClone();

    }

}
