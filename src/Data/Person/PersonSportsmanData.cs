/*
 * A sportsman's saved data: the PersonData fields, the sportsman's rank, and the sport exercise
 * now under way, which holds SportExercise.InvalidId until one is set.
 */
using Data.Sport;
using Newtonsoft.Json;

namespace Data.Person
{
    public class PersonSportsmanData : PersonData
    {
        public SportsmanType sportsmanType;
        public int currentSportExerciseId = SportExercise.InvalidId;

        public PersonSportsmanData(int id, int level, string roomName, SportsmanType sportsmanType)
            : base(id, level, roomName)
        {
            this.sportsmanType = sportsmanType;
        }

        /// <summary>
        /// Takes over the data of a converted person (a visitor becoming a sportsman).
        /// </summary>
        public PersonSportsmanData(PersonData other, SportsmanType sportsmanType) : base(other)
        {
            this.sportsmanType = sportsmanType;
        }

        /// <summary>
        /// Json.NET builds the object through this constructor when reading a save, then fills the
        /// saved fields from the JSON.
        /// </summary>
        [JsonConstructor]
        protected PersonSportsmanData()
        {
        }
    }
}
