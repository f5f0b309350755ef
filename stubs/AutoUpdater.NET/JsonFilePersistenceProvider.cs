// Stand-in for AutoUpdater.NET's JsonFilePersistenceProvider (no registry serves AutoUpdater.NET): keeps the
// version the user skipped and the time "Remind me later" waits for, in a JSON file.
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace AutoUpdaterDotNET;

public class JsonFilePersistenceProvider
{
    private readonly string? _path;
    private State? _state;

    /// <summary>The state lives in the file at <paramref name="path"/>; it is read when first needed and written on each change.</summary>
    public JsonFilePersistenceProvider(string path)
    {
        _path = path;
    }

    /// <summary>State for this run only.</summary>
    internal JsonFilePersistenceProvider()
    {
        _state = new State();
    }

    private State Current => _state ??= Load();

    internal Version? SkippedVersion
    {
        get => Version.TryParse(Current.SkippedVersion, out Version? skipped) ? skipped : null;
        set { Current.SkippedVersion = value?.ToString(); Save(); }
    }

    internal DateTime? RemindLaterAt
    {
        get => Current.RemindLaterAt;
        set { Current.RemindLaterAt = value; Save(); }
    }

    private State Load()
    {
        if (!File.Exists(_path)) return new State();
        try
        {
            using FileStream file = File.OpenRead(_path);
            return (State)new DataContractJsonSerializer(typeof(State)).ReadObject(file);
        }
        catch (SerializationException ex)
        {
            // A damaged state file only loses the skip and the reminder.
            Trace.TraceWarning("[AutoUpdater] Ignoring unreadable update state {0}: {1}", _path, ex.Message);
            return new State();
        }
    }

    private void Save()
    {
        if (_path == null) return;
        using FileStream file = File.Create(_path);
        new DataContractJsonSerializer(typeof(State)).WriteObject(file, _state);
    }

    [DataContract]
    private sealed class State
    {
        [DataMember(EmitDefaultValue = false)] public string? SkippedVersion;
        [DataMember(EmitDefaultValue = false)] public DateTime? RemindLaterAt;
    }
}
