/*
 * List item that raises startHint once it has been held for 0.1 seconds and endHint when it is
 * released or the pointer leaves. Awake adds pointer down, up and exit entries to an EventTrigger
 * on the item's Image. Pointer down starts a delayed coroutine, and up or exit cancels it, so a
 * quick tap raises neither event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace View.UI.Base
{
	public class UIBaseHintableListItem : UIBaseViewListItem
	{
		class HintEvent : UnityEvent<UIBaseViewListItem>{}
		/// <summary>
		/// Listeners receive the item itself; ClearHintCallbacks removes every listener from both
		/// events.
		/// </summary>
		public readonly UnityEvent<UIBaseViewListItem> startHint = new HintEvent(),
													   endHint = new HintEvent();

		/// <summary>
		/// Handle to the pending DelayedPressStart, kept so a later pointer event can stop it; null
		/// while no wait is pending.
		/// </summary>
		IEnumerator waitCoroutine = null;
		bool isCalledHandler = false;
		/// <summary>
		/// Setting true fires startHint and setting false fires endHint, then the value is stored;
		/// the getter reports whether a hint is currently active.
		/// </summary>
		bool isPressed
		{
			set
			{
				if(value)
					startHint.Invoke(this);
				else
					endHint.Invoke(this);

				isCalledHandler = value;
			}
			get
			{
				return isCalledHandler;
			}
		}
		
		protected override void Awake()
		{
			base.Awake();

			// An Image is needed to receive pointer events; without one on the item or its
			// children, this throws. Unity's == null, not ??, recognises a missing component.
			var img = GetComponent<Image>();
			if (img == null) img = GetComponentInChildren<Image>();
			var trigger = img.GetComponent<EventTrigger>();
			if (trigger == null) trigger = img.gameObject.AddComponent<EventTrigger>();
			
			trigger.triggers.Add(GenerateEntry(EventTriggerType.PointerDown, OnPointerDown));
			trigger.triggers.Add(GenerateEntry(EventTriggerType.PointerUp, OnPointerUp));
			trigger.triggers.Add(GenerateEntry(EventTriggerType.PointerExit, OnPointerExit));
		}
		
		static private EventTrigger.Entry GenerateEntry(EventTriggerType triggerType, UnityAction<BaseEventData> action)
		{
			var eventEntry = new EventTrigger.Entry {eventID = triggerType};
			eventEntry.callback.AddListener(action);
			return eventEntry;
		}

		void StopWaitCoroutine()
		{
			if(waitCoroutine == null)
				return;
			
			StopCoroutine(waitCoroutine);
			waitCoroutine = null;
		}

		IEnumerator DelayedPressStart()
		{
			yield return new WaitForSeconds(0.1f);

			isPressed = true;
			
			// Clearing the handle after the wait finishes means StopWaitCoroutine has nothing left
			// to stop.
			waitCoroutine = null;
		}

		public void ClearHintCallbacks()
		{
			startHint.RemoveAllListeners();
			endHint.RemoveAllListeners();
		}
		
		void OnPointerDown(BaseEventData arg0)
		{
			// Stopping any earlier wait on a repeated press keeps only one wait pending.
			StopWaitCoroutine();
			
			waitCoroutine = DelayedPressStart();
			StartCoroutine(waitCoroutine);
		}
		
		void OnPointerUp(BaseEventData arg0)
		{
			StopWaitCoroutine();

			// endHint fires only if startHint fired, which keeps the two events paired.
			if(isPressed)
				isPressed = false;
		}
		void OnPointerExit (BaseEventData arg0)
		{
			StopWaitCoroutine();

			if(isPressed)
				isPressed = false;
		}
	}
}
