/*
 * Stands in for Game Center and does no platform work: it always reports itself Unavailable, so
 * SocialManager.Initialize skips it. Login and friend requests call back at once with failure or
 * null, user data is null, and the report and window calls do nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Core.SocialAPI.Networks
{
	public class SocialNetworkGameCenter : MonoBehaviour, ISocialNetwork
	{
		/// <summary>
		/// Starts as an empty delegate so it could be raised without a null check, but nothing in
		/// this class raises it.
		/// </summary>
		private OnLoginStateChanged _onLoginStateChanged = (a, b) => { };
		public  event OnLoginStateChanged  onLoginStateChanged
		{
			add       { _onLoginStateChanged += value; }
			remove    { _onLoginStateChanged -= value; }
		}

		public SocialNetwork networkType { get { return SocialNetwork.GameCenter; } }


		void Awake ()
		{
		}


		void OnDestroy ()
		{
		}

		
		SocialNetworkState	ISocialNetwork.GetNetworkState ()
		{
			return SocialNetworkState.Unavailable;
		}


		void			ISocialNetwork.Initialize ()
		{
		}


		void			ISocialNetwork.TryLogin (OnLoginComplete onComplete)
		{
			// The callback runs synchronously inside TryLogin, before the call returns, so callers
			// must not assume it fires later.
			onComplete.Invoke(LoginResult.Failed);
		}


		void			ISocialNetwork.Logout ()
		{
			// Logout only logs a warning; the network state is Unavailable either way.
			Debug.LogWarning("You can't log out of GameCenter.");
		}
		

		UserData		ISocialNetwork.GetSelfUserData (bool emailIsOptional)
		{
			return null;
		}


		void			ISocialNetwork.GetFriends (OnGetFriendsComplete onComplete)
		{
			onComplete.Invoke(false, null);
		}


		void			ISocialNetwork.GetAvatarPicture (string userId, OnGetFriendAvatarImageComplete onComplete)
		{
			onComplete.Invoke(null);
		}


		void			ISocialNetwork.ShowInviteDialog ()
		{
		}


		void			ISocialNetwork.ShowAchievementsWindow ()
		{
		}


		void			ISocialNetwork.ReportAchievement (string achievementId, float progressPercents)
		{
		}


		void			ISocialNetwork.ReportScore (long score, string leaderboardId)
		{
		}

        void ISocialNetwork.ReportScore(long score, string leaderboardId, int context)
        {
        }   

       	void			ISocialNetwork.ShowLeaderboardWindow (TimeScope timeScope)
		{
		}


		void			ISocialNetwork.ShowLeaderboardWindow (string leaderboardId, TimeScope timeScope)
		{
		}
	}
}
