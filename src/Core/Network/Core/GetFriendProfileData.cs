/*
 * Callback signalling that fetching a friend's profile data has finished, with its status.
 */
namespace Core.Network.Core
{
    public delegate void OnGetFriendProfileDataComplete(GetProfileDataStatus status);
}
