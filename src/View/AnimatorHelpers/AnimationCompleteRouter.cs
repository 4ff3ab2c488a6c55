using UnityEngine;
using UnityEngine.Events;

namespace View.AnimatorHelpers
{
    /// <summary>
    /// Receives the animation event placed at the end of the looping clips and reports, with the
    /// number of loops played since the clip last changed, that a loop has completed.
    /// </summary>
    [DisallowMultipleComponent]
    public class AnimationCompleteRouter : MonoBehaviour
    {
        public class AnimationCompleteEvent : UnityEvent<int> { }

        public readonly AnimationCompleteEvent animationCompleteEvent = new AnimationCompleteEvent();

        private int loopsCompleted;
        private AnimationClip lastClip;

        /// <summary>
        /// Called by the clip's animation event; a different clip restarts the count at one.
        /// </summary>
        public void OnAnimationComplete(AnimationClip clip)
        {
            if (clip != lastClip)
            {
                lastClip = clip;
                loopsCompleted = 0;
            }

            loopsCompleted++;
            animationCompleteEvent.Invoke(loopsCompleted);
        }
    }
}
