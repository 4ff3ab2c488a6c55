using Data.Quests.Juicer;
using Newtonsoft.Json;

namespace Data.Person
{
    public class PersonJuicerData : PersonData
    {
        public JuiceQuestData juiceQuestData;

        public PersonJuicerData(int id, int level, string roomName, JuiceQuestData juiceQuestData)
            : base(id, level, roomName)
        {
            this.juiceQuestData = juiceQuestData;
        }

        /// <summary>
        /// Takes over the data of a converted person (a visitor becoming a juicer).
        /// </summary>
        public PersonJuicerData(PersonData other, JuiceQuestData juiceQuestData) : base(other)
        {
            this.juiceQuestData = juiceQuestData;
        }

        [JsonConstructor]
        protected PersonJuicerData()
        {
        }
    }
}
