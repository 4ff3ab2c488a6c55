// Stands in for the game's client of its backend server, PersistentCore.networkController: each
// instance is one installed game, a player on a GameServer held in memory, and it answers GetFriends
// and SendFriends from what that server holds. Replies come at once, not over a network.
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Network.Core;
using Core.SocialAPI;

namespace Core.Network
{
    public class NetworkController
    {
        private readonly GameServer server;
        private GameServer.Profile profile;

        public NetworkController()
            : this(new GameServer())
        {
        }

        public NetworkController(GameServer server)
        {
            this.server = server;
            this.profile = server.CreateProfile();
        }

        /// <summary>
        /// The server's id of the player this client plays as; it changes when a conflicting
        /// network account moves the client to the player holding it.
        /// </summary>
        public string profileId
        {
            get { return profile.profileId; }
        }

        /// <summary>
        /// The player's level as the server has it (uploaded with the profile in the game).
        /// </summary>
        public int level
        {
            get { return profile.level; }
            set { profile.level = value; }
        }

        /// <summary>
        /// NotExists while the player has no network record on the server. Otherwise OK with the
        /// player's network records (when includeNetworks) and every stored friend id that belongs
        /// to another player of the game, with that player's id, level and name.
        /// </summary>
        public void GetFriends(bool includeNetworks, Core.OnGetFriendsComplete onComplete)
        {
            if (profile.networks.Count == 0)
            {
                onComplete(GetFriendsStatus.NotExists, new NetworkInfo[0], new FriendInfo[0]);
                return;
            }

            var networks = includeNetworks
                ? profile.networks.Values.Select(n => new NetworkInfo(n.network, n.networkId, n.name, n.email)).ToArray()
                : new NetworkInfo[0];
            var friends = new List<FriendInfo>();
            foreach (var entry in profile.friendIds)
            {
                foreach (var id in entry.Value)
                {
                    var owner = server.FindOwner(entry.Key, id, profile);
                    if (owner != null)
                        friends.Add(new FriendInfo(entry.Key, id, owner.profileId, owner.level, owner.networks[entry.Key].name));
                }
            }

            onComplete(GetFriendsStatus.OK, networks, friends.ToArray());
        }

        /// <summary>
        /// Stores the player's record and friend ids for the network. AnotherIDUsed when the player
        /// already holds another account of that network; Conflict when another player holds this
        /// account, and then, if linkAccount, this client moves to that player (link OK, Updated).
        /// </summary>
        public void SendFriends(string networkName, string userId, string name, string email, string[] friendIds, bool linkAccount, OnSendFriendsComplete onComplete)
        {
            var network = (SocialNetwork)Enum.Parse(typeof(SocialNetwork), networkName);

            NetworkInfo current;
            if (profile.networks.TryGetValue(network, out current) && current.networkId != userId)
            {
                onComplete(SendFriendsStatus.AnotherIDUsed, LinkSocialNetworkStatus.NotLinked, LinkSocialNetworkAction.None);
                return;
            }

            var owner = server.FindOwner(network, userId, profile);
            if (owner != null)
            {
                if (linkAccount)
                {
                    profile = owner;
                    onComplete(SendFriendsStatus.Conflict, LinkSocialNetworkStatus.OK, LinkSocialNetworkAction.Updated);
                }
                else
                {
                    onComplete(SendFriendsStatus.Conflict, LinkSocialNetworkStatus.NotLinked, LinkSocialNetworkAction.None);
                }
                return;
            }

            var created = current == null;
            profile.networks[network] = new NetworkInfo(network, userId, name, email);
            profile.friendIds[network] = friendIds.ToArray();
            onComplete(SendFriendsStatus.OK,
                created ? LinkSocialNetworkStatus.OK : LinkSocialNetworkStatus.NotLinked,
                created ? LinkSocialNetworkAction.Created : LinkSocialNetworkAction.None);
        }
    }
}
