using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using AutoUpdaterDotNET;

namespace MelveRo.NonUI_Classes;

/// <summary>
/// Startup update check. AutoUpdater.NET fetches the manifest, compares versions
/// and, when a newer release is available, offers to install it. Off unless an
/// Update:ManifestUrl is configured; only https manifests are accepted.
/// </summary>
internal static class UpdateChecker
{
    private const string ProductTitle = "Dranerel Offline";

    /// <summary>
    /// Queues the check on the owner's UI thread. A failure while starting the
    /// check is logged and swallowed, so the app stays usable offline.
    /// </summary>
    internal static void ScheduleCheck(string manifestUrl, Form owner)
    {
        if (string.IsNullOrWhiteSpace(manifestUrl))
        {
            Trace.TraceInformation("[Update] No Update:ManifestUrl configured; update checking is off.");
            return;
        }

        // A malformed URL or a non-web scheme is rejected with its own warning. Plain http gets a
        // separate, more specific message below.
        if (!Uri.TryCreate(manifestUrl, UriKind.Absolute, out Uri? manifest)
            || (manifest.Scheme != Uri.UriSchemeHttps && manifest.Scheme != Uri.UriSchemeHttp))
        {
            Trace.TraceWarning("[Update] Update:ManifestUrl is not a valid http(s) URL: {0}", manifestUrl);
            return;
        }

        if (manifest.Scheme != Uri.UriSchemeHttps)
        {
            Trace.TraceWarning("[Update] Refusing a plain-http manifest URL; use https.");
            return;
        }

        // Configuration is applied on the calling thread before the check is queued, so it is in
        // place when AutoUpdater.Start runs.
        Configure();

        // BeginInvoke requires the owner's window handle to exist, so call this only after the
        // form has been created. The check then starts without blocking the caller.
        owner.BeginInvoke(new Action(() =>
        {
            try
            {
                // No assembly is passed: the installed version is set in Configure.
                AutoUpdater.Start(manifest.AbsoluteUri, (Assembly?)null);
            }
            catch (Exception ex)
            {
                // Only failures thrown while starting the check are caught here. Errors inside the
                // updater's own download flow are governed by ReportErrors.
                Trace.TraceWarning("[Update] Check failed: {0}", ex.Message);
            }
        }));
    }

    private static void Configure()
    {
        AutoUpdater.AppTitle = ProductTitle;
        // Uses this assembly's version as the installed version, which is why Start receives no
        // assembly.
        AutoUpdater.InstalledVersion = Assembly.GetExecutingAssembly().GetName().Version;

        // Installing an update needs elevation.
        AutoUpdater.RunUpdateAsAdmin = true;

        // Updater errors are not shown to the user. "Skip" stays off: a release
        // is either installed or deferred, never permanently parked.
        AutoUpdater.ReportErrors = false;
        AutoUpdater.ShowSkipButton = false;
        AutoUpdater.ShowRemindLaterButton = true;
        // With the user choice disabled, "remind later" always defers by exactly one day
        // (RemindLaterAt 1 with RemindLaterFormat.Days).
        AutoUpdater.LetUserSelectRemindLater = false;
        AutoUpdater.RemindLaterTimeSpan = RemindLaterFormat.Days;
        AutoUpdater.RemindLaterAt = 1;

        TrySetMachineScopedState();
    }

    private static void TrySetMachineScopedState()
    {
        try
        {
            // Creating the directory first lets the JSON state file be written there. Failures
            // fall back without aborting the update check.
            Directory.CreateDirectory(AppPaths.MachineConfigDirectory);
            AutoUpdater.PersistenceProvider = new JsonFilePersistenceProvider(AppPaths.UpdateStateFile);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is NotSupportedException)
        {
            // The updater keeps its default state storage.
            Trace.TraceWarning("[Update] Could not use {0} for update state: {1}", AppPaths.UpdateStateFile, ex.Message);
        }
    }
}
