// Stands in for the Google Play Games plugin for Unity: the Google account on the device (its id,
// name, email and Play Games friends), which the host sets as PlayGamesPlatform.deviceAccount.
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesAccount
    {
        public readonly string id;
        public readonly string displayName;
        public readonly string email;
        public readonly List<PlayGamesUserProfile> friends;

        /// <summary>
        /// Set once the account has signed in with the dialog (a device may have it so already);
        /// silent sign-in needs it.
        /// </summary>
        public bool consented;

        public PlayGamesAccount(string id, string displayName, string email, params PlayGamesUserProfile[] friends)
        {
            this.id = id;
            this.displayName = displayName;
            this.email = email;
            this.friends = new List<PlayGamesUserProfile>(friends);
        }
    }
}
