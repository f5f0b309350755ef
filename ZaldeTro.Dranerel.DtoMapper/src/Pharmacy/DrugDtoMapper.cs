/*
 * Converts between Drug entities and DrugDto objects, and a null input gives null either way.
 * Indications are rebuilt one by one in each direction, and a null dosage stays null. The maximum
 * daily dose travels as text: it is written with ToString and read back with
 * DrugDosage.FromString.
 */
using System.Collections.Generic;
using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.Pharmacy;

namespace ZaldeTro.Dranerel.DtoMapper.Pharmacy;

public static class DrugDtoMapper
{
    public static DrugDto? ToDto(Drug? drug)
    {
        if (drug == null)
        {
            return null;
        }

        var indications = new List<DrugIndicationDto>();

        foreach (var indication in drug.Indications)
        {
            // A missing dosage gives a null DrugDosageDto, and otherwise Amount and Unit are
            // copied. Age is stored as its ToString text.
            indications.Add(new DrugIndicationDto(indication.Condition, indication.Dosage == null ? null : new DrugDosageDto()
            {
                Amount = indication.Dosage.Amount,
                Unit = indication.Dosage.Unit
            }) { Age = indication.Age.ToString() });
        }

        // MaximumDailyDose?.ToString() gives null when the drug has no maximum, and the text form
        // otherwise.
        return new DrugDto(drug.Name, drug.MaximumDailyDose?.ToString())
        {
            AssociatedUser = drug.AssociatedUser,
            IsInactive = drug.IsInactive,
            Created = drug.Created,
            ID = drug.ID,
            BelongsToClass = drug.BelongsToClass,
            Contraindications = drug.Contraindications,
            Indications = indications,
            SideEffects = drug.SideEffects
        };
    }

    public static Drug? FromDto(DrugDto? dto)
    {
        if (dto == null)
        {
            return null;
        }

        var indications = new List<DrugIndication>();

        foreach (var indication in dto.Indications)
        {
            var dosage = indication.Dosage == null
                ? null
                : new DrugDosage(indication.Dosage.Amount, indication.Dosage.Unit);
            indications.Add(new DrugIndication(indication.Condition, dosage));
        }

        // FromString runs only for a non-null string, so a DTO without a maximum gives a Drug with
        // a null maximum. Active is always the inverse of IsInactive.
        return new Drug(dto.Name, dto.MaximumDailyDose == null ? null : DrugDosage.FromString(dto.MaximumDailyDose))
        {
            Active = !dto.IsInactive,
            IsInactive = dto.IsInactive,
            BelongsToClass = dto.BelongsToClass,
            Contraindications = dto.Contraindications,
            Created = dto.Created,
            ID = dto.ID,
            Indications = indications,
            SideEffects = dto.SideEffects
        };
    }
}
