// Stand-in for AutoUpdater.NET's AutoUpdater class (no registry serves AutoUpdater.NET): only the members
// UpdateChecker calls. Start reads the XML update manifest (<item><version/><url/></item>) from a file path,
// a file:// or an http(s) URL off the caller's thread, compares its version with the installed one and, back
// on the caller's thread, shows the user a newer version. It downloads and installs nothing.
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

namespace AutoUpdaterDotNET;

public static class AutoUpdater
{
    /// <summary>The product name the update window shows; the assembly's name when not set.</summary>
    public static string? AppTitle;

    /// <summary>The version compared with the manifest's; when not set, the assembly's given to Start, else the entry assembly's.</summary>
    public static Version? InstalledVersion;

    /// <summary>Whether the installer would run elevated. This stand-in runs no installer.</summary>
    public static bool RunUpdateAsAdmin = true;

    /// <summary>When true, a manifest that cannot be read, and a check that finds no newer version, are told to the user.</summary>
    public static bool ReportErrors;

    public static bool ShowSkipButton = true;

    public static bool ShowRemindLaterButton = true;

    /// <summary>This stand-in offers no choice of delay: "Remind me later" always waits RemindLaterAt units of RemindLaterTimeSpan.</summary>
    public static bool LetUserSelectRemindLater = true;

    public static RemindLaterFormat RemindLaterTimeSpan = RemindLaterFormat.Days;

    public static int RemindLaterAt = 2;

    /// <summary>Where a skipped version and a "remind me later" time are kept; in memory for this run when not set.</summary>
    public static JsonFilePersistenceProvider? PersistenceProvider;

    private static readonly JsonFilePersistenceProvider RunState = new();

    /// <summary>
    /// Starts the check and returns at once. The manifest is read on a worker thread; the answer is
    /// handled on the thread that called Start (its synchronization context).
    /// </summary>
    public static void Start(string appCast, Assembly? myAssembly = null)
    {
        AssemblyName? app = (myAssembly ?? Assembly.GetEntryAssembly())?.GetName();
        Version installed = InstalledVersion ?? app?.Version ?? new Version(0, 0);
        string title = AppTitle ?? app?.Name ?? "";
        SynchronizationContext caller = SynchronizationContext.Current ?? new SynchronizationContext();

        Task.Run(() => ReadManifest(appCast))
            .ContinueWith(check => caller.Post(_ => Report(check, installed, title), null));
    }

    private static UpdateInfo ReadManifest(string appCast)
    {
        Uri uri = Uri.TryCreate(appCast, UriKind.Absolute, out Uri? absolute) ? absolute : new Uri(Path.GetFullPath(appCast));
        WebRequest request = WebRequest.Create(uri);
        request.Timeout = 30000;
        using WebResponse response = request.GetResponse();
        using Stream stream = response.GetResponseStream();
        XElement root = XDocument.Load(stream).Root;
        XElement item = root.Name.LocalName == "item" ? root : root.Element("item")
            ?? throw new InvalidDataException("The update manifest has no <item>.");
        string version = item.Element("version")?.Value
            ?? throw new InvalidDataException("The update manifest has no <version>.");
        return new UpdateInfo(Version.Parse(version.Trim()), item.Element("url")?.Value.Trim());
    }

    private static void Report(Task<UpdateInfo> check, Version installed, string title)
    {
        if (check.Exception != null)
        {
            Exception error = check.Exception.GetBaseException();
            Trace.TraceWarning("[AutoUpdater] Could not read the update manifest: {0}", error.Message);
            if (ReportErrors)
                MessageBox.Show(error.Message, "Update check failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        UpdateInfo update = check.Result;
        if (update.Version <= installed)
        {
            Trace.TraceInformation("[AutoUpdater] {0} {1} is up to date (manifest {2}).", title, installed, update.Version);
            if (ReportErrors)
                MessageBox.Show("There is no update available. Please try again later.", "No update available", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        JsonFilePersistenceProvider state = PersistenceProvider ?? RunState;
        if (state.SkippedVersion != null && update.Version <= state.SkippedVersion)
        {
            Trace.TraceInformation("[AutoUpdater] {0} {1} is available but was skipped.", title, update.Version);
            return;
        }
        if (state.RemindLaterAt is DateTime remindAt && DateTime.Now < remindAt)
        {
            Trace.TraceInformation("[AutoUpdater] {0} {1} is available; reminding after {2}.", title, update.Version, remindAt);
            return;
        }

        Trace.TraceInformation("[AutoUpdater] {0} {1} is available; installed {2}.", title, update.Version, installed);
        new UpdateForm(title, installed, update, state).Show();
    }

    internal static DateTime RemindLaterTime() => RemindLaterTimeSpan switch
    {
        RemindLaterFormat.Minutes => DateTime.Now.AddMinutes(RemindLaterAt),
        RemindLaterFormat.Hours => DateTime.Now.AddHours(RemindLaterAt),
        _ => DateTime.Now.AddDays(RemindLaterAt),
    };
}

/// <summary>The unit of AutoUpdater.RemindLaterAt.</summary>
public enum RemindLaterFormat
{
    Minutes,
    Hours,
    Days,
}

internal sealed record UpdateInfo(Version Version, string? DownloadUrl);
