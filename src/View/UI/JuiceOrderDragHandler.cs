/*
 * Leaves its own object in place and instead shows objectToDrag, moves it under the pointer, and
 * hides it when the drag ends. The owner must assign objectToDrag; each step logs an error when it
 * is missing.
 */
namespace View.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class JuiceOrderDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private Vector3 startPosition;
        private CanvasGroup canvasGroup;

        public Action OnDragBeginCallback;
        public Action OnDragEndCallback;
        /// <summary>
        /// Hidden in the inspector, so it must be set from code.
        /// </summary>
        [HideInInspector] public GameObject objectToDrag;

        private void Start()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // OnDrag never moves this transform, so the restore in OnEndDrag returns it to where
            // it was.
            startPosition = transform.position;
            if (this.OnDragBeginCallback != null)
            {
                this.OnDragBeginCallback();
            }
        
            if (this.objectToDrag != null)
            {
                this.objectToDrag.SetActive(true);
            }
            else
            {
                Debug.LogError("objectToDrag == NULL");
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 pos;
            // The point is in this object's parent space and is applied directly as objectToDrag's
            // local position.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, eventData.position, OverheadUICam.cam, out pos);
            if (objectToDrag != null)
            {
                objectToDrag.transform.localPosition = pos;
            }
            else
            {
                Debug.LogError("objectToDrag == NULL");
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            transform.position = startPosition;
            if (this.OnDragEndCallback != null)
            {
                this.OnDragEndCallback();
            }
				
            if (this.objectToDrag != null)
            {
                // Callbacks run before objectToDrag is hidden.
                this.objectToDrag.SetActive(false);
            }
            else
            {
                Debug.LogError("objectToDrag == NULL");
            }
        }
    }
}
