namespace Core.Network.Core
{
    /// <summary>
    /// One player of a scoreboard reply; the replies that carry it are obsolete and nothing reads
    /// it.
    /// </summary>
    public class ScoreboardPlayerInfo
    {
    }
}
