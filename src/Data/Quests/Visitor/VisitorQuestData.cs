using Newtonsoft.Json;

namespace Data.Quests.Visitor
{
    /// <summary>
    /// Links a visitor to its workout quest; the quest itself is kept by the quests logic.
    /// </summary>
    public class VisitorQuestData
    {
        public int visitorId;

        [JsonConstructor]
        public VisitorQuestData(int visitorId)
        {
            this.visitorId = visitorId;
        }
    }
}
