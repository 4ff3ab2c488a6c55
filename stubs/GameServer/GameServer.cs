// Stands in for the game's backend server (no host exists here): it keeps in memory, for every
// player, the player's own record for each social network, the friend ids sent for it and the level.
// Clients reach it through NetworkController (PersistentCore.networkController).
using System.Collections.Generic;
using Core.Network.Core;
using Core.SocialAPI;

namespace Core.Network
{
    public class GameServer
    {
        internal class Profile
        {
            public string profileId;
            public int level;
            public readonly Dictionary<SocialNetwork, NetworkInfo> networks = new Dictionary<SocialNetwork, NetworkInfo>();
            public readonly Dictionary<SocialNetwork, string[]> friendIds = new Dictionary<SocialNetwork, string[]>();
        }

        internal readonly List<Profile> profiles = new List<Profile>();

        internal Profile CreateProfile()
        {
            var profile = new Profile { profileId = (profiles.Count + 1).ToString() };
            profiles.Add(profile);
            return profile;
        }

        /// <summary>
        /// The player (other than except) whose record for the network has this id, or null.
        /// </summary>
        internal Profile FindOwner(SocialNetwork network, string networkId, Profile except)
        {
            foreach (var p in profiles)
            {
                NetworkInfo info;
                if (p != except && p.networks.TryGetValue(network, out info) && info.networkId == networkId)
                    return p;
            }
            return null;
        }
    }
}
