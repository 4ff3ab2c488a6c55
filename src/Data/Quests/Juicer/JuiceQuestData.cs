using Newtonsoft.Json;

namespace Data.Quests.Juicer
{
    /// <summary>
    /// Links a juice-bar client to its juice quest; the quest itself is kept by the quests logic.
    /// </summary>
    public class JuiceQuestData
    {
        public int juicerId;

        [JsonConstructor]
        public JuiceQuestData(int juicerId)
        {
            this.juicerId = juicerId;
        }
    }
}
