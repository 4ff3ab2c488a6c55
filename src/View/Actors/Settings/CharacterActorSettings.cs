using System;
using UnityEngine;

namespace View.Actors.Settings
{
    /// <summary>
    /// Tunables shared by every character actor. Rotation speeds are degrees per second.
    /// </summary>
    [Serializable]
    public class CharacterActorSettings
    {
        public float rotateToCameraSpeed = 360.0f;
        public float interactionRotationSpeed = 360.0f;
        public float moveStartRotationSpeed = 720.0f;
        public float movementWalkSpeed = 1.5f;
        public float movementRunSpeed = 3.5f;
        public Vector3 selectionPingScale = new Vector3(1.1f, 1.1f, 1.1f);
        public float selectionPingTime = 0.15f;
        public string portraitMaterialPolicyName = string.Empty;
    }
}
