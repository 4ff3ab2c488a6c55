using View.UI.Base;

namespace View.UI.HUD
{
    /// <summary>
    /// The estimated reward of a visitor's quest: coins and, when there are any, resources.
    /// </summary>
    public class QuestRewardView : UIGenericMonoBehaviour
    {
        public void SetRewards(Data.Cost rewards)
        {
            int coins = rewards != null ? rewards.value : 0;
            genericView.SetText("coins", coins.ToString());

            int resources = 0;
            if (rewards != null && rewards.resources != null)
                foreach (var res in rewards.resources)
                    resources += res.Value;
            genericView.SetActive("resources", resources > 0);
            if (resources > 0)
                genericView.SetText("resourcesCount", resources.ToString());
        }
    }
}
