/*
 * Maps DrugProduct entities to DrugProductDTO objects and back, and a null input gives null either
 * way. Active ingredients travel in the DTO only as their IDs. FromDto does not read those IDs:
 * the caller must resolve them to IDrug objects and pass them in. The associated user id also
 * comes from the caller, so the DTO's AssociatedUser value is not used when rebuilding.
 */
using System.Collections.Generic;
using System.Linq;
using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.Pharmacy;

namespace ZaldeTro.Dranerel.DtoMapper.Inventory;

public static class DrugProductDtoMapper
{
    public static DrugProductDTO? ToDto(DrugProduct? drugProduct)
    {
        if (drugProduct == null)
        {
            return null;
        }

        return new DrugProductDTO
        {
            Name = drugProduct.Name,
            AssociatedUser = drugProduct.AssociatedUser,
            OrderLevel = drugProduct.OrderLevel,
            OptimumQuantity = drugProduct.OptimumQuantity,
            EmergencyOrderLevel = drugProduct.EmergencyOrderLevel,
            IsInactive = drugProduct.IsInactive,
            Created = drugProduct.Created,
            DefaultMarkUpPercent = drugProduct.DefaultMarkUpPercent,
            Barcode = drugProduct.Barcode,
            ID = drugProduct.ID,
            IsBranded = drugProduct.IsBranded,
            Manufacturer = drugProduct.Manufacturer,
            MAHolder = drugProduct.MAHolder,
            CountryManufactured = drugProduct.CountryManufactured,
            DosageForm = drugProduct.DosageForm,
            Group = drugProduct.Group,
            ActiveIngredientIds = drugProduct.ActiveIngredients.Select(ing => ing.ID).ToList(),
            Classes = drugProduct.Classes.ToList()
        };
    }

    public static DrugProduct? FromDto(DrugProductDTO? dto, int associatedUserId, IList<IDrug> activeIngredients)
    {
        if (dto == null)
        {
            return null;
        }
        
        // The fourth constructor argument is a fixed 0. Group is given to the constructor and then
        // set again in the initializer with the same value.
        var drugProduct = new DrugProduct(dto.Name, associatedUserId, dto.Group, 0)
        {
            OrderLevel = dto.OrderLevel,
            OptimumQuantity = dto.OptimumQuantity,
            EmergencyOrderLevel = dto.EmergencyOrderLevel,
            IsInactive = dto.IsInactive,
            Created = dto.Created,
            DefaultMarkUpPercent = dto.DefaultMarkUpPercent,
            Barcode = dto.Barcode,
            ID = dto.ID,
            IsBranded = dto.IsBranded,
            Manufacturer = dto.Manufacturer,
            MAHolder = dto.MAHolder,
            CountryManufactured = dto.CountryManufactured,
            DosageForm = dto.DosageForm,
            Group = dto.Group,
            ActiveIngredients = activeIngredients
        };

        // Each class from the DTO is added to the product's own Classes collection in order, with
        // no check for repeats.
        foreach (var drugClass in dto.Classes)
        {
            drugProduct.Classes.Add(drugClass);
        }

        return drugProduct;
    }
}
