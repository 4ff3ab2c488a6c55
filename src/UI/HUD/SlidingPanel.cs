/*
 * Records the panel's placed local position the first time Start runs. Show and Hide then move it
 * with LeanTween between that position and the position plus hiddenOffset. Slide calls Start
 * itself, so Show or Hide work even before Unity has run Start.
 */
using UnityEngine;
using View.UI.Base;

namespace UI.HUD
{
    /// <summary>
    /// A HUD panel that slides in from hiddenOffset to where it was placed, and back out.
    /// </summary>
    public class SlidingPanel : UIGenericMonoBehaviour
    {
        public Vector3 hiddenOffset = new Vector3(0.0f, -300.0f, 0.0f);
        public float slideTime = 0.25f;
        public bool startShown = false;

        private Vector3 shownPosition;
        private bool started;
        private int tweenId;

        public bool isShown { get; private set; }

        protected void Start()
        {
            // Slide calls Start too, so this guard stops a second run from recording a mid-slide
            // position as shownPosition.
            if (started)
                return;
            started = true;
            shownPosition = transform.localPosition;
            isShown = startShown;
            if (!startShown)
                transform.localPosition = shownPosition + hiddenOffset;
        }

        public void Show()
        {
            Slide(true);
        }

        public void Hide()
        {
            Slide(false);
        }

        private void Slide(bool show)
        {
            Start();
            if (isShown == show)
                return;
            isShown = show;

            // Cancels a running slide so two tweens don't drive the position. The new slide starts
            // from wherever the old one stopped.
            if (tweenId != 0 && LeanTween.isTweening(tweenId))
                LeanTween.cancel(tweenId);

            Vector3 from = transform.localPosition;
            Vector3 to = show ? shownPosition : shownPosition + hiddenOffset;
            // A slideTime of zero or less places the panel at its target at once.
            if (slideTime <= 0.0f)
            {
                tweenId = 0;
                transform.localPosition = to;
                return;
            }
            tweenId = LeanTween.value(gameObject, 0.0f, 1.0f, slideTime)
                .setOnUpdate((x) => { transform.localPosition = Vector3.LerpUnclamped(from, to, x); }).id;
        }
    }
}
