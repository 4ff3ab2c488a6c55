namespace Core.Advertisement
{
    /// <summary>
    /// The player's advertisement state, saved with the player profile; nothing is kept in it yet.
    /// </summary>
    public class AdvertisementsData
    {
    }
}
