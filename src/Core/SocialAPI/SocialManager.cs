/*
 * Routes social calls to the ISocialNetwork components on the same GameObject, chosen by
 * SocialNetwork value. Awake collects those components, records the network types they report and
 * subscribes to their login state events, which are passed on through this manager's own event.
 * Initialize must come after Awake and starts only networks that do not report Unavailable.
 * TryLogin also records where the connection came from.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Core.SocialAPI
{
	public class SocialManager : MonoBehaviour, ISocialManager
	{
		private ISocialNetwork[]	networks = null;
		private SocialNetwork[]		allSupportedNetworksArray = null;
        private ConnectionSource    connectionSource_ = ConnectionSource.Unknown;

        SocialNetwork[]		ISocialManager.allSupportedNetworks { get { return allSupportedNetworksArray; } }
        ConnectionSource    ISocialManager.connectionSource     { get { return connectionSource_; } }


        private OnLoginStateChanged _onLoginStateChanged = (a, b) => { };

        public event OnLoginStateChanged onLoginStateChanged
        {
            add { _onLoginStateChanged += value; }
            remove { _onLoginStateChanged -= value; }
        }

        void Awake ()
		{
            // Component order decides the order of allSupportedNetworks and, for duplicate types,
            // which component GetSocilalNetwork finds first.
            networks            = GetComponents<ISocialNetwork>();

			if (networks != null && networks.Length > 0)
			{
				// With no network components this array stays null.
				allSupportedNetworksArray	= networks.Select(x => x.networkType).ToArray();

                foreach (var i in networks)
                {
                    i.onLoginStateChanged += OnNetworkLoginStateChanged;
                }
            }
        }


		SocialNetworkState		ISocialManager.GetNetworkState (SocialNetwork networkId)
		{
			return GetSocilalNetwork(networkId).GetNetworkState();
		}


		void					ISocialManager.Initialize ()
		{
			foreach (var i in networks)
			{
                // Networks reporting Unavailable, such as the Game Center one, are logged and
                // never initialized.
                if (i.GetNetworkState() != SocialNetworkState.Unavailable)
				{
					Debug.LogFormat("Initializing social network '{0}'...", i.GetType().Name);

				    i.Initialize();
				}
				else
				{
					Debug.LogFormat("Skipping initialization of social network '{0}', not available.", i.GetType().Name);
					continue;
				}
			}
		}


		void			    ISocialManager.TryLogin (SocialNetwork networkId, OnLoginComplete onComplete, ConnectionSource source_)
		{
		    // The source is stored before the login starts and kept until the next TryLogin,
		    // whatever the login result.
		    connectionSource_ = source_;
			GetSocilalNetwork(networkId).TryLogin(onComplete);
		}


		void			ISocialManager.Logout (SocialNetwork networkId)
		{
            GetSocilalNetwork(networkId).Logout();
		}


		UserData		ISocialManager.GetSelfUserData (SocialNetwork networkId, bool emailIsOptional)
		{
			return GetSocilalNetwork(networkId).GetSelfUserData(emailIsOptional);
		}
		

		void			ISocialManager.GetFriends (SocialNetwork networkId, OnGetFriendsComplete onComplete)
		{
            GetSocilalNetwork(networkId).GetFriends(onComplete);
		}
		

		void			ISocialManager.GetAvatarPicture (SocialNetwork networkId, string userId, OnGetFriendAvatarImageComplete onComplete)
		{
			GetSocilalNetwork(networkId).GetAvatarPicture(userId, onComplete);
		}


		void			ISocialManager.ShowInviteDialog (SocialNetwork networkId)
		{
			GetSocilalNetwork(networkId).ShowInviteDialog();
		}


		void			ISocialManager.ShowAchievementsWindow (SocialNetwork networkId)
		{
			GetSocilalNetwork(networkId).ShowAchievementsWindow();
		}


		void			ISocialManager.ReportAchievement (SocialNetwork networkId, string achievementId, float progressPercents)
		{
			GetSocilalNetwork(networkId).ReportAchievement(achievementId, progressPercents);
		}


		void			ISocialManager.ReportScore (SocialNetwork networkId, long score, string leaderboardId)
		{
			GetSocilalNetwork(networkId).ReportScore(score, leaderboardId);
		}

        void ISocialManager.ReportScore(SocialNetwork networkId, long score, string leaderboardId, int context)
        {
            GetSocilalNetwork(networkId).ReportScore(score, leaderboardId, context);
        }

        void			ISocialManager.ShowLeaderboardWindow (SocialNetwork networkId, TimeScope timeScope)
		{
			GetSocilalNetwork(networkId).ShowLeaderboardWindow(timeScope);
		}


		void			ISocialManager.ShowLeaderboardWindow (SocialNetwork networkId, string leaderboardId, TimeScope timeScope)
		{
			GetSocilalNetwork(networkId).ShowLeaderboardWindow(leaderboardId, timeScope);
		}

		
		private ISocialNetwork GetSocilalNetwork (SocialNetwork network)
		{
			// Returns the first network whose type matches, or null when none does.
			return Array.Find(networks, n => n.networkType == network);
		}

		private void OnNetworkLoginStateChanged(SocialNetwork network, LoginResult result)
		{
		    // Passes each network's login result on to this manager's listeners, tagged with that
		    // network's type.
		    _onLoginStateChanged(network, result);
		}
	}
}
