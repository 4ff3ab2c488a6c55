/*
 * Per-network social service contract: callers check supported networks and their login state, log
 * in and out, read user data, friends and avatars, and report scores and achievements, with
 * results delivered through callbacks or the login-state event.
 */
using UnityEngine.SocialPlatforms;


namespace Core.SocialAPI
{
    public interface ISocialManager
    {
        SocialNetwork[] allSupportedNetworks { get; }
        event OnLoginStateChanged onLoginStateChanged;
        ConnectionSource connectionSource { get; }

        SocialNetworkState GetNetworkState(SocialNetwork networkId);
        void Initialize();
        void TryLogin(SocialNetwork networkId, OnLoginComplete onComplete, ConnectionSource source_);
        void Logout(SocialNetwork networkId);
        UserData GetSelfUserData(SocialNetwork networkId, bool emailIsOptional);
        void GetFriends(SocialNetwork networkId, OnGetFriendsComplete onComplete);
        void GetAvatarPicture(SocialNetwork networkId, string userId, OnGetFriendAvatarImageComplete onComplete);
        void ShowInviteDialog(SocialNetwork networkId);
        void ReportScore(SocialNetwork networkId, long score, string leaderboardId);
        /// <summary>
        /// Overload that also passes an integer context along with the score.
        /// </summary>
        void ReportScore(SocialNetwork networkId, long score, string leaderboardId, int context);
        void ReportAchievement(SocialNetwork networkId, string achievementId, float progressPercents);
        void ShowAchievementsWindow(SocialNetwork networkId);
        /// <summary>
        /// TimeScope is Unity's social-platform enum; both leaderboard overloads default to
        /// AllTime.
        /// </summary>
        void ShowLeaderboardWindow(SocialNetwork networkId, TimeScope timeScope = TimeScope.AllTime);
        void ShowLeaderboardWindow(SocialNetwork networkId, string leaderboardId, TimeScope timeScope = TimeScope.AllTime);
    }

    /// <summary>
    /// Where a connection was started; Unknown is zero, so it is the default value.
    /// </summary>
    public enum ConnectionSource
    {
        Unknown,
        FriendList,
        Settings
    }
}
