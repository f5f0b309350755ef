/*
 * Carries the SQL connection and transaction for an atomic sync-feed apply through async calls in
 * an AsyncLocal, so deeper code reads them from Current. Push installs a context and returns a
 * disposable that restores the earlier one, so scopes nest.
 */
using Microsoft.Data.SqlClient;

namespace MelveRo.Sync.Feed;

internal sealed record SyncFeedApplyContext(
    SqlConnection Connection,
    SqlTransaction Transaction,
    bool IsServerBackfill)
{
    internal const string ServerBackfillSourceSystem = "server-backfill";

    /// <summary>
    /// Ordinal, case-insensitive match; null gives false.
    /// </summary>
    internal static bool IsServerBackfillSource(string? sourceSystem)
        => string.Equals(sourceSystem, ServerBackfillSourceSystem, StringComparison.OrdinalIgnoreCase);
}

internal static class SyncFeedApplyScope
{
    private static readonly AsyncLocal<SyncFeedApplyContext?> CurrentContext = new();

    /// <summary>
    /// Throws when read outside any Push scope.
    /// </summary>
    internal static SyncFeedApplyContext Current => CurrentContext.Value
        ?? throw new InvalidOperationException("No atomic sync-feed apply context is active.");

    internal static IDisposable Push(SyncFeedApplyContext context)
    {
        var previous = CurrentContext.Value;
        CurrentContext.Value = context;
        // Restoring the captured earlier value, not null, lets a nested scope unwind to its outer
        // context.
        return new Scope(() => CurrentContext.Value = previous);
    }

    private sealed class Scope : IDisposable
    {
        private Action? _dispose;

        public Scope(Action dispose) => _dispose = dispose;

        /// <summary>
        /// Exchange clears the action, so only the first Dispose restores.
        /// </summary>
        public void Dispose() => Interlocked.Exchange(ref _dispose, null)?.Invoke();
    }
}
