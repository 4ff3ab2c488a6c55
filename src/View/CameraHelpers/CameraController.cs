using System;
using UnityEngine;

namespace View.CameraHelpers
{
    /// <summary>
    /// Moves the main camera over the ground plane (y = 0) keeping its height and angle. A move
    /// that is cut short by a newer one reports false.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    [DisallowMultipleComponent]
    public class CameraController : MonoBehaviour
    {
        public float autoMoveTime = 0.5f;

        private Action<bool> pendingComplete;
        private int moveTweenId;

        /// <summary>
        /// The point on the ground the camera looks at; straight below it when it looks level or up.
        /// </summary>
        public Vector3 groundFocus
        {
            get
            {
                Vector3 pos = transform.position;
                Vector3 fwd = transform.forward;
                if (fwd.y < -Mathf.Epsilon)
                {
                    float t = -pos.y / fwd.y;
                    return new Vector3(pos.x + fwd.x * t, 0.0f, pos.z + fwd.z * t);
                }
                return new Vector3(pos.x, 0.0f, pos.z);
            }
        }

        public void AutoMoveTo(float x, float z, Action<bool> onComplete)
        {
            Action<bool> interrupted = pendingComplete;
            pendingComplete = null;
            if (moveTweenId != 0 && LeanTween.isTweening(moveTweenId))
                LeanTween.cancel(moveTweenId);
            if (interrupted != null)
                interrupted(false);

            Vector3 focus = groundFocus;
            Vector3 target = transform.position + new Vector3(x - focus.x, 0.0f, z - focus.z);

            if (autoMoveTime <= 0.0f)
            {
                transform.position = target;
                if (onComplete != null)
                    onComplete(true);
                return;
            }

            pendingComplete = onComplete;
            moveTweenId = LeanTween.move(gameObject, target, autoMoveTime).setOnComplete(() =>
            {
                Action<bool> done = pendingComplete;
                pendingComplete = null;
                moveTweenId = 0;
                if (done != null)
                    done(true);
            }).id;
        }
    }
}
