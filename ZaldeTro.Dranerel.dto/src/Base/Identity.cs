/*
 * Describes a user identity: an optional name, an authentication type defaulting to "Custom", and
 * not authenticated by default.
 */
namespace ZaldeTro.Dranerel.dto.Base
{
    public class Identity
    {
        public string? Name { get; set; }
        public string AuthenticationType { get; set; } = "Custom";
        public bool IsAuthenticated { get; set; } = false;

    }
}
