/*
 * Declares a component with no members under a custom menu entry, and a property attribute with no
 * members.
 */
using UnityEngine;

namespace UnityToolbag
{
    [AddComponentMenu("UnityToolbag/Sorting Layer Exposed")]
    public class SortingLayerExposed : MonoBehaviour
    {
    }

    public class SortingLayerAttribute : PropertyAttribute
    {
    }
}
