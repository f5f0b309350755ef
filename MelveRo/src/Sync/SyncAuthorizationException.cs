/*
 * Two sync exceptions: one carries a fixed authorization-required message, the other wraps the
 * rejection message its caller supplies.
 */
namespace MelveRo.Sync
{
    internal sealed class SyncAuthorizationRequiredException : Exception
    {
        public SyncAuthorizationRequiredException()
            : base("Remote authorization is required.")
        {
        }
    }

    internal sealed class RemoteLoginRejectedException : Exception
    {
        public RemoteLoginRejectedException(string message)
            : base(message)
        {
        }
    }
}
