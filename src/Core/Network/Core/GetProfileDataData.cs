/*
 * Callback and status for downloading profile data, which also returns download file timestamps.
 */
namespace Core.Network.Core
{
    public delegate void OnGetProfileDataComplete(GetProfileDataStatus status, NetworkFileTimeStamps downloadTimeStamps);

    public enum GetProfileDataStatus
    {
        OK,
        NotExists,
        Failed
    }
}
