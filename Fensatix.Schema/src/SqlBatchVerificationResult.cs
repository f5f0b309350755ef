namespace Fensatix.Schema;

/// <summary>
/// Parser verification result for one repair package batch.
/// </summary>
public sealed record SqlBatchVerificationResult(int Batch, bool Passed, string? Error);
