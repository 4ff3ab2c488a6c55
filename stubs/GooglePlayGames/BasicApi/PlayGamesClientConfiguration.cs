// Stands in for the Google Play Games plugin for Unity: the client configuration; the only option
// the game sets is asking for the player's email.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool requestEmail { get; private set; }

        public class Builder
        {
            private bool requestEmail;

            public Builder RequestEmail()
            {
                requestEmail = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { requestEmail = requestEmail };
            }
        }
    }
}
