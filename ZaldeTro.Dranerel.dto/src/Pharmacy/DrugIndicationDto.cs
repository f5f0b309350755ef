/*
 * Links a condition to an optional dosage for an age band, which starts as "Adult" because neither
 * constructor argument sets it.
 */
namespace ZaldeTro.Dranerel.dto.Pharmacy;

public class DrugIndicationDto
{
    public DrugIndicationDto(string condition, DrugDosageDto? drugDose = null)
    {
        Condition = condition;
        Dosage = drugDose;
    }

    public string? Condition { get; set; }
    public DrugDosageDto? Dosage { get; set; }
    public string Age { get; set; } = "Adult";
}
