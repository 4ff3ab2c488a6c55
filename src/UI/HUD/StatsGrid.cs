using UnityEngine;

namespace UI.HUD
{
    /// <summary>
    /// The stat icons of an exercise, in child order.
    /// </summary>
    public class StatsGrid : MonoBehaviour
    {
        public StatIcon this[int index] { get { return GetComponentsInChildren<StatIcon>(true)[index]; } }
    }
}
