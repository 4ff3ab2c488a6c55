
/*
 * Turns a cost's resource dictionary into list items, one per entry, in the dictionary's
 * enumeration order; the list is resized first, then each item is filled by a running index.
 */
namespace View.UI.Windows
{
    /// <summary>
    /// Fills a cost list: one item per resource, "needed/in storage" in red when short and green
    /// otherwise. Without a player profile only the needed amounts are shown.
    /// </summary>
    public class CostViewMediator
    {
        private readonly CostViewSubList list;

        public CostViewMediator(CostViewSubList list)
        {
            this.list = list;
        }

        public void SetView(Data.Cost cost, Presentation.Providers.IPlayerProfileInteractionProvider playerProfile)
        {
            if (cost == null || cost.resources == null)
            {
                // A null cost or resource dictionary empties the list instead of leaving the
                // previous cost's items.
                list.UpdateItemsCount(0);
                return;
            }

            list.UpdateItemsCount(cost.resources.Count);
            var icons = Core.Assets.SingletonResource<GUICollections>.instance.storageIcons;
            int i = 0;
            foreach (var res in cost.resources)
            {
                CostViewItem item = list[i++];
                item.resourceType = res.Key;
                // Without a storage icon collection the item keeps whatever icon it showed before.
                if (icons != null)
                    item.icon = icons.GetSprite(res.Key);

                if (playerProfile != null)
                {
                    int have = playerProfile.storage.GetResourcesCount(res.Key);
                    // For example, needing 5 with 3 stored gives the first tag and "5/3"; with 7
                    // stored, the second tag and "5/7".
                    string colorStart = (have < res.Value) ? "<color=#FF8C8DFF>" : "<color=#A7E500FF>";
                    item.count = colorStart + res.Value + "/" + have + "</color>";
                }
                else
                {
                    item.count = res.Value.ToString();
                }
            }
        }
    }
}
