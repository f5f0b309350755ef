/*
 * Record pairing a difference severity with its reasons and data-check query.
 */
using System.Security.Cryptography;
using System.Text.Json;

namespace Fensatix.Schema;

internal sealed record ColumnCompatibility(
    SchemaDifferenceSeverity Severity,
    IReadOnlyList<string> Reasons,
    string DataCheckQuery);
