/*
 * Sportsmen storage capacity paired with four resource amounts, laid out like StorageCapacity.
 */
namespace Data.Sport
{
    public struct SportsmenStorageCapacity
    {
        public int capacity;
        public int resource_1;
        public int resource_2;
        public int resource_3;
        public int resource_4;
    }
}
