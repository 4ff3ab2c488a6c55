/*
 * Callback for uploading profile data, returning status plus the upload file timestamps.
 */
namespace Core.Network.Core
{
    public delegate void OnSendProfileDataComplete(SendProfileDataStatus status, NetworkFileTimeStamps uploadTimeStamps);

    public enum SendProfileDataStatus
    {
        OK,
        Failed
    }
}
