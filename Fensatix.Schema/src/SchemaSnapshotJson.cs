/*
 * Converts schema snapshots to and from indented camelCase JSON, with enums written as camelCase
 * strings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Fensatix.Schema;

public static class SchemaSnapshotJson
{
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) }
    };
    public static string Serialize(SchemaSnapshot snapshot) => JsonSerializer.Serialize(snapshot, Options);
    /// <summary>
    /// A JSON null yields InvalidDataException instead of a null snapshot; malformed JSON still
    /// throws from the serializer.
    /// </summary>
    public static SchemaSnapshot Deserialize(string json) => JsonSerializer.Deserialize<SchemaSnapshot>(json, Options) ?? throw new InvalidDataException("The schema snapshot is empty or invalid.");
}
