using System;
using System.Linq;
using Data;
using Data.Person;
using Data.Room;
using Data.Sport;
using Logic.FacadesBase;
using Logic.Persons;
using Logic.Persons.Facade;
using UnityEngine;

namespace Logic.Facades
{
    /// <summary>
    /// The athletes of the sport club: how many the club holds at its storage level, creating,
    /// counting and converting them.
    /// </summary>
    [DisallowMultipleComponent]
    public class LogicSportsmen : BaseLogicFacade
    {
        [Tooltip("Capacity of the sport club per sportsmen storage level.")]
        public SportsmenStorageCapacity[] storageLevels =
        {
            new SportsmenStorageCapacity { capacity = 10 },
            new SportsmenStorageCapacity { capacity = 20 },
            new SportsmenStorageCapacity { capacity = 30 }
        };

        [Tooltip("Bucks for one bought athlete of the lowest rank; each rank above adds as much again.")]
        public int sportsmanPriceBucks = 5;

        public event Action onSportRoomFull;

        private LogicPersonManagerBase persons => (LogicPersonManagerBase)gameCore.personManager;

        private string sportClubRoomName => gameCore.roomManager.GetRoomNameOfType(RoomType.SportClub);

        public int GetSportsmenCapacity()
        {
            var level = Mathf.Clamp(gameCore.personManager.sportsmenCapacityLevel, 0, storageLevels.Length - 1);
            return storageLevels[level].capacity;
        }

        /// <summary>
        /// Athletes that have not started to leave count against the capacity.
        /// </summary>
        public bool CanAdd()
        {
            return persons.GetSportsmen().Count(s => s.state != PersonState.Leaving && s.state != PersonState.Sentenced) < GetSportsmenCapacity();
        }

        public void WarnSportRoomFull()
        {
            Debug.LogWarning("Sport club is full.");
            onSportRoomFull?.Invoke();
        }

        public PersonSportsman BecameSportsman(PersonVisitor visitor, SportsmanType sportsmanType)
        {
            if (!CanAdd()) return null;
            return persons.BecameSportsman(visitor, sportsmanType, sportClubRoomName, Person.EntranceMode.ImmediateEntrance);
        }

        public PersonSportsman CreateSportsman(SportsmanType sportsmanType, PersonAppearance.Gender gender, global::Core.Analytics.Analytics.MoneyInfo info)
        {
            global::Core.PersistentCore.instance.analytics.AddMoneyEvent("Sportsman", 1, info.itemType, info.itemId);
            return persons.CreateSportsman(sportClubRoomName, Person.EntranceMode.ImmediateEntrance, sportsmanType, gender);
        }

        public int GetSportsmanCount(SportsmanType? sportsmanType, string roomName = null, params PersonState[] states)
        {
            return persons.GetSportsmanCount(sportsmanType, roomName, states);
        }

        /// <summary>
        /// Athletes of the type that are free to be sent away: not training and not leaving.
        /// </summary>
        public int GetAvailableSportsmanCount(SportsmanType sportsmanType)
        {
            return GetSportsmanCount(sportsmanType, null, PersonState.Entering, PersonState.Idle, PersonState.ExerciseComplete);
        }

        /// <summary>
        /// Bucks for athletes that are bought instead of sent: the price grows with the rank.
        /// </summary>
        public Cost GetSportsmenCost(SportsmanCostUnit[] units)
        {
            return new Cost(Cost.CostType.BucksOnly, units.Sum(u => u.count * sportsmanPriceBucks * ((int) u.sportsmanType + 1)));
        }

        /// <summary>
        /// The highest rank among the club's athletes; the lowest rank when there are none.
        /// </summary>
        public SportsmanType GetBestRank()
        {
            return Enum.GetValues(typeof(SportsmanType)).Cast<SportsmanType>().LastOrDefault(t => GetSportsmanCount(t) > 0);
        }

        public int RemoveSportsmen(SportsmanType sportsmanType, int count)
        {
            return persons.RemoveSportsmen(sportsmanType, count);
        }
    }
}
