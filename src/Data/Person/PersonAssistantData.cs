using System.Linq;
using Data.Assistants;
using Logic.Quests.Visitor;
using Newtonsoft.Json;

namespace Data.Person
{
    public class PersonAssistantData : PersonData
    {
        public AssistantState assistantState;
        public int experience;
        public AssistantSkillType[] skillTypes = new AssistantSkillType[0];
        // Set while the assistant works with clients; null otherwise.
        public AssistantWorkData workData;

        // The level-up quest lives in the quests logic and is attached again after a load.
        [JsonIgnore]
        public VisitorQuestLogic levelUpQuest;

        /// <summary>
        /// The skill table entries of the assistant's skill types, in table order.
        /// </summary>
        [JsonIgnore]
        public AssistantSkillInfo[] skills
        {
            get
            {
                return DataTables.instance.assistentSkillInfos
                    .Where(i => skillTypes != null && skillTypes.Contains(i.effectType))
                    .ToArray();
            }
        }

        public PersonAssistantData(int id, int level, string roomName) : base(id, level, roomName)
        {
        }

        [JsonConstructor]
        protected PersonAssistantData()
        {
        }

        public void SetAssistantState(AssistantState state)
        {
            assistantState = state;
            global::Core.EventSystem.StaticEvent<Logic.Persons.Events.AssistantChangeStateEvent.Delegate, PersonAssistantData>.Send(this);
        }
    }
}
