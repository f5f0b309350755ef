/*
 * Holds a drug's name, its indications with optional dosages, side effects, contraindications,
 * classes and an optional maximum daily dose kept as free text. The only constructor requires a
 * name, and every list starts empty rather than null, so callers can add to a list without
 * creating it first.
 */
namespace ZaldeTro.Dranerel.dto.Pharmacy;

using System;
using System.Collections.Generic;

public class DrugDto
{
    public int ID { get; set; }
    public DateTime Created { get; set; } = DateTime.Now;
    public int AssociatedUser { get; set; }
    public bool IsInactive { get; set; }
    public string AssociatedUserName { get; set; } = "";
    public string Name { get; set; } = string.Empty;

    public List<DrugIndicationDto> Indications { get; set; } = new List<DrugIndicationDto>();
    public List<string> SideEffects { get; set; } = new List<string>();
    public List<string> Contraindications { get; set; } = new List<string>();
    public List<string> BelongsToClass { get; set; } = new List<string>();
    /// <summary>
    /// Kept as a string rather than a DrugDosageDto, so it has no amount and unit split.
    /// </summary>
    public string? MaximumDailyDose { get; set; }

    public DrugDto(string name, string? maximumDailyDose = null)
    {
        Name = name;
        MaximumDailyDose = maximumDailyDose;
    }
}
