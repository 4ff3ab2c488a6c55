/*
 * Holds an array of Phase poses set in the inspector. RunTween(i) records i as the current phase,
 * cancels any running tween, and blends position, rotation and scale from the live transform to
 * pose i over that phase's time. If the time is not positive, it sets the pose at once.
 * currentPhase starts at -1, so the first valid index always runs.
 */
using System;
using UnityEngine;

namespace View.Actions
{
    /// <summary>
    /// A set of local poses the object tweens between; RunTween(i) moves it to pose i. Asking for
    /// the pose it is already in, or heading to, does nothing.
    /// </summary>
    [DisallowMultipleComponent]
    public class LeanTweenTransform : MonoBehaviour
    {
        [Serializable]
        public class Phase
        {
            public Vector3 localPosition;
            public Vector3 localEulerAngles;
            public Vector3 localScale = Vector3.one;
            public float time = 0.3f;
        }

        public Phase[] phases;

        public int currentPhase { get; private set; } = -1;

        private int tweenId;

        public void RunTween(int phase)
        {
            // A missing array or an out-of-range index is ignored and leaves currentPhase
            // unchanged.
            if (phases == null || phase < 0 || phase >= phases.Length || phase == currentPhase)
                return;

            currentPhase = phase;
            Phase target = phases[phase];

            if (tweenId != 0 && LeanTween.isTweening(tweenId))
                LeanTween.cancel(tweenId);

            // Starting from the live transform means an interrupted tween carries on from where it
            // stopped, not from the previous phase's pose.
            Vector3 fromPosition = transform.localPosition;
            Quaternion fromRotation = transform.localRotation;
            Vector3 fromScale = transform.localScale;
            // Target Euler angles are turned into a quaternion once, so the tween blends rotations
            // rather than angle values.
            Quaternion toRotation = Quaternion.Euler(target.localEulerAngles);

            if (target.time > 0.0f)
            {
                tweenId = LeanTween.value(gameObject, 0.0f, 1.0f, target.time).setOnUpdate((x) =>
                {
                    transform.localPosition = Vector3.LerpUnclamped(fromPosition, target.localPosition, x);
                    transform.localRotation = Quaternion.LerpUnclamped(fromRotation, toRotation, x);
                    transform.localScale = Vector3.LerpUnclamped(fromScale, target.localScale, x);
                }).id;
            }
            else
            {
                // A tweenId of 0 marks that no tween is running, so the next call skips the cancel
                // check.
                tweenId = 0;
                transform.localPosition = target.localPosition;
                transform.localRotation = toRotation;
                transform.localScale = target.localScale;
            }
        }
    }
}
