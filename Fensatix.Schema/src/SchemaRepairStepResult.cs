using System.Security.Cryptography;

namespace Fensatix.Schema;

/// <summary>
/// SqlSha256 and Error are null when they don't apply to a step.
/// </summary>
public sealed partial record SchemaRepairStepResult(int Sequence,string ObjectName,SchemaRepairOperation Operation,SchemaRepairStepStatus Status,DateTimeOffset StartedAtUtc,DateTimeOffset FinishedAtUtc,string? SqlSha256,string? Error = null);

public sealed partial record SchemaRepairStepResult
{
    /// <summary>True for the statuses a resume carries forward as done.</summary>
    public bool Succeeded => Status is SchemaRepairStepStatus.Applied or SchemaRepairStepStatus.PreviouslyApplied;
}
