using Newtonsoft.Json;

namespace Data.Person
{
    public class PersonAssistantClientData : PersonData
    {
        // The name of the assistant who trains this client.
        public string assistantName;

        public PersonAssistantClientData(int id, int level, string roomName) : base(id, level, roomName)
        {
        }

        [JsonConstructor]
        protected PersonAssistantClientData()
        {
        }
    }
}
