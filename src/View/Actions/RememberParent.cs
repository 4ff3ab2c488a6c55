using UnityEngine;

namespace View.Actions
{
    /// <summary>
    /// Remembers the parent an object had when it woke up, so a borrowed object (a selection
    /// cursor, for example) can be handed back.
    /// </summary>
    [DisallowMultipleComponent]
    public class RememberParent : MonoBehaviour
    {
        private Transform originalParent;

        private void Awake()
        {
            originalParent = transform.parent;
        }

        public void ResetParent(bool worldPositionStays)
        {
            transform.SetParent(originalParent, worldPositionStays);
        }
    }
}
