using System.Security.Cryptography;
using System.Text.Json;

namespace Fensatix.Schema;

/// <summary>Bootstrap execution audit envelope.</summary>
public sealed record CompanyBootstrapExecutionAudit(
	int CompanyId,
	string CompanyName,
	DateTimeOffset StartedAtUtc,
	DateTimeOffset FinishedAtUtc,
	bool Succeeded,
	string SqlSha256,
	string? Error
);
