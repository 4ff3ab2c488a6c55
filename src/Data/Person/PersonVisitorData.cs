/*
 * Adds the visitor's quest data to person data. The public constructor sets the base fields and
 * the quest, and the protected parameterless one serves JSON loading.
 */
using Data.Quests.Visitor;
using Newtonsoft.Json;

namespace Data.Person
{
    public class PersonVisitorData : PersonData
    {
        public VisitorQuestData visitorQuestData;

        public PersonVisitorData(int id, int level, string roomName, VisitorQuestData visitorQuestData)
            : base(id, level, roomName)
        {
            this.visitorQuestData = visitorQuestData;
        }

        [JsonConstructor]
        protected PersonVisitorData()
        {
        }
    }
}
