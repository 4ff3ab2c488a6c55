/*
 * Base class for popup windows. Show and Hide only forward to window-manager delegates, while
 * ShowHideInternal toggles the GameObject and runs the OnShow or OnHide callbacks. Show(true) also
 * tweens the window's scale from zero to one with LeanTween, using timing and easing from a
 * GUIRoot that is found by name once and cached in a static field shared by every view. Closing
 * through the ButtonInputHandler's button-up, a close button or a cancel event ends in Hide, and
 * the first two run OnClosedByUserClick_Callback before hiding. Static helpers instantiate
 * prefabs, and scroll helpers move the child ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace View.UI.Base 
{
	[RequireComponent(typeof(View.Actions.ButtonInputHandler))]
	[DisallowMultipleComponent]
	public class UIBaseView : UIGenericMonoBehaviour, ICancelHandler
	{
		public bool isModal;
		public bool hideOverhead;

		public UnityEvent OnShowHandler;
		public UnityEvent OnHideHandler;
		
		public System.Action OnShow_WndManager;
		public System.Action OnHide_WndManager;
		

		public System.Action OnShow_Callback;
		System.Action onShowByCityClickEvent;
		public System.Action OnHide_Callback;
		public System.Action OnUpdateContentOnShow_Callback;
		public System.Action OnClosedByUserClick_Callback;

		/// <summary>
		/// The accessors update the delegate in a compare-exchange loop: the combined delegate is
		/// written only if the field still holds the value that was read, otherwise the loop
		/// retries with the newer value, so concurrent subscriptions are not lost.
		/// </summary>
		public event System.Action onShowByCityClick
		{
			add
			{
				var tmp = onShowByCityClickEvent;
				System.Action a;
				do 
				{
					a = tmp;
					tmp = System.Threading.Interlocked.CompareExchange( ref onShowByCityClickEvent, a + value, a );
				} 
				while( (object)tmp != (object)a );
			}
			remove
			{
				var tmp = onShowByCityClickEvent;
				System.Action a;
				do 
				{
					a = tmp;
					tmp = System.Threading.Interlocked.CompareExchange( ref onShowByCityClickEvent, a - value, a );
				} 
				while( (object)tmp != (object)a );
			}
		}

		/// <summary>
		/// When false, the button-up listener added in Start does not close the window.
		/// </summary>
		[HideInInspector]
		public bool enableProcessButtonHandles = true;

		public bool isVisible
		{
			get
			{
				return gameObject.activeSelf;
			}
		}

		/// <summary>
		/// Shared by every view and looked up on first use by the object name _GUIRoot, so that
		/// object must exist and carry a GUIRoot component.
		/// </summary>
		private static GUIRoot guiRoot_ = null;
		GUIRoot guiRoot
		{
			get
			{
				if (guiRoot_ != null)
					return guiRoot_;
				guiRoot_ = GameObject.Find("_GUIRoot").GetComponent<GUIRoot>();
				return guiRoot_;
			}
		}

		protected void Start()
		{
			var bButtonInput = GetComponent<View.Actions.ButtonInputHandler>();
			if(bButtonInput)
				bButtonInput.onButtonUp.AddListener(() => {
					if(enableProcessButtonHandles)
						HideByUserClick();
				} );
		}

		public void ShowByCityClick()
		{
			// With no subscribers the call does nothing.
			if (onShowByCityClickEvent == null) 
				return;

			onShowByCityClickEvent();
		}

		public void Show()
		{
			Show(true);
		}

		public virtual void Show(bool show)
		{
			if (show)
			{
				// Visibility is not changed here; when OnShow_WndManager is missing only an error
				// is logged, and the scale animation below still runs.
				if (this.OnShow_WndManager != null) 
				{
					OnShow_WndManager();
				}
				else
					Debug.LogError("WindowManager : onShow == null");

				RectTransform rect = gameObject.GetComponent<RectTransform>();
				// Scale starts at zero so the tween grows the window to full size over
				// guiRoot.windowOpeningTime.
				rect.localScale = Vector3.zero;
				LeanTween.scale( rect, Vector3.one, guiRoot.windowOpeningTime ).setEase(guiRoot.windowOpeningType);
			}
			else
			{
				if (this.OnHide_WndManager != null)
				{
					OnHide_WndManager();
				}
				else
					Debug.LogError("WindowManager : onHide == null");
			}
		}

		public void ShowHideInternal(bool show)
		{
			var visible = gameObject.activeSelf;
			// Acting only on a real change stops OnShow and OnHide from firing again on repeated
			// calls with the same value.
			if(visible != show)
			{
				gameObject.SetActive(show);

				if(show)
				{
					OnShow();
				}
				else
				{
					OnHide();
				}
			}
		}

		public void Hide()
		{
			Show(false);
		}

		public virtual void HideByUserClick()
		{
			if(OnClosedByUserClick_Callback != null)
				OnClosedByUserClick_Callback();

			Hide();
		}

		protected void BindCloseButton()
		{
			// A child named BtnClose takes priority; otherwise a generic-view item aliased
			// btnClose is used, and if neither exists nothing is bound.
			var bCloseTfm = this.transform.FindChild("BtnClose");
			if (bCloseTfm != null)
			{
				var bClose = bCloseTfm.GetComponent<UnityEngine.UI.Button>();
				bClose.onClick.AddListener(HideByUserClick);
			}
			else if (genericView != null)
			{
				if(genericView.itemsDic.ContainsKey("btnClose"))
				{
					genericView.SetButtonCallback("btnClose", HideByUserClick);
				}
			}
		}


		#region unity
		protected virtual void OnShow()
		{
			// Callbacks run in a fixed order: the content update callback, then OnShow_Callback,
			// then the inspector UnityEvent.
			if(OnUpdateContentOnShow_Callback != null)
				OnUpdateContentOnShow_Callback();

			if(OnShow_Callback != null)
				OnShow_Callback();

            if (OnShowHandler != null)
            {
                OnShowHandler.Invoke();
            }
		}
		protected virtual void OnHide()
		{
			if(OnHide_Callback != null)
				OnHide_Callback();

            if (OnHideHandler != null) 
            {
                OnHideHandler.Invoke();
            }
		}
		#endregion

		void ICancelHandler.OnCancel(BaseEventData eventData) 
		{
			Debug.Log("OnCancel");
			Hide();
		}
		
		#region static
		public static GameObject InstantiatePrefab(GameObject prefab, Transform parent, string name, float scale=1.0f)
		{
			var go = GameObject.Instantiate( prefab);
			go.transform.SetParent(parent, false);
			go.transform.localScale = Vector3.one * scale;
			go.name = name;

			return go;
		}
		public static T InstantiatePrefab<T>(GameObject prefab, Transform parent, string name, float scale=1.0f) 
		{
			if(prefab == null)
			{
				Debug.LogErrorFormat("UIBaseView : can't instantiate prefab '{1}' on parent '{0}'.", parent.name, name);
			}
			var go = InstantiatePrefab(prefab, parent, name, scale);

			// The instance name is also copied into the alias of a UIGenericView or
			// UIGenericViewItem on the new root, if one is present.
			var view = go.GetComponent<UIGenericView>();
			if (view != null)
				view.alias = name;

			var viewItem = go.GetComponent<UIGenericViewItem>();
			if (viewItem != null)
				viewItem.alias = name;

			return go.GetComponent<T>();
		}
		#endregion

		#region Scroll layout
		public void CenterScrollToItem(RectTransform obj)
		{
			ScrollRect scroll = GetComponentInChildren<ScrollRect>();
			if (scroll)
			{
				RectTransform scrollRect = scroll.transform as RectTransform;
				// With anchorMin.y 0, an item at y -300 and sibling index 3 of 10 children: 0 +
				// 300 + 0.3 = 300.3, divided by 1000 gives 0.3003, and 1 minus that gives a
				// position of 0.6997, applied to the vertical or horizontal axis by
				// ScrollToNormalizedPos.
				float newScrollValue = scrollRect.anchorMin.y - obj.anchoredPosition.y;
				newScrollValue += ((float)obj.transform.GetSiblingIndex() / scroll.content.transform.childCount);
				newScrollValue /= 1000.0f;
				newScrollValue = Mathf.Clamp01(1.0f - newScrollValue);
				ScrollToNormalizedPos(newScrollValue);
			}
		}
		void ScrollToNormalizedPos( float normalizedPosition)
		{
			ScrollRect scroll = GetComponentInChildren<ScrollRect>();
			if ( scroll == null)
			{
				Debug.LogError("ScrollToNormalizedPos : no ScrollRect found");
				return ;
			}

			if (scroll.vertical)
			{
				scroll.verticalNormalizedPosition = normalizedPosition;
			}
			else
			{
				scroll.horizontalNormalizedPosition = normalizedPosition;
			}
		}

		#endregion
		protected Transform DefaultItemsRoot()
		{
			if(genericView != null)
			{
				Transform ret  = genericView.GetTransform("items", true);
				if(ret != null)
					return ret;
			}

			// This fallback path Items/Scroll View/Viewport/Content must exist whenever the
			// generic view has no items alias.
			return transform.FindChild("Items").FindChild("Scroll View").FindChild("Viewport").FindChild("Content");
		}
	}
}
