/*
 * Storage capacity together with four resource amounts tied to it.
 */
namespace Data.PlayerProfile
{
    public struct StorageCapacity
    {
        public int capacity;
        public int resource_1;
        public int resource_2;
        public int resource_3;
        public int resource_4;
    }
}
