using UnityEngine;

namespace View.UI.Base
{
    /// <summary>
    /// Puts a sub list on the root its items are created under, reusing one already there.
    /// </summary>
    public static class UIViewSubListFactory<TList, TItem>
        where TList : UIViewSubList<TItem>
        where TItem : UIBaseViewListItem
    {
        public static TList CreateUiList(Transform root, GameObject itemPrefab)
        {
            TList list = root.GetComponent<TList>();
            if (list == null)
                list = root.gameObject.AddComponent<TList>();
            list.Init(root, itemPrefab);
            return list;
        }
    }
}
