// Stands in for the Google Play Games plugin for Unity: a Play Games player (a friend of the
// local user).
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesUserProfile : IUserProfile
    {
        public string id { get; private set; }
        public string userName { get; private set; }
        public UserState state { get; private set; }
        public Texture2D image { get; private set; }

        public PlayGamesUserProfile(string id, string userName, Texture2D image, UserState state)
        {
            this.id = id;
            this.userName = userName;
            this.image = image;
            this.state = state;
        }
    }
}
