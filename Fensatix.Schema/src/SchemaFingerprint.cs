using System.Security.Cryptography;
using System.Text;

namespace Fensatix.Schema;

/// <summary>
/// Produces a deterministic cryptographic fingerprint of a schema snapshot.
/// Two environments with the same fingerprint are schema-compatible.
/// </summary>
public static class SchemaFingerprint
{
    public static string Compute(SchemaSnapshot snapshot)
    {
        // Name, capture time and migration order are fixed first, so the same schema captured
        // anywhere yields the same hash.
        var canonical = SchemaSnapshotJson.Serialize(snapshot with
        {
            DatabaseName = string.Empty,
            CapturedAtUtc = DateTimeOffset.UnixEpoch,
            AppliedMigrations = snapshot.AppliedMigrations
                .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
                .ToArray()
        });
        var bytes = SHA256.HashData(Encoding.UTF8.GetBytes(canonical));
        // Lowercase hex of the SHA-256 digest, always 64 characters.
        return Convert.ToHexString(bytes).ToLowerInvariant();
    }
}
