/*
 * Login result and callback delegates shared by the social API; friend lists come with a success
 * flag, and avatars arrive as Unity textures.
 */
using UnityEngine;


namespace Core.SocialAPI
{
    public enum LoginResult
    {
        OK,
        Failed
    }

    public delegate void OnGetFriendsComplete(bool success, UserData[] users);
    public delegate void OnLoginComplete(LoginResult result);
    public delegate void OnLoginStateChanged(SocialNetwork network, LoginResult result);
    public delegate void OnGetFriendAvatarImageComplete(Texture2D image);
}
