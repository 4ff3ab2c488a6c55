using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace View.Actions
{
    /// <summary>
    /// Reports a press released on this object: onButtonUp fires on pointer up only when the
    /// press also started here.
    /// </summary>
    [DisallowMultipleComponent]
    public class ButtonInputHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent onButtonDown = new UnityEvent();
        public UnityEvent onButtonUp = new UnityEvent();

        private bool pressed;

        public void OnPointerDown(PointerEventData eventData)
        {
            pressed = true;
            onButtonDown.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!pressed)
                return;

            pressed = false;
            onButtonUp.Invoke();
        }

        private void OnDisable()
        {
            pressed = false;
        }
    }
}
