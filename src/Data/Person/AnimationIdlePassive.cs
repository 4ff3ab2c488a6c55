/*
 * Passive idle animations; Default is zero and the numbered variants follow from one.
 */
namespace Data.Person
{
    public enum AnimationIdlePassive
    {
        // special notation for randomizer
        Random = -1,

        Default = 0,
        Passive_0,
        Passive_1,
        Passive_2,
        Passive_3
    }
}
