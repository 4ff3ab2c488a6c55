/*
 * Generic list window that pools its items. UpdateItemsCount grows the pool from itemPrefab under
 * itemsRoot when needed and never destroys items; it activates the first count pooled items and
 * lists them in items. Clicking an item makes it the selection, marks only that item selected
 * among the visible ones, and reports it through OnItemSelectionUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace View.UI.Base
{
	public class UIBaseViewList<T> : UIBaseView where T : UIBaseViewListItem
	{
		public delegate void OnItemSelectedDelegate(T item);
		
		protected Transform itemsRoot;
		public GameObject itemPrefab;
		
		[HideInInspector]
		public List<T> items = new List<T>();
		/// <summary>
		/// Every item ever created, whether active or not; items holds the visible leading part of
		/// this list.
		/// </summary>
		List<T> itemsAll = new List<T>();

		[HideInInspector]
		public OnItemSelectedDelegate OnItemSelected_Callback;

		T selectedItemField;
		public T selectedItem
		{
			get
			{
				return selectedItemField;
			}
			private set
			{
				selectedItemField = value;
			}
		}

		public void SetSelectedItem(T item, bool needUpdate)
		{
			selectedItem = item;
			UpdateSelectection(needUpdate);
		}

		public void UpdateItemsCount(int count)
		{
			// For example, growing from 3 visible items to 5 with a pool of 4 creates one new
			// item, hides all five, then reactivates indices 0–4.
			if(items.Count == count)
				return;
			
			if(itemsAll.Count < count)
			{
				int shortfall = count - itemsAll.Count;
				for(int i = 0; i < shortfall; ++i)
				{
					CreateNewItem();
				}
			}

			items.Clear();
			foreach(var it in itemsAll)
			{
				it.gameObject.SetActive(false);
			}

			for(int i = 0; i < count; ++i)
			{
				var it = itemsAll[i];
				it.gameObject.SetActive(true);
				items.Add(itemsAll[i]);
			}
		}
		
		protected virtual T CreateNewItem()
		{
			// Names follow pool position, so the fifth item created is item_4.
			var item = InstantiatePrefab<T>(itemPrefab, itemsRoot, "item_" + itemsAll.Count);
			item.OnClickCallback = OnItemClick;
			item.selected = false;

			itemsAll.Add(item);

			return item;
		}
		void OnItemClick(UIBaseViewListItem item)
		{
			SetSelectedItem(item as T, true);
		}
		
		protected void UpdateSelectection(bool needUpdate)
		{
			SetSelected(selectedItem);
			
			if (needUpdate)
			{
				OnItemSelectionUpdate();
			}
		}
		
		protected virtual void OnItemSelectionUpdate()
		{
			if (OnItemSelected_Callback != null)
			{
				OnItemSelected_Callback(selectedItem);
			}
		}
		
		void SetSelected(UIBaseViewListItem item)
		{
			foreach(var it in items)
			{
				it.selected = it == item;
			}
		}
		
		
		public T GetItemByIndex(int index)
		{
		    // Searches the whole pool, hidden items included, by the idx field rather than by pool
		    // position; returns null when nothing matches.
		    return itemsAll.FirstOrDefault(item => item.idx == index);
		}
	}
}
