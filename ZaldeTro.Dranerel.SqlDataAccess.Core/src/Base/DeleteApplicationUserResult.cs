/*
 * Outcome of deleting an application user: success flag, optional company id, message.
 */
namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Base;

public sealed record DeleteApplicationUserResult(
    bool Success,
    int? CompanyId,
    string Message);
