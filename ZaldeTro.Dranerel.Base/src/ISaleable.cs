using System;

namespace ZaldeTro.Dranerel.Base
{
    /// <summary>
    /// The primary contracts for every class that will adapt to be used for sales
    /// As a rule of thumb, all Saleable classes should implement IVatable.
    /// 
    /// Unit of sale
    /// values selected from the same group should be typically identical.
    /// for example group = 'Container' may have values bags, pieces, cartons.
    /// group = 'Weighable' may have coresponding values kilograms and grams
    /// group = 'Bottled' may have values bottles, kilolitres, bulks and so forth.
    /// </summary>
    public interface ISaleable : IBusinessObject, INamedBusinessObject, IFormattable, IVatable
    {
        string Barcode { get; }
        decimal UnitPrice { get; set; }
        /// <summary>
        /// WholesalePrice is get-only while UnitPrice is settable, so only the retail price can be
        /// changed through this contract.
        /// </summary>
        decimal WholesalePrice { get; }
        decimal UnitCost { get; set; }  // Used for profit loss calculation
        string UnitOfSale { get; set; }
        decimal QuantityOnHand { get; set; }
        DateTime ExpiryDate { get; set; }
        string Group { get; }
        string Description { get; }
        int UsageIndex { get; }
        
        /// <summary>
        /// Both are get-only, so implementers derive them rather than callers setting them.
        /// </summary>
        decimal VatPerUnit { get; }
        decimal VatInclusiveUnitPrice { get; }

        /// <summary>
        /// Raise and Cut return bool; callers should check the result before assuming the quantity
        /// changed.
        /// </summary>
        bool RaiseQuantityOnHand(decimal quantityToAdd);
        bool CutQuantityOnHand(decimal quantityToRemove);
    }
}
