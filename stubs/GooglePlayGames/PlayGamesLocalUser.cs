// Stands in for the Google Play Games plugin for Unity: the local user, the device account while
// signed in, with the friends loaded by LoadFriends.
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        internal PlayGamesAccount account;
        private IUserProfile[] loadedFriends = new IUserProfile[0];

        public bool authenticated
        {
            get { return account != null; }
        }

        public IUserProfile[] friends
        {
            get { return loadedFriends; }
        }

        public string id
        {
            get { return authenticated ? account.id : null; }
        }

        public string userName
        {
            get { return authenticated ? account.displayName : null; }
        }

        public UserState state
        {
            get { return authenticated ? UserState.Online : UserState.Offline; }
        }

        public Texture2D image
        {
            get { return null; }
        }

        internal void SignIn(PlayGamesAccount signedIn)
        {
            account = signedIn;
        }

        internal void SignOut()
        {
            account = null;
            loadedFriends = new IUserProfile[0];
        }

        internal void LoadFriends()
        {
            loadedFriends = account.friends.ToArray<IUserProfile>();
        }
    }
}
