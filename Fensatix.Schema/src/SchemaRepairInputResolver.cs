/*
 * Copies the plan, giving each unresolved input requirement the automatic resolution from its
 * matching assessment.
 */
using System.Linq;

namespace Fensatix.Schema;

/// <summary>Applies analysis-approved resolutions to data-independent repair inputs.</summary>
public static class SchemaRepairInputResolver
{
    /// <summary>Resolves requirements proven to apply to zero existing rows.</summary>
    public static SchemaRepairPlan ApplyAutomaticResolutions(SchemaRepairPlan plan,
        SchemaRepairInputAssessmentReport assessment)
    {
        // Keys compare case-insensitively, so two assessments whose names differ only by case make
        // ToDictionary throw.
        var assessments = assessment.Assessments.ToDictionary(x => x.ObjectName,
            StringComparer.OrdinalIgnoreCase);
        // Existing resolutions are kept, and requirements without a matching assessment or
        // automatic resolution pass through unchanged.
        var requirements = (plan.InputRequirements ?? []).Select(requirement => requirement.Resolution is null
            && assessments.TryGetValue(requirement.ObjectName, out var result) && result.AutomaticResolution is not null
                ? requirement with { Resolution = result.AutomaticResolution }
                : requirement).ToArray();
        // A null InputRequirements comes back as an empty array.
        return plan with { InputRequirements = requirements };
    }
}
