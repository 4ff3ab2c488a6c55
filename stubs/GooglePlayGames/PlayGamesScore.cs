// Stands in for the Google Play Games service: one score reported to a leaderboard, kept in memory.
namespace GooglePlayGames
{
    public class PlayGamesScore
    {
        public readonly string playerId;
        public readonly string leaderboardId;
        public readonly long score;
        public readonly string metadata;

        public PlayGamesScore(string playerId, string leaderboardId, long score, string metadata)
        {
            this.playerId = playerId;
            this.leaderboardId = leaderboardId;
            this.score = score;
            this.metadata = metadata;
        }
    }
}
