/*
 * Room kinds: Club, SportClub and JuiceBar are 0–2, City is 1000, Unused is -1.
 */
namespace Data.Room
{
    public enum RoomType
    {
        Club = 0,
        SportClub,
        JuiceBar,
        City = 1000,
        Unused = -1
    }
}
