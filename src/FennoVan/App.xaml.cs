using System.Net.NetworkInformation;

namespace FennoVan;
#region Miscellaneous: UserValidation Enum

/// <summary>
/// Specifies the result of validating a user.
/// </summary>
public enum UserValidation
{
    /// <summary>
    /// No message.  (Not applicable.)
    /// </summary>
    NA = -1,

    /// <summary>
    /// Valid user
    /// </summary>
    ValidUser = 0,

    /// <summary>
    /// Invalid user
    /// </summary>
    InvalidEmail = 1,

    /// <summary>
    /// Invalid adapter - CPU ID.
    /// </summary>
    InvalidAdapter = 253,

    /// <summary>
    /// Banned for life - CELL/CPU ID.
    /// </summary>
    BannedForLife = 254,

    /// <summary>
    /// Any other invalid condition or error.
    /// </summary>
    OtherIssues = 255,
}
#endregion
