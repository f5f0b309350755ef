/*
 * Four mutable classes each wrap an ApplicationUserDTO with extra data: a passcode plus location
 * ids, location ids alone, role names, or old and new passcodes; none holds logic.
 */
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Base;
public sealed class ApplicationUserSaveRequest
{
    /// <summary>
    /// default! only silences the nullable warning; the value stays null until a caller sets it.
    /// </summary>
    public ApplicationUserDTO ApplicationUser { get; set; } = default!;
    public string? Passcode { get; set; }
    public IEnumerable<int> LocationIds { get; set; }
}

public sealed class ApplicationUserWithLocations
{
    public ApplicationUserDTO ApplicationUser { get; set; } = default!;
    public IEnumerable<int> LocationIds { get; set; }
}

public sealed class RolesChangeRequest
{
    public ApplicationUserDTO ApplicationUser { get; set; } = default!;
    public string[] Roles { get; set; }
}

public sealed class PasswordChangeRequest
{
    public ApplicationUserDTO ApplicationUser { get; set; } = default!;
    public string? OldPasscode { get; set; }
    public string? NewPasscode { get; set; }
}
