/*
 * Settles one sync device id per installation and keeps it across runs. ResolveOrCreate serialises
 * callers across processes with a named mutex, then Resolve picks an id in this order: the one
 * already in the identity file, then the configured id if it is usable, then a fresh GUID. A new
 * choice is written through a temp file and a move, so a concurrent writer's file wins. If nothing
 * can be stored, an id hashed from the machine GUID and the install folder is returned and marked
 * ephemeral. All shared state lives in the identity file under AppPaths.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Win32;
using MelveRo.NonUI_Classes;

namespace MelveRo.Sync
{
    /// <summary>
    /// IsEphemeral is true only for the hash-derived fallback id, which is not on disk and changes
    /// if the install folder changes.
    /// </summary>
    internal readonly record struct DeviceIdentity(string Id, bool IsEphemeral);

    internal static class DeviceIdentityProvider
    {
        /// <summary>
        /// The "Global\" prefix places the mutex in the machine-wide namespace, so processes in
        /// different user sessions contend for the same lock.
        /// </summary>
        private const string MutexName = @"Global\MelveRo.DeviceIdentity";
        /// <summary>
        /// IsUsable rejects this id, so neither the configuration nor the identity file can supply
        /// it.
        /// </summary>
        private static readonly Guid LegacySharedId = new("f1a8fc39-b611-41ea-a31d-a18a6ef9e90a");

        public static DeviceIdentity ResolveOrCreate(string? configuredId)
        {
            Mutex? mutex = null;
            var held = false;
            try
            {
                mutex = new Mutex(false, MutexName);
                // After a 10-second timeout, held stays false and resolution runs unguarded. The
                // move-then-reread logic in Resolve and TryPersist still handles the race.
                held = mutex.WaitOne(TimeSpan.FromSeconds(10));
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex still grants ownership to this thread, so it has to be
                // released in the finally block.
                held = true;
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException or IOException or NotSupportedException)
            {
                System.Diagnostics.Trace.TraceWarning($"[DeviceIdentity] Could not take {MutexName}: {ex.Message}");
            }

            try
            {
                return Resolve(configuredId);
            }
            finally
            {
                // Releasing a mutex this thread does not own throws, so the release is guarded by
                // held.
                if (held) mutex!.ReleaseMutex();
                mutex?.Dispose();
            }
        }

        private static DeviceIdentity Resolve(string? configuredId)
        {
            // A stored id always wins, so changing the configured id later does not rename an
            // installation that is already registered.
            if (TryReadPersistedId(out var persisted))
                return new DeviceIdentity(persisted, IsEphemeral: false);

            string? replaced = null;
            string chosen;
            if (IsUsable(configuredId))
            {
                chosen = configuredId!.Trim();
            }
            else
            {
                chosen = Guid.NewGuid().ToString();
                // Only a non-blank but unusable configured id is logged and recorded as
                // PreviousSourceClientId. A null or blank one is silently replaced.
                if (!string.IsNullOrWhiteSpace(configuredId))
                {
                    replaced = configuredId.Trim();
                    System.Diagnostics.Trace.TraceWarning(
                        $"[DeviceIdentity] Configured id '{replaced}' is unusable (shared default, blank or " +
                        $"malformed). Generated {chosen} instead.");
                }
            }

            if (TryPersist(chosen, replaced))
            {
                System.Diagnostics.Trace.TraceInformation($"[DeviceIdentity] Assigned {chosen} to this installation.");
                return new DeviceIdentity(chosen, IsEphemeral: false);
            }

            // A concurrent caller may have won between our read and our move. Re-read before
            // falling back to a machine-derived id.
            if (TryReadPersistedId(out var raced))
                return new DeviceIdentity(raced, IsEphemeral: false);

            // Reached only when nothing could be written and no other process managed to write a
            // file either.
            var fallback = DeriveStableFallbackId();
            System.Diagnostics.Trace.TraceWarning(
                $"[DeviceIdentity] Could not persist an id to {AppPaths.DeviceIdentityFile}; using the " +
                $"machine-derived id {fallback}. Sync works, but grant Users modify permission on " +
                $"{AppPaths.MachineConfigDirectory} — the id must survive a reinstall.");
            return new DeviceIdentity(fallback, IsEphemeral: true);
        }

        private static bool TryReadPersistedId(out string id)
        {
            // id is left empty whenever the result is false, so callers must check the return
            // value.
            id = string.Empty;
            try
            {
                if (!File.Exists(AppPaths.DeviceIdentityFile))
                    return false;

                var document = JsonNode.Parse(File.ReadAllText(AppPaths.DeviceIdentityFile));
                // Missing levels yield null through the ?. operators. A node of the wrong JSON
                // kind throws InvalidOperationException, and the catch below turns that into
                // false.
                var candidate = document?["SyncApi"]?["SourceClientId"]?.GetValue<string?>();
                // A file with an unusable id is treated as absent. TryPersist later overwrites it.
                if (!IsUsable(candidate))
                {
                    System.Diagnostics.Trace.TraceWarning(
                        $"[DeviceIdentity] {AppPaths.DeviceIdentityFile} holds no usable id; regenerating.");
                    return false;
                }

                id = candidate!.Trim();
                return true;
            }
            catch (Exception ex) when (ex is IOException or JsonException
                                           or UnauthorizedAccessException or NotSupportedException
                                           or InvalidOperationException)
            {
                System.Diagnostics.Trace.TraceWarning(
                    $"[DeviceIdentity] Could not read {AppPaths.DeviceIdentityFile}: {ex.Message}");
                return false;
            }
        }

        private static bool TryPersist(string id, string? replaced)
        {
            var file = AppPaths.DeviceIdentityFile;
            // Write to a temp file first, then move it onto the shared name below, so no reader
            // sees a half-written file.
            var tempFile = file + ".tmp";
            try
            {
                Directory.CreateDirectory(AppPaths.MachineConfigDirectory);

                // CreatedUtc uses the round-trip "O" format, so the timestamp parses back without
                // loss.
                var document = new JsonObject
                {
                    ["SyncApi"] = new JsonObject { ["SourceClientId"] = id },
                    ["CreatedUtc"] = DateTime.UtcNow.ToString("O")
                };
                if (replaced != null)
                    document["PreviousSourceClientId"] = replaced;

                // UTF8Encoding(false) writes the file without a byte-order mark.
                File.WriteAllText(tempFile, document.ToJsonString(new JsonSerializerOptions { WriteIndented = true }),
                    new UTF8Encoding(false));

                try
                {
                    // This move does not overwrite, so it fails with an IOException if the
                    // identity file already exists.
                    File.Move(tempFile, file);
                }
                catch (IOException) when (File.Exists(file))
                {
                    // Another process won the race. Theirs is authoritative.
                    if (TryReadPersistedId(out _))
                        return false;

                    // Reached only when the existing file holds no usable id. That file is
                    // replaced with this one.
                    File.Move(tempFile, file, overwrite: true);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every other failure returns false. Resolve then re-reads the file before falling
                // back to the derived id.
                System.Diagnostics.Trace.TraceWarning($"[DeviceIdentity] Could not write {file}: {ex.Message}");
                return false;
            }
            finally
            {
                // Runs after success as well, when the temp file has already been moved away and
                // the delete does nothing.
                TryDelete(tempFile);
            }
        }

        private static void TryDelete(string path)
        {
            try
            {
                if (File.Exists(path)) File.Delete(path);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                // Only a stray temp file.
            }
        }

        // Last resort only when the identity file cannot be written: stable per machine and
        // install folder, but it changes on a reinstall.
        private static string DeriveStableFallbackId()
        {
            // Example material: "<MachineGuid>|C:\APPS\FENSATIX" gives the same Guid on every run from
            // that folder, but a different one for another install folder.
            var material = (ReadMachineGuid() ?? Environment.MachineName)
                           + "|" + AppContext.BaseDirectory.TrimEnd('\\').ToUpperInvariant();
            // SHA-256 yields 32 bytes, and the first 16 form the Guid, so the same input always
            // produces the same id.
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(material));
            return new Guid(hash.AsSpan(0, 16)).ToString();
        }

        private static string? ReadMachineGuid()
        {
            try
            {
                // The 64-bit registry view is opened explicitly, so a 32-bit process reads the
                // same key as a 64-bit one.
                using var hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                using var key = hive.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
                // A missing key, a missing value or a non-string value returns null, and the
                // machine name is used instead.
                return key?.GetValue("MachineGuid") as string;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or SecurityException)
            {
                return null;
            }
        }

        // A missing or shared-default id would make every installation look like the same node.
        private static bool IsUsable([NotNullWhen(true)] string? candidate) =>
            Guid.TryParse(candidate, out var parsed) && parsed != Guid.Empty && parsed != LegacySharedId;
    }
}
