using Core.SocialAPI;
using UnityEngine;

namespace Core.Network.Friends
{
    /// <summary>
    /// A friend handed to the game: who they are on their social network, their game profile and
    /// level, and the avatar once it has loaded.
    /// </summary>
    public class Friend
    {
        public enum Gender
        {
            Undefined,
            Male,
            Female
        }

        public SocialNetwork network;
        public string networkId;
        public string profileId;
        public int level;
        public string name;
        public Gender gender;
        public Sprite avatar;

        public Friend(SocialNetwork network, string networkId, string profileId, int level, string name, Gender gender, Sprite avatar)
        {
            this.network = network;
            this.networkId = networkId;
            this.profileId = profileId;
            this.level = level;
            this.name = name;
            this.gender = gender;
            this.avatar = avatar;
        }
    }
}
