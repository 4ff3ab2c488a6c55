/*
 * Drags a UI item under the pointer and returns it to its parent's origin on release. The static
 * itemBeingDragged lets only one item drag at a time across all instances. Pointer down and up
 * also start and end a drag, so a plain press runs both callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace View.UI
{
    public class JuiceDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler {
	
	    /// <summary>
	    /// Shared by all instances; while set, OnBeginDrag ignores other items, and only the owning
	    /// item clears it.
	    /// </summary>
	    public static GameObject itemBeingDragged;
	    public static int itemDraggedIndex;
	    private Vector3 startPosition;
	    private CanvasGroup canvasGroup;
	    private Camera cam;

	    public Action OnDragBeginCallback;
	    public Action OnDragEndCallback;

	    void Start() {
		    canvasGroup = GetComponent<CanvasGroup>();
            cam = GUIRoot.instance.GetComponentInChildren<Camera>();
	    }

	    public void OnBeginDrag(PointerEventData eventData) {
		    if (itemBeingDragged != null) {
			    return;
		    }
		    itemBeingDragged = gameObject;
		    startPosition = transform.position;
			// Turning raycasts off lets drop targets beneath the item receive the drop.
			canvasGroup.blocksRaycasts = false;
			if (OnDragBeginCallback != null) OnDragBeginCallback();
	    }

	    public void OnDrag(PointerEventData eventData) {

            Vector2 pos;
            // Maps the mouse position into the parent's local space using the GUI root camera.
            RectTransformUtility.ScreenPointToLocalPointInRectangle( transform.parent as RectTransform, Input.mousePosition, cam,  out pos);
            transform.localPosition= pos;
	    }

	    public void OnEndDrag(PointerEventData eventData) {
			if (itemBeingDragged == gameObject) itemBeingDragged = null;
			canvasGroup.blocksRaycasts = true;
		    transform.position = startPosition;
		    // This assignment overrides the restored world position, so the item always ends at
		    // its parent's origin.
		    transform.localPosition = Vector3.zero; 
		    if (OnDragEndCallback != null) OnDragEndCallback();
	    }
	
	    /// <summary>
	    /// A following OnBeginDrag from the event system returns early, because itemBeingDragged
	    /// already holds this object.
	    /// </summary>
	    void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {
		    OnBeginDrag(eventData);
	    }

	    /// <summary>
	    /// OnEndDrag has no guard, so pointer up plus end-drag each invoke OnDragEndCallback.
	    /// </summary>
	    void IPointerUpHandler.OnPointerUp(PointerEventData eventData) {
		    OnEndDrag(eventData);
	    }
    }
}
