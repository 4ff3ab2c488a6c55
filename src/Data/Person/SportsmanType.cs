/*
 * Ten sportsman types, Sportsman_0 through Sportsman_9, valued 0 to 9 by declaration order.
 */
namespace Data.Person
{
    public enum SportsmanType
    {
        Sportsman_0,
        Sportsman_1,
        Sportsman_2,
        Sportsman_3,
        Sportsman_4,
        Sportsman_5,
        Sportsman_6,
        Sportsman_7,
        Sportsman_8,
        Sportsman_9,
    }
}
