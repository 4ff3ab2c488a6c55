/*
 * Keeps a cached friends list in step between the game server and the player's logged-in social
 * networks, using Unity coroutines. Start subscribes to login changes and queues every supported
 * network. A successful login queues that network again and, in game mode, starts the sync
 * coroutine. Each sync pass fetches friends from the server when the last status is not OK,
 * rebuilds the cache and starts avatar loading. It then works through the queue, sending a
 * network's self data and friend ids to the server only when they differ from the server's copy.
 * GetFriendsList callers share one callback that receives the cache once any running sync has
 * ended.
 */
namespace Core.Network.Friends
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using global::Core;
    using global::Core.Network.Core;
    using UnityEngine;

    public class NetworkFriendsManager : MonoBehaviour, IFriendsManager
    {
        /// <summary>
        /// Seconds the sync coroutine waits after its first frame before it starts working; zero or
        /// a negative value skips the wait.
        /// </summary>
        public float inGameSyncFriendsJobStartupDelay = 0.0f;

        /// <summary>
        /// Replaced as a whole by the sync job after each successful server fetch. GetAvatarsJob
        /// sets avatars on its entries, and GetFriendsList hands this same list to its callers.
        /// </summary>
        private List<Friend> cachedFriends = new List<Friend>(128);
        /// <summary>
        /// Each job field holds its running coroutine's enumerator, or null when that job is idle.
        /// The null check is what prevents a second copy from starting, and StopCoroutine needs
        /// this same reference.
        /// </summary>
        private IEnumerator syncFriendsJob = null;
        private IEnumerator getFriendsJob = null;
        private IEnumerator loadAvatarsJob = null;
        /// <summary>
        /// Networks whose friends still need comparing with the server; the sync job takes them
        /// from the front and successful logins add them back.
        /// </summary>
        private List<SocialAPI.SocialNetwork> networksToUpdateQueue;
        /// <summary>
        /// Multicast delegate that collects every GetFriendsList caller while one get job is
        /// pending.
        /// </summary>
        private OnGetFriendsFinished onGetFriendsFinishedCallback;

        /// <summary>
        /// Drives the sync loop: any value other than OK makes the next pass fetch from the server
        /// again.
        /// </summary>
        private GetFriendsStatus lastGetFriendsStatus = GetFriendsStatus.NotInitialized;

        /// <summary>
        /// True only between StartInGameJobs and CancelAllInGameOperations; while false, a login
        /// only queues its network.
        /// </summary>
        private bool gameMode = false;

        // ========================================================================= //

        private void Start()
        {
            PersistentCore.instance.socialManager.onLoginStateChanged += this.OnSocialManagerLoginStateChanged;
            // Every supported network is queued at startup, logged in or not. Those not yet logged
            // in are dropped when the sync job reaches them and come back only through a later
            // login event.
            this.networksToUpdateQueue = PersistentCore.instance.socialManager.allSupportedNetworks.ToList();
        }

        private void OnDestroy()
        {
            // The core or its social manager may already be gone during teardown, so both are
            // checked before unsubscribing.
            if (PersistentCore.instance != null && PersistentCore.instance.socialManager != null)
            {
                PersistentCore.instance.socialManager.onLoginStateChanged -= this.OnSocialManagerLoginStateChanged;
            }
        }

        // ========================================================================= //

        void IFriendsManager.StartInGameJobs()
        {
            // StartSyncFriendsJob does nothing if a sync job is already running.
            this.StartSyncFriendsJob();
            this.gameMode = true;
        }

        void IFriendsManager.CancelAllInGameOperations()
        {
            // All three jobs are stopped and their fields cleared so later calls can start fresh
            // ones; cachedFriends and the network queue are left as they are.
            this.StopLoadAvatarsJob();

            if (this.getFriendsJob != null)
            {
                Debug.Log("Canceling friends getting routine...");
                // A stopped get job never invokes its callbacks; the next GetFriendsList call
                // finds getFriendsJob null and overwrites them.
                this.StopCoroutine(this.getFriendsJob);
                this.getFriendsJob = null;
            }

            if (this.syncFriendsJob != null)
            {
                Debug.Log("Canceling friends sync background routine...");
                this.StopCoroutine(this.syncFriendsJob);
                this.syncFriendsJob = null;
            }

            this.gameMode = false;
        }

        void IFriendsManager.GetFriendsList(OnGetFriendsFinished onComplete)
        {
            // While a get job is pending, a new caller is chained onto the delegate, so every
            // caller receives the same list from one run.
            if (this.getFriendsJob != null)
            {
                if (onComplete != null)
                {
                    this.onGetFriendsFinishedCallback += onComplete;
                }
            }
            else
            {
                Debug.Log("Queuing friends download routine...");

                if (onComplete != null)
                {
                    this.onGetFriendsFinishedCallback = onComplete;
                }
                else
                {
                    // A no-op delegate stands in when the first caller passes null, so the field
                    // is non-null while the job is pending.
                    this.onGetFriendsFinishedCallback = (a) => { };
                }

                this.getFriendsJob = this.GetFriendsListJob();
                this.StartCoroutine(this.getFriendsJob);
            }
        }

        // ========================================================================= //

        private void OnSocialManagerLoginStateChanged(SocialAPI.SocialNetwork network, SocialAPI.LoginResult result)
        {
            if (result == SocialAPI.LoginResult.OK)
            {
                // Union adds the network at the end only if it is not already queued, so repeated
                // logins before processing leave no duplicates.
                this.networksToUpdateQueue = this.networksToUpdateQueue.Union(new[] { network }).ToList();
                // Outside game mode the network simply waits in the queue for the next
                // StartInGameJobs.
                if (this.gameMode) this.StartSyncFriendsJob();
            }
        }

        // ========================================================================= //

        private IEnumerator InGameSyncFriendsJob()
        {
            var socialManager = PersistentCore.instance.socialManager;

            // The first yield puts off all work to the next frame.
            yield return null;

            if (this.inGameSyncFriendsJobStartupDelay > 0.0f)
            {
                yield return new WaitForSeconds(this.inGameSyncFriendsJobStartupDelay);
            }

            Debug.Log("Starting in-game friends synchronization background routine...");

            // busy is the handshake with the asynchronous callbacks: it is set before each
            // request, cleared in the callback, and a WaitWhile suspends the coroutine until then.
            // stopJob is set from the send callback to end both loops.
            var busy = false;
            var stopJob = false;

            // The last successful server response, kept across passes so every network comparison
            // uses the server's view.
            NetworkInfo[] socialNetworksFromServer = null;
            FriendInfo[] socialNetworkFriendsFromServer = null;

            while (!stopJob)
            {
                // Example: the first pass sees NotInitialized, fetches, gets OK, then drains the
                // queue; if any send succeeded the status is reset, so the second pass fetches
                // again, finds the queue empty and breaks. A non-OK fetch is retried on each pass
                // while the queue has entries.
                if (this.lastGetFriendsStatus != GetFriendsStatus.OK)
                {
                    // cancel any earlier job
                    this.StopLoadAvatarsJob();

                    // ========================================================================= //

                    // get friends from our server
                    Debug.Log("Friends Sync: Trying to get friends from server...");

                    busy = true;
                    PersistentCore.instance.networkController.GetFriends(true, (status, networks, friends) =>
                    {
                        busy = false;

                        Debug.LogFormat("Friends Sync: Got friends from server. Result: {0}.", status);
                        this.lastGetFriendsStatus = status;

                        if (status == GetFriendsStatus.OK)
                        {
                            socialNetworksFromServer = networks;
                            socialNetworkFriendsFromServer = friends;

                            // gen temp list to avatars get job
                            this.cachedFriends = socialNetworkFriendsFromServer.Select(n => new Friend(n.network, n.networkId, n.profileId, n.level, n.name, Friend.Gender.Undefined, null))
                                .ToList();

                            Debug.LogFormat("Friends Sync: Total number of friends on server: {0}.", this.cachedFriends.Count);

                            // we have got any friends from server, it's time to load avatars
                            if (this.cachedFriends.Count > 0)
                            {
                                // The avatar job was stopped at the start of this pass, so only
                                // this one runs against the new list.
                                this.loadAvatarsJob = this.GetAvatarsJob();
                                this.StartCoroutine(this.loadAvatarsJob);
                            }
                        }
                    });

                    yield return new WaitWhile(() => busy);
                }

                // ========================================================================= //

                if (this.networksToUpdateQueue.Count > 0)
                {
                    var someSocialNetworkUpdated = false;

                    // get friends from social network
                    while (!stopJob && this.networksToUpdateQueue.Count > 0)
                    {
                        var networkType = this.networksToUpdateQueue[0];
                        // The network is removed even when it is not logged in or its fetch fails;
                        // only another login puts it back.
                        this.networksToUpdateQueue.RemoveAt(0);

                        if (socialManager.GetNetworkState(networkType) == SocialAPI.SocialNetworkState.LoggedIn)
                        {
                            Debug.LogFormat("Friends Sync: Trying to get friends from social network {0}...", networkType);

                            busy = true;
                            socialManager.GetFriends(networkType, (getSuccess, socialNetworkUsers) =>
                            {
                                busy = false;
                                Debug.LogFormat("Friends Sync: Got friends from social network {0}. Result: {1}, Users: {2}", networkType, getSuccess, socialNetworkUsers == null ? "null" : socialNetworkUsers.Length.ToString());

                                if (getSuccess && socialNetworkUsers != null)
                                {
                                    // generate ids list
                                    string[] socialNetworkUserIDs = socialNetworkUsers.Length <= 0 ? new string[0] : socialNetworkUsers.Select(n => n.userID).OrderBy(x => x).ToArray();

                                    // get user self info from both server and social network
                                    var selfDataFromServer = (socialNetworksFromServer == null) ? null : socialNetworksFromServer.FirstOrDefault(x => x.network == networkType);
                                    // The friend ids the server already stores for this
                                    // network, sorted to match socialNetworkUserIDs.
                                    var friendIDsFromServer = (socialNetworkFriendsFromServer == null) ? new string[0] : socialNetworkFriendsFromServer.Where(x => x.network == networkType).Select(x => x.networkId).OrderBy(x => x).ToArray();

                                    // The network counts as new when the server had no record,
                                    // holds no self entry for this network, or stores an empty
                                    // email; the inverse goes to GetSelfUserData.
                                    bool isNew = this.lastGetFriendsStatus == GetFriendsStatus.NotExists || selfDataFromServer == null || selfDataFromServer.email == string.Empty;
                                    var selfDataFromSocialNetwork = socialManager.GetSelfUserData(networkType, !isNew);

                                    if (selfDataFromSocialNetwork != null)
                                    {
                                        // category "send friends" to prevent social data overflow
                                        if (selfDataFromServer == null ||
                                            friendIDsFromServer == null ||
                                            selfDataFromSocialNetwork.name != selfDataFromServer.name ||
                                            (selfDataFromSocialNetwork.email != string.Empty && selfDataFromSocialNetwork.email != selfDataFromServer.email) || // if empty when we set clear mail from server
                                            selfDataFromSocialNetwork.userID != selfDataFromServer.networkId ||
                                            !friendIDsFromServer.SequenceEqual(socialNetworkUserIDs)) // both lists are sorted
                                        {
                                            Debug.LogFormat("Friends Sync: Trying to send friends for network {0} to our server...", networkType);

                                            busy = true;
                                            // The email falls back to the server's stored value,
                                            // or empty, so an empty social email never clears what
                                            // the server holds.
                                            PersistentCore.instance.networkController.SendFriends(networkType.ToString(), selfDataFromSocialNetwork.userID, selfDataFromSocialNetwork.name, selfDataFromSocialNetwork.email != string.Empty ? selfDataFromSocialNetwork.email : (selfDataFromServer == null ? string.Empty : selfDataFromServer.email), socialNetworkUserIDs == null ? new string[0] : socialNetworkUserIDs, true,
                                                (sendStatus, linkStatus, linkAction) =>
                                            {
                                                busy = false;
                                                Debug.LogFormat("Friends Sync: Finished sending friends for network {0} to our server. Send Result: {1}, Link Result: {2}.", networkType, sendStatus, linkStatus);

                                                // OK marks the pass as having changed server data; a
                                                // Conflict whose link was updated ends the whole
                                                // sync job; other results let the loop go on.
                                                if (sendStatus == SendFriendsStatus.OK)
                                                {
                                                    someSocialNetworkUpdated = true;
                                                }
                                                else if (sendStatus == SendFriendsStatus.Conflict)
                                                {
                                                    if (linkStatus == LinkSocialNetworkStatus.OK && linkAction == LinkSocialNetworkAction.Updated)
                                                    {
                                                        stopJob = true;
                                                    }
                                                }
                                                else if (sendStatus == SendFriendsStatus.AnotherIDUsed)
                                                {
                                                    return;
                                                }
                                            });
                                        }
                                        else
                                        {
                                            Debug.LogFormat("Friends Sync: No need to send data for social network {0}, it's same as on our server.", networkType);
                                        }
                                    }
                                    else
                                    {
                                        Debug.LogErrorFormat("Friends Sync: Failed to sync friends for social network {0}, cannot get info about self!", networkType);
                                    }
                                }
                                else
                                {
                                    Debug.LogWarningFormat("Friends Sync: Failed to get friends from social network {0}.", networkType);
                                }
                            });

                            // The social callback sets busy again before calling SendFriends, so
                            // this single wait covers both requests.
                            yield return new WaitWhile(() => busy);
                        }
                        else
                        {
                            Debug.LogFormat("Friends Sync: Will not send friends for network {0}, not logged in yet.", networkType);
                        }
                    }

                    if (someSocialNetworkUpdated)
                    {
                        // Forces a server fetch on the next pass, so the cache reflects what was
                        // just sent.
                        this.lastGetFriendsStatus = GetFriendsStatus.NotInitialized;
                    }
                }
                else
                {
                    // With nothing queued there is no more work, so the job ends instead of
                    // polling.
                    break;
                }

                // ========================================================================= //
            }

            Debug.Log("In-game friends synchronization background routine finished.");
            // Clearing the field ends GetFriendsListJob's wait and lets StartSyncFriendsJob start
            // a new run.
            this.syncFriendsJob = null;
        }

        /// <summary>
        /// Does no fetching of its own: it waits out any running sync, then delivers cachedFriends
        /// as it stands.
        /// </summary>
        private IEnumerator GetFriendsListJob()
        {
            yield return null;

            Debug.Log("Starting get friends routine.");

            var socialManager = PersistentCore.instance.socialManager;

            // wait for in-game sync routine to complete
            if (this.syncFriendsJob != null)
            {
                Debug.LogFormat("Get friends: Waiting for friends synchronization background routine to complete...");
                yield return new WaitWhile(() => this.syncFriendsJob != null);
            }

            // Cleared before the callback runs, so a callback that calls GetFriendsList starts a
            // new job instead of chaining onto the one being delivered.
            this.getFriendsJob = null;

            Debug.Log("Get friends background routine finished.");

            if (this.onGetFriendsFinishedCallback != null)
            {
                // The delegate is copied and the field cleared so the same callbacks are not
                // invoked twice.
                OnGetFriendsFinished callback = this.onGetFriendsFinishedCallback;
                this.onGetFriendsFinishedCallback = null;
                callback(this.cachedFriends);
            }
        }

        /// <summary>
        /// Requests avatars one friend at a time, waiting for each callback before the next
        /// request; a null texture leaves that friend's avatar unset.
        /// </summary>
        private IEnumerator GetAvatarsJob()
        {
            var socialManager = PersistentCore.instance.socialManager;

            // load avatars
            foreach (var friend in this.cachedFriends)
            {
                Debug.LogFormat("Friends Sync: Loading avatar for friend (network - {0}, id - {1})...", friend.network, friend.networkId);

                var friendRef = friend; // NOTE: isolate var in order to use in the lambda, or it'll use last iteration value
                var busy = true;
                socialManager.GetAvatarPicture(friendRef.network, friendRef.networkId, (avatarTexture) =>
                {
                    busy = false;

                    if (avatarTexture != null)
                    {
                        // The sprite covers the whole texture with a centred pivot at 100 pixels
                        // per unit.
                        var avatarSprite = Sprite.Create(avatarTexture, new Rect(0.0f, 0.0f, avatarTexture.width, avatarTexture.height), new Vector2(0.5f, 0.5f), 100.0f);
                        friendRef.avatar = avatarSprite;
                    }
                });

                yield return new WaitWhile(() => busy);
            }
        }

        private void StopLoadAvatarsJob()
        {
            if (this.loadAvatarsJob != null)
            {
                Debug.Log("Canceling avatars download & update routine...");
                this.StopCoroutine(this.loadAvatarsJob);
                this.loadAvatarsJob = null;
            }
        }

        /// <summary>
        /// Does nothing if a sync job is already running, so repeated logins or StartInGameJobs
        /// calls never start a second loop.
        /// </summary>
        private void StartSyncFriendsJob()
        {
            if (this.syncFriendsJob == null)
            {
                Debug.Log("Queuing to start friends sync background routine...");
                this.syncFriendsJob = this.InGameSyncFriendsJob();
                this.StartCoroutine(this.syncFriendsJob);
            }
        }
    }
}
