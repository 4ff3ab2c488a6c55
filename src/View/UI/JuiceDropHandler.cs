/*
 * Drop target that reports any drop through OnDropCallback; isOn shows or hides its game object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace View.UI
{
    public class JuiceDropHandler : MonoBehaviour, IDropHandler {
	
		public bool isOn { set{ gameObject.SetActive(value); }}
		public Action OnDropCallback;

		public void OnDrop(PointerEventData eventData)
		{
			if (OnDropCallback != null) OnDropCallback();
		}
    }
}
