using Core.SocialAPI;

namespace Core.Network.Core
{
    /// <summary>
    /// The player's own record for one social network, as the server stores it.
    /// </summary>
    public class NetworkInfo
    {
        public SocialNetwork network;
        public string networkId;
        public string name;
        public string email;

        public NetworkInfo(SocialNetwork network, string networkId, string name, string email)
        {
            this.network = network;
            this.networkId = networkId;
            this.name = name;
            this.email = email;
        }
    }
}
