// Stands in for the Google Play Games plugin for Unity (PlayGamesPlatform): signs the Google account
// set on the device in as the local user, loads that account's friends, and keeps reported scores,
// achievement progress and the native screens asked for in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesAccount account;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public PlayGamesClientConfiguration configuration { get; private set; }
        public readonly List<PlayGamesScore> reportedScores = new List<PlayGamesScore>();
        public readonly Dictionary<string, double> achievementProgress = new Dictionary<string, double>();
        public readonly List<string> shownScreens = new List<string>();

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// The Google account on the device, set by the host; with none, every sign-in fails.
        /// Changing it signs the local user out.
        /// </summary>
        public static PlayGamesAccount deviceAccount
        {
            get { return account; }
            set
            {
                account = value;
                if (instance != null)
                    instance.SignOut();
            }
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
                return instance;
            }
        }

        /// <summary>
        /// Creates the instance with this configuration, or gives it to the instance that exists.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
                instance = new PlayGamesPlatform(configuration);
            else
                instance.configuration = configuration;
        }

        /// <summary>
        /// Makes the platform the one in use, creating its instance if there is none yet.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>
        /// Succeeds when the device has an account; a silent sign-in also needs the account to
        /// have signed in with the dialog before (and not signed out since).
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            var success = account != null && (!silent || account.consented);
            if (success)
            {
                account.consented = true;
                user.SignIn(account);
            }
            callback(success);
        }

        public void SignOut()
        {
            if (user.account != null)
                user.account.consented = false;
            user.SignOut();
        }

        public void LoadFriends(ILocalUser localUser, Action<bool> callback)
        {
            if (localUser != user || !user.authenticated)
            {
                callback(false);
                return;
            }
            user.LoadFriends();
            callback(true);
        }

        /// <summary>
        /// The signed-in account's email, only when the configuration asked for it.
        /// </summary>
        public string GetUserEmail()
        {
            return user.authenticated && configuration.requestEmail ? user.account.email : null;
        }

        public string GetUserId()
        {
            return user.id;
        }

        public string GetUserDisplayName()
        {
            return user.userName;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            ReportScore(score, board, null, callback);
        }

        public void ReportScore(long score, string board, string metadata, Action<bool> callback)
        {
            if (user.authenticated)
                reportedScores.Add(new PlayGamesScore(user.id, board, score, metadata));
            callback(user.authenticated);
        }

        /// <summary>
        /// Keeps the highest progress reported for each achievement.
        /// </summary>
        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                double old;
                if (!achievementProgress.TryGetValue(achievementId, out old) || progress > old)
                    achievementProgress[achievementId] = progress;
            }
            callback(user.authenticated);
        }

        public void ShowAchievementsUI()
        {
            shownScreens.Add("Achievements");
        }

        public void ShowLeaderboardUI()
        {
            shownScreens.Add("Leaderboards");
        }

        public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<UIStatus> callback)
        {
            shownScreens.Add("Leaderboard " + leaderboardId + " " + span);
            callback(UIStatus.Valid);
        }
    }
}
