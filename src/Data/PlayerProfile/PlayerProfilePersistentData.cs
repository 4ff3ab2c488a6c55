/*
 * Saved player profile bundle holding profile data, storage data, and advertisement data together.
 */
using Core.Advertisement;


namespace Data.PlayerProfile
{
    public struct PlayerProfilePersistentData
    {
        public PlayerProfileData data;
        public StorageData storageData;
        public AdvertisementsData adverticementsData;
    }
}
