using System.Security.Cryptography;

namespace Fensatix.Schema;

/// <summary>
/// SqlSha256 and Error are null when they don't apply to a step.
/// </summary>
public sealed record SchemaRepairStepResult(int Sequence,string ObjectName,SchemaRepairOperation Operation,SchemaRepairStepStatus Status,DateTimeOffset StartedAtUtc,DateTimeOffset FinishedAtUtc,string? SqlSha256,string? Error);
