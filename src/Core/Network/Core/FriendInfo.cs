using Core.SocialAPI;

namespace Core.Network.Core
{
    /// <summary>
    /// A friend from one social network who also plays: their network id and the server's
    /// profile id, level and name for them.
    /// </summary>
    public class FriendInfo
    {
        public SocialNetwork network;
        public string networkId;
        public string profileId;
        public int level;
        public string name;

        public FriendInfo(SocialNetwork network, string networkId, string profileId, int level, string name)
        {
            this.network = network;
            this.networkId = networkId;
            this.profileId = profileId;
            this.level = level;
            this.name = name;
        }
    }
}
