using Fensatix.Schema;

namespace Fensatix.Schema;

/// <summary>
/// SQL + named parameters, with the tables the statement updates.
/// </summary>
public sealed record CompanyBootstrapCommand(
    string Sql,
    IReadOnlyDictionary<string, object> Parameters,
    IReadOnlyList<string> UpdatedTables);
