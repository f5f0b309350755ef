namespace Fensatix.Schema;

/// <summary>
/// Parser verification report for a repair or adoption package.
/// </summary>
public sealed record SqlPackageVerificationReport(
    string DatabaseName,
    DateTimeOffset VerifiedAtUtc,
    IReadOnlyList<SqlBatchVerificationResult> Batches)
{
    /// <summary>
    /// Batches.All returns true on an empty list, so a script with no non-blank batches reports as
    /// passed.
    /// </summary>
    public bool Passed => Batches.All(x => x.Passed);
}
