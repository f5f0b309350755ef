/*
 * Immutable record pairing a company id with an end time; equality compares both values.
 */
namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Base;

public sealed record SessionTransitionResult(
    int CompanyId,
    DateTime EndTime
);
