using System.Linq;

namespace Fensatix.Schema;

/// <summary>An ordered schema repair candidate with its precondition and enforcement.</summary>
public sealed record SchemaRepairAction(int Order, string ObjectName, SchemaRepairOperation Operation,
    bool Ready, string Description, string PreconditionQuery, string RepairAsset);

/// <summary>A deterministic plan for converging one contributor database into the canonical model.</summary>
public sealed record SchemaRepairPlan(string CanonicalDatabase, string TargetDatabase,
    DateTimeOffset GeneratedAtUtc, IReadOnlyList<SchemaRepairAction> Actions,
    IReadOnlyList<SchemaRepairInputRequirement>? InputRequirements = null)
{
    /// <summary>True when every action is ready and every input requirement has a resolution.</summary>
    public bool Ready => Actions.All(x => x.Ready)
        && (InputRequirements?.All(x => x.Resolution is not null) ?? true);
}

/// <summary>A value that cannot be inferred from existing schema metadata or data.</summary>
public sealed record SchemaRepairInputRequirement(string ObjectName, string Prompt,
    IReadOnlyList<string> SuggestedSources, string? Resolution = null);
