// Stands in for SQL Server's server configuration: where the stand-in listens, the login it accepts and
// the PostgreSQL server that holds its databases (appsettings.json, overridable by --Key=value arguments).
using System.Text.Json;

namespace SqlServerStandIn;

public sealed class Settings
{
    public int Port { get; set; } = 14330;
    public string UserId { get; set; } = "sa";
    public string Password { get; set; } = "StandIn#2026";
    public string Postgres { get; set; } = "Host=127.0.0.1;Port=55432;Username=postgres";

    public static Settings Load(string[] args)
    {
        var s = new Settings();
        var file = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
        if (File.Exists(file))
            s = JsonSerializer.Deserialize<Settings>(File.ReadAllText(file), new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip }) ?? s;
        foreach (var a in args)
        {
            var kv = a.TrimStart('-').Split('=', 2);
            if (kv.Length != 2) continue;
            switch (kv[0].ToLowerInvariant())
            {
                case "port": s.Port = int.Parse(kv[1]); break;
                case "userid": s.UserId = kv[1]; break;
                case "password": s.Password = kv[1]; break;
                case "postgres": s.Postgres = kv[1]; break;
            }
        }
        return s;
    }
}
