/*
 * Pairs a dose amount with its unit; the empty constructor leaves an amount of 0 and an empty
 * unit.
 */
namespace ZaldeTro.Dranerel.dto.Pharmacy;

public class DrugDosageDto
{
    public DrugDosageDto() 
    {

    }
    public DrugDosageDto(decimal amount, string unit) 
    {
        Amount = amount;
        Unit = unit;
    }
    public decimal Amount { get; set; }
    public string Unit { get; set; } = string.Empty;
}
