namespace Core.Network.Core
{
    /// <summary>
    /// Time stamps of the profile files of one upload or download; nothing in the game reads them
    /// yet.
    /// </summary>
    public class NetworkFileTimeStamps
    {
    }
}
