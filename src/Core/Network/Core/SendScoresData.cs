namespace Core.Network.Core
{
    // Just ignore the parameters, they are obsolete.
    public delegate void OnSendScoresComplete(SendScoresStatus status, ScoreboardPlayerInfo[] top, ScoreboardPlayerInfo[] local);

    public enum SendScoresStatus
    {
        OK,
        Failed
    }
}
