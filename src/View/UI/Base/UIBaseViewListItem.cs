/*
 * Shared base classes for UI components. UIGenericMonoBehaviour finds and initialises the
 * UIGenericView on the same object the first time it is needed. UIBaseViewListItem adds an index,
 * a selection flag and a click callback that Awake wires to a button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View.UI.Base
{
	public abstract class UIGenericMonoBehaviour : MonoBehaviour
	{
		private UIGenericView _genericView = null;
        public UIGenericView genericView
        {
            get
            {
                return GetGenericView();
            }
        }
        private UIGenericView GetGenericView()
        {
            // The view is initialised once, on first access, with the transform of the nearest
            // UIGenericView above its parent (null if none is found), or with its own transform
            // when it has no parent; if no view is found, the lookup is retried on the next
            // access.
            if(this._genericView == null)
            {
                this._genericView = GetComponent<UIGenericView>();
                if(this._genericView != null)
                    this._genericView.Init(this._genericView.transform.parent != null ? this._genericView.transform.parent.GetComponentInParent<UIGenericView>()?.transform : this._genericView.transform);
            }

            return this._genericView;
        }
	}

	public class UIBaseViewListItem : UIGenericMonoBehaviour
	{
		[HideInInspector]
		public int 	idx;

		public delegate void OnUIBaseViewListItemClickDelegate(UIBaseViewListItem item);
		[HideInInspector]
		public OnUIBaseViewListItemClickDelegate OnClickCallback;

		bool selectedField = false;
		
		[HideInInspector]
		public virtual bool selected
		{
			get
			{
				return selectedField;
			}
			set
			{
				selectedField = value;
			}
		}

        protected string buyButtonAlias = null;
        protected virtual void Awake()
        {
            // Without a buyButtonAlias, the first Button in the children forwards clicks; a
            // subclass that sets the alias before base Awake runs routes its named button instead.
            if(buyButtonAlias == null)
            {
                var button = GetComponentInChildren<Button>();
                if(button != null)
                {
                    button.onClick.AddListener(() => { if(OnClickCallback != null) OnClickCallback(this); } );
                }
            }
            else
            {
                genericView.SetButtonCallback(buyButtonAlias, () => OnClickCallback(this));
            }
        }
	}
}
