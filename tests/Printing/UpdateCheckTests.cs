/*
 * Runs the program's start-up update check end to end against a manifest served over TLS from this
 * machine. ManifestServer answers any request with the given manifest under a certificate that
 * only this check accepts. CheckOnUiThread shows an owner form, calls UpdateChecker.ScheduleCheck,
 * then pumps messages until a trace event prefixed "[AutoUpdater]" arrives, then collects the text
 * of every new window. The certificate callback, synchronization context, trace listeners and
 * update state file are all process-wide, so they are reset or restored around each check.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using MelveRo.NonUI_Classes;

namespace Dranerel.Tests.Printing;

/// <summary>
/// The start-up update check (UpdateChecker over the AutoUpdater.NET stand-in) against a
/// manifest served over https from this machine, as Update:ManifestUrl would name it.
/// </summary>
[Collection(PrintingCollection.Name)]
public class UpdateCheckTests
{
    /// <summary>
    /// Manifests are built from the installed version, so the tests hold whatever version the
    /// program carries.
    /// </summary>
    private static Version Installed => typeof(UpdateChecker).Assembly.GetName().Version!;

    [Fact]
    public void NewerVersionInTheManifestIsShownToTheUser()
    {
        var newer = new Version(Installed.Major + 1, 0, 0, 0);

        var (events, windows) = RunCheck($"<?xml version=\"1.0\" encoding=\"UTF-8\"?><item><version>{newer}</version><url>https://127.0.0.1/Setup.exe</url></item>");

        Assert.Contains(TraceEventType.Information, events);
        // Exactly one window must open, and its text, children included, must name the newer
        // version.
        string window = Assert.Single(windows);
        Assert.Contains(newer.ToString(), window);
    }

    [Theory]
    [InlineData(true, TraceEventType.Information)]
    [InlineData(false, TraceEventType.Warning)]
    public void SameVersionOrUnreadableManifestStaysQuiet(bool readable, TraceEventType logged)
    {
        // The unreadable case serves plain text where XML is expected.
        string manifest = readable ? $"<item><version>{Installed}</version><url>https://127.0.0.1/Setup.exe</url></item>" : "503 Service Unavailable";

        var (events, windows) = RunCheck(manifest);

        // Exactly one updater log line is expected: Information for the same version and Warning
        // for the unreadable manifest, with no window in either case.
        Assert.Equal(logged, Assert.Single(events));
        Assert.Empty(windows);
    }

    /// <summary>
    /// Serves <paramref name="manifest"/> over https, starts the check as the program does (its
    /// login form shown, then ScheduleCheck) and pumps the form's messages until the updater has
    /// answered. Returns the kinds of the updater's log lines and the text of each window it opened.
    /// </summary>
    // The program's windows live on one UI thread (tests/Jobs/UiThread.cs); the update window joins them there.
    private static (List<TraceEventType> Events, List<string> Windows) RunCheck(string manifest) =>
        Dranerel.Tests.Jobs.UiThread.Run(() => CheckOnUiThread(manifest)).GetAwaiter().GetResult();

    /// <summary>
    /// The awaiter blocks the test thread until the check on the UI thread has finished.
    /// </summary>
    private static (List<TraceEventType> Events, List<string> Windows) CheckOnUiThread(string manifest)
    {
        // A "remind me later" left by an earlier run would hold back the newer version.
        if (File.Exists(AppPaths.UpdateStateFile)) File.Delete(AppPaths.UpdateStateFile);

        // The certificate is loaded from the constant below with its password; both it and the
        // server are disposed when the method ends.
        using var certificate = new X509Certificate2(Convert.FromBase64String(TestCertificatePfx), "test");
        using var server = new ManifestServer(certificate, manifest);
        var log = new UpdaterLog();
        // The previous callback and context are kept so that the finally block can put them back.
        var oldCheck = ServicePointManager.ServerCertificateValidationCallback;
        var oldContext = SynchronizationContext.Current;
        // Accepts only the test server's certificate by comparing its hash with the thumbprint; a
        // missing certificate is rejected.
        ServicePointManager.ServerCertificateValidationCallback = (_, cert, _, _) => cert?.GetCertHashString() == certificate.Thumbprint;
        // Continuations of the check's awaits post to this context, so the DoEvents calls below
        // run them on this thread.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        Trace.Listeners.Add(log);
        var owner = new Form { Text = "login", ShowInTaskbar = false };
        // A snapshot of the forms already open, so that only the updater's windows are collected.
        var alreadyOpen = Application.OpenForms.Cast<Form>().ToList();
        try
        {
            owner.Show();
            UpdateChecker.ScheduleCheck(server.Url, owner);

            var waited = Stopwatch.StartNew();
            // Waits up to 30 seconds for the first updater log line, pumping messages so the check
            // can progress.
            while (log.Events.Count == 0 && waited.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The window may follow the log line: give it a moment to open.
            for (var settle = Stopwatch.StartNew(); settle.Elapsed < TimeSpan.FromSeconds(1);)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            var windows = Application.OpenForms.Cast<Form>().Where(f => f != owner && !alreadyOpen.Contains(f)).ToList();
            var texts = windows.Select(AllText).ToList();
            // The texts are read before the windows are closed, so the next test starts with none
            // of them open.
            windows.ForEach(w => w.Close());
            return (log.Events.ToList(), texts);
        }
        finally
        {
            // Restores the process-wide state even when the check throws or times out.
            owner.Close();
            Trace.Listeners.Remove(log);
            ServicePointManager.ServerCertificateValidationCallback = oldCheck;
            SynchronizationContext.SetSynchronizationContext(oldContext);
        }
    }

    /// <summary>
    /// Gathers the control's text and its children's texts, depth first, one per line.
    /// </summary>
    private static string AllText(Control control) =>
        control.Text + "\n" + string.Join("\n", control.Controls.Cast<Control>().Select(AllText));

    /// <summary>
    /// Counts only trace events whose format starts with "[AutoUpdater]", so other trace output
    /// cannot end the wait early.
    /// </summary>
    private sealed class UpdaterLog : TraceListener
    {
        public readonly List<TraceEventType> Events = new();

        public override void TraceEvent(TraceEventCache? eventCache, string source, TraceEventType eventType, int id, string? format, params object?[]? args)
        {
            if (format != null && format.StartsWith("[AutoUpdater]")) lock (Events) Events.Add(eventType);
        }

        /// <summary>
        /// Write and WriteLine must be overridden; plain messages are ignored and never counted.
        /// </summary>
        public override void Write(string? message) { }

        public override void WriteLine(string? message) { }
    }

    /// <summary>An https server on 127.0.0.1 answering every request with the manifest.</summary>
    private sealed class ManifestServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free loopback port, which the constructor reads back.
        /// </summary>
        private readonly TcpListener _listener = new(IPAddress.Loopback, 0);

        public ManifestServer(X509Certificate2 certificate, string manifest)
        {
            _listener.Start();
            Url = $"https://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}/update.xml";
            // The accept loop runs in the background for the server's lifetime.
            Task.Run(() => Serve(certificate, Encoding.UTF8.GetBytes(manifest)));
        }

        public string Url { get; }

        private void Serve(X509Certificate2 certificate, byte[] body)
        {
            while (true)
            {
                TcpClient client;
                // Accept throws once Dispose has stopped the listener, and that ends the loop.
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                using (client)
                using (var tls = new SslStream(client.GetStream()))
                {
                    try
                    {
                        // TLS 1.2 only, with no client certificate and no revocation check.
                        tls.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                        var request = new StringBuilder();
                        var buffer = new byte[1024];
                        int read;
                        // Reads until the blank line that ends the headers; the path and any body
                        // are ignored, so every request gets the same reply.
                        while (!request.ToString().Contains("\r\n\r\n") && (read = tls.Read(buffer, 0, buffer.Length)) > 0)
                            request.Append(Encoding.ASCII.GetString(buffer, 0, read));
                        // The length is the UTF-8 byte count of the manifest, and the connection
                        // closes after one reply.
                        tls.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
                        tls.Write(body);
                        tls.Flush();
                    }
                    catch (IOException) { }
                }
            }
        }

        /// <summary>
        /// Stopping the listener makes the pending accept throw, which ends Serve.
        /// </summary>
        public void Dispose() => _listener.Stop();
    }

    /// <summary>A self-signed certificate for 127.0.0.1 (password "test"), made for these tests only.</summary>
    private const string TestCertificatePfx = "MIIJSQIBAzCCCQ8GCSqGSIb3DQEHAaCCCQAEggj8MIII+DCCA68GCSqGSIb3DQEHBqCCA6AwggOcAgEAMIIDlQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQIpXdn2YrFoNQCAggAgIIDaHro66NQB/W9H4S+bmxCJK4v3cJRQl9TH0pzggR+j4Lozs1mrNr6eFibug8drJ60XIWE5hkQw5tjZM9gPqImJ53cjbApXqQeWhe/L86A23H4rNLgbpeoqXMevlvx/hUbv9bqFMSghwhPTnAAJ6BIgcxuDdz5634O/CQwPrR6jkVv8MntIV8xy1gPkvqbDMDUN5GZIwt6BRYsS3fOkhfp08L7BUIyKixXq5y3ifn3Q7X4XPadG7kdg3gm18KL9fOY/k8RkuHIZC5/sUTBhBNiXW2wRLS3WlQRfjYMpjNzC8ybJl96Y2l6H4554xtzqYGZnfOl45Y081fPspTdqBgkj2LAhQcgJ1GrDcnsY6Pzo4zzJxEvmjRoyT5cRswluSfkqx/0LS/8fGQTzDDJZRwVY+16zfaMiFEwQPhKB+titAVpbZZsmNIokLVrHoeLcD+La50EOySN7hrh3ADw3cWgTDSKu2lSs5KWHsYZXZ8z7Zm0FYsJ9HFudM+7/AjgTULnj8T940AfyTJIH3m3/syAtgPZ2X+z5f/JlG0G/FReJ2BdU0IGIMMOo3EcC4M5CIxauUmXwfl5FKiV1WVvOb2n3Lhh/D9qvkJ94ponLg8QnwcHybENrDxeNyk0R7Hj4JZSFlHXeMR9pR9mUOKGyXkGmTa5yx/+e8rvAUbDlrEeRdGlp408077AN6yorb6oISiIQOO/Fz80EYnqxZ2xILw+yiJV/u5gBdt8w2tDBSU5NoIbqbAW7fePZCEfWcYj5z5CBAaeNqVFlWU5IlRyCwuG9ZVgwBl5bt1f1xvvLK5SR8hlpTtnLovgqEReSEaWCscV3yhL0D74vG0fTlSrHl5qEUz0sJZevgydEqeGD7otjd5mGybjp2bzRxtx5dxzb/uaHmQFpMtyoTG6mwrtSHW55uTTg6kc70aeUAwwFBOkH9vugUfs6ox6HmxIjMydR1nPkkzDzKOGV9T7v0Rtm7VXUwoihlXymtIu0lfKf36BjvL8eIkzrLXYueYnGsQN/KE+ILVnhisG2YK0Vh26y8rsmkiumuSZywv+mO5SaHr/4R9TB9tmw4xBI2NKrTwx1qrEjTbEd80/3CCbHOrdhdleNEQGj6+vTPjm1lEAcNBu+Qr3zQe2JU6oxRSt5U8ZAtKAqLG1I3/cu4j/MIIFQQYJKoZIhvcNAQcBoIIFMgSCBS4wggUqMIIFJgYLKoZIhvcNAQwKAQKgggTuMIIE6jAcBgoqhkiG9w0BDAEDMA4ECAX9WsRYjHSSAgIIAASCBMivnL0B5FENtV0bKFPFCgelLYaYyw3JkzVJxJWbC9b2niki7SD+IdK6ZhLHDZSXSZAR824O8N0fsHKqvp8T+7U0Ej5tLWzyHZV802qBaNGzq82drvMZo2eIXdYBD+kWWCpO+D0chRcXZ5T8yKRZDEHC+f4lJe28P5gwQoTR2CXAmKrzg0KwRN1yvYvN9flguDN227LA7edi4kqfJfTMJK7uVEzIyCyEGwbq8xlg+rlxzmUsZ2MrDz7dySKFvBV69W3kPL/0meYvc6PY5wZC3zKolOFtTVGyS794ub/dcf/RYBtKwb0nvsrJ0u25EdyrvDWVN8hHDy004si80mRbYGHql2jUcZE21MFpRvuAmMAAaLTyIm8LbLRzLOG0e0A37POb6RgCRCXLFksYLBgx8efMsg9glvOL7vTWWScuABwMGrmjXxknRv8B9MNACzo5z0jbEL0BoAf2XHHRtG/XR9nSOOXcnyh8F8RSujcR1E+Y6SDxPvvbdCtbwMDLmwwlNqg5qnDAuTC8NOJ0bLSRzwWbSyGC/5HWJ7ihOyfwM+sWg9X8/kMN/lM+WB1LZXN03oMfFkmyEcRuwKsiNeGiwtNqiZvgx3iG+DkurweX8z6uRbA3f2h2ZivEFnaigoJZN4otYqaR7XZY5xxtJsojHvkmrXNn4+V8tbXP/azFEcWjW/KvVcjOG9URTk4eUpo9sLuKV3NBhDq4aqoUnPb1T4HMsyIe5lenlisZAYSpOzKleefZMZ/IpfzsjRw0hyb333Fs46rPCmYFEZEmeHw29CK0A0ZA5IvL85NWUJOIAq/geUv1GCA3XuqBxz6oc66VfscN01M4/w2b3bf5Inm2wmzD5QjoTV4a0zoTphwslShMmth50T3Ay9wQbuWwHZ5tCEFqDc07jCm+N5VckphJ2GqIZsgPK5Ut6VKia3WrqZyyHi/eSOelauREEhYefJPnrMvkkYN9IAj3oCUvGKVjZ5jSmsMZsH4/L7bXMvkz+I+iIGWtDouMGInzbBv5+QN5RMsimFkg0DwDdimx6tIhJKGRUadFDdTlw/h3J/tAv2X+tgbeeM/THw1pVuvIyeh98215xDIvtBJvAIZxkrLo7TgmszlZXvwrjzOm4hDD+QDcvH2y/yDyImRx2dm7xpoa6UZgwFqyHvzxANiY8IfHEf5KM7xWUtEn/teewADGscteictDQx+C9EGf/yAoCY8joC05vtP4RR88my9uVgt5mUfnK79aReNaPKUX4d2MDNjyjLs2lpuuO6U8vfXhcDsIuuuK8YAwZcsFUeI+G77mFz9oY/e02d7UrtFoRbk/2MzwoacgXT+SDsOkAFKT/ermJtUkB2yQVpxjJYT6aXPIR9lsshxAdMjeAsIyAGG+6gWZ/mEf2eh8D0qkTJjRW8kOhQ8xPaKvUkN8/vTUastY/QtoJCPWrHYMJcEQaPxfer5j5syvIKLJff6ffe8xCAbwML5eSVfZlZ4bk8Ks4ZesvMdoJ+5PF//YnXNppMZUBVoCScNoZwHucQG+n84GtwRcpMLrtdtcl+hiru/Dn/rwW7Mt380R++JqfBXDor7ry7aVK8vvzJqd2HLuTZimi9gJFiAJlALfUJaVAP8vq45YJWPxLO2/8j81tUMxJTAjBgkqhkiG9w0BCRUxFgQUc/A4zmZx1zKgkr1KXBCI6pfvsF0wMTAhMAkGBSsOAwIaBQAEFB+9vSU8O45HJka7FhJRJj4iq/8yBAjA96iwrMbupQICCAA=";
}
