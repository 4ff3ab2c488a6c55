using UnityEngine.SocialPlatforms;

namespace Core.SocialAPI
{
    /// <summary>
    /// One social network; SocialManager finds these among the components of its own GameObject
    /// and forwards each request to the one of the requested type.
    /// </summary>
    public interface ISocialNetwork
    {
        SocialNetwork networkType { get; }
        event OnLoginStateChanged onLoginStateChanged;

        SocialNetworkState GetNetworkState();
        void Initialize();
        void TryLogin(OnLoginComplete onComplete);
        void Logout();
        UserData GetSelfUserData(bool emailIsOptional);
        void GetFriends(OnGetFriendsComplete onComplete);
        void GetAvatarPicture(string userId, OnGetFriendAvatarImageComplete onComplete);
        void ShowInviteDialog();
        void ShowAchievementsWindow();
        void ReportAchievement(string achievementId, float progressPercents);
        void ReportScore(long score, string leaderboardId);
        void ReportScore(long score, string leaderboardId, int context);
        void ShowLeaderboardWindow(TimeScope timeScope);
        void ShowLeaderboardWindow(string leaderboardId, TimeScope timeScope);
    }
}
