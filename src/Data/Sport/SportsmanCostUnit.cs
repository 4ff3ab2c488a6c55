/*
 * One cost entry: a count of sportsmen of a given type.
 */
using Data.Person;


namespace Data.Sport
{
    public struct SportsmanCostUnit
    {
        public SportsmanType sportsmanType;
        public int count;
    }
}
