/*
 * Keeps the player's level, coins, fitbucks and resource storage in one
 * PlayerProfilePersistentData. The constructor fills defaults and wraps the storage part in a
 * PlayerProfileStorage that reads through delegates, so the storage follows persistentData even
 * after Deserialize replaces it. SpendMoney, AddCoins and AddResource change the data, send
 * PlayerProfileUpdatedEvent or StorageUpdatedEvent and schedule a save. On load, Deserialize swaps
 * the whole data; OnLoaded then fills missing parts and announces the loaded values.
 */
using System;
using Core.EventSystem;
using Data;
using Data.PlayerProfile;
using Logic.FacadesBase;
using Logic.PlayerProfile.Events;
using Logic.ResolveEvents.Events;
using Logic.Serialization;
using UnityEngine;
using MoneyInfo = Core.Analytics.Analytics.MoneyInfo;

namespace Logic.PlayerProfile
{
    /// <summary>
    /// The player's profile, saved under "PlayerProfile": level, coins, fitbucks and the resource
    /// storage. Changes are announced with the Logic.PlayerProfile.Events.
    /// </summary>
    [DisallowMultipleComponent]
    public class LogicPlayerProfile : BaseLogicFacade, IPlayerProfileManager, IPersistent
    {
        /// <summary>
        /// The index is the storage level; levels beyond the last use the last capacity, and an
        /// empty table gives capacity 0.
        /// </summary>
        [Header("Storage")]
        [Tooltip("Capacity of the storage per storage level.")]
        public StorageCapacity[] storageLevels =
        {
            new StorageCapacity { capacity = 50 },
            new StorageCapacity { capacity = 100 },
            new StorageCapacity { capacity = 200 },
            new StorageCapacity { capacity = 400 }
        };

        private PlayerProfilePersistentData persistentData;
        private PlayerProfileStorage storage_;

        public LogicPlayerProfile()
        {
            InitDefaultData();
            // The lambdas read the fields on every call, so a replaced persistentData or an edited
            // storageLevels is seen at once.
            storage_ = new PlayerProfileStorage(() => persistentData.storageData, () => storageLevels);
        }

        public int level
        {
            get { return persistentData.data.level; }
        }

        public int coins
        {
            get { return persistentData.data.coins; }
        }

        public int fitBucks
        {
            get { return persistentData.data.fitBucks; }
        }

        public IPlayerProfileStorage storage
        {
            get { return storage_; }
        }

        /// <summary>
        /// Returns false with nothing changed when funds fall short; on success it always announces
        /// the profile and schedules a save.
        /// </summary>
        public bool SpendMoney(Cost cost, MoneyInfo analytic, bool useBucksForResources = false)
        {
            var data = persistentData.data;
            switch (cost.type)
            {
                case Cost.CostType.CoinsOnly:
                    if (data.coins < cost.value)
                        return false;
                    data.coins -= cost.value;
                    break;
                case Cost.CostType.BucksOnly:
                    if (data.fitBucks < cost.value)
                        return false;
                    data.fitBucks -= cost.value;
                    break;
                case Cost.CostType.ResourcesOnly:
                case Cost.CostType.ResourcesAndCoins:
                    // ResourcesOnly needs no coins, so only ResourcesAndCoins charges cost.value
                    // in coins.
                    int coinsNeeded = cost.type == Cost.CostType.ResourcesAndCoins ? cost.value : 0;
                    if (useBucksForResources)
                    {
                        // The bucks cover the missing resources and the missing coins; e.g. cost
                        // 100 coins, player holds 60: the bucks pay for 40 and the coins drop from
                        // 60 to 0.
                        int bucks = storage_.GetBucksForMissing(cost, data.coins);
                        if (data.fitBucks < bucks)
                            return false;
                        data.fitBucks -= bucks;
                        data.coins -= Math.Min(data.coins, coinsNeeded);
                    }
                    else
                    {
                        // Without bucks, the coins and every listed resource must already be
                        // there.
                        if (data.coins < coinsNeeded || !storage_.HasAll(cost))
                            return false;
                        data.coins -= coinsNeeded;
                    }
                    // Remove clamps each count at zero, so resources bought with bucks just empty
                    // the stock.
                    storage_.Remove(cost);
                    SendStorageUpdated();
                    break;
            }

            StaticEvent<PlayerProfileUpdatedEvent.Delegate>.Send();
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            return true;
        }

        public void AddCoins(int amount, MoneyInfo analytic)
        {
            persistentData.data.coins += amount;
            StaticEvent<PlayerProfileUpdatedEvent.Delegate>.Send();
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        public bool AddResource(ResourceType resource, int amount, MoneyInfo analytic)
        {
            // Clips the amount to the free space, never below 0; e.g. capacity 100, total 95,
            // amount 10: 5 are added, StorageIsFull is sent and false is returned.
            int fits = Math.Max(0, Math.Min(amount, storage_.capacity - storage_.countTotal));
            if (fits > 0)
            {
                storage_.Add(resource, fits);
                SendStorageUpdated();
                gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            }

            // A zero or negative amount adds nothing and returns true.
            if (fits < amount)
            {
                StaticEvent<StorageIsFull.Delegate, bool>.Send(true);
                return false;
            }
            return true;
        }

        private void SendStorageUpdated()
        {
            int total = storage_.countTotal;
            int capacity = storage_.capacity;
            // The third value is the fill ratio, e.g. 30 of 50 gives 0.6; a capacity of 0 reports
            // 1 so nothing is divided by zero.
            StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Send(total, capacity, capacity > 0 ? (float)total / capacity : 1f);
        }

        #region IPersistent

        string IPersistent.propertyName
        {
            // The entry is saved and found under this name.
            get { return "PlayerProfile"; }
        }

        Type IPersistent.propertyType
        {
            get { return typeof(PlayerProfilePersistentData); }
        }

        public object Serialize()
        {
            return persistentData;
        }

        public bool Deserialize(object obj)
        {
            // Any other object is rejected and the current data is kept.
            if (obj is PlayerProfilePersistentData)
            {
                persistentData = (PlayerProfilePersistentData)obj;
                return true;
            }
            return false;
        }

        public void InitDefaultData()
        {
            // Replaces both parts with fresh defaults.
            persistentData.data = new PlayerProfileData();
            persistentData.storageData = new StorageData();
        }

        public void OnPreLoad()
        {
        }

        public void OnLoaded(bool success)
        {
            // After a failed load, or a save that lacks a part, that part gets defaults; both
            // events then send the loaded values to listeners.
            if (!success || persistentData.data == null)
                persistentData.data = new PlayerProfileData();
            if (!success || persistentData.storageData == null)
                persistentData.storageData = new StorageData();
            StaticEvent<PlayerProfileUpdatedEvent.Delegate>.Send();
            SendStorageUpdated();
        }

        public void OnPostLoad(TimeSpan timePassedSinceSave)
        {
        }

        public void OnLoadSkipped()
        {
        }

        #endregion
    }
}
