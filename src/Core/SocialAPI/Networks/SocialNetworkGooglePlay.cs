/*
 * Wraps Google Play Games for SocialManager. Initialize starts a coroutine that waits one frame,
 * sets up the platform with email access, activates it and queues a silent login. QueueLogin folds
 * every login request made while a login coroutine runs into one shared callback. LoginJob
 * authenticates if needed, loads the friend list, waits until both finish, then calls the queued
 * callbacks once and raises onLoginStateChanged. Most other members check that the local user is
 * authenticated before calling the platform and otherwise do nothing.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Core.SocialAPI.Networks
{
	public class SocialNetworkGooglePlay : MonoBehaviour, ISocialNetwork
	{
		/// <summary>
		/// Holds every callback queued during the current login as one multicast delegate; LoginJob
		/// sets it to null just before invoking it, so each callback runs once.
		/// </summary>
		OnLoginComplete		        onLoginCompleteCallback = _ => { } ;
		/// <summary>
		/// Non-null only while a LoginJob coroutine is running; QueueLogin uses it to decide
		/// whether to start a new job or join the running one.
		/// </summary>
		IEnumerator			        loginJob = null;
        private OnLoginStateChanged _onLoginStateChanged = (a, b) => { };

        public event OnLoginStateChanged onLoginStateChanged
        {
            add { _onLoginStateChanged += value; }
            remove { _onLoginStateChanged -= value; }
        }

        public SocialNetwork networkType { get { return SocialNetwork.GooglePlay; } }


        SocialNetworkState		ISocialNetwork.GetNetworkState ()
        {
            var gpg = PlayGamesPlatform.Instance;

            // Only LoggedIn or LoggedOut is returned, never Unavailable, so SocialManager always
            // initializes this network.
            if (gpg.localUser.authenticated)
                return SocialNetworkState.LoggedIn;

            return SocialNetworkState.LoggedOut;
        }


        void			ISocialNetwork.Initialize ()
		{
			StartCoroutine(InitializationJob());
		}


		void			ISocialNetwork.TryLogin (OnLoginComplete onComplete)
		{
			QueueLogin(onComplete, false);
		}


		void			ISocialNetwork.Logout ()
		{
		    var gpg = PlayGamesPlatform.Instance;

            if (gpg.localUser.authenticated)
                gpg.SignOut();
		}


		UserData		ISocialNetwork.GetSelfUserData (bool emailIsOptional)
        {
            var gpg = PlayGamesPlatform.Instance;

            if (gpg.localUser.authenticated)
            {
                // When the email is optional it is not requested at all, and a null email becomes
                // an empty string in UserData.
                var email = emailIsOptional ? null : gpg.GetUserEmail();
                return new UserData(gpg.GetUserId(), gpg.GetUserDisplayName(), email == null ? string.Empty : email);
            }
            else
            {
                return null;
            }
        }


        public void		GetFriends (OnGetFriendsComplete onComplete)
        {
            var gpg = PlayGamesPlatform.Instance;
            // Reads the friend list cached on the local user, which LoginJob fills through
            // LoadFriends; the success flag passed on is always true.
            var friends = gpg.localUser.friends.Select(i => new UserData(i.id, i.userName, string.Empty, i.image)).ToArray();
            onComplete(true, friends);
        }


        public void		GetAvatarPicture (string userId, OnGetFriendAvatarImageComplete onComplete)
        {
            var gpg = PlayGamesPlatform.Instance;
            // SingleOrDefault gives null when no friend has this id and throws if more than one
            // does.
            var player = gpg.localUser.friends.SingleOrDefault(x => x.id == userId);

            onComplete(player == null ? null : player.image);
        }


        void			ISocialNetwork.ShowInviteDialog ()
        {
        }


        void			ISocialNetwork.ShowAchievementsWindow ()
        {
            var gpg = PlayGamesPlatform.Instance;

            if (gpg.localUser.authenticated)
            {
                gpg.ShowAchievementsUI();
            }
        }


        void			ISocialNetwork.ReportScore (long score, string leaderboardId)
        {
            var gpg = PlayGamesPlatform.Instance;

            if (gpg.localUser.authenticated)
            {
                gpg.ReportScore(score, leaderboardId, result => {
                    if (!result)
                    {
                        Debug.LogErrorFormat("Failed to submit score {0} to leaderboard '{1}'.", score, leaderboardId);
                    }
                });
            }
        }

        void ISocialNetwork.ReportScore(long score, string leaderboardId, int context)
        {
            var gpg = PlayGamesPlatform.Instance;

            if (gpg.localUser.authenticated)
            {
                // The context is sent as its decimal string as score metadata, for example 3
                // becomes "3".
                var metadata = context.ToString();

                gpg.ReportScore(score, leaderboardId, metadata, result => {
                    if (!result)
                    {
                        Debug.LogErrorFormat("Failed to submit score {0} to leaderboard '{1}' with metadata {2}.", score, leaderboardId, metadata);
                    }
                });
            }
        }

        void ISocialNetwork.ReportAchievement (string achievementId, float progressPercents)
        {
            var gpg = PlayGamesPlatform.Instance;

            if (gpg.localUser.authenticated)
            {
                gpg.ReportProgress(achievementId, progressPercents, result => {
                    if (!result)
                    {
                        Debug.LogErrorFormat("Failed to submit progress ({0}) for achievement '{1}'.", progressPercents, achievementId);
                    }
                });
            }
        }


        void			ISocialNetwork.ShowLeaderboardWindow (TimeScope timeScope)
        {
            var gpg = PlayGamesPlatform.Instance;

            if (gpg.localUser.authenticated)
            {
                gpg.ShowLeaderboardUI();
            }
        }


        void			ISocialNetwork.ShowLeaderboardWindow (string leaderboardId, TimeScope timeScope)
        {
            var gpg = PlayGamesPlatform.Instance;

            if (gpg.localUser.authenticated)
            {
                // AllTime is the default for any TimeScope outside the three cases below.
                var nativeEnum = LeaderboardTimeSpan.AllTime;

                switch (timeScope)
                {
                    // All-Time scores.
                    case TimeScope.AllTime: nativeEnum = LeaderboardTimeSpan.AllTime; break;

                    // Weekly scores. Reset every week.
                    case TimeScope.Week: nativeEnum = LeaderboardTimeSpan.Weekly; break;

                    // Daily scores. Reset every day.
                    case TimeScope.Today: nativeEnum = LeaderboardTimeSpan.Daily; break;
                }

                // The result of showing the window is ignored.
                gpg.ShowLeaderboardUI(leaderboardId, nativeEnum, _ => {});
            }
        }


        IEnumerator     InitializationJob ()
        {
            // Waits one frame so the platform setup runs after the current frame's code.
            yield return null;

            // Requesting email here is what allows GetUserEmail in GetSelfUserData to return an
            // address later.
            var conf = new PlayGamesClientConfiguration.Builder().RequestEmail().Build();
            PlayGamesPlatform.InitializeInstance(conf);

            // Activate the Google Play Games platform.
            PlayGamesPlatform.Activate();

            // If a TryLogin has already started a login job, no second job is started; otherwise a
            // silent login with no caller callback is queued.
            if (loginJob == null)
                QueueLogin(null, true);
        }


        IEnumerator     LoginJob (bool silent)
        {
            yield return null;

            var instance        = PlayGamesPlatform.Instance;
            var state           = LoginResult.Failed;
            var busy            = false;
            // Sets busy and clears it only inside the LoadFriends callback, so the coroutine below
            // waits until the friend list has arrived.
            Action getFriendsFunc = () =>
            {
                busy = true;
                instance.LoadFriends(instance.localUser, getFriendsSuccess =>
                {
                    if (getFriendsSuccess)
                    {
                        var friends = instance.localUser.friends;
                        Debug.LogFormat("Google Play: got {0} friends.", friends.Count());

                        foreach (var i in friends)
                        {
                            Debug.LogFormat("Google Play: Friend id: {0}, user name: '{1}', state: '{2}'.", i.id, i.userName, i.state);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Google Play: failed to get friends.");
                    }

                    busy = false;
                });
            };

            if (!instance.localUser.authenticated)
            {
                busy = true;

                // The silent flag goes to the platform; busy stays true until the callback sets
                // the result and, on success, starts loading friends.
                instance.Authenticate(loginSuccess =>
                {
                    busy    = false;
                    state   = loginSuccess ? LoginResult.OK : LoginResult.Failed;

                    if (loginSuccess)
                    {
                        getFriendsFunc();
                    }
                }, silent);
            }
            else
            {
                // An already authenticated user counts as OK at once, but the friend list is still
                // reloaded.
                state = LoginResult.OK;

                getFriendsFunc();
            }

            // If every callback finished synchronously, busy is already false and the wait is
            // skipped.
            if (busy)
            {
                yield return new WaitWhile(() => busy);
            }

            // Cleared before callbacks run so a callback that calls TryLogin starts a fresh job
            // instead of adding to a delegate that has already been taken.
            loginJob = null;

            if (onLoginCompleteCallback != null)
            {
                // Taking a copy and nulling the field makes each queued callback run exactly once
                // for this job.
                var cb                  = onLoginCompleteCallback;
                onLoginCompleteCallback = null;
                cb(state);
            }

            // The event fires after the queued callbacks for every login job, including the silent
            // one started by initialization.
            _onLoginStateChanged(networkType, state);
        }


        void			QueueLogin (OnLoginComplete onComplete, bool silent)
        {
	        // While a job runs, a non-null callback is added to the existing chain; otherwise the
	        // chain is replaced by this callback or by a no-op.
	        if (loginJob != null)
            {
                if (onComplete != null)
                    onLoginCompleteCallback += onComplete;
            }
            else
            {
                if (onComplete != null)
                    onLoginCompleteCallback = onComplete;
                else
                    onLoginCompleteCallback = _ => {};

                loginJob = LoginJob(silent);
                StartCoroutine(loginJob);
            }
		}
	}
}
