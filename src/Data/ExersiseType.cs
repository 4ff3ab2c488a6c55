/*
 * Exercise categories by body area, with Unknown as the last value.
 */
namespace Data
{
    public enum ExersiseType
    {
        Cardio,
        Torso,
        Arms,
        Legs,
        Unknown
    }
}
