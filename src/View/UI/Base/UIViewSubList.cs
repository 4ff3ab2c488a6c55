using UnityEngine;

namespace View.UI.Base
{
    /// <summary>
    /// A pooled item list living inside another view, built by UIViewSubListFactory on the
    /// object its items go under.
    /// </summary>
    public class UIViewSubList<T> : UIBaseViewList<T> where T : UIBaseViewListItem
    {
        public T this[int index] { get { return items[index]; } }

        public int Count { get { return items.Count; } }

        public void Init(Transform itemsRoot, GameObject itemPrefab)
        {
            this.itemsRoot = itemsRoot;
            this.itemPrefab = itemPrefab;
            enableProcessButtonHandles = false;
        }
    }
}
