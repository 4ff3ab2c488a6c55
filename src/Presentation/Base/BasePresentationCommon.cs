/*
 * Shared helpers for presenters: a GUI root found on first use, and a camera move.
 */
using APIExtensions;
using UnityEngine;
using View.CameraHelpers;
using View.UI;

namespace Presentation.Base
{
    public struct BasePresentationCommon
    {
        private GUIRoot _gui;
        public GUIRoot gui
        {
            get
            {
                return GetGUI();
            }
        }

        /// <summary>
        /// The found GUIRoot is cached in this struct value, so each copy caches separately. A
        /// failed lookup stays null and is retried on the next access.
        /// </summary>
        GUIRoot GetGUI()
        {
            if (_gui != null) return _gui;
            _gui = GameObjectExtension.FindComponent<GUIRoot>("_GUIRoot");
            return _gui;
        }

        /// <summary>
        /// Only x and z are passed to the camera. With no main camera or no CameraController,
        /// nothing moves and onComplete is not called.
        /// </summary>
        public void TransitionCameraTo(Vector3 position, System.Action<bool> onComplete)
        {
            Camera __camera = Camera.main;
            if (__camera != null)
            {
                CameraController cameraControl = __camera.GetComponent<CameraController>();
                if (cameraControl != null)
                {
                    cameraControl.AutoMoveTo(position.x, position.z, onComplete);
                }
            }
        }
    }
}
